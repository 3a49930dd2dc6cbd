/*
 * Computes the capacitor reactive power needed to raise a load's power factor to a target value,
 * adds it to an upstream value, and hands the results to the component it wraps. The two public
 * overloads differ only in passing an ObjectId on to the update call.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;

namespace JaldeMex.EAP.SingleLineDiagram.Model.Composites
{
    internal class SLDCapacitorPropagator
    {
        /// <summary>
        /// Must implement ISLDCapacitorPropagator, because each propagate call casts it to that
        /// interface and the cast throws InvalidCastException otherwise.
        /// </summary>
        private readonly SLDComponent comp = null;

        public SLDCapacitorPropagator(SLDComponent comp)
        {
            this.comp = comp;
        }

        public void PropogateCapacitor(Database db, string upSteamValue, string KVA, string KVAR, string targetphi)
        {
            string CosSigmaValExp = string.Empty;
            var downKVAR = GetDownsteamValue(Convert.ToDouble(KVA.Replace("kVA", "")), Convert.ToDouble(KVAR.Replace("kvar", "")), Convert.ToDouble(targetphi), out CosSigmaValExp);
            var upstreamVAL = (Convert.ToDouble(upSteamValue) + Convert.ToDouble(downKVAR)).ToString();
            // A negative sum is clamped to "0.0" before being passed on.
            if (Convert.ToDouble(upstreamVAL) < 0)
            {
                upstreamVAL = "0.0";
            }
            ((ISLDCapacitorPropagator)comp).UpdateCapacitorSteam(db, upSteamValue, downKVAR.ToString(), upstreamVAL, CosSigmaValExp);
        }

        public void PropogateCapacitor(Database db, string upSteamValue, string KVA, string KVAR, string targetphi,ObjectId attid)
        {
            string CosSigmaValExp = string.Empty;
            var downKVAR = GetDownsteamValue(Convert.ToDouble(KVA.Replace("kVA", "")), Convert.ToDouble(KVAR.Replace("kvar", "")), Convert.ToDouble(targetphi), out CosSigmaValExp);
            var upstreamVAL = (Convert.ToDouble(upSteamValue) + Convert.ToDouble(downKVAR)).ToString();
            if (Convert.ToDouble(upstreamVAL) < 0)
            {
                upstreamVAL = "0.0";
            }
            ((ISLDCapacitorPropagator)comp).UpdateCapacitorSteam(db, upSteamValue, downKVAR.ToString(), upstreamVAL, CosSigmaValExp,attid);
        }

        /// <summary>
        /// Treats kvar/kva as sin φ and derives cos φ, tan φ and active power P = kva·cos φ, then
        /// returns P·(tan φ − tan(acos target)) rounded to 2 places. For example, 100 kVA, 60 kvar
        /// and target 0.95 give cos 0.8, tan 0.75, P 80 and target tan ≈0.329, so the result is
        /// 33.7 and the cos string is "0.8".
        /// </summary>
        private double GetDownsteamValue(double kva, double kvar,double targetPhi, out string CosPhiBeforeCompensation)
        {
            CosPhiBeforeCompensation = "";
            if (kva > 0 && kvar > 0)
            {
                double phi= kvar / kva;
                double Cosoutput = Math.Cos(Math.Asin(phi));
                CosPhiBeforeCompensation = Math.Round(Cosoutput, 2).ToString();

                double Tanoutput = Math.Tan(Math.Asin(phi));
                var p=kva *Cosoutput;

                double TanTarget = Math.Tan(Math.Acos(targetPhi));
                var v = Tanoutput - TanTarget;

                var t = Math.Round((v * p),2);
                return t;
            }
            // Zero or negative kva or kvar returns 0 with a cos string of "0".
            CosPhiBeforeCompensation = "0";
            return 0;
        }
    }
}
