/*
 * Interconnection made only of a switch and a connector whose default height is set in the
 * constructor. The connector field is serialized directly under the name Connector.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using JaldeMex.EAP.Common;
using JaldeMex.EAP.FunctionalBlockBuilder.Helper;

namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    [DataContractAttribute]


    public class InterConnectionSwitchBunch : InterConnectionBunch
    {
        SwitchgearComponent switchgear = null;
        [DataMember(Name = "Connector")]
        ConnectorComponent _connector = null;

        public InterConnectionSwitchBunch()
        {
            switchgear = new NetSwitch();
            _connector = new ZConnector();
            (_connector as ZConnector).DefaultHeight = 124.6743;
        }
        /// <summary>
        /// Passes the field rather than the Switchgear property; both refer to the same object, so
        /// the block type follows the current switch.
        /// </summary>
        public override FunctionalBunchTypeEnumeration BlockType
        {
            get
            {
                var t = FunctionalBlockTypeHelper.Instance.GetFunctionalType("InterconnexionBlockType", switchgear);
                return t;
            }
        }

        /// <summary>
        /// Builds a new list on each read, with the switch first and the connector second.
        /// </summary>
        public override IEnumerable<NetComponent> Components
        {
            get
            {
                List<NetComponent> comps = new List<NetComponent>();
                comps.Add(switchgear);
                comps.Add(_connector);
                return comps;
            }
        }

        /// <summary>
        /// Applies the components in list order. A null list throws when the loop starts.
        /// </summary>
        public override void Transpose(List<NetComponent> comps)
        {
            foreach (NetComponent comp in comps)
            {
                this.Transpose(comp);
            }
        }

        /// <summary>
        /// A component whose Name contains "bis" skips the switch but still reaches the connector;
        /// any other name reaches both. A null Name throws before either slot is touched.
        /// </summary>
        public override void Transpose(NetComponent comp)
        {
            if (!comp.Name.Contains("bis"))
            {
                switchgear = switchgear.Transpose(comp) as SwitchgearComponent;
            }
            _connector = _connector.Transpose(comp) as ConnectorComponent;
        }


        [DataMember]
        public SwitchgearComponent Switchgear
        {
            get
            {
                return switchgear;
            }
            set
            {
                switchgear = value;
            }
        }

        public override ConnectorComponent Connector
        {
            get
            {
                return _connector;
            }
        }
    }
}
