/*
 * Holds the project name in a data contract that keeps unknown members through ExtensionData.
 */
using System;
using System.Runtime.Serialization;

namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    ///<summary>
    ///工程基本参数
    ///</summary>
    [DataContract]
    public class ProjectSettings : IExtensibleDataObject
    {

        /// <summary>
        /// This initializer does not run under DataContractSerializer, so a ProjectName missing
        /// from the data deserializes as null, not as an empty string.
        /// </summary>
        private string _projectName = String.Empty;

        [DataMember]
        public string ProjectName
        {
            get { return _projectName; }
            set { _projectName = value; }
        }


        private ExtensionDataObject theData;
        public ExtensionDataObject ExtensionData
        {
            get { return theData; }
            set { theData = value; }
        }
    }
}
