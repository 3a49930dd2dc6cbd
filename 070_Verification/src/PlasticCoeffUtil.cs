/*
 * Maps a section's shape to a pair of plastic coefficients, gamma about the x axis and gamma about
 * the y axis. Two standalone methods each apply one fixed shape table, and GetSectionPlasticCoeff
 * picks a table from the VerificationCode value and adds one extra rule for the 2017 code. Each
 * method writes its results through ref parameters and returns true on every path. Shapes not
 * listed in a table fall back to 1.0 on both axes.
 */
using System.Diagnostics.CodeAnalysis;

namespace Verification
{
    public class PlasticCoeffUtil
    {
        /// <summary>
        /// Looks up gamma by SecType alone. Every branch, including default, overwrites both ref
        /// values, so whatever the caller passes in is never read.
        /// </summary>
        public static bool GetSectionPlasticCoeff_STL2003_5_2_1(verfiSectionWrapper sectionWrapper, ref double fGamaX, ref double fGamaY)
        {
            switch (sectionWrapper.SecType)
            {
                case verfiSectionType.Sec_H:
                case verfiSectionType.Sec_I:
                case verfiSectionType.Sec_TC:
                    fGamaX = 1.05;
                    fGamaY = 1.2;
                    break;
                case verfiSectionType.Sec_C:
                    fGamaX = 1.05;
                    fGamaY = 1.05;
                    break;
                case verfiSectionType.Sec_L:
                case verfiSectionType.Sec_EL:
                case verfiSectionType.Sec_TLL:
                case verfiSectionType.Sec_TSL:
                case verfiSectionType.Sec_TEL:
                    fGamaX = 1.05;
                    fGamaY = 1.2;
                    break;
                // Sec_O is the only shape with 1.2 on both axes; Sec_OT gets 1.15 on both, and C
                // and Box get 1.05 on both.
                case verfiSectionType.Sec_O:
                    fGamaX = 1.2;
                    fGamaY = 1.2;
                    break;
                case verfiSectionType.Sec_OT:
                    fGamaX = 1.15;
                    fGamaY = 1.15;
                    break;
                case verfiSectionType.Sec_Box:
                    fGamaX = 1.05;
                    fGamaY = 1.05;
                    break;
                // Any other SecType, for example the Sec_2C_* types, gets 1.0 on both axes.
                default:
                    fGamaX = 1.0;
                    fGamaY = 1.0;
                    break;
            }

            // The return value carries no information here, since every path returns true.
            return true;
        }

        /// <summary>
        /// Holds the same table as GetSectionPlasticCoeff_STL2003_5_2_1, case for case. A value
        /// changed here must also be changed there and in both branches of GetSectionPlasticCoeff,
        /// or the tables will no longer agree.
        /// </summary>
        public static bool GetSectionPlasticCoeff_STL2017_8_1_1(verfiSectionWrapper sectionWrapper, ref double fGamaX, ref double fGamaY)
        {
            switch (sectionWrapper.SecType)
            {
                case verfiSectionType.Sec_H:
                case verfiSectionType.Sec_I:
                case verfiSectionType.Sec_TC:
                    fGamaX = 1.05;
                    fGamaY = 1.2;
                    break;
                case verfiSectionType.Sec_C:
                    fGamaX = 1.05;
                    fGamaY = 1.05;
                    break;
                case verfiSectionType.Sec_L:
                case verfiSectionType.Sec_EL:
                case verfiSectionType.Sec_TLL:
                case verfiSectionType.Sec_TSL:
                case verfiSectionType.Sec_TEL:
                    fGamaX = 1.05;
                    fGamaY = 1.2;
                    break;
                case verfiSectionType.Sec_O:
                    fGamaX = 1.2;
                    fGamaY = 1.2;
                    break;
                case verfiSectionType.Sec_OT:
                    fGamaX = 1.15;
                    fGamaY = 1.15;
                    break;
                case verfiSectionType.Sec_Box:
                    fGamaX = 1.05;
                    fGamaY = 1.05;
                    break;
                default:
                    fGamaX = 1.0;
                    fGamaY = 1.0;
                    break;
            }

            return true;
        }

        /// <summary>
        /// Resets both outputs to 1.0 before anything else. An unrecognised eStandardCode, or the
        /// early exit in the 2017 branch, therefore hands back 1.0 and 1.0 while still returning
        /// true.
        /// </summary>
        public static bool GetSectionPlasticCoeff(
            VerificationCode eStandardCode,
            EnWTRClass eWTRClass,
            verfiSectionWrapper sectionWrapper, ref double fGamaX, ref double fGamaY)
        {
            fGamaX = 1.0;
            fGamaY = 1.0;

            // The 2003 branch repeats the shape table inline instead of calling
            // GetSectionPlasticCoeff_STL2003_5_2_1.
            if (eStandardCode == VerificationCode.Check_GB50017_2003)
            {
                switch (sectionWrapper.SecType)
                {
                    case verfiSectionType.Sec_H:
                    case verfiSectionType.Sec_I:
                    case verfiSectionType.Sec_TC:
                        fGamaX = 1.05;
                        fGamaY = 1.2;
                        break;
                    case verfiSectionType.Sec_C:
                        fGamaX = 1.05;
                        fGamaY = 1.05;
                        break;
                    case verfiSectionType.Sec_L:
                    case verfiSectionType.Sec_EL:
                    case verfiSectionType.Sec_TLL:
                    case verfiSectionType.Sec_TSL:
                    case verfiSectionType.Sec_TEL:
                        fGamaX = 1.05;
                        fGamaY = 1.2;
                        break;
                    case verfiSectionType.Sec_O:
                        fGamaX = 1.2;
                        fGamaY = 1.2;
                        break;
                    case verfiSectionType.Sec_OT:
                        fGamaX = 1.15;
                        fGamaY = 1.15;
                        break;
                    case verfiSectionType.Sec_Box:
                        fGamaX = 1.05;
                        fGamaY = 1.05;
                        break;
                    default:
                        fGamaX = 1.0;
                        fGamaY = 1.0;
                        break;
                }

                return true;
            }
            else if (eStandardCode == VerificationCode.Check_GB50017_2017)
            {
                // Under the 2017 code, I, H and OT sections whose eWTRClass has a larger enum
                // value than E5 skip the table and keep the 1.0 defaults. For example, Sec_I with
                // a class above E5 gets 1.0/1.0 instead of 1.05/1.2. eWTRClass is read only here,
                // so it has no effect under the 2003 code.
                if ((sectionWrapper.SecType == verfiSectionType.Sec_I || sectionWrapper.SecType == verfiSectionType.Sec_H
                        || sectionWrapper.SecType == verfiSectionType.Sec_OT) && eWTRClass > EnWTRClass.E5)
                {
                    return true;
                }

                // All other sections, and I/H/OT at E5 or lower, use the same shape table as the
                // 2003 branch.
                switch (sectionWrapper.SecType)
                {
                    case verfiSectionType.Sec_H:
                    case verfiSectionType.Sec_I:
                    case verfiSectionType.Sec_TC:
                        fGamaX = 1.05;
                        fGamaY = 1.2;
                        break;
                    case verfiSectionType.Sec_C:
                        fGamaX = 1.05;
                        fGamaY = 1.05;
                        break;
                    case verfiSectionType.Sec_L:
                    case verfiSectionType.Sec_EL:
                    case verfiSectionType.Sec_TLL:
                    case verfiSectionType.Sec_TSL:
                    case verfiSectionType.Sec_TEL:
                        fGamaX = 1.05;
                        fGamaY = 1.2;
                        break;
                    case verfiSectionType.Sec_O:
                        fGamaX = 1.2;
                        fGamaY = 1.2;
                        break;
                    case verfiSectionType.Sec_OT:
                        fGamaX = 1.15;
                        fGamaY = 1.15;
                        break;
                    case verfiSectionType.Sec_Box:
                        fGamaX = 1.05;
                        fGamaY = 1.05;
                        break;
                    default:
                        fGamaX = 1.0;
                        fGamaY = 1.0;
                        break;
                }

                return true;
            }

            // Reached only for codes other than the two handled; both outputs stay at 1.0.
            return true;
        }
    }
}
