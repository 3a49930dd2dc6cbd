/*
 * Builds a member check whose constructor passes everything to SHMemberCheck, then sets both gamma
 * factors to -1 and m_ux, m_uy and both strength coefficients to 1.
 */
using BrabeRex;
using System.Collections.Generic;

namespace QuanoZo
{
    public class SHMember_AllowStress : SHMemberCheck
    {
        public double m_fStrengthLimitCoeff;
        public double m_fStrengthValueCoeff;
        public double m_fGamaX;
        public double m_fGamaY;
        public SHMember_AllowStress(CalculationModel calModel, int eleNo, ElementCalResult eleResult, MemberType memberType, double rigidValue, double netWCoeff, List<Dictionary<SHLoadCaseNo, double>> partFactorGroups):base(calModel,eleNo,eleResult,memberType,rigidValue,netWCoeff, partFactorGroups)
        {
            m_fGamaX = -1.0;
            m_fGamaY = -1.0;

            // m_ux and m_uy are inherited from SHMemberCheck.
            m_ux = 1.0;
            m_uy = 1.0;
            this.m_fStrengthLimitCoeff = 1.0;
            this.m_fStrengthValueCoeff = 1.0;
        }

    }
}
