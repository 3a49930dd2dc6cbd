/*
 * Computes stability factors for members: integer section classes per axis, an axial factor phi
 * from a normalised slenderness, a beam factor phi_b for several shapes, and equivalent moment
 * factors from end moments. GetSectType_STL sets classes 1 to 4, and those integers become nClass
 * of Get_AxisN_Fai_STL2003_Appendix_C_5, which GetStabilityCoeff_Fai_AxisN calls once per axis.
 * The beam methods do not use the class; they take the caller's slenderness and dEpsilonk. Results
 * go out through ref parameters. An unhandled code, class or group index returns false and leaves
 * the outputs unchanged or at their defaults.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Verification
{
    public class StabilityCoeffUtil
    {
        public static bool GetSectType_STL2003_5_1_2_1(
            verfiSectionWrapper sectionWrapper, ref int nType_x, ref int nType_y)
        {
            double fTemp = Math.Max(sectionWrapper.SectionData.Tf, sectionWrapper.SectionData.Tw);
            if (fTemp < 40.0)
            {
                switch (sectionWrapper.SecType)
                {
                    case verfiSectionType.Sec_H:
                    case verfiSectionType.Sec_I:
                        // Passes when SW/SH is at most about 0.801; wider sections get 2/2.
                        if (sectionWrapper.SectionData.SW / sectionWrapper.SectionData.SH - 0.8 < 0.001)
                        {
                            nType_x = 1;
                            nType_y = 2;
                        }
                        else
                        {
                            nType_x = 2;
                            nType_y = 2;
                        }

                        break;
                    case verfiSectionType.Sec_C:
                    case verfiSectionType.Sec_L:
                    case verfiSectionType.Sec_EL:
                    case verfiSectionType.Sec_TC:
                    case verfiSectionType.Sec_TLL:
                    case verfiSectionType.Sec_TSL:
                    case verfiSectionType.Sec_TEL:
                        nType_x = 2;
                        nType_y = 2;
                        break;
                    case verfiSectionType.Sec_O:
                        nType_x = 3;
                        nType_y = 3;
                        break;
                    case verfiSectionType.Sec_OT:
                        nType_x = 1;
                        nType_y = 1;
                        break;
                    case verfiSectionType.Sec_Box:
                        // Passes when SW/Tf is at most about 20.001, giving class 3 on both axes;
                        // otherwise class 2. For example, SW 400 with Tf 20 gives 20, so class 3;
                        // Tf 16 gives 25, so class 2.
                        if (sectionWrapper.SectionData.SW / sectionWrapper.SectionData.Tf - 20 < 0.001)
                        {
                            nType_x = 3;
                            nType_y = 3;
                        }
                        else
                        {
                            nType_x = 2;
                            nType_y = 2;
                        }

                        break;
                    // Any unlisted shape, including the Sec_2C_* types, falls to class 3 on both
                    // axes.
                    default:
                        nType_x = 3;
                        nType_y = 3;
                        break;
                }
            }
            else
            {
                switch (sectionWrapper.SecType)
                {
                    case verfiSectionType.Sec_H:
                    case verfiSectionType.Sec_I:
                        // A thickness from 40 up to below 80 gives x 2 / y 3; 80 and above gives x
                        // 3 / y 4, the only route to class 4 in this file.
                        if (fTemp < 80)
                        {
                            nType_x = 2;
                            nType_y = 3;
                        }
                        else
                        {
                            nType_x = 3;
                            nType_y = 4;
                        }

                        break;
                    case verfiSectionType.Sec_Box:
                        if (sectionWrapper.SectionData.SW / sectionWrapper.SectionData.Tf - 20 < 0.001)
                        {
                            nType_x = 3;
                            nType_y = 3;
                        }
                        else
                        {
                            nType_x = 2;
                            nType_y = 2;
                        }

                        break;
                    default:
                        nType_x = 3;
                        nType_y = 3;
                        break;
                }
            }

            return true;
        }

        /// <summary>
        /// Starts from the 2003 classification, then overrides H/I and O/OT by steel strength, but
        /// only when the thicker of Tf and Tw is below 40. Every other shape, and every thicker
        /// section, keeps the 2003 result.
        /// </summary>
        public static bool GetSectType_STL2017_7_2_1_1(
            verfiSectionWrapper sectionWrapper, ref int nType_x, ref int nType_y)
        {
            // bLess is true when YieldStrength is at most about 235.001.
            bool bLess = sectionWrapper.MechanicalData.YieldStrength < 235.001 ? true : false;
            if (GetSectType_STL2003_5_1_2_1(sectionWrapper, ref nType_x, ref nType_y))
            {
                double fTemp = Math.Max(sectionWrapper.SectionData.Tf, sectionWrapper.SectionData.Tw);
                if (fTemp < 40.0)
                {
                    switch (sectionWrapper.SecType)
                    {
                        case verfiSectionType.Sec_H:
                        case verfiSectionType.Sec_I:
                            // Narrow H/I sections (SW/SH ≤ 0.801) stay 1/2. Wider ones become 2/3
                            // when bLess is true and 1/2 when it is false. For example, SW/SH =
                            // 1.0 with yield 345 gives 1/2, where the 2003 table gives 2/2.
                            if (sectionWrapper.SectionData.SW / sectionWrapper.SectionData.SH - 0.8 < 0.001)
                            {
                                nType_x = 1;
                                nType_y = 2;
                            }
                            else
                            {
                                if (bLess)
                                {
                                    nType_x = 2;
                                    nType_y = 3;
                                }
                                else
                                {
                                    nType_x = 1;
                                    nType_y = 2;
                                }
                            }

                            break;
                        case verfiSectionType.Sec_O:
                        case verfiSectionType.Sec_OT:
                            // O and OT become 2/2 when bLess is true and 1/1 when it is false,
                            // replacing the 2003 values of 3/3 for O and 1/1 for OT.
                            if (bLess)
                            {
                                nType_x = 2;
                                nType_y = 2;
                            }
                            else
                            {
                                nType_x = 1;
                                nType_y = 1;
                            }

                            break;
                    }
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Dispatches on eStandardCode; any other code returns false and leaves nType_x and nType_y
        /// untouched.
        /// </summary>
        public static bool GetSectType_STL(
            VerificationCode eStandardCode,
            verfiSectionWrapper sectionWrapper, ref int nType_x, ref int nType_y)
        {
            if (eStandardCode == VerificationCode.Check_GB50017_2003)
            {
                return GetSectType_STL2003_5_1_2_1(sectionWrapper, ref nType_x, ref nType_y);
            }
            else if (eStandardCode == VerificationCode.Check_GB50017_2017)
            {
                return GetSectType_STL2017_7_2_1_1(sectionWrapper, ref nType_x, ref nType_y);
            }

            return false;
        }

        /// <summary>
        /// Normalises slenderness as lambda_n = lambda/pi · sqrt(dfy/206000). For small lambda_n,
        /// phi = 1 - alf_1·lambda_n²; otherwise phi is the smaller root of lambda_n²·phi² - d2·phi
        /// + 1 = 0, with d2 = alf_3·lambda_n + alf_2 + lambda_n². Example: dfy 235 and lambda 100
        /// give lambda_n ≈ 1.075, and for class 1, d1 ≈ 1.156, d2 ≈ 2.305 and phi ≈ 0.638. An
        /// nClass outside 1..4 returns false with fFai unchanged.
        /// </summary>
        public static bool Get_AxisN_Fai_STL2003_Appendix_C_5(double dfy, double fLamda, int nClass, ref double fFai)
        {
            double fLamda_n = (Math.Sqrt(dfy / 206000) * fLamda) / Math.PI;
            if (nClass == 1)
            {
                double alf_1 = 0.41;
                double alf_2 = 0.986;
                double alf_3 = 0.152;

                // Below 0.2150001 the parabola is used, e.g. lambda_n 0.1 in class 1 gives 1 -
                // 0.41·0.01 = 0.9959. The root formula divides by d1 = lambda_n², and this split
                // keeps d1 at 0.046 or more there.
                if (fLamda_n < 0.2150001)
                {
                    fFai = 1.0 - alf_1 * (fLamda_n * fLamda_n);
                    return true;
                }
                else
                {
                    double d1 = fLamda_n * fLamda_n;
                    double d2 = alf_3 * fLamda_n + alf_2 + d1;
                    fFai = (d2 - Math.Sqrt(d2 * d2 - d1 * 4)) / 2 / d1;
                    return true;
                }
            }
            else if (nClass == 2)
            {
                double alf_1 = 0.65;
                double alf_2 = 0.965;
                double alf_3 = 0.300;

                if (fLamda_n < 0.2150001)
                {
                    fFai = 1.0 - alf_1 * (fLamda_n * fLamda_n);
                    return true;
                }
                else
                {
                    double d1 = fLamda_n * fLamda_n;
                    double d2 = alf_3 * fLamda_n + alf_2 + d1;
                    fFai = (d2 - Math.Sqrt(d2 * d2 - d1 * 4)) / 2 / d1;
                    return true;
                }
            }
            else if (nClass == 3)
            {
                double alf_1 = 0.73;
                double alf_2 = 1.216;
                double alf_3 = 0.302;
                if (fLamda_n < 0.2150001)
                {
                    fFai = 1.0 - alf_1 * (fLamda_n * fLamda_n);
                    return true;
                }
                else
                {
                    // Classes 3 and 4 choose alf_2 and alf_3 by a second split at lambda_n ≈ 1.05;
                    // both branches assign them, replacing the values set at the top of the class.
                    if (fLamda_n < 1.0500001)
                    {
                        alf_2 = 0.906;
                        alf_3 = 0.595;
                    }
                    else
                    {
                        alf_2 = 1.216;
                        alf_3 = 0.302;
                    }

                    double d1 = fLamda_n * fLamda_n;
                    double d2 = alf_3 * fLamda_n + alf_2 + d1;
                    fFai = (d2 - Math.Sqrt(d2 * d2 - d1 * 4)) / 2 / d1;
                    return true;
                }
            }
            else if (nClass == 4)
            {
                double alf_1 = 1.35;
                double alf_2 = 1.375;
                double alf_3 = 0.432;
                if (fLamda_n < 0.2150001)
                {
                    fFai = 1.0 - alf_1 * (fLamda_n * fLamda_n);
                    return true;
                }
                else
                {
                    if (fLamda_n < 1.0500001)
                    {
                        alf_2 = 0.868;
                        alf_3 = 0.915;
                    }
                    else
                    {
                        alf_2 = 1.375;
                        alf_3 = 0.432;
                    }

                    double d1 = fLamda_n * fLamda_n;
                    double d2 = alf_3 * fLamda_n + alf_2 + d1;
                    fFai = (d2 - Math.Sqrt(d2 * d2 - d1 * 4)) / 2 / d1;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Delegates unchanged, so the factors for this code equal the 2003 factors.
        /// </summary>
        public static bool Get_AxisN_Fai_STL2017_Appendix_D_0_5(double dfy, double fLamda, int nClass, ref double fFai)
        {
            return Get_AxisN_Fai_STL2003_Appendix_C_5(dfy, fLamda, nClass, ref fFai);
        }

        /// <summary>
        /// Both recognised codes call the same routine; any other code returns false without
        /// touching fFai.
        /// </summary>
        public static bool Get_AxisN_Fai_STL(VerificationCode eStandardCode,
            double dfy, double fLamda, int nClass, ref double fFai)
        {
            if (eStandardCode == VerificationCode.Check_GB50017_2003)
            {
                return Get_AxisN_Fai_STL2003_Appendix_C_5(dfy, fLamda, nClass, ref fFai);
            }
            else if (eStandardCode == VerificationCode.Check_GB50017_2017)
            {
                return Get_AxisN_Fai_STL2003_Appendix_C_5(dfy, fLamda, nClass, ref fFai);
            }

            return false;
        }

        /// <summary>
        /// Computes phi for x from fLamda_x and class nType_x, then phi for y. The standard code
        /// only decides whether to proceed, since both codes use the same routine. If the x
        /// computation fails (class outside 1..4), false is returned before fFai_y is written.
        /// </summary>
        public static bool GetStabilityCoeff_Fai_AxisN(
            VerificationCode eStandardCode,
            double dEleLength,
            double ux,
            double uy,
            double dfy,
            verfiSectionWrapper sectionWrapper,
            int nType_x,
            int nType_y,
            double fLamda_x,
            double fLamda_y,
            double fLamda_yz,
            ref double fFai_x,
            ref double fFai_y)
        {
            if (eStandardCode == VerificationCode.Check_GB50017_2003)
            {
                if (!Get_AxisN_Fai_STL2003_Appendix_C_5(dfy, fLamda_x, nType_x, ref fFai_x))
                {
                    return false;
                }
            }
            else if (eStandardCode == VerificationCode.Check_GB50017_2017)
            {
                if (!Get_AxisN_Fai_STL2003_Appendix_C_5(dfy, fLamda_x, nType_x, ref fFai_x))
                {
                    return false;
                }
            }
            else
            {
                return false;
            }

            // Channel and double-channel sections use fLamda_yz for the y axis; every other shape
            // uses fLamda_y. The method returns the result of the y computation.
            switch (sectionWrapper.SecType)
            {
                case verfiSectionType.Sec_C:
                case verfiSectionType.Sec_2C_FF:
                case verfiSectionType.Sec_2C_BB:
                case verfiSectionType.Sec_2C_CC:
                case verfiSectionType.Sec_2C_SS:
                    if (eStandardCode == VerificationCode.Check_GB50017_2003)
                    {
                        return Get_AxisN_Fai_STL2003_Appendix_C_5(dfy, fLamda_yz, nType_y, ref fFai_y);
                    }
                    else if (eStandardCode == VerificationCode.Check_GB50017_2017)
                    {
                        return Get_AxisN_Fai_STL2003_Appendix_C_5(dfy, fLamda_yz, nType_y, ref fFai_y);
                    }

                    break;
                default:
                    if (eStandardCode == VerificationCode.Check_GB50017_2003)
                    {
                        return Get_AxisN_Fai_STL2003_Appendix_C_5(dfy, fLamda_y, nType_y, ref fFai_y);
                    }
                    else if (eStandardCode == VerificationCode.Check_GB50017_2017)
                    {
                        return Get_AxisN_Fai_STL2003_Appendix_C_5(dfy, fLamda_y, nType_y, ref fFai_y);
                    }

                    break;
            }

            return false;
        }

        /// <summary>
        /// For fLamda_y up to 120·dEpsilonk, phi_b = 1.07 - lambda²/(44000·ε²); for example, lambda
        /// 100 with ε 1 gives about 0.843. Larger slenderness uses the general formula below.
        /// Either way the result is capped at 1.0.
        /// </summary>
        public static bool Get_Beam_Fai_bx_For_SectI_Or_SectH(
            verfiSectionWrapper sectionWrapper,
            double dEleLength,
            double fLamda_y,
            bool bHasDistributeLoad,
            double dEpsilonk,
            ref double fFaiB)
        {
            if (fLamda_y < dEpsilonk * 120 + 0.001)
            {
                fFaiB = 1.07 - fLamda_y * fLamda_y / 44000 / (dEpsilonk * dEpsilonk);
                if (fFaiB > 1.0)
                {
                    fFaiB = 1.0;
                }

                return true;
            }

            double A = sectionWrapper.SectionData.Area;
            double Wx = sectionWrapper.Wx1;
            double Tf = sectionWrapper.SectionData.Tf;
            double SH = sectionWrapper.SectionData.SH;
            double d1 = sectionWrapper.SectionData.SW;
            // ksi = Tf·L/(SW·SH). For example, Tf 10, length 6000, SW 200 and SH 400 give 0.75.
            // With bHasDistributeLoad true that gives alpha_b = 0.13·0.75 + 0.69 = 0.7875; with it
            // false, 0.18·0.75 + 0.73 = 0.865. Above about 2.001, alpha_b is fixed at 0.95 or
            // 1.09.
            double ksi = (Tf * dEleLength) / (d1 * SH);
            double fAlfa_b;
            if (ksi < 2.001)
            {
                if (bHasDistributeLoad)
                {
                    fAlfa_b = ((ksi * 0.13) + 0.69);
                }
                else
                {
                    fAlfa_b = ((ksi * 0.18) + 0.73);
                }
            }
            else
            {
                if (bHasDistributeLoad)
                {
                    fAlfa_b = 0.95;
                }
                else
                {
                    fAlfa_b = 1.09;
                }
            }

            // Combines the terms as fTemp = alpha_b·4320/lambda² · (SH·A/Wx) · sqrt(1 +
            // (Tf·lambda/(4.4·SH))²) · ε², with Wx taken from Wx1 on the wrapper.
            double d2 = Tf * fLamda_y / (SH * 4.4);
            double fTemp = ((Math.Sqrt(d2 * d2 + 1) + 0.0) * ((fAlfa_b * 4320) / (fLamda_y * fLamda_y))
                * ((SH * A) / (Wx))) * (dEpsilonk * dEpsilonk);

            // Values above 0.6 become 1.07 - 0.282/fTemp, and the two branches meet at 0.6 (1.07 -
            // 0.47 = 0.6). For example, fTemp 1.0 gives 0.788.
            if (fTemp > 0.6)
            {
                fFaiB = 1.07 - 0.282 / fTemp;
            }
            else
            {
                fFaiB = fTemp;
            }

            // The cap only takes effect when fTemp exceeds about 4.03, where 1.07 - 0.282/fTemp
            // passes 1.0.
            if (fFaiB > 1.0)
            {
                fFaiB = 1.0;
            }

            return true;
        }

        /// <summary>
        /// Uses fTemp = 570·Tf·SW/(SH·L)·ε², then the same 0.6 switch and 1.0 cap as the I/H case.
        /// For example, Tf 10, SW 100, SH 300, length 3000 and ε 1 give about 0.633, so phi_b =
        /// 1.07 - 0.282/0.633 ≈ 0.625.
        /// </summary>
        public static bool Get_Beam_Fai_bx_For_SectC(
            verfiSectionWrapper sectionWrapper,
            double dEleLength,
            double dEpsilonk,
            ref double fFaiB)
        {
            double d1, h, Tf, fEleLen;
            h = sectionWrapper.SectionData.SH;
            d1 = sectionWrapper.SectionData.SW;
            Tf = sectionWrapper.SectionData.Tf;
            fEleLen = dEleLength;
            double fTemp = (Tf * d1) / (h * fEleLen) * 570 * (dEpsilonk * dEpsilonk);
            if (fTemp > 0.6)
            {
                fFaiB = 1.07 - 0.282 / fTemp;
            }
            else
            {
                fFaiB = fTemp;
            }

            if (fFaiB > 1.0)
            {
                fFaiB = 1.0;
            }

            return true;
        }

        /// <summary>
        /// Computes phi_b = 1 - 0.0017·lambda/ε, capped at 1.0; for example, lambda 100 with ε 1
        /// gives 0.83.
        /// </summary>
        public static bool Get_Beam_Fai_bx_For_SectT(
            verfiSectionWrapper sectionWrapper,
            double fLamda_y,
            double dEpsilonk,
            ref double fFaiB)
        {
            double fFai_By = 1 - 0.0017 * fLamda_y / dEpsilonk;
            fFaiB = fFai_By;

            if (fFaiB > 1.0)
            {
                fFaiB = 1.0;
            }

            return true;
        }

        /// <summary>
        /// Sets fFaiB to 1.0 first, so Sec_L, Sec_O, Sec_Box and every other unlisted shape report
        /// 1.0 and true. H/I and C delegate to their methods. The TC/TLL/TSL/TEL group computes
        /// inline with the same formula as Get_Beam_Fai_bx_For_SectT, and its break also returns
        /// true.
        /// </summary>
        public static bool GetStabilityCoeff_Fai_bx_For_Beam(
            verfiSectionWrapper sectionWrapper,
            double fLamda_y,
            double dEleLength,
            double ux,
            double uy,
            bool bHasDistributeLoad,
            double dEpsilonk,
            ref double fFaiB)
        {
            fFaiB = 1.0;
            switch (sectionWrapper.SecType)
            {
                case verfiSectionType.Sec_H:
                case verfiSectionType.Sec_I:
                    return Get_Beam_Fai_bx_For_SectI_Or_SectH(sectionWrapper, dEleLength, fLamda_y, bHasDistributeLoad,
                        dEpsilonk,
                        ref fFaiB);
                case verfiSectionType.Sec_C:
                    return Get_Beam_Fai_bx_For_SectC(sectionWrapper, dEleLength, dEpsilonk, ref fFaiB);
                case verfiSectionType.Sec_TC:
                case verfiSectionType.Sec_TLL:
                case verfiSectionType.Sec_TSL:
                case verfiSectionType.Sec_TEL:
                    double fFai_By = 1 - 0.0017 * fLamda_y / dEpsilonk;
                    fFaiB = fFai_By;
                    if (fFaiB > 1.0)
                    {
                        fFaiB = 1.0;
                    }

                    break;
                default:
                    break;
            }

            return true;
        }

        /// <summary>
        /// 计算压弯构件等效弯矩系数
        /// </summary>
        public static bool Get_Equivalent_Bend_Factor_For_Column(
            VerificationCode eStlCode,
            Dictionary<int, List<XMLSectionForce>> dicComboSectionForces,
            int iMaxCombMomentGroupIndex,
            ref double fBeta_mx,
            ref double fBeta_my,
            ref double fBeta_tx,
            ref double fBeta_ty)
        {

            // All four outputs default to 1.0; that is what the caller gets when the group index
            // is missing and false is returned.
            fBeta_mx = 1.0;
            fBeta_my = 1.0;
            fBeta_tx = 1.0;
            fBeta_ty = 1.0;

            if (!dicComboSectionForces.ContainsKey(iMaxCombMomentGroupIndex))
            {
                return false;
            }

            // Only the first and last section forces of the group are read, as the two end
            // moments. The list must hold at least one entry or the indexer throws. With one entry
            // both ends are equal, so the ratio is 1 and every factor is 1.0 (0.65 + 0.35, or 0.6
            // + 0.4).
            List<XMLSectionForce> lComboSectionForces = dicComboSectionForces[iMaxCombMomentGroupIndex];
            double fM1 = lComboSectionForces[0].dMy;
            double fM1_H = lComboSectionForces[lComboSectionForces.Count - 1].dMy;
            double fM2 = lComboSectionForces[0].dMz;
            double fM2_H = lComboSectionForces[lComboSectionForces.Count - 1].dMz;
            double fConstA = 0.65;
            double fConstB = 0.35;
            // The 2017 code changes only beta_m to 0.6 + 0.4·ratio; beta_t keeps 0.65 + 0.35·ratio
            // under both codes.
            if (eStlCode == VerificationCode.Check_GB50017_2017)
            {
                fConstA = 0.6;
                fConstB = 0.4;
            }

            /// 此处Y轴弯矩需要特别注意，Y轴是y轴，是实际结构的x轴，XMLSectionForce结构体中的弯矩dMy
            /// 实际是结构的x轴弯矩，而dMz才是结构的y轴弯矩
            /// 计算fBeta_mx
            if (Math.Abs(fM1) > 0.001 || Math.Abs(fM1_H) > 0.001)			//有两个弯矩数值，且不都为0
            {
                if (Math.Abs(fM1) < Math.Abs(fM1_H))					//调整顺序，取两个弯矩中较大为分母
                {
                    double fTemp = fM1;
                    fM1 = fM1_H;
                    fM1_H = fTemp;
                }

                // After the swap, |ratio| ≤ 1 and the denominator is the end above 0.001, so it is
                // never zero. For example, end moments 100 and -50 give ratio -0.5, so beta_mx is
                // 0.475 (2003) or 0.4 (2017) and beta_tx is 0.475.
                double fRatio = fM1_H / fM1;
                fBeta_mx = (fRatio * fConstB) + fConstA;
                fBeta_tx = (fRatio * 0.35) + 0.65;
            }
            else
            {
                fBeta_mx = 1.0;
                fBeta_tx = 1.0;
            }

            /// 计算fBeta_my
            if (Math.Abs(fM2) > 0.001 || Math.Abs(fM2_H) > 0.001)			//有两个弯矩数值，且不都为0
            {
                if (Math.Abs(fM2) < Math.Abs(fM2_H))					//调整顺序，取两个弯矩中较大为分母
                {
                    double fTemp = fM2;
                    fM2 = fM2_H;
                    fM2_H = fTemp;
                }

                // The y moments follow the same steps; if both ends are below 0.001 in magnitude,
                // beta_my and beta_ty stay at 1.0.
                double fRatio = fM2_H / fM2;
                fBeta_my = (fRatio * fConstB) + fConstA;
                fBeta_ty = (fRatio * 0.35) + 0.65;
            }
            else
            {
                fBeta_my = 1.0;
                fBeta_ty = 1.0;
            }

            return true;
        }
    }
}
