/*
 * One clash pair for XML output, with its two elements as ClashElement0 and ClashElement1 child
 * elements and its clash type and intersection flag as attributes. The nested
 * XMLInfoOfClashElement objects supply the ids inside each child element.
 */
using System.Xml.Serialization;

namespace RalreRen
{
    public class XMLInfoOfClashPair
    {
        XMLInfoOfClashElement clashElement0Value;
        XMLInfoOfClashElement clashElement1Value;
        string clashTypeValue;
        bool isIntersectedValue;

        [XmlElement(ElementName = "ClashElement0")]
        public XMLInfoOfClashElement m_clashElement0 { get => clashElement0Value; set => clashElement0Value = value; }

        [XmlElement(ElementName = "ClashElement1")]
        public XMLInfoOfClashElement m_clashElement1 { get => clashElement1Value; set => clashElement1Value = value; }

        [XmlAttribute(AttributeName = "ClashType")]
        public string m_clashType { get => clashTypeValue; set => clashTypeValue = value; }

        [XmlAttribute(AttributeName = "IsIntersected")]
        public bool m_bIsIntersected { get => isIntersectedValue; set => isIntersectedValue = value; }

        public XMLInfoOfClashPair(XMLInfoOfClashElement clashElement0, XMLInfoOfClashElement clashElement1, bool bIsIntersected, string clashType)
        {
            m_clashElement0 = clashElement0;
            m_clashElement1 = clashElement1;
            m_bIsIntersected = bIsIntersected;
            m_clashType = clashType;
        }
        /// <summary>
        /// Used by XmlSerializer when reading, and gives non-null zero-id elements, no intersection
        /// and the type "Not Intersect", so a default pair still writes both child elements.
        /// </summary>
        public XMLInfoOfClashPair()
        {
            m_clashElement0 = new XMLInfoOfClashElement();
            m_clashElement1 = new XMLInfoOfClashElement();
            m_bIsIntersected = false;
            m_clashType = "Not Intersect";
        }
    }
}
