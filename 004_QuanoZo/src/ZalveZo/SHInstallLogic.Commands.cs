using System.Collections.Generic;
using System.Linq;
using BrabeRex;

namespace ZalveZo
{
    /// <summary>What the install, batch, IFC and detail commands ask of the host besides the picks.</summary>
    public partial class SHInstallLogic
    {
        /// <summary>The support's family and symbol made in the document from its manufacturer's product file.</summary>
        public static bool ConvertFamily(SHInstance sh, ref bool isSymbolExisted)
        {
            string qpd = SHCommonSettings.SHQPDFullName(SHCommonSettings.GetQPDNameByManufacturer(sh.FamilyData.ManufacturerCode));
            return Host.convertFamily(sh, qpd, SHCommonSettings.MagiqpdDdqFullName(), SHCommonSettings.SHDataFamilyTemplatePath,
                new Dictionary<string, double>(), false, ref isSymbolExisted);
        }

        /// <summary>The IFC models the user picks.</summary>
        public static bool PickIFCModel(ref List<long> ids) => Host.pickIFCModel(ref ids);

        /// <summary>The supports picked for the detail update, read back from the host; false when nothing is picked.</summary>
        public static bool PickSHObjectsForHD(out List<SHInstance> shs)
        {
            shs = new List<SHInstance>();
            var ids = new List<string>();
            if (!Host.PickSHObjects(ref ids, true))
                return false;
            foreach (string id in ids)
            {
                SHInstance sh = null;
                if (Host.getSHInstance(id, ref sh, false) && sh != null)
                    shs.Add(sh);
            }
            return true;
        }

        /// <summary>Developer test: the support picked is read back and laid again on its services.</summary>
        public static void SHTest()
        {
            SHInstance sh = null;
            var pt = new Point3D();
            if (PickSHInstance(ref sh, true, ref pt) && sh != null)
                SHEditLogic.resetSH(sh.InstanceID);
        }

        /// <summary>
        /// The services numbered by layer: lowest first, then along the support's X axis.
        /// Throws SHOutOfRangeException when the family carries fewer services than given.
        /// </summary>
        public static Dictionary<int, MEPModelData> GetMEPPipeLayersBySH(SHInstance sh, MEPDataList meps)
        {
            var result = new Dictionary<int, MEPModelData>();
            if (meps == null)
                return result;
            if (sh.FamilyData.MEPCount > 0 && meps.Count > sh.FamilyData.MEPCount)
                throw new SHOutOfRangeException();
            Point3D o = sh.InstancePlacement.Location;
            Vector3D x = sh.InstancePlacement.AxisX;
            var ordered = meps.OrderBy(m => System.Math.Round(Mid(m).Z - o.Z, 3))
                              .ThenBy(m => (Mid(m).X - o.X) * x.X + (Mid(m).Y - o.Y) * x.Y);
            int no = 0;
            foreach (var m in ordered)
                result[no++] = m;
            return result;
        }

        internal static Point3D Mid(MEPModelData m)
            => new Point3D((m.StartPoint.X + m.EndPoint.X) / 2, (m.StartPoint.Y + m.EndPoint.Y) / 2, (m.StartPoint.Z + m.EndPoint.Z) / 2);

        /// <summary>Clamps put on each service the support carries, from the clamp settings; installed by the host.</summary>
        public static void BatchInstallClamps(SHInstance sh, MEPDataList meps)
        {
            var all = new MEPDataList();
            all.AddRange(meps);
            foreach (var kv in GetInstallClampInstances(sh, all, meps))
            {
                var one = new List<MEPModelData> { kv.Value };
                if (ConvertFamily(kv.Key, ref _ignored))
                    Host.createInstanceInTransaction(kv.Key, one, true, true);
            }
        }
        static bool _ignored;
    }
}
