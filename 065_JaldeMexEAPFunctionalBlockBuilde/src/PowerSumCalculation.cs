using System;
using System.Collections.Generic;
using System.Linq;
namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    /// <summary>
    /// Class to represent PowerSumCalculation
    /// </summary>
    public class PowerSumCalculation
    {
        /// <summary>
        /// Method to check if PowerSum is valid.
        /// </summary>
        /// <param name="loads"></param>
        public void ValidateModel(List<LoadBunch> loads, Boolean bPrInVolt = false)
        {
            double[] Load = new double[loads.Count()];
            double[] PowerFactor = new double[loads.Count()];
            int i = 0;

            foreach (LoadBunch load in loads)
            {
                Load[i] = load.GetLoad();
                if (bPrInVolt)
                    Load[i] = Load[i] / 1000;
                PowerFactor[i] = load.GetPowerFactor();
                i++;
            }

            // Two loads of 8 kW at 0.8 and 6 kW at 0.6 give 14 kW and 14 kVAR, so the sum is about
            // 19.8.
            double result = PowerSum(Load,PowerFactor,i);

            // Math.Round uses banker's rounding, so 10000.5 becomes 10000 and passes; only rounded
            // values above 10000 throw, and a NaN sum never throws.
            double round = Math.Round(result);

            if (round > 10000)
            {
                throw new PowerSumValidatedException(String.Format("{0}", round));
            }
        }

        /// <summary>
        /// Method to calculate power sum: for three phase
        /// </summary>
        private double PowerSum(double[] KW, double[] Cos_Phi,int iRowCnt)
        {
            double[] KVAR = new double[iRowCnt];

            for (int i = 0; i < iRowCnt; i++)
            {
                KVAR[i] = Calculate_KVAR(KW[i], Cos_Phi[i]);
            }

            double sumKVAR = Sumation(KVAR, iRowCnt);
            double sumKW = Sumation(KW, iRowCnt);
            double power_sum = Math.Sqrt(Math.Pow(sumKW, 2) + Math.Pow(sumKVAR, 2));

            return power_sum;
        }

        /// <summary>
        /// Summ of all the vales of an aray 
        /// </summary>
        /// <param name="Values"></param>
        /// <returns></returns>
        private double Sumation(double[] Values, int iCnt)
        {
            double sum = 0.0;
            for (int i = 0; i < iCnt; i++)
            {
                sum = sum + Values[i];
            }
            return sum;
        }

        /// <summary>
        /// Converts Watt to VAR
        /// </summary>
        /// <param name="KW"></param>
        /// <param name="cos_phi"></param>
        /// <returns></returns>
        private double Calculate_KVAR(double KW, double cos_phi)
        {
            // A cos_phi of 0 divides by zero, and values outside -1..1 make Acos NaN; 8 kW at 0.8
            // gives 10 kVA and 6 kVAR.
            double intermediate_kva = KW / cos_phi;
            double KVAR = intermediate_kva * Math.Sin(Math.Acos(cos_phi));
            return KVAR;
        }
    }

}
