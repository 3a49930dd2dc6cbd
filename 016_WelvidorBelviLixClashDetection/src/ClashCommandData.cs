/*
 * Bundles an event command and a report opening method with the list of ClashData it applies to;
 * the list starts empty, but the setter may replace it or set it to null.
 */
using System.Collections.Generic;


namespace Welvidor.BelviLix.ClashDetection
{
    public class ClashCommandData
    {
        private eventCmd m_eventCmd;
        private ReportOpeningMethod m_reportOpeningMethod;
        private List<ClashData> m_clashDatas;

        public ClashCommandData()
        {
            m_clashDatas = new List<ClashData>();
        }

        public eventCmd eventid { get => m_eventCmd; set => m_eventCmd = value; }
     
        public ReportOpeningMethod reportOpeningMethod { get => m_reportOpeningMethod; set => m_reportOpeningMethod = value; }
        public List<ClashData> clashes { get => m_clashDatas; set => m_clashDatas = value; }
    }

    
}
