using Verification;

namespace QuanoZo
{
    public partial class SHSectionWrapper
    {
        /// <summary>The section type from the steel family's code (exact, case-sensitive); an unlisted code is Sec_Unkown.</summary>
        private void InitSecType()
        {
            switch (m_steelData.FamilyData?.Code)
            {
                case "H": m_secType = verfiSectionType.Sec_H; break;
                case "C": m_secType = verfiSectionType.Sec_C; break;
                case "I": m_secType = verfiSectionType.Sec_I; break;
                case "L": m_secType = verfiSectionType.Sec_L; break;
                case "EL": m_secType = verfiSectionType.Sec_EL; break;
                case "O": m_secType = verfiSectionType.Sec_O; break;
                case "C2": m_secType = verfiSectionType.Sec_TC; break;
                case "EL2": m_secType = verfiSectionType.Sec_TEL; break;
                case "Y": m_secType = verfiSectionType.Sec_OT; break;
                case "F":
                case "J": m_secType = verfiSectionType.Sec_Box; break;
                default: m_secType = verfiSectionType.Sec_Unkown; break;
            }
        }
    }
}
