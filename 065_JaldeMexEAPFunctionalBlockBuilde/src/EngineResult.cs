namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;
 
    /// <summary>
    /// DataContract EngineResult.
    /// </summary>      
    [DataContract]
    public class EngineResult
    {
        private string _neutralFileXml = null;

        /// <summary>
        /// _neutralFileXml: this is used to store generated xml file in engine on neutralfilegenerator 
        /// EngineResult class first time. once file generated in engine is passed to UI as result.
        /// So Ui has logic to store file in path and file stream.
        /// In 1.1 version we are moving common logic of generating neutral file & export file generation to engine.
        /// So _neutralFileXml set to null after it generates export file.
        /// </summary>
        [DataMember]
        public string NeutralFileXml
        {
            get { return _neutralFileXml; }
            set { _neutralFileXml = value; }
        }

        /// <summary>
        /// This initializer runs only on normal construction; DataContractSerializer skips field
        /// initializers, so a deserialized result can have a null DefectList if the member was
        /// absent.
        /// </summary>
        private List<NetworkDefect> _defectList = new List<NetworkDefect>();

        /// <summary>
        /// Gets or sets DefectList.
        /// </summary>
        [DataMember]
        public List<NetworkDefect> DefectList
        {
            get { return _defectList; }
            set { _defectList = value; }
        }

        /// <summary>
        /// Both flags start false, so a result counts as failed until code explicitly sets success.
        /// </summary>
        private bool _isCalculationSuccess = false;

        /// <summary>
        /// Gets or sets a value indicating whether calculations are success.
        /// </summary>
        [DataMember]
        public bool IsCalculationSuccess
        {
            get { return _isCalculationSuccess; }
            set { _isCalculationSuccess = value; }
        }

        private bool _isExportSuccess = false;

        /// <summary>
        /// Gets or sets a value indicating whether export is success.
        /// </summary>
        [DataMember]
        public bool IsExportSuccess
        {
            get { return _isExportSuccess; }
            set { _isExportSuccess = value; }
        }
    }
}
