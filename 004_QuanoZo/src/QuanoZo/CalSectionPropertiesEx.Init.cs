using System.Collections.Generic;

namespace QuanoZo
{
    public partial class CalSectionPropertiesEx
    {
        /// <summary>Keeps the solids and the family model and takes the profile of each solid from the kernel.</summary>
        private unsafe void InitCalSectionPro(List<int> solidIds, CQmodelRfa* qmdRfa)
        {
            m_solidIds = solidIds;
            m_qmdRfa = qmdRfa;
            m_solidGenProfileList = new List<GenSectionProperties>();
            foreach (int id in solidIds)
                m_solidGenProfileList.Add(new GenSectionProperties(ZalveZo.Module1.QmodelRfaSolidProfile(qmdRfa, id)));
        }
    }
}
