/*
 * Data shapes for remote projects and their files. ELMProject is a data contract whose private
 * fields are serialized, and its IExtensibleDataObject support keeps unknown members through a
 * read-and-write round trip. ELMProjectFile is a plain holder of name, description and id.
 */
using System.Runtime.Serialization;

namespace JaldeMex.EAP.Adapter.Models
{
    [DataContract]
    public class ELMProject : IExtensibleDataObject
    {
        [DataMember]
        private ExtensionDataObject theData;

        public ExtensionDataObject ExtensionData
        {
            get { return theData; }
            set { theData = value; }
        }

        public string ProjectName
        {
            get { return this._projectName; }
            set { this._projectName = value; }
        }

        public string ProjectDesc
        {
            get { return this._projectDesc; }
            set { this._projectDesc = value; }
        }

        public string ProjectId
        {
            get { return this._projectId; }
            set { this._projectId = value; }
        }

        /// <summary>
        /// The fields start as empty strings, so an unfilled project reads back "" rather than
        /// null.
        /// </summary>
        [DataMember]
        private string _projectName = "";

        [DataMember]
        private string _projectDesc = "";

        [DataMember]
        private string _projectId = "";
    }

    public class ELMProjectFile
    {
        public string fileName { get; set; }
        public string description { get; set; }
        public string id { get; set; }
    }

   
}
