/*
 * Groups the project's default parameter sets into one data contract of seven DataMember
 * references, each null until assigned or read from data. Through IExtensibleDataObject, the
 * serializer keeps any members it does not recognise in ExtensionData and writes them back on the
 * next save. Data carrying extra members therefore survives a load and save unchanged.
 */
using System.Runtime.Serialization;

namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    ///<summary>
    ///工程的默认参数配置
    ///</summary>
    [DataContract]
    public class ProjectParameters : IExtensibleDataObject
    {
        /// <summary>
        /// When DataContractSerializer reads this type, field initializers do not run. A member
        /// absent from the data therefore stays null, which matches the default here.
        /// </summary>
        private ElectricalNetworkParameters _electricalNetworkParameters = null;
        [DataMember]
        public ElectricalNetworkParameters ElectricalNetworkParameters
        {
            get { return _electricalNetworkParameters; }
            set { _electricalNetworkParameters = value; }
        }

        private SurgeProtectionParameters _surgeProtectionParameters = null;
        [DataMember]
        public SurgeProtectionParameters SurgeProtectionParameters
        {
            get { return _surgeProtectionParameters; }
            set { _surgeProtectionParameters = value; }
        }
        private SwitchgearParameters _switchgearParameters = null;
        [DataMember]
        public SwitchgearParameters SwitchgearParameters
        {
            get { return _switchgearParameters; }
            set { _switchgearParameters = value; }
        }

        private FuseCombinationUnitParameters _fuseCombinationUnitParameters = null;
        [DataMember]
        public FuseCombinationUnitParameters FuseCombinationUnitParameters
        {
            get { return _fuseCombinationUnitParameters; }
            set { _fuseCombinationUnitParameters = value; }
        }

        private CablesParameters _cablesParameters = null;
        [DataMember]
        public CablesParameters CablesParameters
        {
            get { return _cablesParameters; }
            set { _cablesParameters = value; }
        }

        private BTSParameters _bTSParameters = null;
        [DataMember]
        public BTSParameters BTSParameters
        {
            get { return _bTSParameters; }
            set { _bTSParameters = value; }
        }

        private LoadParameters _loadParameters = null;

        [DataMember]
        public LoadParameters LoadParameters
        {
            get { return _loadParameters; }
            set { _loadParameters = value; }
        }

        /// <summary>
        /// Not a DataMember; the serializer reaches it through the interface. Removing it would
        /// drop unknown members on a round trip.
        /// </summary>
        private ExtensionDataObject theData;
        public ExtensionDataObject ExtensionData
        {
            get { return theData; }
            set { theData = value; }
        }
    }
}
