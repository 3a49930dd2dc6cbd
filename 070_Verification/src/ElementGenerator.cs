/*
 * Picks and constructs the concrete checker object for one steel member or one joint.
 * GenerateElement branches first on the verification code and then on the member type, and passes
 * the same nine arguments unchanged to the matching constructor. verfiSHCheckManager calls both
 * methods while it walks the model, then runs ExecChecking on each object they return and keeps it
 * under its element or node number.
 */
namespace Verification
{
    public class ElementGenerator
    {
        /// <summary>
        /// Returns null when the code is not one of the five handled values, or when the member
        /// type is not Beam, Column or Brace. CheckByConfig relies on this and skips null checkers
        /// instead of storing them. For example, Check_03S402 with Brace gives an
        /// SHBraceCheck_Atla03S402, while an unlisted code gives null.
        /// </summary>
        public static verfiSHMemberCheck GenerateElement(VerificationCode eStlCode, verfiMemberType memberType, verfiSHCheckManager checkManager, XmlCalModel calModel, int eleNo, XMLCalElementResult eleResult, double rigidValue, double netWCoeff, double ux, double uy, double fStrengthCoeff)
        {
            verfiSHMemberCheck pVerfiSHMemberCheck = null;
            // The two GB50017 editions map to the STL2003 and STL2017 classes. The two atlas codes
            // and the allowable-stress code each have their own trio of beam, column and brace
            // classes.
            if (VerificationCode.Check_GB50017_2003 == eStlCode)
            {
                if (memberType == verfiMemberType.Beam)
                {
                    pVerfiSHMemberCheck = new SHBeamCheck_STL2003(checkManager, calModel, eleNo, eleResult, rigidValue, netWCoeff, ux, uy, fStrengthCoeff);
                }
                else if (memberType == verfiMemberType.Column)
                {
                    pVerfiSHMemberCheck = new SHColumnCheck_STL2003(checkManager, calModel, eleNo, eleResult, rigidValue, netWCoeff, ux, uy, fStrengthCoeff);
                }
                else if (memberType == verfiMemberType.Brace)
                {
                    pVerfiSHMemberCheck = new SHBraceCheck_STL2003(checkManager, calModel, eleNo, eleResult, rigidValue, netWCoeff, ux, uy, fStrengthCoeff);
                }
            }
            else if (VerificationCode.Check_GB50017_2017 == eStlCode)
            {
                if (memberType == verfiMemberType.Beam)
                {
                    pVerfiSHMemberCheck = new SHBeamCheck_STL2017(checkManager, calModel, eleNo, eleResult, rigidValue, netWCoeff, ux, uy, fStrengthCoeff);
                }
                else if (memberType == verfiMemberType.Column)
                {
                    pVerfiSHMemberCheck = new SHColumnCheck_STL2017(checkManager, calModel, eleNo, eleResult, rigidValue, netWCoeff, ux, uy, fStrengthCoeff);
                }
                else if (memberType == verfiMemberType.Brace)
                {
                    pVerfiSHMemberCheck = new SHBraceCheck_STL2017(checkManager, calModel, eleNo, eleResult, rigidValue, netWCoeff, ux, uy, fStrengthCoeff);
                }
            }
            else if (VerificationCode.Check_03S402 == eStlCode)
            {
                // The atlas and allowable-stress branches keep the same beam, column, brace order.
                // Any other member type falls through with the checker still null.
                if (memberType == verfiMemberType.Beam)
                {
                    pVerfiSHMemberCheck = new SHBeamCheck_Atla03S402(checkManager, calModel, eleNo, eleResult, rigidValue, netWCoeff, ux, uy, fStrengthCoeff);
                }
                else if (memberType == verfiMemberType.Column)
                {
                    pVerfiSHMemberCheck = new SHColumnCheck_Atla03S402(checkManager, calModel, eleNo, eleResult, rigidValue, netWCoeff, ux, uy, fStrengthCoeff);
                }
                else if (memberType == verfiMemberType.Brace)
                {
                    pVerfiSHMemberCheck = new SHBraceCheck_Atla03S402(checkManager, calModel, eleNo, eleResult, rigidValue, netWCoeff, ux, uy, fStrengthCoeff);
                }
            }
            else if (VerificationCode.Check_18R4172 == eStlCode)
            {
                if (memberType == verfiMemberType.Beam)
                {
                    pVerfiSHMemberCheck = new SHBeamCheck_Atla18R4172(checkManager, calModel, eleNo, eleResult, rigidValue, netWCoeff, ux, uy, fStrengthCoeff);
                }
                else if (memberType == verfiMemberType.Column)
                {
                    pVerfiSHMemberCheck = new SHColumnCheck_Atla18R4172(checkManager, calModel, eleNo, eleResult, rigidValue, netWCoeff, ux, uy, fStrengthCoeff);
                }
                else if (memberType == verfiMemberType.Brace)
                {
                    pVerfiSHMemberCheck = new SHBraceCheck_Atla18R4172(checkManager, calModel, eleNo, eleResult, rigidValue, netWCoeff, ux, uy, fStrengthCoeff);
                }
            }
            else if (VerificationCode.Check_AllowStress == eStlCode)
            {
                if (memberType == verfiMemberType.Beam)
                {
                    pVerfiSHMemberCheck = new SHBeamCheck_AllowStress(checkManager, calModel, eleNo, eleResult, rigidValue, netWCoeff, ux, uy, fStrengthCoeff);
                }
                else if (memberType == verfiMemberType.Column)
                {
                    pVerfiSHMemberCheck = new SHColumnCheck_AllowStress(checkManager, calModel, eleNo, eleResult, rigidValue, netWCoeff, ux, uy, fStrengthCoeff);
                }
                else if (memberType == verfiMemberType.Brace)
                {
                    pVerfiSHMemberCheck = new SHBraceCheck_AllowStress(checkManager, calModel, eleNo, eleResult, rigidValue, netWCoeff, ux, uy, fStrengthCoeff);
                }
            }

            // Null here means no class matched, so callers must test for it before calling
            // ExecChecking.
            return pVerfiSHMemberCheck;
        }

        /// <summary>
        /// Builds an SHNodeCheck_STL2017 from the manager, the model, the node number, that node's
        /// group info and the net-section coefficient. The class built does not vary with eStlCode,
        /// and the result is never null.
        /// </summary>
        public static SHNodeCheck GenerateNodeCheck(VerificationCode eStlCode, verfiSHCheckManager checkManager, XmlCalModel calModel, int nodeNo, XMLGroupNodeInfo grpNodeInfo, double netWCoeff)
        {
            return new SHNodeCheck_STL2017(checkManager, calModel, nodeNo, grpNodeInfo, netWCoeff);
        }
    }
}
