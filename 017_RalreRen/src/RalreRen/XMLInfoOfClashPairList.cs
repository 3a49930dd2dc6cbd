/*
 * Root of the clash report XML, written as a ClashPairList element whose ClashPair children each
 * come from one XMLInfoOfClashPair. The total, hard and soft counts are attributes stored as the
 * constructor receives them; they are not derived from the list.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace RalreRen
{
    [XmlRoot("ClashPairList")]
    public class XMLInfoOfClashPairList
    {
        List<XMLInfoOfClashPair> clashPairListValue;
        int totalClashCountValue;
        int hardClashCountValue;
        int softClashCountValue;

        /// <summary>
        /// Because XmlElement is applied to a list, each pair is written directly under the root as
        /// a repeated ClashPair element, with no wrapping element.
        /// </summary>
        [XmlElement(ElementName = "ClashPair")]
        public List<XMLInfoOfClashPair> m_XMLInfoOfClashPairList { get => clashPairListValue; set => clashPairListValue = value; }

        [XmlAttribute(AttributeName = "TotalClashCount")]
        public int m_totalClashCount { get => totalClashCountValue; set => totalClashCountValue = value; }

        [XmlAttribute(AttributeName = "HardClashCount")]
        public int m_hardClashCount { get => hardClashCountValue; set => hardClashCountValue = value; }

        [XmlAttribute(AttributeName = "SoftClashCount")]
        public int m_softClashCount { get => softClashCountValue; set => softClashCountValue = value; }

        public XMLInfoOfClashPairList(List<XMLInfoOfClashPair> xmlInfoOfClashPairList,
            int totalClashCount, int hardClashCount, int softClashCount)
        {
            m_XMLInfoOfClashPairList = xmlInfoOfClashPairList;
            m_totalClashCount = totalClashCount;
            m_hardClashCount = hardClashCount;
            m_softClashCount = softClashCount;
        }
        /// <summary>
        /// Starts with an empty list and zero counts, so deserializing a root with no ClashPair
        /// children still gives a usable list.
        /// </summary>
        public XMLInfoOfClashPairList()
        {
            m_XMLInfoOfClashPairList = new List<XMLInfoOfClashPair>();
            m_totalClashCount = 0;
            m_hardClashCount = 0;
            m_softClashCount = 0;
        }
    }
}
