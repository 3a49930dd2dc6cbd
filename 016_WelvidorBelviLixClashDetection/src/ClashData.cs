/*
 * Holds the data for one clash: its BCF topic id, title, status and type, a snapshot image, a
 * model position and the element ids involved. Every property reads and writes its field directly,
 * with no checks.
 */
using System.Collections.Generic;
using System.Drawing;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;


namespace Welvidor.BelviLix.ClashDetection
{
    public class ClashData
    {
        private string m_bcfTopicId;
        private string m_title;
        private ClashStatus m_status;
        private ClashType m_type;
        private List<KeyValuePair<string, string>> m_elementIds;
        private Image m_image;
        private XYZ m_position;

        public ClashData()
        {
            // Starts empty so callers can add to clashElementIds without creating the list first.
            m_elementIds = new List<KeyValuePair<string, string>>();
        }

        public string bcfTopicId { get => m_bcfTopicId; set => m_bcfTopicId = value; }
        public string title { get => m_title; set => m_title = value; }
        public ClashStatus status { get => m_status; set => m_status = value; }
        public ClashType type { get => m_type; set => m_type = value; }

        public List<KeyValuePair<string, string>> clashElementIds { get => m_elementIds; set => m_elementIds = value; }
        public Image image { get => m_image; set => m_image = value; }
        public XYZ position { get => m_position; set => m_position = value; }
    }
}
