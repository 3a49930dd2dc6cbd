using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Welvidor.BelviLix.Common.Data.Serialization
{
    /// <summary>
    /// The project links kept in a document: its own project id and the linked target projects.
    /// </summary>
    [XmlRoot(ElementName = "LinkedDocumentSettings")]
    public class LinkedDocumentSettings : SerializeXmlBase
    {
        public LinkedDocumentSettings()
        {
            TargetProjects = new List<LinkedDocument>();
        }

        [XmlAttribute(AttributeName = "OwnProjectId")]
        public string OwnProjectId { get; set; }

        [XmlArray("TargetProjects")]
        [XmlArrayItem("LinkedDocument")]
        public List<LinkedDocument> TargetProjects { get; set; }

        /// <summary>
        /// The linked project with the id, or null.
        /// </summary>
        public LinkedDocument FindLinkedDocument(string projectId)
        {
            return TargetProjects.FirstOrDefault(d => string.Equals(d.ProjectId, projectId, StringComparison.Ordinal));
        }

        /// <summary>
        /// The document path of the linked project with the id, or null.
        /// </summary>
        public string LinkedDocumentPath(string projectId)
        {
            return FindLinkedDocument(projectId)?.Path;
        }
    }
}
