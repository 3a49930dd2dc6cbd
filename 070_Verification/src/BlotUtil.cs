/*
 * Static helpers for bolted-connection checks. One method looks up a bolt strength value from the
 * bolt type, grade, steel, strength kind and element category. Two methods map a bolt diameter to
 * a thread effective diameter and a washer inner diameter. Area, edge-distance and spacing helpers
 * build on those two tables, so GetAe depends on GetDe and the four distance limits all scale the
 * result of GetD0. The layout methods read a NodeLayout by ref and choose a pattern from
 * LayoutType: 1 is a circle, 2 a full rectangular grid and 3 a rectangle perimeter. They measure
 * bolt positions from the centre of the group. The class holds no fields, so calls need no order
 * and share no state.
 */
using System;

namespace Verification
{
    /// <summary>
    /// 螺栓相关计算工具类
    /// </summary>
    public class BlotUtil
    {
        /// <summary>
        /// 根据螺栓类型、强度等级、钢材类型、极限状态类型、普通螺栓等级以及构件类别，获取螺栓强度设计值
        /// </summary>
        /// <param name="enBoltType">螺栓类型枚举（普通螺栓、高强度螺栓承压型或受拉型连接）</param>
        /// <param name="enBoltGrade">螺栓强度等级（如4.6级、8.8级等）</param>
        /// <param name="enStlType">钢材类型枚举（如Q235、Q345等）</param>
        /// <param name="enStrehType">螺栓承载能力极限状态类型（考虑剪切、承压或其他情况）</param>
        /// <param name="enComBoltGrade">普通螺栓力学性能等级（A、B、C级）</param>
        /// <param name="enElemCate">构件类别（如主构件、次构件等）</param>
        /// <returns>返回对应的螺栓强度设计值（单位：N/mm²）</returns>
        public static double GetBoltStrength(
            EnBoltType enBoltType,
            EnBoltGrade enBoltGrade,
            EnStlType enStlType,
            EnStrehType enStrehType,
            EnCommonBoltGrade enComBoltGrade,
            EnElemCategory enElemCate)
        {
            // Stays 0 whenever no branch below matches, such as a strength kind without a case or
            // a grade a branch does not list, so callers get 0 rather than an exception.
            double adblRes = 0;

            // 根据不同的螺栓极限状态类型进行分类讨论
            switch (enStrehType)
            {
                // f_b^t：螺栓抗拉强度设计值
                case EnStrehType.STREH_TYPE_FB_T:
                    // 普通螺栓的抗拉强度与螺栓等级有关
                    if (enBoltType == EnBoltType.BOLT_TYPE_PLAIN)
                    {
                        // 普通C级螺栓
                        if (enComBoltGrade == EnCommonBoltGrade.COMMON_BOLT_GRADE_C)
                        {
                            // C-grade plain bolts only get a tension value for BOLT_GRADE_46 and
                            // BOLT_GRADE_48; any other grade leaves the result at 0.
                            if (enBoltGrade == EnBoltGrade.BOLT_GRADE_46 || enBoltGrade == EnBoltGrade.BOLT_GRADE_48)
                            {
                                // MPa
                                adblRes = 170;
                            }
                        }
                        else if (enComBoltGrade == EnCommonBoltGrade.COMMON_BOLT_GRADE_A || enComBoltGrade == EnCommonBoltGrade.COMMON_BOLT_GRADE_B)
                        {
                            // A and B grade plain bolts are matched only for BOLT_GRADE_56 and
                            // BOLT_GRADE_88; other grades leave 0.
                            if (enBoltGrade == EnBoltGrade.BOLT_GRADE_56)
                            {
                                // MPa
                                adblRes = 210;
                            }
                            else if (enBoltGrade == EnBoltGrade.BOLT_GRADE_88)
                            {
                                // MPa
                                adblRes = 400;
                            }
                        }
                    }
                    else
                    {
                        // 高强度螺栓承压型连接或高强度螺栓受拉型连接
                        if (enBoltGrade == EnBoltGrade.BOLT_GRADE_88)
                        {
                            // MPa
                            adblRes = 400;
                        }
                        else if (enBoltGrade == EnBoltGrade.BOLT_GRADE_109)
                        {
                            //  MPa
                            adblRes = 500;
                        }
                    }
                    break;
                // Shear follows the same branch structure and the same grade coverage as the
                // tension case above; only the values differ.
                case EnStrehType.STREH_TYPE_FB_V:
                    // f_b^v：螺栓抗剪强度设计值
                    if (enBoltType == EnBoltType.BOLT_TYPE_PLAIN)
                    {
                        // 普通C级螺栓
                        if (enComBoltGrade == EnCommonBoltGrade.COMMON_BOLT_GRADE_C)
                        {
                            // As in tension, C-grade plain bolts are covered only for
                            // BOLT_GRADE_46 and BOLT_GRADE_48.
                            if (enBoltGrade == EnBoltGrade.BOLT_GRADE_46 || enBoltGrade == EnBoltGrade.BOLT_GRADE_48)
                            {
                                // MPa
                                adblRes = 140;
                            }
                        }
                        else if (enComBoltGrade == EnCommonBoltGrade.COMMON_BOLT_GRADE_A || enComBoltGrade == EnCommonBoltGrade.COMMON_BOLT_GRADE_B)
                        {
                            // A and B grade plain bolts again cover only BOLT_GRADE_56 and
                            // BOLT_GRADE_88.
                            if (enBoltGrade == EnBoltGrade.BOLT_GRADE_56)
                            {
                                // MPa
                                adblRes = 190;
                            }
                            else if (enBoltGrade == EnBoltGrade.BOLT_GRADE_88)
                            {
                                // MPa
                                adblRes = 320;
                            }
                        }
                    }
                    else
                    {
                        // 高强度螺栓承压型连接或高强度螺栓受拉型连接
                        if (enBoltGrade == EnBoltGrade.BOLT_GRADE_88)
                        {
                            // MPa
                            adblRes = 250;
                        }
                        else if (enBoltGrade == EnBoltGrade.BOLT_GRADE_109)
                        {
                            // MPa
                            adblRes = 310;
                        }
                    }
                    break;
                // Bearing strength is chosen by the connected steel and not by the bolt grade.
                // Bolt types other than plain and bearing-type high strength skip this block and
                // return 0.
                case EnStrehType.STREH_TYPE_FB_C:
                    // f_b^c：螺栓承压强度设计值
                    if (enBoltType == EnBoltType.BOLT_TYPE_PLAIN || enBoltType == EnBoltType.BOLT_TYPE_HIGH_STRENGTH_BEARING)
                    {
                        // Steels without a case here leave the result at 0.
                        switch (enStlType)
                        {
                            case EnStlType.STL_TYPE_Q235:
                                // Plain bolts split into C grade versus any other common grade,
                                // while bearing-type high-strength bolts take a single value for
                                // each steel.
                                if (enBoltType == EnBoltType.BOLT_TYPE_PLAIN)
                                {
                                    //  MPa
                                    if (enComBoltGrade == EnCommonBoltGrade.COMMON_BOLT_GRADE_C)
                                    {
                                        adblRes = 305;
                                    }
                                    else
                                    {
                                        adblRes = 405;
                                    }
                                }
                                else
                                {
                                    // MPa
                                    adblRes = 470;
                                }
                                break;
                            case EnStlType.STL_TYPE_Q345:
                            // Q345 and Q355 share this branch and its values.
                            case EnStlType.STL_TYPE_Q355:
                                if (enBoltType == EnBoltType.BOLT_TYPE_PLAIN)
                                {
                                    //  MPa
                                    if (enComBoltGrade == EnCommonBoltGrade.COMMON_BOLT_GRADE_C)
                                    {
                                        //  MPa
                                        adblRes = 385;
                                    }
                                    else
                                    {
                                        //  MPa
                                        adblRes = 510;
                                    }
                                }
                                else
                                {
                                    //  MPa
                                    adblRes = 590;
                                }
                                break;
                                case EnStlType.STL_TYPE_Q390:
                                if (enBoltType == EnBoltType.BOLT_TYPE_PLAIN)
                                {
                                    //  MPa
                                    if (enComBoltGrade == EnCommonBoltGrade.COMMON_BOLT_GRADE_C)
                                    {
                                        adblRes = 400;
                                    }
                                    else
                                    {
                                        adblRes = 530;
                                    }
                                }
                                else
                                {
                                    //  MPa
                                    adblRes = 615;
                                }
                                break;
                                case EnStlType.STL_TYPE_Q420:
                                if (enBoltType == EnBoltType.BOLT_TYPE_PLAIN)
                                {
                                    //  MPa
                                    if (enComBoltGrade == EnCommonBoltGrade.COMMON_BOLT_GRADE_C)
                                    {
                                        //  MPa
                                        adblRes = 425;
                                    }
                                    else
                                    {
                                        //  MPa
                                        adblRes = 560;
                                    }
                                }
                                else
                                {
                                    //  MPa
                                    adblRes = 655;
                                }
                                break;
                                case EnStlType.STL_TYPE_Q460:
                                if (enBoltType == EnBoltType.BOLT_TYPE_PLAIN)
                                {
                                    //  MPa
                                    if (enComBoltGrade == EnCommonBoltGrade.COMMON_BOLT_GRADE_C)
                                    {
                                        //  MPa
                                        adblRes = 450;
                                    }
                                    else
                                    {
                                        //  MPa
                                        adblRes = 595;
                                    }
                                }
                                else
                                {
                                    //  MPa
                                    adblRes = 695;
                                }
                                break;
                                // Q345GJ carries the same three values as Q390 (400, 530, 615).
                                case EnStlType.STL_TYPE_Q345GJ:
                                if (enBoltType == EnBoltType.BOLT_TYPE_PLAIN)
                                {
                                    //  MPa
                                    if (enComBoltGrade == EnCommonBoltGrade.COMMON_BOLT_GRADE_C)
                                    {
                                        //  MPa
                                        adblRes = 400;
                                    }
                                    else
                                    {
                                        //  MPa
                                        adblRes = 530;
                                    }
                                }
                                else
                                {
                                    //  MPa
                                    adblRes = 615;
                                }
                                break;
                        }
                    }
                    break;
                // This strength kind ignores bolt type, steel, common grade and element category;
                // only BOLT_GRADE_88 and BOLT_GRADE_109 give a nonzero value.
                case EnStrehType.STREH_TYPE_FTB_T:
                    // f_t^b：螺栓受拉强度设计值
                    if (enBoltGrade == EnBoltGrade.BOLT_GRADE_88)
                    {
                        adblRes = 830;
                    }
                    else if (enBoltGrade == EnBoltGrade.BOLT_GRADE_109)
                    {
                        adblRes = 1040;
                    }
                    break;
                case EnStrehType.STREH_TYPE_FYB_T:
                // Both strength kinds share the grade table and divisor below; STREH_TYPE_fvb_yk
                // then takes half of the divided value.
                case EnStrehType.STREH_TYPE_fvb_yk:
                    // f_yb：螺栓屈服强度
                    double dbljky = 1.2;
                    // The divisor is 1.3 for ELEM_CATE_MAIN and stays 1.2 for any other element
                    // category.
                    if (enElemCate == EnElemCategory.ELEM_CATE_MAIN)
                    {
                        dbljky = 1.3;
                    }

                    // Grades without a case here, such as BOLT_GRADE_46 or BOLT_GRADE_109, leave
                    // the value at 0, and 0 stays 0 after the division.
                    switch (enBoltGrade)
                    {
                        case EnBoltGrade.BOLT_GRADE_48:
                            adblRes = 180;
                            break;
                        case EnBoltGrade.BOLT_GRADE_56:
                            adblRes = 240;
                            break;
                        case EnBoltGrade.BOLT_GRADE_68:
                            adblRes = 320;
                            break;
                        case EnBoltGrade.BOLT_GRADE_510:
                            adblRes = 300;
                            break;
                        case EnBoltGrade.BOLT_GRADE_610:
                            adblRes = 400;
                            break;
                        case EnBoltGrade.BOLT_GRADE_88:
                            adblRes = 480;
                            break;
                        case EnBoltGrade.BOLT_GRADE_1010:
                            adblRes = 640;
                            break;
                    }
                    // Example: BOLT_GRADE_88 in a main element gives 480 / 1.3 ≈ 369.2; for
                    // STREH_TYPE_fvb_yk the halving below makes it ≈ 184.6.
                    adblRes = adblRes / dbljky;
                    if (enStrehType == EnStrehType.STREH_TYPE_fvb_yk)
                    {
                        // Only STREH_TYPE_fvb_yk is halved; STREH_TYPE_FYB_T keeps the divided
                        // value.
                        adblRes = adblRes * 0.5;
                    }
                    break;
                case EnStrehType.STREH_TYPE_FRB_T:
                    // f_rb：拉弯及拉剪强度设计值
                    double dbljrq = 1.2;
                    if (enElemCate == EnElemCategory.ELEM_CATE_MAIN)
                    {
                        dbljrq = 1.3;
                    }

                    switch (enBoltGrade)
                    {
                        case EnBoltGrade.BOLT_GRADE_48:
                            adblRes = 300;
                            break;
                        case EnBoltGrade.BOLT_GRADE_56:
                        case EnBoltGrade.BOLT_GRADE_68:
                            adblRes = 400;
                            break;
                        case EnBoltGrade.BOLT_GRADE_510:
                        case EnBoltGrade.BOLT_GRADE_610:
                            adblRes = 500;
                            break;
                        case EnBoltGrade.BOLT_GRADE_88:
                            adblRes = 600;
                            break;
                        case EnBoltGrade.BOLT_GRADE_1010:
                            adblRes = 800;
                            break;
                    }
                    // Example: BOLT_GRADE_88 in a non-main element gives 600 / 1.2 = 500, and
                    // BOLT_GRADE_56 in a main element gives 400 / 1.3 ≈ 307.7.
                    adblRes = adblRes / dbljrq;
                    break;
            }

            return adblRes;
        }

        /// <summary>
        /// 根据公称直径得到螺栓螺纹处截面有效直径(mm)
        /// </summary>
        /// <param name="dDiameter">螺栓直径</param>
        /// <returns>螺栓螺纹处截面有效直径</returns>
        public static double GetDe(double dDiameter)
        {
            double dblRes = 0;
            // Adding 0.5 and truncating rounds a positive diameter to the nearest whole
            // millimetre, so 19.6 selects the 20 entry; only the listed sizes match.
            switch ((int)(dDiameter + 0.5))
            {
                case 6:
                    dblRes = 5.28;
                    break;
                case 8:
                    dblRes = 7.02;
                    break;
                case 10:
                    dblRes = 8.59;
                    break;
                case 12:
                    dblRes = 10.36;
                    break;
                case 14:
                    dblRes = 12.12;
                    break;
                case 16:
                    dblRes = 14.12;
                    break;
                case 18:
                    dblRes = 15.65;
                    break;
                case 20:
                    dblRes = 17.65;
                    break;
                case 22:
                    dblRes = 19.65;
                    break;
                case 24:
                    dblRes = 21.19;
                    break;
                case 27:
                    dblRes = 24.19;
                    break;
                case 30:
                    dblRes = 26.72;
                    break;
                case 33:
                    dblRes = 29.72;
                    break;
                case 36:
                    dblRes = 32.25;
                    break;
                case 39:
                    dblRes = 35.25;
                    break;
                case 42:
                    dblRes = 37.78;
                    break;
                case 45:
                    dblRes = 40.78;
                    break;
                case 48:
                    dblRes = 43.31;
                    break;
                case 52:
                    dblRes = 47.31;
                    break;
                case 56:
                    dblRes = 50.84;
                    break;
                case 60:
                    dblRes = 54.84;
                    break;
                case 64:
                    dblRes = 58.37;
                    break;
                case 68:
                    dblRes = 62.37;
                    break;
                case 72:
                    dblRes = 66.37;
                    break;
                case 76:
                    dblRes = 70.37;
                    break;
                case 80:
                    dblRes = 74.37;
                    break;
                case 85:
                    dblRes = 79.37;
                    break;
                case 90:
                    dblRes = 84.37;
                    break;
                case 95:
                    dblRes = 89.37;
                    break;
                case 100:
                    dblRes = 94.37;
                    break;
                // Any unlisted size, such as 25 or 26, returns 0, which in turn makes GetAe return
                // 0.
                default:
                    break;
            }

            return dblRes;
        }

        /// <summary>
        /// 根据螺栓直径获取垫圈内径
        /// </summary>
        /// <param name="dDiameter"></param>
        /// <returns></returns>
        public static double GetD0(double dDiameter)
        {
            // 从螺栓表格数据中取垫圈内径 D0
            double dblRes;
            int iDiameter = (int)(dDiameter + 0.5);  // 四舍五入取整
            // Six sizes take table values; for example, 16.4 rounds to 16 and gives 17.5.
            switch (iDiameter)
            {
                case 12:
                    dblRes = 13.5;
                    break;
                case 16:
                    dblRes = 17.5;
                    break;
                case 20:
                    dblRes = 22;
                    break;
                case 24:
                    dblRes = 26;
                    break;
                case 27:
                    dblRes = 30;
                    break;
                case 30:
                    dblRes = 33;
                    break;
                default:
                    // Other sizes use a rule instead of a table: even sizes add 2 and odd sizes
                    // add 3, so 22 gives 24 and 23 gives 26. This method therefore never returns 0
                    // for a positive size.
                    if (iDiameter % 2 == 0)
                    {
                        dblRes = iDiameter + 2;
                    }
                    else
                    {
                        dblRes = iDiameter + 3;
                    }
                    break;
            }
            return dblRes;
        }

        /// <summary>
        /// 根据螺栓公称直径得到螺栓截面积
        /// </summary>
        /// <param name="dDiameter">螺栓公称直径</param>
        /// <returns></returns>
        public static double GetA(double dDiameter)
        {
            // Gross area from the nominal diameter, πd²/4; d = 20 gives about 314.16 mm².
            return dDiameter * Math.PI * dDiameter * 0.25;
        }

        /// <summary>
        /// 根据螺栓公称直径得到螺栓螺纹处的有效截面积
        /// </summary>
        /// <param name="dDiameter">螺栓公称直径</param>
        /// <returns></returns>
        public static double GetAe(double dDiameter)
        {
            // Uses the thread effective diameter from GetDe in place of the nominal diameter; d =
            // 20 gives De = 17.65 and an area of about 244.67 mm².
            double dblDe = GetDe(dDiameter);
            return dblDe * Math.PI * dblDe * 0.25;
        }

        /// <summary>
        /// 得到最小端距
        /// </summary>
        /// <param name="dDiameter">螺栓公称直径 </param>
        /// <returns></returns>
        public static double GetMinEdgeDist(double dDiameter)
        {
            // Twice the washer inner diameter from GetD0; d = 20 gives 2 × 22 = 44.
            return GetD0(dDiameter) * 2.0;
        }

        /// <summary>
        ///  得到最大端距
        /// </summary>
        /// <param name="dDiameter"></param>
        /// <param name="dPlateThick"></param>
        /// <returns></returns>
        public static double GetMaxEdgeDist(double dDiameter, double dPlateThick)
        {
            // 最大端距
            return Math.Min(GetD0(dDiameter) * 4.0, dPlateThick * 8.0);
        }

        /// <summary>
        /// 得到最小螺栓间距
        /// </summary>
        /// <param name="dDiameter"></param>
        /// <returns></returns>
        public static double GetMinBlotDist(double dDiameter)
        {
            // Three times the washer inner diameter; d = 20 gives 3 × 22 = 66.
            return GetD0(dDiameter) * 3.0;
        }

        /// <summary>
        /// 得到最大螺栓间距
        /// </summary>
        /// <param name="dDiameter"></param>
        /// <param name="dPlateThick"></param>
        /// <returns></returns>
        public static double GetMaxBlotDist(double dDiameter, double dPlateThick)
        {
            // The smaller of 8·D0 and 12·t governs; d = 20 with a 10 mm plate gives min(176, 120)
            // = 120, so a thin plate controls the limit.
            return Math.Min(GetD0(dDiameter) * 8.0, dPlateThick * 12.0);
        }

        /// <summary>
        /// 根据节点布置得到最外排螺栓垂直节点受力方向的距离
        /// </summary>
        /// <param name="layout"></param>
        /// <returns></returns>
        public static double GetOuterY(ref NodeLayout layout)
        {
            double res = 0;
            // LayoutType 1 uses the radius, and types 2 and 3 use half the span of the rows
            // because the grid is centred on the node. Any other type returns 0.
            switch (layout.LayoutType)
            {
                case 1:
                    {
                        // 圆形布置
                        res = layout.LayoutRadius;
                        break;
                    }
                case 2:
                    {
                        // 矩形布置
                        double dbltemp = layout.LayoutRows - 1;
                        // Example: RowDisC = 80 with 4 rows gives 80 × 3 × 0.5 = 120; a single row
                        // gives 0.
                        res = layout.RowDisC * dbltemp * 0.5;
                        break;
                    }
                case 3:
                    {
                        // 矩形周边布置
                        double dbltemp = layout.LayoutRows - 1;
                        // A perimeter layout has the same outer rows as the full grid, so it uses
                        // the same formula.
                        res = layout.RowDisC * dbltemp * 0.5;
                        break;
                    }
            }

            return res;
        }

        /// <summary>
        /// 根据节点布置得到最外排螺栓沿着节点受力方向的距离
        /// </summary>
        /// <param name="layout"></param>
        /// <returns></returns>
        public static double GetOuterX(ref NodeLayout layout)
        {
            double res = 0;
            // Same rule as GetOuterY, but along the force direction using LayoutCols and ColDisA;
            // unknown layout types give 0.
            if (layout.LayoutType == 1)
            {
                // 圆形布置
                res = layout.LayoutRadius;
            }
            else if (layout.LayoutType == 2)
            {
                // 矩形布置
                double dbltemp = layout.LayoutCols - 1;
                // Example: ColDisA = 100 with 3 columns gives 100 × 2 × 0.5 = 100.
                res = layout.ColDisA * dbltemp * 0.5;
            }
            else if (layout.LayoutType == 3)
            {
                // 矩形周边布置
                double dbltemp = layout.LayoutCols - 1;
                res = layout.ColDisA * dbltemp * 0.5;
            }
            return res;
        }

        /// <summary>
        /// 根据节点布置得到各螺栓到节点中心（考虑偏心ex、ey）距离的平方和
        /// </summary>
        /// <param name="layout">节点布置（节点布置类型和节点布置内差）</param>
        /// <param name="type">0：x方向；1：y方向；2：x、y方向之和</param>
        /// <param name="ex"></param>
        /// <param name="ey"></param>
        /// <returns></returns>
        public static double GetOuterDisSqure(ref NodeLayout layout, int type, double ex, double ey)
        {
            double res = 0;
            // type picks what is summed: 0 sums x², 1 sums y² and 2 sums both. Any other type
            // leaves the sum at 0, and layout types other than 1, 2 and 3 also return 0.
            switch (layout.LayoutType)
            {
                case 2:
                    {
                        // 矩形布置
                        double dbltmpX = layout.ColDisA * (layout.LayoutCols - 1) * 0.5;
                        // dbltmpX and dbltmpY are half the grid spans. They are subtracted below
                        // so each coordinate is measured from the grid centre, and then ex or ey
                        // is added.
                        double dbltmpY = layout.RowDisC * (layout.LayoutRows - 1) * 0.5;
                        for (int i = 0; i < layout.LayoutRows; i++)
                        {
                            // The y offset depends only on the row, so it is computed once per row
                            // and reused for every column in it.
                            double dbltemp1 = layout.RowDisC * i - dbltmpY + ey;
                            for (int j = 0; j < layout.LayoutCols; j++)
                            {
                                double dbltemp = layout.ColDisA * j - dbltmpX + ex;
                                if (type == 0)
                                {
                                    res += dbltemp * dbltemp;
                                }
                                else if (type == 1)
                                {
                                    res += dbltemp1 * dbltemp1;
                                }
                                else if (type == 2)
                                {
                                    // Example: a 2×2 grid with spacing 100 and no eccentricity
                                    // puts bolts at (±50, ±50), so type 2 gives 4 × (2500 + 2500)
                                    // = 20000.
                                    res = dbltemp * dbltemp + res + dbltemp1 * dbltemp1;
                                }
                            }
                        }
                        // Each case returns directly, so the final return is reached only for
                        // layout types not handled here.
                        return res;
                    }
                case 3:
                    {
                        // 矩形周边布置，只计算最外圈螺栓
                        double dbltmpX = layout.ColDisA * (layout.LayoutCols - 1) * 0.5;
                        double dbltmpY = layout.RowDisC * (layout.LayoutRows - 1) * 0.5;
                        for (int i = 0; i < layout.LayoutRows; i++)
                        {
                            double dbltemp1 = layout.RowDisC * i - dbltmpY + ey;
                            for (int j = 0; j < layout.LayoutCols; j++)
                            {
                                // Only bolts in the first or last row or column count, so interior
                                // bolts are skipped. A grid with two or fewer rows or columns
                                // therefore sums the same bolts as the full layout.
                                if (i == 0 || i == layout.LayoutRows - 1 || j == 0 || j == layout.LayoutCols - 1)
                                {
                                    double dbltemp = layout.ColDisA * j - dbltmpX + ex;
                                    if (type == 0)
                                    {
                                        res += dbltemp * dbltemp;
                                    }
                                    else if (type == 1)
                                    {
                                        res += dbltemp1 * dbltemp1;
                                    }
                                    else if (type == 2)
                                    {
                                        res = dbltemp * dbltemp + res + dbltemp1 * dbltemp1;
                                    }
                                }
                            }
                        }
                        return res;
                    }
                case 1:
                    {
                        // 圆形布置
                        double dbldeta = 2 * Math.PI / layout.iBlotNum;
                        // Bolts are spaced evenly by 2π / iBlotNum, starting at angle 0 on the x
                        // axis. With iBlotNum = 0 the step is infinite but the loop never runs, so
                        // the sum is 0.
                        for (int i = 0; i < layout.iBlotNum; i++)
                        {
                            double dblangle = i * dbldeta;
                            // Example: 4 bolts at radius 100 with no eccentricity have x ≈ 100, 0,
                            // −100 and 0, so type 0 gives about 20000.
                            double dblX = Math.Cos(dblangle) * layout.LayoutRadius + ex;
                            double dblY = Math.Sin(dblangle) * layout.LayoutRadius + ey;
                            if (type == 0)
                            {
                                res += dblX * dblX;
                            }
                            else if (type == 1)
                            {
                                res += dblY * dblY;
                            }
                            else if (type == 2)
                            {
                                res = dblX * dblX + res + dblY * dblY;
                            }
                        }
                        return res;
                    }
                default:
                    break;
            }
            // Reached only for layout types the switch does not handle, returning 0.
            return res;
        }
    }
}
