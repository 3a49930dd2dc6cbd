/*
 * Holds static lookups and calculations used when checking steel members: design strength by grade
 * and plate thickness, structural importance and seismic adjustment factors, width-to-thickness
 * class of flanges and webs, and effective section properties. Yield strength goes through
 * GetSteelType to a grade, and GetSteelStrength passes that grade to MatStrengthfGB2017. The two
 * effective-section getters start from InitEffectiveSectionInfo and classify each plate with
 * CmpBendElemWTRClass, BendElemWTRClass or AxisElemWTRClass, which write the ratio and limit
 * straight into the result fields by ref. Only when a plate's class compares above S4 do the
 * getters rebuild reduced area and properties. Classes are compared as integers, so the larger
 * enum value governs; no state is kept between calls.
 */
using System;
using System.Linq;
using Verification;

namespace Verification
{
    /// <summary>
    /// 与钢结构设计规范规定相关的基础参数（GB50017 2017）
    /// </summary>
    public class CodeParameterDef
    {
        /// <summary>
        /// 表3.4.1-1材料强度设计值（单位N/mm2）
        /// </summary>
        /// <param name="enMatType">材料类型</param>
        /// <param name="enStlType">钢材牌号</param>
        /// <param name="enStrehType">强度类型</param>
        /// <param name="dMaxThk">最大板厚</param>
        /// <returns>强度设计值，无对应项时为0</returns>
        public static double MatStrengthfGB2017(EnMatType enMatType, EnStlType enStlType, EnStrehType enStrehType, double dMaxThk)
        {
            // Lookup runs material type, then grade, then thickness band, then strength type, and
            // the first match returns at once. Each first band is "thickness up to the bound plus
            // 0.0000001", and each later band starts strictly above the previous bound. So exactly
            // 16 mm stays in the first band and there is no gap between bands. A negative
            // thickness also lands in the first band. Any combination with no entry falls through
            // to the 0 at the end.
            if (EnMatType.MAT_TYPE_STL == enMatType)    //钢 
            {
                #region
                // Q235 has three bands: up to 16, above 16 up to 40, and above 40. fce stays at
                // 320 and fu at 370 in every band. Only f, fv and fy step down with thickness.
                // Example: a 20 mm Q235 plate with STREH_TYPE_f falls in the second band and
                // returns 205.
                if (EnStlType.STL_TYPE_Q235 == enStlType)   //Q235
                {
                    // The small tolerance keeps a thickness of exactly 16, or one a hair above it
                    // from rounding, in this thinnest band.
                    if ((dMaxThk) < 16 + 0.0000001)
                    {
                        if (EnStrehType.STREH_TYPE_f == enStrehType)
                        {
                            return 215;
                        }
                        else if (EnStrehType.STREH_TYPE_fv == enStrehType)
                        {
                            return 125;
                        }
                        else if (EnStrehType.STREH_TYPE_fce == enStrehType)
                        {
                            return 320;
                        }
                        else if (EnStrehType.STREH_TYPE_fy == enStrehType)
                        {
                            return 235;
                        }
                        else if (EnStrehType.STREH_TYPE_fu == enStrehType)
                        {
                            return 370;
                        }
                    }
                    else if (dMaxThk > 16 && dMaxThk < 40 + 0.0000001)
                    {
                        if (EnStrehType.STREH_TYPE_f == enStrehType)
                        {
                            return 205;
                        }
                        else if (EnStrehType.STREH_TYPE_fv == enStrehType)
                        {
                            return 120;
                        }
                        else if (EnStrehType.STREH_TYPE_fce == enStrehType)
                        {
                            return 320;
                        }
                        else if (EnStrehType.STREH_TYPE_fy == enStrehType)
                        {
                            return 225;
                        }
                        else if (EnStrehType.STREH_TYPE_fu == enStrehType)
                        {
                            return 370;
                        }
                    }
                    else if (dMaxThk > 40)
                    {
                        // This last band has no upper bound, so any Q235 plate thicker than 40
                        // gets these values however thick it is.
                        if (EnStrehType.STREH_TYPE_f == enStrehType)
                        {
                            return 200;
                        }
                        else if (EnStrehType.STREH_TYPE_fv == enStrehType)
                        {
                            return 115;
                        }
                        else if (EnStrehType.STREH_TYPE_fce == enStrehType)
                        {
                            return 320;
                        }
                        else if (EnStrehType.STREH_TYPE_fy == enStrehType)
                        {
                            return 215;
                        }
                        else if (EnStrehType.STREH_TYPE_fu == enStrehType)
                        {
                            return 370;
                        }
                    }
                }
                #endregion
                #region
                else if (EnStlType.STL_TYPE_Q345 == enStlType)  //Q345
                {
                    // Q345 uses five bands split at 16, 40, 63 and 80. fce (400) and fu (470) stay
                    // the same across them. Example: a 70 mm plate falls in the fourth band, so f
                    // gives 280 and fy gives 315.
                    if ((dMaxThk) < 16 + 0.0000001)
                    {
                        if (EnStrehType.STREH_TYPE_f == enStrehType)
                        {
                            return 305;
                        }
                        else if (EnStrehType.STREH_TYPE_fv == enStrehType)
                        {
                            return 175;
                        }
                        else if (EnStrehType.STREH_TYPE_fce == enStrehType)
                        {
                            return 400;
                        }
                        else if (EnStrehType.STREH_TYPE_fy == enStrehType)
                        {
                            return 345;
                        }
                        else if (EnStrehType.STREH_TYPE_fu == enStrehType)
                        {
                            return 470;
                        }
                    }
                    else if (dMaxThk > 16 && dMaxThk < 40 + 0.0000001)
                    {
                        if (EnStrehType.STREH_TYPE_f == enStrehType)
                        {
                            return 295;
                        }
                        else if (EnStrehType.STREH_TYPE_fv == enStrehType)
                        {
                            return 170;
                        }
                        else if (EnStrehType.STREH_TYPE_fce == enStrehType)
                        {
                            return 400;
                        }
                        else if (EnStrehType.STREH_TYPE_fy == enStrehType)
                        {
                            return 335;
                        }
                        else if (EnStrehType.STREH_TYPE_fu == enStrehType)
                        {
                            return 470;
                        }
                    }
                    else if (dMaxThk > 40 && dMaxThk < 63 + 0.0000001)
                    {
                        if (EnStrehType.STREH_TYPE_f == enStrehType)
                        {
                            return 290;
                        }
                        else if (EnStrehType.STREH_TYPE_fv == enStrehType)
                        {
                            return 165;
                        }
                        else if (EnStrehType.STREH_TYPE_fce == enStrehType)
                        {
                            return 400;
                        }
                        else if (EnStrehType.STREH_TYPE_fy == enStrehType)
                        {
                            return 325;
                        }
                        else if (EnStrehType.STREH_TYPE_fu == enStrehType)
                        {
                            return 470;
                        }
                    }
                    else if (dMaxThk > 63 && dMaxThk < 80 + 0.0000001)
                    {
                        if (EnStrehType.STREH_TYPE_f == enStrehType)
                        {
                            return 280;
                        }
                        else if (EnStrehType.STREH_TYPE_fv == enStrehType)
                        {
                            return 160;
                        }
                        else if (EnStrehType.STREH_TYPE_fce == enStrehType)
                        {
                            return 400;
                        }
                        else if (EnStrehType.STREH_TYPE_fy == enStrehType)
                        {
                            return 315;
                        }
                        else if (EnStrehType.STREH_TYPE_fu == enStrehType)
                        {
                            return 470;
                        }
                    }
                    else if (dMaxThk > 80)
                    {
                        if (EnStrehType.STREH_TYPE_f == enStrehType)
                        {
                            return 270;
                        }
                        else if (EnStrehType.STREH_TYPE_fv == enStrehType)
                        {
                            return 155;
                        }
                        else if (EnStrehType.STREH_TYPE_fce == enStrehType)
                        {
                            return 400;
                        }
                        else if (EnStrehType.STREH_TYPE_fy == enStrehType)
                        {
                            return 305;
                        }
                        else if (EnStrehType.STREH_TYPE_fu == enStrehType)
                        {
                            return 470;
                        }
                    }
                }
                #endregion
                #region
                else if (EnStlType.STL_TYPE_Q355 == enStlType)  //Q355
                {
                    // Q355 uses the same five bands as Q345 and returns the same f, fv, fce and fu
                    // values. Only fy differs, sitting 10 higher in every band: 355, 345, 335, 325
                    // and 315 against 345 to 305 for Q345.
                    if (dMaxThk < 16 + 0.0000001)  
                    {
                        if (EnStrehType.STREH_TYPE_f == enStrehType)
                        {
                            return 305;
                        }
                        else if (EnStrehType.STREH_TYPE_fv == enStrehType)
                        {
                            return 175;
                        }
                        else if (EnStrehType.STREH_TYPE_fce == enStrehType)
                        {
                            return 400;
                        }
                        else if (EnStrehType.STREH_TYPE_fy == enStrehType)
                        {
                            return 355;
                        }
                        else if (EnStrehType.STREH_TYPE_fu == enStrehType)
                        {
                            return 470;
                        }
                    }
                    else if (dMaxThk > 16 && dMaxThk < 40 + 0.0000001)
                    {
                        if (EnStrehType.STREH_TYPE_f == enStrehType)
                        {
                            return 295;
                        }
                        else if (EnStrehType.STREH_TYPE_fv == enStrehType)
                        {
                            return 170;
                        }
                        else if (EnStrehType.STREH_TYPE_fce == enStrehType)
                        {
                            return 400;
                        }
                        else if (EnStrehType.STREH_TYPE_fy == enStrehType)
                        {
                            return 345;
                        }
                        else if (EnStrehType.STREH_TYPE_fu == enStrehType)
                        {
                            return 470;
                        }
                    }
                    else if (dMaxThk > 40 && dMaxThk < 63 + 0.0000001)
                    {
                        if (EnStrehType.STREH_TYPE_f == enStrehType)
                        {
                            return 290;
                        }
                        else if (EnStrehType.STREH_TYPE_fv == enStrehType)
                        {
                            return 165;
                        }
                        else if (EnStrehType.STREH_TYPE_fce == enStrehType)
                        {
                            return 400;
                        }
                        else if (EnStrehType.STREH_TYPE_fy == enStrehType)
                        {
                            return 335;
                        }
                        else if (EnStrehType.STREH_TYPE_fu == enStrehType)
                        {
                            return 470;
                        }
                    }
                    else if (dMaxThk > 63 && dMaxThk < 80 + 0.0000001)
                    {
                        if (EnStrehType.STREH_TYPE_f == enStrehType)
                        {
                            return 280;
                        }
                        else if (EnStrehType.STREH_TYPE_fv == enStrehType)
                        {
                            return 160;
                        }
                        else if (EnStrehType.STREH_TYPE_fce == enStrehType)
                        {
                            return 400;
                        }
                        else if (EnStrehType.STREH_TYPE_fy == enStrehType)
                        {
                            return 325;
                        }
                        else if (EnStrehType.STREH_TYPE_fu == enStrehType)
                        {
                            return 470;
                        }
                    }
                    else if (dMaxThk > 80)
                    {
                        if (EnStrehType.STREH_TYPE_f == enStrehType)
                        {
                            return 270;
                        }
                        else if (EnStrehType.STREH_TYPE_fv == enStrehType)
                        {
                            return 155;
                        }
                        else if (EnStrehType.STREH_TYPE_fce == enStrehType)
                        {
                            return 400;
                        }
                        else if (EnStrehType.STREH_TYPE_fy == enStrehType)
                        {
                            return 315;
                        }
                        else if (EnStrehType.STREH_TYPE_fu == enStrehType)
                        {
                            return 470;
                        }
                    }
                }
                #endregion
                #region
                else if (EnStlType.STL_TYPE_Q390 == enStlType)  //Q390
                {
                    // Q390 has four bands split at 16, 40 and 63, and the last band is open above
                    // 63. fce stays at 415 and fu at 490. Example: a 50 mm plate returns f = 310
                    // and fy = 360.
                    if (dMaxThk < 16 + 0.0000001)
                    {
                        if (EnStrehType.STREH_TYPE_f == enStrehType)
                        {
                            return 345;
                        }
                        else if (EnStrehType.STREH_TYPE_fv == enStrehType)
                        {
                            return 200;
                        }
                        else if (EnStrehType.STREH_TYPE_fce == enStrehType)
                        {
                            return 415;
                        }
                        else if (EnStrehType.STREH_TYPE_fy == enStrehType)
                        {
                            return 390;
                        }
                        else if (EnStrehType.STREH_TYPE_fu == enStrehType)
                        {
                            return 490;
                        }
                    }
                    else if (dMaxThk > 16 && dMaxThk < 40 + 0.0000001)
                    {
                        if (EnStrehType.STREH_TYPE_f == enStrehType)
                        {
                            return 330;
                        }
                        else if (EnStrehType.STREH_TYPE_fv == enStrehType)
                        {
                            return 190;
                        }
                        else if (EnStrehType.STREH_TYPE_fce == enStrehType)
                        {
                            return 415;
                        }
                        else if (EnStrehType.STREH_TYPE_fy == enStrehType)
                        {
                            return 380;
                        }
                        else if (EnStrehType.STREH_TYPE_fu == enStrehType)
                        {
                            return 490;
                        }
                    }
                    else if (dMaxThk > 40 && dMaxThk < 63 + 0.0000001)
                    {
                        if (EnStrehType.STREH_TYPE_f == enStrehType)
                        {
                            return 310;
                        }
                        else if (EnStrehType.STREH_TYPE_fv == enStrehType)
                        {
                            return 180;
                        }
                        else if (EnStrehType.STREH_TYPE_fce == enStrehType)
                        {
                            return 415;
                        }
                        else if (EnStrehType.STREH_TYPE_fy == enStrehType)
                        {
                            return 360;
                        }
                        else if (EnStrehType.STREH_TYPE_fu == enStrehType)
                        {
                            return 490;
                        }
                    }
                    else if (dMaxThk > 63)
                    {
                        if (EnStrehType.STREH_TYPE_f == enStrehType)
                        {
                            return 295;
                        }
                        else if (EnStrehType.STREH_TYPE_fv == enStrehType)
                        {
                            return 170;
                        }
                        else if (EnStrehType.STREH_TYPE_fce == enStrehType)
                        {
                            return 415;
                        }
                        else if (EnStrehType.STREH_TYPE_fy == enStrehType)
                        {
                            return 340;
                        }
                        else if (EnStrehType.STREH_TYPE_fu == enStrehType)
                        {
                            return 490;
                        }
                    }
                }
                #endregion
                #region
                else if (EnStlType.STL_TYPE_Q420 == enStlType)  //Q420
                {
                    // Q420 follows the same four-band layout as Q390, with fce fixed at 440 and fu
                    // at 520. Example: a 30 mm plate returns f = 355 and fv = 205.
                    if (dMaxThk < 16 + 0.0000001)
                    {
                        if (EnStrehType.STREH_TYPE_f == enStrehType)
                        {
                            return 375;
                        }
                        else if (EnStrehType.STREH_TYPE_fv == enStrehType)
                        {
                            return 215;
                        }
                        else if (EnStrehType.STREH_TYPE_fce == enStrehType)
                        {
                            return 440;
                        }
                        else if (EnStrehType.STREH_TYPE_fy == enStrehType)
                        {
                            return 420;
                        }
                        else if (EnStrehType.STREH_TYPE_fu == enStrehType)
                        {
                            return 520;
                        }
                    }
                    else if (dMaxThk > 16 && dMaxThk < 40 + 0.0000001)
                    {
                        if (EnStrehType.STREH_TYPE_f == enStrehType)
                        {
                            return 355;
                        }
                        else if (EnStrehType.STREH_TYPE_fv == enStrehType)
                        {
                            return 205;
                        }
                        else if (EnStrehType.STREH_TYPE_fce == enStrehType)
                        {
                            return 440;
                        }
                        else if (EnStrehType.STREH_TYPE_fy == enStrehType)
                        {
                            return 410;
                        }
                        else if (EnStrehType.STREH_TYPE_fu == enStrehType)
                        {
                            return 520;
                        }
                    }
                    else if (dMaxThk > 40 && dMaxThk < 63 + 0.0000001)
                    {
                        if (EnStrehType.STREH_TYPE_f == enStrehType)
                        {
                            return 320;
                        }
                        else if (EnStrehType.STREH_TYPE_fv == enStrehType)
                        {
                            return 185;
                        }
                        else if (EnStrehType.STREH_TYPE_fce == enStrehType)
                        {
                            return 440;
                        }
                        else if (EnStrehType.STREH_TYPE_fy == enStrehType)
                        {
                            return 390;
                        }
                        else if (EnStrehType.STREH_TYPE_fu == enStrehType)
                        {
                            return 520;
                        }
                    }
                    else if (dMaxThk > 63)
                    {
                        if (EnStrehType.STREH_TYPE_f == enStrehType)
                        {
                            return 305;
                        }
                        else if (EnStrehType.STREH_TYPE_fv == enStrehType)
                        {
                            return 175;
                        }
                        else if (EnStrehType.STREH_TYPE_fce == enStrehType)
                        {
                            return 440;
                        }
                        else if (EnStrehType.STREH_TYPE_fy == enStrehType)
                        {
                            return 370;
                        }
                        else if (EnStrehType.STREH_TYPE_fu == enStrehType)
                        {
                            return 520;
                        }
                    }
                }
                #endregion
                #region
                else if (EnStlType.STL_TYPE_Q460 == enStlType)  //Q460
                {
                    // Q460 uses the same four bands, with fce fixed at 470 and fu at 550. Example:
                    // a plate thicker than 63 returns f = 340 and fy = 410.
                    if (dMaxThk < 16 + 0.0000001)
                    {
                        if (EnStrehType.STREH_TYPE_f == enStrehType)
                        {
                            return 410;
                        }
                        else if (EnStrehType.STREH_TYPE_fv == enStrehType)
                        {
                            return 235;
                        }
                        else if (EnStrehType.STREH_TYPE_fce == enStrehType)
                        {
                            return 470;
                        }
                        else if (EnStrehType.STREH_TYPE_fy == enStrehType)
                        {
                            return 460;
                        }
                        else if (EnStrehType.STREH_TYPE_fu == enStrehType)
                        {
                            return 550;
                        }
                    }
                    else if (dMaxThk > 16 && dMaxThk < 40 + 0.0000001)
                    {
                        if (EnStrehType.STREH_TYPE_f == enStrehType)
                        {
                            return 390;
                        }
                        else if (EnStrehType.STREH_TYPE_fv == enStrehType)
                        {
                            return 225;
                        }
                        else if (EnStrehType.STREH_TYPE_fce == enStrehType)
                        {
                            return 470;
                        }
                        else if (EnStrehType.STREH_TYPE_fy == enStrehType)
                        {
                            return 450;
                        }
                        else if (EnStrehType.STREH_TYPE_fu == enStrehType)
                        {
                            return 550;
                        }
                    }
                    else if (dMaxThk > 40 && dMaxThk < 63 + 0.0000001)
                    {
                        if (EnStrehType.STREH_TYPE_f == enStrehType)
                        {
                            return 355;
                        }
                        else if (EnStrehType.STREH_TYPE_fv == enStrehType)
                        {
                            return 205;
                        }
                        else if (EnStrehType.STREH_TYPE_fce == enStrehType)
                        {
                            return 470;
                        }
                        else if (EnStrehType.STREH_TYPE_fy == enStrehType)
                        {
                            return 430;
                        }
                        else if (EnStrehType.STREH_TYPE_fu == enStrehType)
                        {
                            return 550;
                        }
                    }
                    else if (dMaxThk > 63)
                    {
                        if (EnStrehType.STREH_TYPE_f == enStrehType)
                        {
                            return 340;
                        }
                        else if (EnStrehType.STREH_TYPE_fv == enStrehType)
                        {
                            return 195;
                        }
                        else if (EnStrehType.STREH_TYPE_fce == enStrehType)
                        {
                            return 470;
                        }
                        else if (EnStrehType.STREH_TYPE_fy == enStrehType)
                        {
                            return 410;
                        }
                        else if (EnStrehType.STREH_TYPE_fu == enStrehType)
                        {
                            return 550;
                        }
                    }
                }
                #endregion
            }
            else if (EnMatType.MAT_TYPE_STLBOARD == enMatType)  //钢板（5282-2018）
            {
                #region
                // The plate material has an entry only for Q345GJ, split at 50 mm. Any other grade
                // passed with MAT_TYPE_STLBOARD returns 0. Q345GJ passed with MAT_TYPE_STL also
                // returns 0, because the steel branch above has no case for it.
                if (EnStlType.STL_TYPE_Q345GJ == enStlType) //Q345GJ
                {
                    if ((dMaxThk) < 50.0 + 0.0000001)
                    {
                        if (EnStrehType.STREH_TYPE_f == enStrehType)
                        {
                            return 325;
                        }
                        else if (EnStrehType.STREH_TYPE_fv == enStrehType)
                        {
                            return 190;
                        }
                        else if (EnStrehType.STREH_TYPE_fce == enStrehType)
                        {
                            return 415;
                        }
                        else if (EnStrehType.STREH_TYPE_fy == enStrehType)
                        {
                            return 345;
                        }
                        else if (EnStrehType.STREH_TYPE_fu == enStrehType)
                        {
                            return 490;
                        }
                    }
                    else if (dMaxThk > 50)
                    {
                        if (EnStrehType.STREH_TYPE_f == enStrehType)
                        {
                            return 300;
                        }
                        else if (EnStrehType.STREH_TYPE_fv == enStrehType)
                        {
                            return 175;
                        }
                        else if (EnStrehType.STREH_TYPE_fce == enStrehType)
                        {
                            return 415;
                        }
                        else if (EnStrehType.STREH_TYPE_fy == enStrehType)
                        {
                            return 335;
                        }
                        else if (EnStrehType.STREH_TYPE_fu == enStrehType)
                        {
                            return 490;
                        }
                    }
                }
                #endregion
            }

            // Reached for an unknown material, grade or strength type. STL_TYPE_NULL from
            // GetSteelType also ends here. A NaN thickness fails every band comparison and ends
            // here too. So 0 means "no table entry".
            return 0;
        }

        /// <summary>
        /// 表3.2.1-3，与安全等级有关的结构重要性系数
        /// 不适用于防连续倒塌设计
        /// </summary>
        /// <param name="enSafetyClass">安全等级</param>
        /// <param name="bSeisCase">是否地震组合</param>
        /// <returns></returns>
        public static double Gamma0(EnSafetyClass enSafetyClass, bool bSeisCase)
        {
            // In a seismic combination the factor is fixed at 1.0 before the safety class is
            // looked at, so the class has no effect in that case.
            if (bSeisCase)
            {
                return 1.0;
            }

            // Non-seismic mapping: class 1 gives 1.1, class 2 gives 1.0, class 3 gives 0.9 and
            // class 4 gives 0.95. The tests run in that order, and each returns on its first
            // match.
            if (EnSafetyClass.SAFETY_CLASS_1 == enSafetyClass)
            {
                return 1.1;
            }
            else if (EnSafetyClass.SAFETY_CLASS_2 == enSafetyClass)
            {
                return 1.0;
            }
            else if (EnSafetyClass.SAFETY_CLASS_3 == enSafetyClass)
            {
                return 0.9;
            }
            else if (EnSafetyClass.SAFETY_CLASS_4 == enSafetyClass)
            {
                return 0.95;
            }

            // Any safety class value not listed above, for example an unset enum value, gets the
            // neutral factor 1.0.
            return 1.0;
        }

        /// <summary>
        /// 表3.2.1-3，与安全等级有关的结构重要性系数(防止连续倒塌)
        /// </summary>
        /// <param name="enSafetyClass">安全等级</param>
        /// <param name="bSeisCase">是否地震组合</param>
        /// <returns></returns>
        public static double Gamma0_ExpandBlot(EnSafetyClass enSafetyClass, bool bSeisCase)
        {
            // Same seismic short-circuit as Gamma0. Without it, class 1 gives 1.2 and class 2
            // gives 1.1, each 0.1 above Gamma0 for the same class. Every other class, including 3
            // and 4, gets 1.0 here, while Gamma0 gives them 0.9 and 0.95.
            if (bSeisCase)
            {
                return 1.0;
            }

            if (EnSafetyClass.SAFETY_CLASS_1 == enSafetyClass)
            {
                return 1.2;
            }
            else if (EnSafetyClass.SAFETY_CLASS_2 == enSafetyClass)
            {
                return 1.1;
            }

            return 1.0;
        }

        /// <summary>
        /// 【3.5.1,3.8.1,3.9.1】钢结构构件承载能力抗震调整系数
        /// </summary>
        /// <param name="enDgnElemType">构件类型</param>
        /// <param name="enChkType">验算类型</param>
        /// <param name="enCodeStandard">设计规范</param>
        /// <param name="bSeisCase">是否地震组合</param>
        /// <param name="bHSeisCase">是否高烈度</param>
        /// <returns></returns>
        public static double GammaRE(EnElemType enDgnElemType,EnChkType enChkType, VerificationCode enCodeStandard, bool bSeisCase, bool bHSeisCase)
        {
            // A non-seismic combination never gets an adjustment. The factor is 1.0 whatever the
            // element, check or code.
            if (false == bSeisCase)
            {
                return 1.0;
            }

            // A seismic case with the high-intensity flag false still returns 1.0. So the table
            // below is used only when both flags are true.
            if (false == bHSeisCase)    //7度及以下
            {
                return 1.0;
            }

                // The table is keyed by element type, then check type (strength or stability),
                // then code. The two codes give different values for the same element and check.
                // Example: a column stability check gives 0.80 under Check_GB50011_2010 and 0.85
                // under Check_JGJ99_2015. Any combination not listed, such as a third code, falls
                // through to 1.0 at the end.
                if (EnElemType.ELEM_TYPE_COLM == enDgnElemType) //框架柱
                {
                    if (EnChkType.CHK_TYPE_STREH == enChkType)
                    {
                        if (VerificationCode.Check_GB50011_2010 == enCodeStandard)
                        {
                            return 0.75;
                        }
                        else if (VerificationCode.Check_JGJ99_2015 == enCodeStandard)
                        {
                            return 0.85;
                        }
                    }
                    else if (EnChkType.CHK_TYPE_STAB == enChkType)
                    {
                        if (VerificationCode.Check_GB50011_2010 == enCodeStandard)
                        {
                            return 0.80;
                        }
                        else if (VerificationCode.Check_JGJ99_2015 == enCodeStandard)
                        {
                            return 0.85;
                        }
                    }
                }
                else if (EnElemType.ELEM_TYPE_BEAM == enDgnElemType)    //框架梁
                {
                    // Beams differ between the codes only for strength, 0.75 against 0.85.
                    // Stability gives 0.80 under both codes.
                    if (EnChkType.CHK_TYPE_STREH == enChkType)
                    {
                        if (VerificationCode.Check_GB50011_2010 == enCodeStandard)
                        {
                            return 0.75;
                        }
                        else if (VerificationCode.Check_JGJ99_2015 == enCodeStandard)
                        {
                            return 0.85;
                        }
                    }
                    else if (EnChkType.CHK_TYPE_STAB == enChkType)
                    {
                        if (VerificationCode.Check_GB50011_2010 == enCodeStandard)
                        {
                            return 0.80;
                        }
                        else if (VerificationCode.Check_JGJ99_2015 == enCodeStandard)
                        {
                            return 0.80;
                        }
                    }
                }
                else if (EnElemType.ELEM_TYPE_BRACE == enDgnElemType)   //框架支撑
                {
                    // Braces: strength gives 0.75 or 0.9 and stability gives 0.80 or 0.90,
                    // depending on the code.
                    if (EnChkType.CHK_TYPE_STREH == enChkType)
                    {
                        if (VerificationCode.Check_GB50011_2010 == enCodeStandard)
                        {
                            return 0.75;
                        }
                        else if (VerificationCode.Check_JGJ99_2015 == enCodeStandard)
                        {
                            return 0.9;
                        }
                    }
                    else if (EnChkType.CHK_TYPE_STAB == enChkType)
                    {
                        if (VerificationCode.Check_GB50011_2010 == enCodeStandard)
                        {
                            return 0.80;
                        }
                        else if (VerificationCode.Check_JGJ99_2015 == enCodeStandard)
                        {
                            return 0.90;
                        }
                    }
                }
                else if (EnElemType.ELEM_TYPE_JPANEL == enDgnElemType)  //连接板
                {
                    // Joint panels take 0.75 for both check types under the 2010 code and 0.90 for
                    // both under the other code.
                    if (EnChkType.CHK_TYPE_STREH == enChkType)
                    {
                        if (VerificationCode.Check_GB50011_2010 == enCodeStandard)
                        {
                            return 0.75;
                        }
                        else if (VerificationCode.Check_JGJ99_2015 == enCodeStandard)
                        {
                            return 0.90;
                        }
                    }
                    else if (EnChkType.CHK_TYPE_STAB == enChkType)
                    {
                        if (VerificationCode.Check_GB50011_2010 == enCodeStandard)
                        {
                            return 0.75;
                        }
                        else if (VerificationCode.Check_JGJ99_2015 == enCodeStandard)
                        {
                            return 0.90;
                        }
                    }
                }
                else if (EnElemType.ELEM_TYPE_BOLT == enDgnElemType)    //螺栓连接
                {
                    // Bolts have only a strength entry, 0.75 or 0.9. A bolt stability check falls
                    // through to 1.0.
                    if (EnChkType.CHK_TYPE_STREH == enChkType)
                    {
                        if (VerificationCode.Check_GB50011_2010 == enCodeStandard)
                        {
                            return 0.75;
                        }
                        else if (VerificationCode.Check_JGJ99_2015 == enCodeStandard)
                        {
                            return 0.9;
                        }
                    }
                }
                else if (EnElemType.ELEM_TYPE_WELD == enDgnElemType)    //拼接焊接或角焊缝连接
                {
                    // Welds have only a strength entry. Under Check_JGJ99_2015 it is 1.0, so that
                    // code gives no reduction for welds.
                    if (EnChkType.CHK_TYPE_STREH == enChkType)
                    {
                        if (VerificationCode.Check_GB50011_2010 == enCodeStandard)
                        {
                            return 0.75;
                        }
                        else if (VerificationCode.Check_JGJ99_2015 == enCodeStandard)
                        {
                            return 1.0;
                        }
                    }
                }

            // Default for every element, check or code combination that did not return above.
            return 1.0;
        }

        /// <summary>
        /// 【附录D】钢构件螺孔端部撕裂计算系数
        /// </summary>
        /// <param name="dfy">钢材屈服强度</param>
        /// <returns></returns>
        public static double GetEpstionK(double dfy)
        {
            // εk = sqrt(235 / fy), so fy = 235 gives 1.0 and fy = 345 gives sqrt(0.681) ≈ 0.825.
            // The classifiers below scale their ratio limits by this value, so a stronger steel
            // gets tighter limits.
            return Math.Sqrt(235.0 / dfy);
        }

       /// <summary>
       /// 计算alpha0(13.1.3)
       /// </summary>
       /// <param name="dA">截面面积</param>
       /// <param name="dN">轴力</param>
       /// <param name="dMy">弯矩</param>
       /// <param name="dminWy">最小截面模量</param>
       /// <returns></returns>
        public static double GetAlpha0(double dA, double dN, double dMy, double dminWy)
        {
            // Computes the stress gradient factor from axial stress σN = |N|/A and bending stress
            // σM = |M|/Wmin. The formula 1 - (σN - σM)/(σN + σM) simplifies to 2σM/(σN + σM).
            // Because both terms are absolute values, the result stays between 0 (pure axial) and
            // 2 (pure bending).
            double result = 1.0;

            double dTemp = 0;

            dTemp = (Math.Abs(dN) / dA) + (Math.Abs(dMy) / dminWy);

            // Example: σN = 100 and σM = 50 give 1 - 50/150 ≈ 0.667. With N = 0, the ratio term is
            // -1 and the result is 2.
            result = 1.0 - (((Math.Abs(dN) / dA) - (Math.Abs(dMy) / dminWy)) / dTemp);

            // The exact result cannot be negative, so this only snaps floating-point noise below
            // 0.0000001 to exactly 0.
            if (result < 0.0000001)
            {
                result = 0;
            }

            return result;

        }

       
        /// <summary>
        /// 【6.2】选取材料类型（3.4.12-改动）
        /// 返回钢材牌号，用于选择计算系数
        /// </summary>
        /// <param name="dfy">钢材屈服强度</param>
        /// <returns></returns>
        public static EnStlType GetSteelType(double dfy)
        {
            // Thresholds are tested in ascending order, each with 0.001 of slack, so the first
            // grade whose nominal yield is at least fy wins. Example: fy = 300 gives Q345, fy =
            // 350 gives Q355 and fy = 235 gives Q235. Any fy at or below 235, even a negative one,
            // gives Q235. Above 460.001 the result stays STL_TYPE_NULL, which MatStrengthfGB2017
            // maps to 0.
            EnStlType enTempStlType = EnStlType.STL_TYPE_NULL;

            //根据 6.2.1
            if (dfy < 235.0 + 0.001)
            {
                enTempStlType = EnStlType.STL_TYPE_Q235;
            }
            else if (dfy < 345.0 + 0.001)
            {
                enTempStlType = EnStlType.STL_TYPE_Q345;
            }
            else if (dfy < 355.0 + 0.001)
            {
                enTempStlType = EnStlType.STL_TYPE_Q355;
            }
            else if (dfy < 390.0 + 0.001)
            {
                enTempStlType = EnStlType.STL_TYPE_Q390;
            }
            else if (dfy < 420.0 + 0.001)
            {
                enTempStlType = EnStlType.STL_TYPE_Q420;
            }
            else if (dfy < 460.0 + 0.001)
            {
                enTempStlType = EnStlType.STL_TYPE_Q460;
            }

            return enTempStlType;
        }

        /// <summary>
        /// 获取钢材强度
        /// </summary>
        /// <param name="eStlType">钢材牌号</param>
        /// <param name="eStrehType">强度类型</param>
        /// <param name="dmaxT">最大板厚</param>
        /// <param name="df">强度值，输出用</param>
        /// <returns></returns>
        public static bool GetSteelStrength(EnStlType eStlType, EnStrehType eStrehType, double dmaxT, ref double df)
        {
            // Always uses plain steel as the material, so the Q345GJ plate entry can't be reached
            // through this method. The method returns true in every case, so a zero written to df
            // is the only sign that no table entry matched.
            df = CodeParameterDef.MatStrengthfGB2017(EnMatType.MAT_TYPE_STL, eStlType, eStrehType, dmaxT);
            return true;
        }

        #region 梁截面等级划分

        /// <summary>
        /// 得到受弯杆件的截面等级
        /// </summary>
        /// <param name="sectionWrapper">verfiSectionWrapper</param>
        /// <param name="dEpsilonk">钢材牌号影响系数</param>
        /// <param name="dAlpha0">孔洞影响系数</param>
        /// <returns></returns>
        public static EnWTRClass CmpBendElemWTRClass(
            verfiSectionWrapper sectionWrapper, double dEpsilonk, double dAlpha0)
        {
            // Classifies the web from full section height SH over Tw and the flange from full
            // width SW over Tf, each with the α0-dependent limits. The ratios and limits written
            // by ref stay in these locals and are dropped. GetEffectiveSectionInfo passes h0 and
            // b0 instead of SH and SW.
            double dWeb = 0;
            double dWebquota = -1;
            EnWTRClass enWTRWeb = CmpBendElemWTRClass(
                sectionWrapper.SecType, EnBoardType.BOARD_TYPE_WEB,
                dEpsilonk, sectionWrapper.SectionData.SH,
                sectionWrapper.SectionData.Tw, ref dWeb, ref dWebquota,dAlpha0);

            double dFlag = 0;
            double dFlagquota = -1;
            EnWTRClass enWTRFlag = CmpBendElemWTRClass(
                sectionWrapper.SecType, EnBoardType.BOARD_TYPE_FLAG,
                dEpsilonk, sectionWrapper.SectionData.SW,
                sectionWrapper.SectionData.Tf, ref dFlag, ref dFlagquota, dAlpha0);

            // Takes the larger integer value as the section class. Example: web S2 and flange S4
            // give S4.
            return (EnWTRClass)Math.Max((int)enWTRWeb, (int)enWTRFlag);
        }

        /// <summary>
        /// 得到受弯杆件的截面等级
        /// </summary>
        /// <param name="enSectTypeWTR">截面类型</param>
        /// <param name="enBoardTypeWTR">截面板类型</param>
        /// <param name="dEpsilonk">钢材牌号影响系数</param>
        /// <param name="db">板件宽</param>
        /// <param name="dt">板件厚</param>
        /// <param name="dWTR">板件宽厚比具体值，输出用</param>
        /// <param name="dLimit">约束上限，输出用</param>
        /// <param name="dAlpha0">孔洞影响系数</param>
        /// <returns></returns>
        public static EnWTRClass CmpBendElemWTRClass(
            verfiSectionType enSectTypeWTR, EnBoardType enBoardTypeWTR,
            double dEpsilonk, double db, double dt, ref double dWTR, ref double dLimit, double dAlpha0)
        {
            // Outputs are reset first, so a caller sees ratio 0 and limit -1 whenever the method
            // returns early or the section and board combination has no case below.
            EnWTRClass enTempWTR = EnWTRClass.WTRCLASS_NULL;
            dWTR = 0;
            dLimit = -1;

            // A thickness below 0.001 counts as absent. The ratio is never formed, which avoids
            // dividing by zero, and the class is WTRCLASS_NULL.
            if (dt < 0.001)
            {
                return EnWTRClass.WTRCLASS_NULL;
            }

            double dTemp = db / dt;
            dWTR = dTemp;
            switch (enSectTypeWTR)
            {
                case verfiSectionType.Sec_I:
                case verfiSectionType.Sec_H:
                    {
                        #region 工字形截面，工字形、箱形截面翼缀
                        // Flange ladder with limits 9, 11, 13 and 15 times εk, each inclusive
                        // through the tolerance. The first limit not exceeded sets the class and
                        // dLimit, and its break leaves the whole switch. Example: εk = 0.825 gives
                        // limits 7.43, 9.08, 10.73 and 12.38, so b/t = 10 is S3 with dLimit 10.73.
                        if (EnBoardType.BOARD_TYPE_FLAG == enBoardTypeWTR)
                        {
                            // The S1 test runs only for a positive ratio. The later steps need the
                            // ratio to be above the previous limit, so each ratio reaches exactly
                            // one branch.
                            if (dTemp > 0)
                            {
                                if (dWTR < dEpsilonk * 9 + 0.0000001)
                                {
                                    dLimit = dEpsilonk * 9;
                                    enTempWTR = EnWTRClass.WTRCLASS_S1;
                                    break;
                                }
                            }

                            if (dWTR > dEpsilonk * 9)
                            {
                                if (dWTR < dEpsilonk * 11 + 0.0000001)
                                {
                                    dLimit = dEpsilonk * 11;
                                    enTempWTR = EnWTRClass.WTRCLASS_S2;
                                    break;
                                }
                            }

                            if (dWTR > dEpsilonk * 11)
                            {
                                if (dWTR < dEpsilonk * 13 + 0.0000001)
                                {
                                    dLimit = dEpsilonk * 13;
                                    enTempWTR = EnWTRClass.WTRCLASS_S3;
                                    break;
                                }
                            }

                            if (dWTR > dEpsilonk * 13)
                            {
                                if (dWTR < dEpsilonk * 15 + 0.0000001)
                                {
                                    dLimit = dEpsilonk * 15;
                                    enTempWTR = EnWTRClass.WTRCLASS_S4;
                                    break;
                                }
                            }

                            // The S5 test uses 20 as its upper bound, while dLimit is stored as
                            // 20εk. Every ratio not caught above, including any above 20, ends as
                            // WTRCLASS_MAX with that same stored limit.
                            if (dWTR > dEpsilonk * 15 && dWTR < 20 + 0.0000001)
                            {
                                dLimit = dEpsilonk * 20;
                                enTempWTR = EnWTRClass.WTRCLASS_S5;
                            }
                            else
                            {
                                dLimit = dEpsilonk * 20;
                                enTempWTR = EnWTRClass.WTRCLASS_MAX;
                            }
                        }
                        #endregion
                        #region 工字型、H型截面腹板
                        else if (EnBoardType.BOARD_TYPE_WEB == enBoardTypeWTR)
                        {
                            // Web limits grow with the stress gradient: (13α0^1.3 + 33)εk,
                            // (13α0^1.39 + 38)εk, (18α0^1.51 + 40)εk and (25α0^1.66 + 45)εk.
                            // Example: α0 = 2 and εk = 1 give about 65.0, 72.1, 91.3 and 124.0.
                            // With α0 = 0 they drop to 33, 38, 40 and 45 times εk.
                            if (dTemp > 0)
                            {
                                if (dWTR < (Math.Pow(dAlpha0, 1.3) * 13 + 33) * dEpsilonk + 0.0000001)
                                {
                                    dLimit = (Math.Pow(dAlpha0, 1.3) * 13 + 33) * dEpsilonk;
                                    enTempWTR = EnWTRClass.WTRCLASS_S1;
                                    break;
                                }
                            }

                            if (dWTR > (Math.Pow(dAlpha0, 1.3) * 13 + 33) * dEpsilonk)
                            {
                                if (dWTR < (Math.Pow(dAlpha0, 1.39) * 13 + 38) * dEpsilonk + 0.0000001)
                                {
                                    dLimit = (Math.Pow(dAlpha0, 1.39) * 13 + 38) * dEpsilonk;
                                    enTempWTR = EnWTRClass.WTRCLASS_S2;
                                    break;
                                }
                            }

                            if (dWTR > (Math.Pow(dAlpha0, 1.39) * 13 + 38) * dEpsilonk)
                            {
                                if (dWTR < (Math.Pow(dAlpha0, 1.51) * 18 + 40) * dEpsilonk + 0.0000001)
                                {
                                    dLimit = (Math.Pow(dAlpha0, 1.51) * 18 + 40) * dEpsilonk;
                                    enTempWTR = EnWTRClass.WTRCLASS_S3;
                                    break;
                                }
                            }

                            if (dWTR > (Math.Pow(dAlpha0, 1.51) * 18 + 40) * dEpsilonk)
                            {
                                if (dWTR < (Math.Pow(dAlpha0, 1.66) * 25 + 45) * dEpsilonk + 0.0000001)
                                {
                                    dLimit = (Math.Pow(dAlpha0, 1.66) * 25 + 45) * dEpsilonk;
                                    enTempWTR = EnWTRClass.WTRCLASS_S4;
                                    break;
                                }
                            }

                            // Beyond the S4 limit the web is S5 up to an absolute ratio of 250,
                            // not scaled by εk. Anything larger is WTRCLASS_MAX. Both outcomes
                            // report dLimit = 250.
                            if (dWTR > (Math.Pow(dAlpha0, 1.66) * 25 + 45) * dEpsilonk && dWTR < 250 + 0.0000001)
                            {
                                dLimit = 250;
                                enTempWTR = EnWTRClass.WTRCLASS_S5;
                            }
                            else
                            {
                                dLimit = 250;
                                enTempWTR = EnWTRClass.WTRCLASS_MAX;
                            }
                        }
                        #endregion
                        break;
                    }
                // For a circular tube the limits scale with εk squared: 50, 70, 90 and 100 times
                // εk². There is no S5 step, so anything above the S4 limit is WTRCLASS_MAX.
                // Example: εk = 0.825 gives εk² ≈ 0.681 and limits of about 34.0, 47.7, 61.3 and
                // 68.1.
                case verfiSectionType.Sec_OT:
                    {
                        #region 圆管截面
                        if (EnBoardType.BOARD_TYPE_FLAG == enBoardTypeWTR)
                        {
                            if (dTemp > 0)
                            {
                                if (dWTR < Math.Pow(dEpsilonk, 2) * 50 + 0.0000001)
                                {
                                    dLimit = Math.Pow(dEpsilonk, 2) * 50;
                                    enTempWTR = EnWTRClass.WTRCLASS_S1;
                                    break;
                                }
                            }

                            if (dWTR > Math.Pow(dEpsilonk, 2) * 50)
                            {
                                if (dWTR < Math.Pow(dEpsilonk, 2) * 70 + 0.0000001)
                                {
                                    dLimit = Math.Pow(dEpsilonk, 2) * 70;
                                    enTempWTR = EnWTRClass.WTRCLASS_S2;
                                    break;
                                }
                            }

                            if (dWTR > Math.Pow(dEpsilonk, 2) * 70)
                            {
                                if (dWTR < Math.Pow(dEpsilonk, 2) * 90 + 0.0000001)
                                {
                                    dLimit = Math.Pow(dEpsilonk, 2) * 90;
                                    enTempWTR = EnWTRClass.WTRCLASS_S3;
                                    break;
                                }
                            }

                            if (dWTR > Math.Pow(dEpsilonk, 2) * 90)
                            {
                                if (dWTR < Math.Pow(dEpsilonk, 2) * 100 + 0.0000001)
                                {
                                    dLimit = Math.Pow(dEpsilonk, 2) * 100;
                                    enTempWTR = EnWTRClass.WTRCLASS_S4;
                                    break;
                                }
                            }

                            dLimit = Math.Pow(dEpsilonk, 2) * 100;
                            enTempWTR = EnWTRClass.WTRCLASS_MAX;
                        }
                        #endregion
                        break;
                    }
                // Box flange limits are 30, 35, 40 and 45 times εk. As with the tube there is no
                // S5, and a ratio past 45εk becomes WTRCLASS_MAX with that limit stored.
                case verfiSectionType.Sec_Box:
                    {
                        #region
                        if (EnBoardType.BOARD_TYPE_FLAG == enBoardTypeWTR)
                        {
                            if (dTemp > 0)
                            {
                                double boardb0 = dEpsilonk * 30;
                                if (dTemp < boardb0 + 0.0000001)
                                {
                                    dLimit = boardb0;
                                    enTempWTR = EnWTRClass.WTRCLASS_S1;
                                    break;
                                }
                            }

                            if (dTemp > dEpsilonk * 30)
                            {
                                double boardb1 = dEpsilonk * 35;
                                if (dTemp < boardb1 + 0.0000001)
                                {
                                    dLimit = boardb1;
                                    enTempWTR = EnWTRClass.WTRCLASS_S2;
                                    break;
                                }
                            }

                            if (dTemp > dEpsilonk * 35)
                            {
                                double boardb2 = dEpsilonk * 40;
                                if (dTemp < boardb2 + 0.0000001)
                                {
                                    dLimit = boardb2;
                                    enTempWTR = EnWTRClass.WTRCLASS_S3;
                                    break;
                                }
                            }

                            if (dTemp > dEpsilonk * 40)
                            {
                                double boardb3 = dEpsilonk * 45;
                                if (dTemp < boardb3 + 0.0000001)
                                {
                                    dLimit = boardb3;
                                    enTempWTR = EnWTRClass.WTRCLASS_S4;
                                    break;
                                }
                            }

                            dLimit = dEpsilonk * 45;
                            enTempWTR = EnWTRClass.WTRCLASS_MAX;
                        }
                        #endregion
                        break;
                    }
                // Section types with no case end here. The outputs keep ratio 0 and limit -1 even
                // though a thickness was given.
                default:
                    {
                        return EnWTRClass.WTRCLASS_NULL;
                    }
            }

            return enTempWTR;
        }

        /// <summary>
        /// 计算受弯杆件板件双轴等级
        /// </summary>
        /// <param name="sectionWrapper">verfiSectionWrapper</param>
        /// <param name="dEpsilonk">钢材牌号影响系数</param>
        /// <returns></returns>
        public static EnWTRClass BendElemWTRClass(
            verfiSectionWrapper sectionWrapper, double dEpsilonk)
        {
            // Same flow as the first CmpBendElemWTRClass overload: web from SH/Tw, flange from
            // SW/Tf, larger class wins. It calls the fixed-limit classifier, so the result does
            // not depend on α0.
            double db_h0 = 0;
            double dHquota = -1;
            EnWTRClass enWTRWeb = BendElemWTRClass(
                sectionWrapper.SecType, EnBoardType.BOARD_TYPE_WEB,
                dEpsilonk, sectionWrapper.SectionData.SH,
                sectionWrapper.SectionData.Tw, ref db_h0, ref dHquota);

            double db_b0 = 0;
            double dBquota = -1;
            EnWTRClass enWTRFlag = BendElemWTRClass(
                sectionWrapper.SecType, EnBoardType.BOARD_TYPE_FLAG,
                dEpsilonk, sectionWrapper.SectionData.SW,
                sectionWrapper.SectionData.Tf, ref db_b0, ref dBquota);

            // Picks the governing class the same way, by larger integer value.
            return (EnWTRClass)Math.Max((int)enWTRWeb, (int)enWTRFlag);
        }

        /// <summary>
        /// 受弯杆件等级，塑性发展水平
        /// 无S6类别；可单独用于两端铰支的梁
        /// </summary>
        /// <param name="enSectTypeWTR">截面类型</param>
        /// <param name="enBoardTypeWTR">截面板件类型</param>
        /// <param name="dEpsilonk">钢材系数影响</param>
        /// <param name="db">板件宽</param>
        /// <param name="dt">板件厚</param>
        /// <param name="dWTR">板件宽厚比系数，输出用</param>
        /// <param name="dLimit">约束上限，输出用</param>
        /// <returns></returns>
        public static EnWTRClass BendElemWTRClass(
            verfiSectionType enSectTypeWTR, EnBoardType enBoardTypeWTR,
            double dEpsilonk, double db, double dt, ref double dWTR, ref double dLimit)
        {
            // Same reset-and-guard pattern as CmpBendElemWTRClass. It has no circular tube case,
            // so a tube falls into default and returns WTRCLASS_NULL.
            EnWTRClass enTempWTR = EnWTRClass.WTRCLASS_NULL;
            dWTR = 0;
            dLimit = -1;

            if (dt < 0.001)
            {
                return EnWTRClass.WTRCLASS_NULL;
            }

            double dTemp = db / dt;
            dWTR = dTemp;
            switch (enSectTypeWTR)
            {
                case verfiSectionType.Sec_I:
                case verfiSectionType.Sec_H:
                    {
                        #region 工字形截面
                        // Flange ladder identical to the α0 version: 9, 11, 13 and 15 times εk,
                        // then S5 up to 20 with dLimit 20εk, else WTRCLASS_MAX.
                        if (EnBoardType.BOARD_TYPE_FLAG == enBoardTypeWTR)
                        {
                            if (dTemp > 0)
                            {
                                if (dWTR < dEpsilonk * 9 + 0.0000001)
                                {
                                    dLimit = dEpsilonk * 9;
                                    enTempWTR = EnWTRClass.WTRCLASS_S1;
                                    break;
                                }
                            }

                            if (dWTR > dEpsilonk * 9)
                            {
                                if (dWTR < dEpsilonk * 11 + 0.0000001)
                                {
                                    dLimit = dEpsilonk * 11;
                                    enTempWTR = EnWTRClass.WTRCLASS_S2;
                                    break;
                                }
                            }

                            if (dWTR > dEpsilonk * 11)
                            {
                                if (dWTR < dEpsilonk * 13 + 0.0000001)
                                {
                                    dLimit = dEpsilonk * 13;
                                    enTempWTR = EnWTRClass.WTRCLASS_S3;
                                    break;
                                }
                            }

                            if (dWTR > dEpsilonk * 13)
                            {
                                if (dWTR < dEpsilonk * 15 + 0.0000001)
                                {
                                    dLimit = dEpsilonk * 15;
                                    enTempWTR = EnWTRClass.WTRCLASS_S4;
                                    break;
                                }
                            }

                            // Both S5 and WTRCLASS_MAX end with break, so the web region below is
                            // never reached for a flange.
                            if (dWTR > dEpsilonk * 15 && dWTR < 20 + 0.0000001)
                            {
                                dLimit = dEpsilonk * 20;
                                enTempWTR = EnWTRClass.WTRCLASS_S5;
                                break;
                            }
                            else
                            {
                                dLimit = dEpsilonk * 20;
                                enTempWTR = EnWTRClass.WTRCLASS_MAX;
                                break;
                            }

                        }
                        #endregion

                        #region 工字形截面腹板
                        else if (EnBoardType.BOARD_TYPE_WEB == enBoardTypeWTR)
                        {
                            // Fixed web limits 65, 72, 93 and 124 times εk, close to the α0
                            // version evaluated at α0 = 2. Example: εk = 1 and h0/tw = 80 give S3
                            // with dLimit 93.
                            if (dTemp > 0)
                            {
                                if (dWTR < dEpsilonk * 65 + 0.0000001)
                                {
                                    dLimit = dEpsilonk * 65;
                                    enTempWTR = EnWTRClass.WTRCLASS_S1;
                                    break;
                                }
                            }

                            if (dWTR > dEpsilonk * 65)
                            {
                                if (dWTR < dEpsilonk * 72 + 0.0000001)
                                {
                                    dLimit = dEpsilonk * 72;
                                    enTempWTR = EnWTRClass.WTRCLASS_S2;
                                    break;
                                }
                            }

                            if (dWTR > dEpsilonk * 72)
                            {
                                if (dWTR < dEpsilonk * 93 + 0.0000001)
                                {
                                    dLimit = dEpsilonk * 93;
                                    enTempWTR = EnWTRClass.WTRCLASS_S3;
                                    break;
                                }
                            }

                            if (dWTR > dEpsilonk * 93)
                            {
                                if (dWTR < dEpsilonk * 124 + 0.0000001)
                                {
                                    dLimit = dEpsilonk * 124;
                                    enTempWTR = EnWTRClass.WTRCLASS_S4;
                                    break;
                                }
                            }

                            // Unlike the α0 version, the 250 bound here is strict, so a ratio of
                            // exactly 250 becomes WTRCLASS_MAX instead of S5.
                            if (dWTR > dEpsilonk * 124 && dWTR < 250)
                            {
                                dLimit = 250;
                                enTempWTR = EnWTRClass.WTRCLASS_S5;
                            }
                            else
                            {
                                dLimit = 250;
                                enTempWTR = EnWTRClass.WTRCLASS_MAX;
                            }
                        }
                        #endregion

                        break;
                    }
                // Box flange limits here are 25, 32, 37 and 42 times εk, tighter than the 30 to 45
                // used by CmpBendElemWTRClass. A ratio past 42εk is WTRCLASS_MAX, and the box web
                // stays WTRCLASS_NULL.
                case verfiSectionType.Sec_Box:
                    {
                        #region
                        if (EnBoardType.BOARD_TYPE_FLAG == enBoardTypeWTR)
                        {
                            if (dTemp > 0)
                            {
                                if (dWTR < dEpsilonk * 25 + 0.0000001)
                                {
                                    dLimit = dEpsilonk * 25;
                                    enTempWTR = EnWTRClass.WTRCLASS_S1;
                                    break;
                                }
                            }

                            if (dWTR > dEpsilonk * 25)
                            {
                                if (dWTR < dEpsilonk * 32 + 0.0000001)
                                {
                                    dLimit = dEpsilonk * 32;
                                    enTempWTR = EnWTRClass.WTRCLASS_S2;
                                    break;
                                }
                            }

                            if (dWTR > dEpsilonk * 32)
                            {
                                if (dWTR < dEpsilonk * 37 + 0.0000001)
                                {
                                    dLimit = dEpsilonk * 37;
                                    enTempWTR = EnWTRClass.WTRCLASS_S3;
                                    break;
                                }
                            }

                            if (dWTR > dEpsilonk * 37)
                            {
                                if (dWTR < dEpsilonk * 42 + 0.0000001)
                                {
                                    dLimit = dEpsilonk * 42;
                                    enTempWTR = EnWTRClass.WTRCLASS_S4;
                                    break;
                                }
                            }

                            dLimit = dEpsilonk * 42;
                            enTempWTR = EnWTRClass.WTRCLASS_MAX;
                        }
                        #endregion

                        break;
                    }
                default:
                    {
                        return EnWTRClass.WTRCLASS_NULL;
                    }
            }

            return enTempWTR;
        }

        /// <summary>
        /// 受弯杆件
        /// 得到受弯杆件的截面有效性，计算削弱翼缘的截面
        /// </summary>
        /// <param name="enSectType">截面类型</param>
        /// <param name="dEpsilonk">钢材牌号影响系数</param>
        /// <param name="db">板件宽度（翼缘）</param>
        /// <param name="dt">板件厚度</param>
        /// <param name="dAlpha0">孔洞影响系数</param>
        /// <returns></returns>
        public static double GetEffectWidthCoef(verfiSectionType enSectType,
            double dEpsilonk, double db, double dt, double dAlpha0)
        {
            // Effective width factor ρ for a plate under a stress gradient. First kσ = 16 /
            // (sqrt((2 - α0)² + 0.112α0²) + (2 - α0)). Then λn = (b/t) / (28.1·sqrt(kσ)) / εk. ρ =
            // (1 - 0.19/λn)/λn when λn > 0.75, and 1 otherwise.
            double dTemp1;
            double dTemp2;

            double result = 1;
            switch (enSectType)
            {
                case verfiSectionType.Sec_I:
                case verfiSectionType.Sec_H:
                case verfiSectionType.Sec_Box:
                    {
                        // A thickness under 0.001 returns full effectiveness instead of dividing
                        // by zero.
                        if (dt < 0.001)
                        {
                            return 1;
                        }

                        dTemp1 = 2 - dAlpha0;
                        double dTemp3 = 16 / (Math.Sqrt(Math.Pow(dTemp1, 2) + dAlpha0 * 0.112 * dAlpha0) + dTemp1);
                        dTemp2 = (db / dt / (Math.Sqrt(dTemp3) * 28.1)) / dEpsilonk;

                        if (dTemp2 > 0.75 + 0.0000001)
                        {
                            // Example: b/t = 150 with εk = 1 and α0 = 2 gives λn ≈ 1.092, so ρ =
                            // (1 - 0.174)/1.092 ≈ 0.756.
                            result = (1 - 0.19 / dTemp2) * (1 / dTemp2);
                        }
                        break;
                    }
            }
            return result;
        }

        /// <summary>
        /// 受弯杆件
        /// 钢梁腹板计算高度
        /// </summary>
        /// <param name="dHw">腹板高度</param>
        /// <param name="dAlpha0">应力梯度系数</param>
        /// <returns></returns>
        public static double GetHc(double dHw, double dAlpha0)
        {
            // Compressed web depth. With α0 above 1 it is hw/α0; otherwise the full web counts as
            // compressed. Example: hw = 500 and α0 = 2 give hc = 250, while α0 = 0.8 keeps 500.
            double dHc = dHw;
            if (dAlpha0 > 1.0 + 0.0000001)
            {
                dHc = dHw /dAlpha0;
            }
            return dHc;
        }

        /// <summary>
        /// 初始化有效截面结构体
        /// </summary>
        /// <param name="sectionWrapper">verfiSectionWrapper</param>
        /// <returns></returns>
        public static EffectiveSectionInfo InitEffectiveSectionInfo(verfiSectionWrapper sectionWrapper)
        {
            // Fills the result with gross section values, so every early return from the getters
            // below hands back a usable full-section result. bEffect false marks that no reduction
            // was applied. Ratios 0 and limits -1 match what the classifiers write when they leave
            // a value unset.
            EffectiveSectionInfo effectTemp = new EffectiveSectionInfo();
            effectTemp.bEffect = false;
            effectTemp.dAe = sectionWrapper.SectionData.Area;
            effectTemp.dNetCoeff = sectionWrapper.NetCoeff;

            effectTemp.enSectWTRClass = EnWTRClass.WTRCLASS_NULL;
            effectTemp.enFlagWTRClass = EnWTRClass.WTRCLASS_NULL;
            effectTemp.enWebWTRClass = EnWTRClass.WTRCLASS_NULL;

            effectTemp.enSectType = sectionWrapper.SecType;
            effectTemp.ex = 0;
            effectTemp.ey = 0;
            effectTemp.Ixc = sectionWrapper.Ix;
            effectTemp.Iyc = sectionWrapper.Iy;
            effectTemp.Wxc1 = sectionWrapper.Wx1;
            effectTemp.Wxc2 = sectionWrapper.Wx2;
            effectTemp.Wyc1 = sectionWrapper.Wy1;
            effectTemp.Wyc2 = sectionWrapper.Wy2;
            effectTemp.CToL = sectionWrapper.SectionData.CToL;
            effectTemp.CToB = sectionWrapper.SectionData.CToB;

            effectTemp.dFlagWTR = 0;
            effectTemp.dFlagWTRLimit = -1;
            effectTemp.bFlagWTRExceedLimit = false;

            effectTemp.dWebWTR = 0;
            effectTemp.dWebWTRLimit = -1;
            effectTemp.bWebWTRExceedLimit = false;

            // The effective flange width starts as the full width SW and the web factor as 1, so
            // both stay neutral unless the reduction path overwrites them.
            effectTemp.dFlagCalcWe = sectionWrapper.SectionData.SW;
            effectTemp.dWebCalcCoeff = 1;

            return effectTemp;
        }

        /// <summary>
        /// 获取受弯杆件的有效截面信息
        /// </summary>
        /// <param name="eStandardCode">设计规范</param>
        /// <param name="bPushEle">是否受压构件</param>
        /// <param name="sectionWrapper">verfiSectionWrapper</param>
        /// <param name="eElemTypeWTR">宽厚比构件类型</param>
        /// <param name="dEpsilonk">钢材牌号影响系数</param>
        /// <param name="dAlpha0">应力梯度系数</param>
        /// <returns></returns>
        public static EffectiveSectionInfo GetEffectiveSectionInfo(VerificationCode eStandardCode, bool bPushEle,
           verfiSectionWrapper sectionWrapper, EnElemTypeWTR eElemTypeWTR, double dEpsilonk, double dAlpha0)
        {
            // Any code other than Check_GB50017_2017 gets the gross section straight back, with
            // all classes left at WTRCLASS_NULL.
            EffectiveSectionInfo effectTemp = InitEffectiveSectionInfo(sectionWrapper);

            if (VerificationCode.Check_GB50017_2017 != eStandardCode)
            {
                return effectTemp;
            }
            #region 当前获取各分量的截面等级
            // An axial element is graded with the α0-dependent limits, but only when it is marked
            // as compressed. A bending element uses the fixed limits. Both use the clear
            // dimensions b0 and h0 rather than the outer SW and SH. Ratios and limits go straight
            // into the result fields by ref. Any other element type leaves both classes unset.
            if (EnElemTypeWTR.WTR_ELEM_TYPE_AXIS == eElemTypeWTR)
            {
                if (bPushEle)
                {
                    effectTemp.enFlagWTRClass = CmpBendElemWTRClass(sectionWrapper.SecType,
                        EnBoardType.BOARD_TYPE_FLAG, dEpsilonk, sectionWrapper.b0,
                        sectionWrapper.SectionData.Tf, ref effectTemp.dFlagWTR, ref effectTemp.dFlagWTRLimit,dAlpha0);

                    effectTemp.enWebWTRClass = CmpBendElemWTRClass(sectionWrapper.SecType,
                        EnBoardType.BOARD_TYPE_WEB, dEpsilonk, sectionWrapper.h0,
                        sectionWrapper.SectionData.Tw, ref effectTemp.dWebWTR, ref effectTemp.dWebWTRLimit, dAlpha0);
                }
            }
            else if (EnElemTypeWTR.WTR_ELEM_TYPE_BEND == eElemTypeWTR)
            {
                effectTemp.enFlagWTRClass = BendElemWTRClass(sectionWrapper.SecType, EnBoardType.BOARD_TYPE_FLAG, dEpsilonk,
                 sectionWrapper.b0, sectionWrapper.SectionData.Tf, ref effectTemp.dFlagWTR, ref effectTemp.dFlagWTRLimit);

                effectTemp.enWebWTRClass = BendElemWTRClass(sectionWrapper.SecType, EnBoardType.BOARD_TYPE_WEB, dEpsilonk,
                sectionWrapper.h0, sectionWrapper.SectionData.Tw, ref effectTemp.dWebWTR, ref effectTemp.dWebWTRLimit);
            }

            // The section class is the larger of the flange and web classes.
            effectTemp.enSectWTRClass = (EnWTRClass)Math.Max((int)effectTemp.enFlagWTRClass, (int)effectTemp.enWebWTRClass);
            #endregion

            #region 按相关规范和构件类型取得有效截面信息
            verfiSectionType enSectType = sectionWrapper.SecType;
            // Only I, H and box sections get reduced properties. Other types return with just the
            // class fields filled.
            switch (enSectType)
            {
                case verfiSectionType.Sec_I:
                case verfiSectionType.Sec_H:
                case verfiSectionType.Sec_Box:
                    {
                        #region 工字形截面
                        //翼缘、腹板均不超过S4级时按全截面计算
                        if ((int)effectTemp.enFlagWTRClass <= ((int)EnWTRClass.WTRCLASS_S4) && (int)effectTemp.enWebWTRClass <= ((int)EnWTRClass.WTRCLASS_S4))
                        {
                            // Returns the gross properties, now carrying the class, ratio and
                            // limit fields filled above.
                            return effectTemp;
                        }

                        // From here the area and inertia are rebuilt from strips: two flanges of
                        // effective width, an upper web strip under the top flange, and a lower
                        // web strip on the bottom flange. The web length between the two strips is
                        // left out.
                        effectTemp.bEffect = true;

                        double dHw = sectionWrapper.hw;

                        {
                            // ρ comes from the full web height hw, not h0. Then hce = ρ·hc is the
                            // effective compressed depth and dHceToHw = (1 - ρ)·hc is the lost
                            // length. The upper strip is 0.4·hce when α0 > 1, otherwise 2·hce/(α0
                            // + 4). The two formulas agree at α0 = 1, and α0 = 0 gives 0.5·hce.
                            double dHwkEpsilonT23_temp1 = GetEffectWidthCoef(enSectType, dEpsilonk, dHw, sectionWrapper.SectionData.Tw, dAlpha0);
                            double dHc = GetHc(dHw, dAlpha0);
                            double dHce = dHc * dHwkEpsilonT23_temp1;
                            double dHceToHw = (1 - dHwkEpsilonT23_temp1) * dHc;
                            double dHwke = dHce * 0.4;
                            if (dAlpha0 < 1.0 + 0.0000001)
                            {
                                dHwke = dHce * 2 / (dAlpha0 + 4);
                            }
                            // dWebCalcCoeff keeps ρ so callers can see how much of the compressed
                            // web was counted.
                            effectTemp.dWebCalcCoeff = dHwkEpsilonT23_temp1;
                           
                            // Web height kept as the lower effective strip. It is the full web
                            // height minus the part lost to the width factor ((1 - ρ)·hc) and
                            // minus the upper strip dHwke. Example: hw = 500 and α0 = 2 give hc =
                            // 250; ρ = 0.8 gives hce = 200 and removes 50; dHwke = 80, so dhw = 370.
                            double dhw = dHw - dHceToHw - dHwke;
                            // dHwWe starts as hce, but every branch below overwrites it. From here
                            // on it holds the effective flange width, not a web depth.
                            double dHwWe = dHce;

                            if (  effectTemp.enFlagWTRClass > EnWTRClass.WTRCLASS_S4 )
                            {
                                
                                if (enSectType == verfiSectionType.Sec_H
                                   || enSectType == verfiSectionType.Sec_I)
                                {
                                    double dtemp = (dEpsilonk * 15)   ;
                                    dHwWe = sectionWrapper.SectionData.Tf * dtemp;
                                    double dWe = sectionWrapper.SectionData.Tw + dHwWe * 2;
                                    dHwWe = dWe;
                                }
                                else//箱型
                                {
                                    dHwWe = sectionWrapper.SectionData.SW;
                                }
                            }
                            else
                            {
                                dHwWe = sectionWrapper.SectionData.SW;
                            }
                            // The chosen flange width is stored for callers as dFlagCalcWe.
                            effectTemp.dFlagCalcWe = dHwWe;

                            // Area build-up: the two flanges give 2·tf·we. Then the upper strip
                            // tw·dHwke and the lower strip tw·dhw are added, each doubled for a
                            // box because it has two webs. The running first moment about the
                            // bottom edge starts with the top flange centroid at SH - tf/2 and the
                            // bottom flange at tf/2.
                            double dwtAeR1_tempW1 = sectionWrapper.SectionData.Tf * dHwWe;
                            double dwtAeR1_tempW2 = (dwtAeR1_tempW1 * 2 + 0);

                            double dCToBR1_tempW1 = sectionWrapper.SectionData.Tf * 0.5;
                            double dCToBR1_tempW2 = (sectionWrapper.SectionData.SH - dCToBR1_tempW1) * dwtAeR1_tempW1 + (dCToBR1_tempW1 * dwtAeR1_tempW1 + 0);

                            // The upper strip hangs directly below the top flange, so its centroid
                            // is SH - tf - dHwke/2 from the bottom.
                            double dwtAeR2_tempW1 = sectionWrapper.SectionData.Tw * dHwke;
                            if (enSectType == verfiSectionType.Sec_Box)
                            {
                                dwtAeR2_tempW1 = dwtAeR2_tempW1 * 2;
                            }

                            dwtAeR1_tempW2 += dwtAeR2_tempW1;

                            double dCToBR2_tempW1 = dHwke * 0.5;
                            dCToBR1_tempW2 += (sectionWrapper.SectionData.SH - sectionWrapper.SectionData.Tf - dCToBR2_tempW1) * dwtAeR2_tempW1;

                            // The lower strip sits on the bottom flange, with its centroid at tf +
                            // dhw/2. Together with the upper strip this leaves a gap of (1 - ρ)·hc
                            // in the web.
                            double dwtAeR3_tempW1 = sectionWrapper.SectionData.Tw * dhw;
                            if (enSectType == verfiSectionType.Sec_Box)
                            {
                                dwtAeR3_tempW1 = dwtAeR3_tempW1 * 2;
                            }

                            dwtAeR1_tempW2 += dwtAeR3_tempW1;

                            double dCToBR3_tempW1 = dhw * 0.5;
                            // Centroid height dCToB = ΣA·y / ΣA. It is measured from the bottom
                            // edge and feeds every parallel-axis term and section modulus below.
                            double dCToB = ((sectionWrapper.SectionData.Tf + dCToBR3_tempW1) * dwtAeR3_tempW1 + dCToBR1_tempW2) / dwtAeR1_tempW2;

                            effectTemp.dAe = dwtAeR1_tempW2;
                            // ex is the centroid shift from mid-height. ey stays 0 because all
                            // strips are symmetric about the vertical axis.
                            effectTemp.ex = dCToB - sectionWrapper.SectionData.SH * 0.5;

                            effectTemp.ey = 0;
                            // Flange inertia by parallel axis. Each flange adds its own tf³·we/12
                            // plus tf·we times the squared distance from its centroid to dCToB,
                            // top flange first and bottom flange on the next lines. For Iyc each
                            // flange adds tf·we³/12.
                            effectTemp.Ixc = Math.Pow(sectionWrapper.SectionData.Tf, 3) * dHwWe / 12 + 0;
                            effectTemp.Ixc += (sectionWrapper.SectionData.SH - sectionWrapper.SectionData.Tf * 0.5 - dCToB) * (sectionWrapper.SectionData.Tf * dHwWe) * (sectionWrapper.SectionData.SH - sectionWrapper.SectionData.Tf * 0.5 - dCToB);

                            effectTemp.Iyc = sectionWrapper.SectionData.Tf * Math.Pow(dHwWe, 3) / 12 + 0;
                            effectTemp.Ixc += Math.Pow(sectionWrapper.SectionData.Tf, 3) * dHwWe / 12;
                            effectTemp.Ixc += (sectionWrapper.SectionData.Tf * 0.5 - dCToB) * (sectionWrapper.SectionData.Tf * dHwWe) * (sectionWrapper.SectionData.Tf * 0.5 - dCToB);
                            effectTemp.Iyc += sectionWrapper.SectionData.Tf * Math.Pow(dHwWe, 3) / 12;

                            // Upper strip: about x it adds its own tw·dHwke³/12 plus area times
                            // squared offset from dCToB. About y it adds tw³·dHwke/12. For a box
                            // both terms are doubled, and Iy also gets area times (SW/2 - tw/2)²,
                            // because each web sits off the centreline.
                            double dtempT1 = sectionWrapper.SectionData.Tw * dHwke;
                            double dtempT3 = sectionWrapper.SectionData.SH - sectionWrapper.SectionData.Tf - dCToBR2_tempW1 - dCToB;
                            double dtempIx1 = sectionWrapper.SectionData.Tw * Math.Pow(dHwke, 3) / 12 + dtempT3 * dtempT1 * dtempT3;
                            double dtempT2 = Math.Pow(sectionWrapper.SectionData.Tw, 3) * dHwke / 12;

                            if (enSectType == verfiSectionType.Sec_Box)
                            {
                                dtempIx1 = dtempIx1 * 2;
                                double dtempT9 = Math.Pow(sectionWrapper.SectionData.SW * 0.5 - sectionWrapper.SectionData.Tw * 0.5, 2) * dtempT1;
                                dtempT2 = 2 * (dtempT2 + dtempT9);
                            }
                            effectTemp.Ixc += dtempIx1;
                            effectTemp.Iyc += dtempT2;

                            // Lower strip, treated the same way as the upper one, with its offset
                            // measured from tf + dhw/2.
                            double dtempt4 = sectionWrapper.SectionData.Tw * dhw;
                            double dtempT5 = sectionWrapper.SectionData.Tf + dCToBR3_tempW1;
                            double dtempT6 = sectionWrapper.SectionData.Tw * Math.Pow(dhw, 3) / 12 + (dtempT5 - dCToB) * dtempt4 * (dtempT5 - dCToB);
                            dtempT2 = Math.Pow(sectionWrapper.SectionData.Tw, 3) * dhw / 12;

                            if (enSectType == verfiSectionType.Sec_Box)
                            {
                                dtempT6 = dtempT6 * 2;
                                double dtempT8 = sectionWrapper.SectionData.SW * 0.5;
                                double dtempT7 = Math.Pow(dtempT8 - sectionWrapper.SectionData.Tw * 0.5, 2) * dtempt4;
                                dtempT2 = 2 * (dtempT2 + dtempT7);
                            }
                            effectTemp.Ixc += dtempT6;
                            effectTemp.Iyc += dtempT2;
                            // Stores the new centroid. CToL becomes half the effective flange
                            // width, the lever arm used for the y moduli.
                            effectTemp.CToB = dCToB;
                            double dTempT2 = dHwWe * 0.5;
                            effectTemp.CToL = dTempT2 - 0;

                            // Wxc1 divides by the distance to the top fibre (SH - dCToB) and Wxc2
                            // by the distance to the bottom fibre (dCToB). The y moduli are equal
                            // on both sides because the strips are symmetric.
                            effectTemp.Wxc1 = effectTemp.Ixc / (sectionWrapper.SectionData.SH - dCToB);
                            effectTemp.Wxc2 = effectTemp.Ixc / dCToB;
                            double dWyc = effectTemp.Iyc / dTempT2;
                            effectTemp.Wyc1 = dWyc;
                            effectTemp.Wyc2 = dWyc;
                            break;
                        }
                        #endregion
                    }
                // Sections without a reduction rule return with only their class fields filled.
                default:
                    {
                        return effectTemp;
                    }
            }
            #endregion

            return effectTemp;
        }
        #endregion

        #region 
        /// <summary>
        /// 得到轴心受压杆件板件的宽厚比等级
        /// </summary>
        /// <param name="enSectTypeWTR">截面类型</param>
        /// <param name="enBoardTypeWTR">截面板件类型</param>
        /// <param name="dEpsilonk">钢材牌号影响系数</param>
        /// <param name="fLamda">构件长细比</param>
        /// <param name="db">板件宽</param>
        /// <param name="dt">板件厚</param>
        /// <param name="dWTR">板件宽厚比具体值，输出用</param>
        /// <param name="dLimit">约束上限，输出用</param>
        /// <param name="fAlpha">放大系数</param>
        /// <returns></returns>
        public static EnWTRClass AxisElemWTRClass(
           verfiSectionType enSectTypeWTR, EnBoardType enBoardTypeWTR,
           double dEpsilonk, double fLamda, double db, double dt, ref double dWTR, ref double dLimit, double fAlpha)
        {
            EnWTRClass enTempWTR = EnWTRClass.WTRCLASS_NULL;
            dWTR = 0;
            dLimit = -1;

            // Same zero-thickness guard as the bending classifiers. The ratio stays 0 and the
            // limit -1.
            if (dt < 0.001)
            {
                return EnWTRClass.WTRCLASS_NULL;
            }

            dWTR = db / dt;
            switch (enSectTypeWTR)
            {
                case verfiSectionType.Sec_I:
                case verfiSectionType.Sec_H:
                    {
                        #region 工字形截面，工字形、箱形截面翼缀
                        if (EnBoardType.BOARD_TYPE_FLAG == enBoardTypeWTR)
                        {
                            // The I/H flange limit is (0.1λ + 10)·εk·fAlpha. Only a ratio above
                            // it, beyond the tolerance, is marked S5.
                            double quota = (fLamda * 0.1 + 10) * dEpsilonk * fAlpha;
                            dLimit = quota;
                            if (dWTR > quota + 0.0000001)
                            {
                                enTempWTR = EnWTRClass.WTRCLASS_S5;
                            }
                        }
                        #endregion

                        #region 工字型、H型截面腹板
                        else if (EnBoardType.BOARD_TYPE_WEB == enBoardTypeWTR)
                        {
                            // The I/H web limit is (0.5λ + 25)·εk·fAlpha.
                            double quota = (fLamda * 0.5 + 25) * dEpsilonk * fAlpha;
                            dLimit = quota;
                            if (dWTR > quota + 0.0000001)
                            {
                                enTempWTR = EnWTRClass.WTRCLASS_S5;
                            }
                        }
                        #endregion
                        break;
                    }
                // Channels and, further down, O, OT and TC sections have no limit here. The class
                // stays WTRCLASS_NULL and dLimit stays -1.
                case verfiSectionType.Sec_C:
                    {
                        break;
                    }
                case verfiSectionType.Sec_L:
                case verfiSectionType.Sec_EL:
                    {
                        #region 角钢
                        // Angles are checked only as the web board. A flange request leaves the
                        // class unset.
                        if (EnBoardType.BOARD_TYPE_WEB == enBoardTypeWTR)
                        {
                            // For λ ≤ 80εk the leg limit is 15εk·fAlpha.
                            if (fLamda < dEpsilonk * 80 + 0.0000001)
                            {
                                double quota = dEpsilonk * 15 * fAlpha;
                                dLimit = quota;
                                if (dWTR > quota + 0.0000001)
                                {
                                    enTempWTR = EnWTRClass.WTRCLASS_S5;
                                }
                            }
                            else
                            {
                                // For larger λ the limit is (5εk + 0.125λ)·fAlpha, and the λ term
                                // is not scaled by εk. With εk = 1 the two formulas meet at λ =
                                // 80, both giving 15. λ = 100 gives 17.5.
                                double quota = (dEpsilonk * 5 + fLamda * 0.125) * fAlpha;
                                dLimit = quota;
                                if (dWTR > quota + 0.0000001)
                                {
                                    enTempWTR = EnWTRClass.WTRCLASS_S5;
                                }
                            }
                        }
                        #endregion
                        break;
                    }
                case verfiSectionType.Sec_O:
                    {

                        break;
                    }
                case verfiSectionType.Sec_OT:
                    {
                        break;
                    }
                case verfiSectionType.Sec_TC:
                    {
                        break;
                    }
                case verfiSectionType.Sec_TLL:
                case verfiSectionType.Sec_TSL:
                case verfiSectionType.Sec_TEL:
                    {
                        #region T型钢
                        if (EnBoardType.BOARD_TYPE_FLAG == enBoardTypeWTR)
                        {
                            double quota = (fLamda * 0.1 + 10) * dEpsilonk * fAlpha;
                            dLimit = quota;
                            if (dWTR > quota + 0.0000001)
                            {
                                enTempWTR = EnWTRClass.WTRCLASS_S5;
                            }
                        }
                        else if (EnBoardType.BOARD_TYPE_WEB == enBoardTypeWTR)
                        {
                            double quota = (fLamda * 0.2 + 15) * dEpsilonk * fAlpha;
                            dLimit = quota;
                            if (dWTR > quota + 0.0000001)
                            {
                                enTempWTR = EnWTRClass.WTRCLASS_S5;
                            }
                        }
                        #endregion
                        break;
                    }
                case verfiSectionType.Sec_Box:
                    {
                        #region
                        // A box flange limit is 40εk·fAlpha and does not depend on λ. A box web
                        // request leaves the class unset.
                        if (EnBoardType.BOARD_TYPE_FLAG == enBoardTypeWTR)
                        {
                            double quota = dEpsilonk * 40 * fAlpha;
                            dLimit = quota;
                            if (dWTR > quota + 0.0000001)
                            {
                                enTempWTR = EnWTRClass.WTRCLASS_S5;
                            }
                        }
                        #endregion
                        break;
                    }
                // Section types with no case return WTRCLASS_NULL with the reset outputs.
                default:
                    {
                        return EnWTRClass.WTRCLASS_NULL;
                    }
            }

            return enTempWTR;
        }

        /// <summary>
        /// 获取轴力杆件的有效截面信息
        /// </summary>
        /// <param name="eStandardCode">设计规范</param>
        /// <param name="sectionWrapper">verfiSectionWrapper</param>
        /// <param name="bPushElem">是否受压构件</param>
        /// <param name="dEpsilonk">钢材牌号影响系数</param>
        /// <param name="fLamda">构件长细比</param>
        /// <param name="fAlpha">放大系数</param>
        /// <returns></returns>
        public static EffectiveSectionInfo GetAxisElemEffectiveSectionInfo(
            VerificationCode eStandardCode, verfiSectionWrapper sectionWrapper, bool bPushElem, double dEpsilonk, double fLamda, double fAlpha)
        {
            // Codes other than Check_GB50017_2017, and members not in compression, get the gross
            // section with classes unset.
            EffectiveSectionInfo effectTemp = InitEffectiveSectionInfo(sectionWrapper);

            if (VerificationCode.Check_GB50017_2017 != eStandardCode)
            {
                return effectTemp;
            }

            if (!bPushElem)
            {
                return effectTemp;
            }
            // Slenderness is clamped to the range 30 to 100 before both the grading and the
            // reduction below. Example: λ = 150 is treated as 100 and λ = 10 as 30.
            if (fLamda < 30)
                fLamda = 30;
            if (fLamda > 100)
                fLamda = 100;
            #region 获取各分量的截面等级
            // Chooses which plates to grade: flange and web for I, H and T shapes, only the leg
            // (web board from h0/tw) for angles, and only the flange for a box. C, O, OT and TC
            // return here with no grading.
            switch (sectionWrapper.SecType)
            {
                case verfiSectionType.Sec_H:
                case verfiSectionType.Sec_I:
                    {
                        effectTemp.enFlagWTRClass = AxisElemWTRClass(sectionWrapper.SecType, EnBoardType.BOARD_TYPE_FLAG, dEpsilonk,
                            fLamda, sectionWrapper.b0, sectionWrapper.SectionData.Tf, ref effectTemp.dFlagWTR, ref effectTemp.dFlagWTRLimit, fAlpha);
                        effectTemp.enWebWTRClass = AxisElemWTRClass(sectionWrapper.SecType, EnBoardType.BOARD_TYPE_WEB, dEpsilonk,
                            fLamda, sectionWrapper.h0, sectionWrapper.SectionData.Tw, ref effectTemp.dWebWTR, ref effectTemp.dWebWTRLimit, fAlpha);
                        break;
                    }
                case verfiSectionType.Sec_C:
                    {
                        return effectTemp;
                    }
                case verfiSectionType.Sec_L:
                case verfiSectionType.Sec_EL:
                    {
                        effectTemp.enWebWTRClass = AxisElemWTRClass(sectionWrapper.SecType, EnBoardType.BOARD_TYPE_WEB, dEpsilonk,
                            fLamda, sectionWrapper.h0, sectionWrapper.SectionData.Tw, ref effectTemp.dWebWTR, ref effectTemp.dWebWTRLimit, fAlpha);
                        break;
                    }
                case verfiSectionType.Sec_O:
                    {
                        return effectTemp;
                    }
                case verfiSectionType.Sec_OT:
                    {
                        return effectTemp;
                    }
                case verfiSectionType.Sec_TC:
                    {
                        return effectTemp;
                    }
                case verfiSectionType.Sec_TLL:
                case verfiSectionType.Sec_TSL:
                case verfiSectionType.Sec_TEL:
                    {
                        effectTemp.enFlagWTRClass = AxisElemWTRClass(sectionWrapper.SecType, EnBoardType.BOARD_TYPE_FLAG, dEpsilonk,
                            fLamda, sectionWrapper.b0, sectionWrapper.SectionData.Tf, ref effectTemp.dFlagWTR, ref effectTemp.dFlagWTRLimit, fAlpha);
                        effectTemp.enWebWTRClass = AxisElemWTRClass(sectionWrapper.SecType, EnBoardType.BOARD_TYPE_WEB, dEpsilonk,
                            fLamda, sectionWrapper.h0, sectionWrapper.SectionData.Tw, ref effectTemp.dWebWTR, ref effectTemp.dWebWTRLimit, fAlpha);
                        break;
                    }
                case verfiSectionType.Sec_Box:
                    {
                        effectTemp.enFlagWTRClass = AxisElemWTRClass(sectionWrapper.SecType, EnBoardType.BOARD_TYPE_FLAG, dEpsilonk,
                            fLamda, sectionWrapper.b0, sectionWrapper.SectionData.Tf, ref effectTemp.dFlagWTR, ref effectTemp.dFlagWTRLimit, fAlpha);
                        break;
                    }
                default:
                    {
                        return effectTemp;
                    }
            }

            // Each flag is true when the ratio is at or below its limit plus the tolerance. A
            // plate that was not graded keeps ratio 0 and limit -1, so its flag is false.
            effectTemp.bFlagWTRExceedLimit = (effectTemp.dFlagWTR < (effectTemp.dFlagWTRLimit + 0.0000001)) ? true : false;
            effectTemp.bWebWTRExceedLimit = (effectTemp.dWebWTR < (effectTemp.dWebWTRLimit + 0.0000001)) ? true : false;
            // The section class is again the larger integer of the two plate classes.
            effectTemp.enSectWTRClass = (EnWTRClass)Math.Max((int)effectTemp.enFlagWTRClass, (int)effectTemp.enWebWTRClass);
            #endregion

            #region 按相关规范和构件类型取得有效截面信息
            // This classifier assigns only S5, so any reduction here comes from a plate that went
            // past its limit.
            if ((int)effectTemp.enFlagWTRClass <= ((int)EnWTRClass.WTRCLASS_S4)
                && (int)effectTemp.enWebWTRClass <= ((int)EnWTRClass.WTRCLASS_S4))
            {
                //板件均不超过S4级，按全截面计算
                return effectTemp;
            }

            effectTemp.bEffect = true;
            verfiSectionType enSectType = sectionWrapper.SecType;
            switch (enSectType)
            {
                case verfiSectionType.Sec_H:
                case verfiSectionType.Sec_I:
                    {
                        #region 工字形截面
                        // I/H web factor. When λ > 52εk, ρ = (29εk + 0.25λ)/(h0/tw). Otherwise,
                        // when h0/tw > 42εk, λn = (h0/tw)/(56.2εk) and ρ = (1 - 0.19/λn)/λn. The
                        // result is capped at 1. Example: εk = 1, λ = 40 and h0/tw = 60 give λn ≈
                        // 1.068 and ρ ≈ 0.770. With λ = 80 instead, ρ = 49/60 ≈ 0.817.
                        double dhWk = 1;
                        double dhWkTemp = sectionWrapper.h0 / sectionWrapper.SectionData.Tw;
                        if (fLamda > (dEpsilonk * 52) + 0.0000001)
                        {
                            dhWk = (dEpsilonk * 29 + fLamda * 0.25) / dhWkTemp;
                        }
                        else if (dhWkTemp > (dEpsilonk * 42) + 0.0000001)
                        {
                            double dtempT1 = dhWkTemp / (dEpsilonk * 56.2);
                            dhWk = (1 - 0.19 / dtempT1) / dtempT1;
                        }
                        dhWk = Math.Min(dhWk, 1);
                        // The effective area reduces only the web, tw·h0·ρ. Both flanges count at
                        // full width SW·tf, whatever their class.
                        effectTemp.dWebCalcCoeff = dhWk;
                        double dAeItemp = sectionWrapper.SectionData.SW * sectionWrapper.SectionData.Tf;
                        double dAeItemp2 = dAeItemp * 2;
                        effectTemp.dAe = sectionWrapper.SectionData.Tw * (sectionWrapper.h0 * dhWk) + dAeItemp2;
                        #endregion
                        break;
                    }
                case verfiSectionType.Sec_L:
                case verfiSectionType.Sec_EL:
                case verfiSectionType.Sec_Box:
                case verfiSectionType.Sec_O:
                    {
                        #region 箱型截面
                        double dwk = 1;
                        double dwkTemp2 = sectionWrapper.h0 / sectionWrapper.SectionData.Tw;
                        // Angle leg and box web factor. When λ > 80εk, ρ = (0.13λ + 5εk)/(h0/tw).
                        // Otherwise, when h0/tw > 15εk, λn = (h0/tw)/(16.8εk) and ρ = (1 -
                        // 0.1/λn)/λn. The result is capped at 1.
                        if (fLamda > (dEpsilonk * 80) + 0.0000001)
                        {
                            dwk = (fLamda * 0.13 + dEpsilonk * 5) / dwkTemp2;
                        }
                        else if (dwkTemp2 > (dEpsilonk * 15) + 0.0000001)
                        {
                            double dtempT1 = dwkTemp2 / (dEpsilonk * 16.8);
                            dwk = (1 - 0.1 / dtempT1) / dtempT1;
                        }
                        // Example: εk = 1, λ = 50 and h0/tw = 30 give λn ≈ 1.786 and ρ ≈ 0.529. A
                        // λ above 80εk uses the slenderness formula instead, and either result is
                        // capped at 1.
                        dwk = Math.Min(dwk, 1);
                        effectTemp.dWebCalcCoeff = dwk;
                        double dAeItemp = sectionWrapper.SectionData.SW * sectionWrapper.SectionData.Tf;
                        // This effective area uses hw rather than h0 for the reduced web and adds
                        // one SW·tf term, not two. The factor itself was computed from h0.
                        effectTemp.dAe = sectionWrapper.SectionData.Tw * (sectionWrapper.hw * dwk) + dAeItemp;
                        #endregion
                        break;
                    }
                // Any other section type reaching this point keeps the gross area and only the
                // class fields.
                default:
                    {
                        return effectTemp;
                    }
            }
            #endregion

            return effectTemp;
        }
        #endregion

        /// <summary>
        /// 获取截面塑性发展系数
        /// </summary>
        /// <param name="sectionWrapper">verfiSectionWrapper</param>
        /// <returns></returns>
        public static double GetSectionYita(verfiSectionWrapper sectionWrapper)
        {
            // Plastic development factor: 0.7 for circular tube, open round and box sections, and
            // 1.0 for every other section type.
            double result = 1.0;
            if (sectionWrapper.SecType == verfiSectionType.Sec_O
                || sectionWrapper.SecType == verfiSectionType.Sec_OT
                || sectionWrapper.SecType == verfiSectionType.Sec_Box)//圆管、箱形
            {
                result = 0.7;
            }
            return result;
        }
    }
}
