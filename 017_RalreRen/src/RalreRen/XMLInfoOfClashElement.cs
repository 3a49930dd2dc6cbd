/*
 * Identifies one clash element by a link id and an element id, which XmlSerializer writes as the
 * LinkId and ElementId attributes. The parameterless constructor is needed by XmlSerializer and
 * sets both ids to zero.
 */
using System.Xml.Serialization;

namespace RalreRen
{
    public class XMLInfoOfClashElement
    {
        int linkIdValue;
        int elementIdValue;

        [XmlAttribute(AttributeName = "LinkId")]
        public int m_linkId { get => linkIdValue; set => linkIdValue = value; }

        [XmlAttribute(AttributeName = "ElementId")]
        public int m_elementId { get => elementIdValue; set => elementIdValue = value; }

        public XMLInfoOfClashElement(int linkId, int elementId)
        {
            m_linkId = linkId;
            m_elementId = elementId;
        }
        public XMLInfoOfClashElement()
        {
            m_linkId = 0;
            m_elementId = 0;
        }
    }
}
