using System.Xml.Serialization;

namespace Welvidor.BelviLix.Common.Data.Serialization
{
    /// <summary>
    /// A linked project: its id and the path of its document.
    /// </summary>
    public class LinkedDocument
    {
        public LinkedDocument()
        {
        }

        public LinkedDocument(string projectId, string path)
        {
            ProjectId = projectId;
            Path = path;
        }

        [XmlAttribute(AttributeName = "ProjectId")]
        public string ProjectId { get; set; }

        [XmlAttribute(AttributeName = "Path")]
        public string Path { get; set; }
    }
}
