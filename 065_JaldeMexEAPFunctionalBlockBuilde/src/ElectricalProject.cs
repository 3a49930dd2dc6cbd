/*
 * Holds an electrical project as a list of distribution networks plus parameters, settings, a
 * culture and a flag, all marked for data-contract serialization. The networks come from the
 * caller or from a tree that FBTopologyBuilder builds out of a ModelDataInfo's source,
 * distribution and loads, and AddTopoNetwork appends further roots.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Microsoft.Win32;
using System.Globalization;


namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    [DataContract]

    public class ElectricalProject
    {
        /// <summary>
        /// Data-contract deserialization skips constructors and field initializers, so the list is
        /// created here; Networks has no setter and is filled by adding to this list.
        /// </summary>
        [OnDeserializing]
        private void OnDeserializing(StreamingContext context)
        {
            _networks = new List<DistributionBunch>();
        }

        private List<DistributionBunch> _networks = new List<DistributionBunch>();

        private ProjectParameters _parameters = new ProjectParameters();

        private ProjectSettings _settings = new ProjectSettings();

        private CultureInfo _language = new CultureInfo(0x0809);

        private bool _addHandleFlag = true;

        #region Constructors
        public ElectricalProject()
        {
            _networks = new List<DistributionBunch>();
        }

        public ElectricalProject(ModelDataInfo mdi)
        {
            FBTopologyBuilder _distributionTree = new FBTopologyBuilder();

            // The built root node becomes the project's only network; field initializers have
            // already created the list it is added to.
            DistributionBunch _rootNode = _distributionTree.Build(mdi.Source, mdi.Distribution, mdi.Loads);

            AddTopoNetwork(_rootNode);

            _parameters = mdi.Parameters;

            _settings = mdi.Settings;

        }

        public ElectricalProject(List<DistributionBunch> networks, ProjectParameters projParams, ProjectSettings projSettings)
        {
            // The caller's list is kept, not copied, so later changes on either side are shared; a
            // null list makes AddTopoNetwork throw.
            _networks = networks;

            _parameters = projParams;

            _settings = projSettings;
        }

        #endregion
        public void AddTopoNetwork(DistributionBunch db)
        {
            this.Networks.Add(db);
        }

        #region Accessors

        [DataMember]
        public List<DistributionBunch> Networks
        {
            get { return _networks; }
        }
        [DataMember]
        public ProjectParameters Parameters
        {
            get { return _parameters; }
            set { _parameters = value; }
        }
        [DataMember]
        public ProjectSettings Settings
        {
            get { return _settings; }
            set { _settings = value; }
        }

        [DataMember]
        public CultureInfo Language
        {
            get { return _language; }
            set { _language = value; }
        }


        [DataMember]
        public bool AddHandleFlag
        {
            get { return _addHandleFlag; }
            set { _addHandleFlag = value; }
        }
        #endregion
    }
}
