/*
 * Computes slenderness-type ratios for a member: each ratio is the element length times a factor
 * (ux or uy) divided by the section's Rx or Ry, and some section types add a third, combined ratio
 * fLamda_yz. Get_Lamda_STL picks a Cal_ method from the VerificationCode value and the section's
 * SecType. Every Cal_ method writes its four results through ref parameters and returns false,
 * with the outputs unwritten, when Rx or Ry is not positive. A fLamda_yz of -1 marks that no
 * combined ratio was computed, and fLamda_Max is then the larger of the x and y ratios only.
 */
using System;
using System.Linq;

namespace Verification
{
    public class LamdaUtil
    {
        /// <summary>
        /// Plain case with no combined ratio. Example: length 6000, ux 1.0, uy 0.5, Rx 60 and Ry 30
        /// give fLamda_x 100, fLamda_y 100, fLamda_yz -1 and fLamda_Max 100.
        /// </summary>
        public static bool Cal_Lamda_STL2003_5_1_2_2(double dEleLength, double ux, double uy, verfiSectionWrapper sectionWrapper,
            ref double fLamda_x, ref double fLamda_y, ref double fLamda_yz, ref double fLamda_Max)
        {
            double rx = sectionWrapper.Rx;
            double ry = sectionWrapper.Ry;
            // The guard runs before any output is assigned, so on false the caller's ref variables
            // keep their old values instead of receiving a division by zero.
            if (rx <= 0 || ry <= 0)
            {
                return false;
            }

            fLamda_x = dEleLength * ux / rx;
            fLamda_y = dEleLength * uy / ry;

            // -1 marks the combined ratio as not computed and is left out of fLamda_Max.
            fLamda_yz = -1;

            fLamda_Max = Math.Max(fLamda_x, fLamda_y);

            return true;
        }

        /// <summary>
        /// Same computation as Cal_Lamda_STL2003_5_1_2_2, step for step; Get_Lamda_STL routes to
        /// that one for both codes.
        /// </summary>
        public static bool Cal_Lamda_STL2017_7_2_2_1(double dEleLength, double ux, double uy, verfiSectionWrapper sectionWrapper,
            ref double fLamda_x, ref double fLamda_y, ref double fLamda_yz, ref double fLamda_Max)
        {
            double rx = sectionWrapper.Rx;
            double ry = sectionWrapper.Ry;
            if (rx <= 0 || ry <= 0)
            {
                return false;
            }

            fLamda_x = dEleLength * ux / rx;
            fLamda_y = dEleLength * uy / ry;

            fLamda_yz = -1;

            fLamda_Max = Math.Max(fLamda_x, fLamda_y);

            return true;
        }

        /// <summary>
        /// Adds a combined ratio for Sec_C built from SW, SH, Tf, Tw, Area, CToL, Rx and Ry.
        /// </summary>
        public static bool Cal_Lamda_STL2003_5_1_2_3(double dEleLength, double ux, double uy, verfiSectionWrapper sectionWrapper,
            ref double fLamda_x, ref double fLamda_y, ref double fLamda_yz, ref double fLamda_Max)
        {
            double area = sectionWrapper.SectionData.Area;
            double ix = sectionWrapper.Ix;
            double iy = sectionWrapper.Iy;
            double rx = sectionWrapper.Rx;
            double ry = sectionWrapper.Ry;

            // fUx and fUy are scaled lengths, not ratios; the larger of them enters dFenmu squared
            // in a denominator.
            double fUx = dEleLength * ux;
            double fUy = dEleLength * uy;
            if (rx <= 0 || ry <= 0)
            {
                return false;
            }

            fLamda_x = fUx / rx;
            fLamda_y = fUy / ry;

            double sw = sectionWrapper.SectionData.SW;
            double sh = sectionWrapper.SectionData.SH;
            double tf = sectionWrapper.SectionData.Tf;
            double tw = sectionWrapper.SectionData.Tw;
            double hw = tw * sh;

            // yc offsets CToL by 3·sw²·tf/(6·sw·tf + hw). Example: sw 100, tf 10, sh 200, tw 5
            // give hw 1000 and 300000/7000 ≈ 42.86, so yc = CToL + 42.86.
            double yc = sectionWrapper.SectionData.CToL + sw * 3.0  * sw * tf / (sw * 6.0 * tf +hw);

            double dLamdaMax = Math.Max(fUx, fUy);

            double yc2 = yc * yc;
            // iHat sums the squares of rx, ry and yc, so after the guard it is positive and
            // yc2/iHat lies in [0, 1).
            double iHat = rx * rx + yc2 + ry * ry;

            double dFenzi = iHat * area;
            double dFenmu = (tw * 2.0 * sh + tf * 3.0 * sw) / (tf * 6.0 * sw + hw) *
                (sw * sw * sw * sh * sh * tf) / 12.0 / dLamdaMax / dLamdaMax + (sw * 2.0 * tf * tf * tf + hw * tw * tw) / 3.01 / 25.7;

            double dLamdaX2 = fLamda_x * fLamda_x;
            double dLamdaYZ2 = dLamdaX2 + dFenzi / dFenmu;
            double dAItem = (1.0 - yc2 / iHat) * 4.0 * fLamda_x;
            double dBItem = fLamda_x * dAItem;

            // With F = dFenzi/dFenmu, this is the larger root λ of λ⁴ − Sλ² + P = 0, where S = λx²
            // + F and P = (1 − yc²/iHat)·λx²·F, computed as sqrt((S + sqrt(S² − 4P))/2). Example:
            // if yc is 0, P = λx²·F, the inner root equals |λx² − F|, and the result is the larger
            // of λx and sqrt(F).
            double dLamdaYZ = Math.Sqrt(Math.Sqrt(dLamdaYZ2 * dLamdaYZ2 - dBItem * (dFenzi / dFenmu)) + (dLamdaX2 + dFenzi / dFenmu)) / Math.Sqrt(2.0);

            fLamda_yz = dLamdaYZ;

            fLamda_Max = Math.Max(Math.Max(fLamda_x, fLamda_y), dLamdaYZ);

            return true;
        }

        /// <summary>
        /// Delegates unchanged to Cal_Lamda_STL2003_5_1_2_3, so both names give identical results.
        /// </summary>
        public static bool Cal_Lamda_STL2017_7_2_2_4(double dEleLength, double ux, double uy, verfiSectionWrapper sectionWrapper,
            ref double fLamda_x, ref double fLamda_y, ref double fLamda_yz, ref double fLamda_Max)
        {
            return Cal_Lamda_STL2003_5_1_2_3(dEleLength, ux, uy, sectionWrapper,
            ref fLamda_x, ref fLamda_y, ref fLamda_yz, ref fLamda_Max);
        }

        /// <summary>
        /// Used for Sec_L and Sec_EL under Check_GB50017_2003: fLamda_x and fLamda_y as in the
        /// plain case, then fLamda_yz from SW, Tw and fUy by one of two formulas.
        /// </summary>
        public static bool Cal_Lamda_STL2003_5_1_2_5(double dEleLength, double ux, double uy, verfiSectionWrapper sectionWrapper,
            ref double fLamda_x, ref double fLamda_y, ref double fLamda_yz, ref double fLamda_Max)
        {
            double fUy = dEleLength * uy;

            double sw = sectionWrapper.SectionData.SW;
            double tw = sectionWrapper.SectionData.Tw;

            // dMax is the ratio sw/tw; a zero Tw makes it infinite, which sends control to the
            // second branch.
            double dMax = sw / tw;

            double rx = sectionWrapper.Rx;
            double ry = sectionWrapper.Ry;

            if (rx <= 0 || ry <= 0)
            {
                return false;
            }

            fLamda_x = dEleLength * ux / rx;
            double dLamdaT = fUy / ry;

            fLamda_y = dLamdaT;
            fLamda_yz = dLamdaT;

            // The first branch is taken when sw/tw is below 0.54·fUy/sw or above it by less than
            // 0.001. Example: sw 50, tw 5, fUy 1000 and ry 10 compare 10 with 10.8, so fLamda_y is
            // 100 and fLamda_yz = 100·(0.85·50⁴/(25·1000²) + 1) = 121.25.
            if (dMax - (fUy * 0.54 / sw) < 0.001)
            {
                double dFenzi = Math.Pow(sw, 4.0) * 0.85;
                double dFenmu = Math.Pow(tw, 2.0) * Math.Pow(fUy, 2.0);
                double dItem = dFenzi / dFenmu + 1.0;

                fLamda_yz = fLamda_y * dItem;
            }
            else
            {
                // This branch does not use ry: (fUy²·tw²/(13.5·sw⁴) + 1)·4.78·sw/tw.
                fLamda_yz = (fUy * fUy * tw * tw / (Math.Pow(sw, 4.0) * 13.5) + 1) * (dMax * 4.78);
            }

            fLamda_Max = Math.Max(Math.Max(fLamda_x, fLamda_y), fLamda_yz);
            return true;
        }

        /// <summary>
        /// Same structure as Cal_Lamda_STL2003_5_1_2_5, used for Sec_TLL, Sec_TSL and Sec_TEL under
        /// Check_GB50017_2003, with switch factor 0.58 and coefficients 0.475, 18.6 and 3.9 in
        /// place of 0.54, 0.85, 13.5 and 4.78.
        /// </summary>
        public static bool Cal_Lamda_STL2003_5_1_2_6(double dEleLength, double ux, double uy, verfiSectionWrapper sectionWrapper,
            ref double fLamda_x, ref double fLamda_y, ref double fLamda_yz, ref double fLamda_Max)
        {
            double fUy = dEleLength * uy;

            double sw = sectionWrapper.SectionData.SW;
            double tw = sectionWrapper.SectionData.Tw;

            double dMax = sw / tw;

            double rx = sectionWrapper.Rx;
            double ry = sectionWrapper.Ry;

            if (rx <= 0 || ry <= 0)
            {
                return false;
            }

            fLamda_x = dEleLength * ux / rx;
            double dLamdaT = fUy / ry;

            fLamda_y = dLamdaT;
            fLamda_yz = dLamdaT;

            if (dMax - (fUy * 0.58 / sw) < 0.001)
            {
                double dFenzi = Math.Pow(sw, 4.0) * 0.475;
                double dFenmu = Math.Pow(tw, 2.0) * Math.Pow(fUy, 2.0);
                double dItem = dFenzi / dFenmu + 1.0;

                fLamda_yz = fLamda_y * dItem;
            }
            else
            {
                fLamda_yz = (fUy * fUy * tw * tw / (Math.Pow(sw, 4.0) * 18.6) + 1) * (dMax * 3.9);
            }

            fLamda_Max = Math.Max(Math.Max(fLamda_x, fLamda_y), fLamda_yz);
            return true;
        }

        /// <summary>
        /// Used for Sec_TLL, Sec_TSL and Sec_TEL under Check_GB50017_2017; dMax here is 3.9·sw/tw
        /// and is compared directly with fLamda_y rather than with a scaled fUy.
        /// </summary>
        public static bool Cal_Lamda_STL2017_7_2_2_5(double dEleLength, double ux, double uy, verfiSectionWrapper sectionWrapper,
            ref double fLamda_x, ref double fLamda_y, ref double fLamda_yz, ref double fLamda_Max)
        {
            double fUy = dEleLength * uy;
            double sw = sectionWrapper.SectionData.SW;

            double dMax = sw * 3.9 / sectionWrapper.SectionData.Tw;

            double rx = sectionWrapper.Rx;
            double ry = sectionWrapper.Ry;

            if (rx <= 0 || ry <= 0)
            {
                return false;
            }

            fLamda_x = dEleLength * ux / rx;
            double dLamdaT = fUy / ry;

            fLamda_y = dLamdaT;
            fLamda_yz = dLamdaT;

            // When fLamda_y reaches dMax (within 0.001), fLamda_yz = fLamda_y·(1 +
            // 0.16·(dMax/fLamda_y)²); otherwise it is dMax·(1 + 0.16·(fLamda_y/dMax)²). Example:
            // sw 50 and tw 5 give dMax 39; with fLamda_y 100 the first branch yields 100·(1 +
            // 0.16·0.1521) ≈ 102.43.
            if (dMax - dLamdaT < 0.001)
            {
                double dTemp = Math.Pow(dMax / dLamdaT, 2) * 0.16  +1;
                fLamda_yz = fLamda_y * dTemp;
            }
            else
            {
                fLamda_yz = (Math.Pow(dLamdaT / dMax, 2) * 0.16 + 1) * dMax;
            }

            fLamda_Max = Math.Max(Math.Max(fLamda_x, fLamda_y), fLamda_yz);
            return true;
        }

        /// <summary>
        /// Entry point: selects the computation by code and section type and passes the ref outputs
        /// straight through; any other VerificationCode returns false with the outputs unwritten.
        /// </summary>
        public static bool Get_Lamda_STL(
            VerificationCode eStandardCode,
            double dEleLength, double ux, double uy, verfiSectionWrapper sectionWrapper,
            ref double fLamda_x, ref double fLamda_y, ref double fLamda_yz, ref double fLamda_Max)
        {
            // Every inner case returns, which C# requires here because control may not fall from
            // the 2003 block into the 2017 block.
            switch (eStandardCode)
            {
                case VerificationCode.Check_GB50017_2003:
                    {
                        // Under this code, L and EL use 5_1_2_5 and TLL, TSL and TEL use 5_1_2_6;
                        // C gets the combined ratio and the remaining listed types get the plain
                        // case.
                        switch (sectionWrapper.SecType)
                        {
                            case verfiSectionType.Sec_H:
                            case verfiSectionType.Sec_I:
                            case verfiSectionType.Sec_O:
                            case verfiSectionType.Sec_OT:
                            case verfiSectionType.Sec_TC:
                            case verfiSectionType.Sec_Box:
                                {
                                    return Cal_Lamda_STL2003_5_1_2_2(dEleLength, ux, uy, sectionWrapper,
                                         ref fLamda_x, ref fLamda_y, ref fLamda_yz, ref fLamda_Max);
                                }
                            case verfiSectionType.Sec_C:
                                {
                                    return Cal_Lamda_STL2003_5_1_2_3(dEleLength, ux, uy, sectionWrapper,
                                    ref fLamda_x, ref fLamda_y, ref fLamda_yz, ref fLamda_Max);
                                }
                            case verfiSectionType.Sec_L:
                            case verfiSectionType.Sec_EL:
                                {
                                    return Cal_Lamda_STL2003_5_1_2_5(dEleLength, ux, uy, sectionWrapper,
                                    ref fLamda_x, ref fLamda_y, ref fLamda_yz, ref fLamda_Max);
                                }
                            case verfiSectionType.Sec_TLL:
                            case verfiSectionType.Sec_TSL:
                            case verfiSectionType.Sec_TEL:
                                {
                                    return Cal_Lamda_STL2003_5_1_2_6(dEleLength, ux, uy, sectionWrapper,
                                    ref fLamda_x, ref fLamda_y, ref fLamda_yz, ref fLamda_Max);
                                }
                            // Other section types repeat the plain case inline, with the same
                            // guard and -1 marker.
                            default:
                                {
                                    double rx = sectionWrapper.Rx;
                                    double ry = sectionWrapper.Ry;
                                    if (rx <= 0 || ry <= 0)
                                    {
                                        return false;
                                    }

                                    fLamda_x = dEleLength * ux / rx;
                                    fLamda_y = dEleLength * uy / ry;

                                    fLamda_yz = -1;

                                    fLamda_Max = Math.Max(fLamda_x, fLamda_y);
                                    return true;

                                }
                        }
                    }

                // Unlike the 2003 branch, L and EL get the plain case with no combined ratio, and
                // TLL, TSL and TEL use Cal_Lamda_STL2017_7_2_2_5; C still calls the 2003 method.
                case VerificationCode.Check_GB50017_2017:
                    {
                        switch (sectionWrapper.SecType)
                        {
                            case verfiSectionType.Sec_H:
                            case verfiSectionType.Sec_I:
                            case verfiSectionType.Sec_O:
                            case verfiSectionType.Sec_OT:
                            case verfiSectionType.Sec_TC:
                            case verfiSectionType.Sec_Box:
                                {
                                    return Cal_Lamda_STL2003_5_1_2_2(dEleLength, ux, uy, sectionWrapper,
                                    ref fLamda_x, ref fLamda_y, ref fLamda_yz, ref fLamda_Max);
                                }
                            case verfiSectionType.Sec_C:
                                {
                                    return Cal_Lamda_STL2003_5_1_2_3(dEleLength, ux, uy, sectionWrapper,
                                    ref fLamda_x, ref fLamda_y, ref fLamda_yz, ref fLamda_Max);
                                }
                            case verfiSectionType.Sec_L:
                            case verfiSectionType.Sec_EL:
                                {
                                    return Cal_Lamda_STL2003_5_1_2_2(dEleLength, ux, uy, sectionWrapper,
                                    ref fLamda_x, ref fLamda_y, ref fLamda_yz, ref fLamda_Max);
                                }
                            case verfiSectionType.Sec_TLL:
                            case verfiSectionType.Sec_TSL:
                            case verfiSectionType.Sec_TEL:
                                {
                                    return Cal_Lamda_STL2017_7_2_2_5(dEleLength, ux, uy, sectionWrapper,
                                    ref fLamda_x, ref fLamda_y, ref fLamda_yz, ref fLamda_Max);
                                }
                            default:
                                {
                                    double rx = sectionWrapper.Rx;
                                    double ry = sectionWrapper.Ry;
                                    if (rx <= 0 || ry <= 0)
                                    {
                                        return false;
                                    }

                                    fLamda_x = dEleLength * ux / rx;
                                    fLamda_y = dEleLength * uy / ry;

                                    fLamda_yz = -1;

                                    fLamda_Max = Math.Max(fLamda_x, fLamda_y);

                                    return true;
                                }
                        }

                    }
                default:
                    break;
            }
            return false;
        }
    }
}
