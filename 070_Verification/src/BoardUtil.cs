/*
 * Static helpers for column base plate checks: two lookups keyed on concrete strength grade and a
 * plate coefficient taken from a piecewise-linear table of ratios. Each method works on its own
 * and keeps no state.
 */
namespace Verification
{
    /// <summary>
    /// 柱脚板相关计算的工具类
    /// </summary>
    public class BoardUtil
    {
        /// <summary>
        /// 根据混凝土强度等级，获得混凝土压弯设计抗压强度调整系数
        /// </summary>
        /// <param name="iConcNo">混凝土强度等级</param>
        /// <returns></returns>
        public static double GetConcreteBetac(int iConcNo)
        {
            double res;
            // Between the two ends the factor falls linearly; grade 65 gives 1.0 − (15 / 30) × 0.2
            // = 0.9.
            if (iConcNo <= 50)
                res = 1.0;
            else if (iConcNo >= 80)
                res = 0.8;
            else
                res = 1.0 - ((iConcNo - 50.0) / 30.0) * 0.2;
            return res;
        }

        /// <summary>
        /// 根据混凝土强度等级，获得混凝土轴心抗压强度设计值 fc (N/mm², GB50010 table 4.1.4-1,
        /// C15 to C80); grades between the table's steps of 5 are interpolated, grades outside
        /// take the nearest end.
        /// </summary>
        /// <param name="iConcNo">混凝土强度等级</param>
        /// <returns></returns>
        public static double GetConcreteFc(int iConcNo)
        {
            double[] fc = { 7.2, 9.6, 11.9, 14.3, 16.7, 19.1, 21.1, 23.1, 25.3, 27.5, 29.7, 31.8, 33.8, 35.9 };
            // Example: grade 32 gives pos = 3.4, so fc = 14.3 + (16.7 − 14.3) × 0.4 = 15.26.
            double pos = (System.Math.Min(System.Math.Max(iConcNo, 15), 80) - 15) / 5.0;
            // Capping the index at the second-to-last entry keeps i + 1 inside the array; grade 80
            // gives pos = 13 and i = 12, which yields exactly 35.9.
            int i = (int)System.Math.Min(pos, fc.Length - 2);
            return fc[i] + (fc[i + 1] - fc[i]) * (pos - i);
        }

        /// <summary>
        /// 对于四边支撑柱脚板，获得相关的水平系数
        /// </summary>
        /// <param name="dRatio">比值，比值为板长/板宽或者板宽和板长中的大值和小值比值</param>
        /// <returns></returns>
        public static double GetAllSideSupportBoardBeta(double dRatio)
        {
            double dbeta = 0;
            // Each branch interpolates across one 0.1-wide step from 1.0 to 2.0. The tiny
            // tolerance on each bound lets a ratio such as 1.1 land at the end of its lower step,
            // which equals the start of the next. Example: 1.25 gives 0.0626 + 0.5 × 0.0067 ≈
            // 0.0660, and ratios from 2.0000001 up take 0.125.
            if (dRatio < 1.1000001000000001)
                dbeta = (dRatio - 1.0) / 0.1 * 0.007400000000000004 + 0.0479;
            else if (dRatio < 1.2000001)
                dbeta = (dRatio - 1.1) / 0.1 * 0.007300000000000001 + 0.0553;
            else if (dRatio < 1.3000001)
                dbeta = (dRatio - 1.2) / 0.1 * 0.006699999999999998 + 0.0626;
            else if (dRatio < 1.4000001)
                dbeta = (dRatio - 1.3) / 0.1 * 0.006000000000000005 + 0.0693;
            else if (dRatio < 1.5000001)
                dbeta = (dRatio - 1.4) / 0.1 * 0.005899999999999989 + 0.0753;
            else if (dRatio < 1.6000001000000001)
                dbeta = (dRatio - 1.5) / 0.1 * 0.0050000000000000044 + 0.0812;
            else if (dRatio < 1.7000001)
                dbeta = (dRatio - 1.6) / 0.1 * 0.004600000000000007 + 0.0862;
            else if (dRatio < 1.8000001)
                dbeta = (dRatio - 1.7) / 0.1 * 0.00399999999999999 + 0.0908;
            else if (dRatio < 1.9000001)
                dbeta = (dRatio - 1.8) / 0.1 * 0.003700000000000009 + 0.0948;
            else if (dRatio < 2.0000001)
                dbeta = (dRatio - 1.9) / 0.1 * 0.0031999999999999945 + 0.0985;
            else
                dbeta = 0.125;
            return dbeta;
        }
    }
}
