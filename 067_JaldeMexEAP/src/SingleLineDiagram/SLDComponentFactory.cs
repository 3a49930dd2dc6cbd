/*
 * Turns network components into diagram components, either from an existing NetComponent or from a
 * block name plus a visibility state. The constructor fills three lookup tables, and the two
 * Create overloads read them. A visibility string is turned into a new NetComponent by one of the
 * private CreateNet* builders. A block name is turned into one by constructing the type `_compMap`
 * gives it. Either result is then passed to Create(NetComponent), which wraps it in the matching
 * SLD type. That makes Create(NetComponent) the single place where unsupported component types
 * raise a GenericException.
 */
using System;
using System.Collections.Generic;
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.SingleLineDiagram;
using System.Windows;
using JaldeMex.EAP.Plugin.Resources;

namespace JaldeMex.EAP.SingleLineDiagram
{
    public class SLDComponentFactory
    {
        /// <summary>
        /// Maps the exact runtime type of a network component to the diagram class that wraps it.
        /// That diagram class is built through a constructor that takes the component as its only
        /// argument.
        /// </summary>
        private readonly Dictionary<Type, Type> _sldMap = new Dictionary<Type, Type>();
        /// <summary>
        /// Maps a block-name enum value to the network component type that is constructed with no
        /// arguments when a block has no recognised visibility state.
        /// </summary>
        private readonly Dictionary<NetBlockNameEnumerator, Type> _compMap = new Dictionary<NetBlockNameEnumerator, Type>();
        /// <summary>
        /// Maps a visibility state name to the builder that creates its network component. The
        /// builder receives that same name, so it can set options such as the RCD flag.
        /// </summary>
        private readonly Dictionary<string, Func<string, NetComponent>> _visMap = new Dictionary<string, Func<string, NetComponent>>();

        public SLDComponentFactory()
        {
            // Dictionary.Add throws on a duplicate key, so each type may appear only once in these
            // tables.
            _sldMap.Add(typeof(NetLvNetworkFeeder), typeof(SLDLvNetworkFeeder));
            _sldMap.Add(typeof(NetBusbar), typeof(SLDBusbar));
            _sldMap.Add(typeof(NetCable), typeof(SLDCable));
            _sldMap.Add(typeof(NetCircuitBreaker), typeof(SLDCircuitBreaker));
            _sldMap.Add(typeof(NetLoad), typeof(SLDLoad));
            _sldMap.Add(typeof(NetBts), typeof(SLDBts));
            _sldMap.Add(typeof(NetDirectLink), typeof(SLDDirectLink));
            _sldMap.Add(typeof(NetFuseCombinationUnit), typeof(SLDFuseCombinationUnit));
            _sldMap.Add(typeof(NetInhibit), typeof(SLDInhibit));
            _sldMap.Add(typeof(NetSource), typeof(SLDSource));
            _sldMap.Add(typeof(NetMVProtection), typeof(SLDMVProtection));
            _sldMap.Add(typeof(NetMVCable), typeof(SLDMVCable));
            _sldMap.Add(typeof(NetPowerTransformer), typeof(SLDPowerTransformer));
            _sldMap.Add(typeof(NetSynchronousGenerator), typeof(SLDSynchronousGenerator));
            _sldMap.Add(typeof(NetSocket), typeof(SLDSocketLoad));
            _sldMap.Add(typeof(NetSwitch), typeof(SLDSwitch));
            _sldMap.Add(typeof(NetCapacitor), typeof(SLDCapacitor));
            _sldMap.Add(typeof(ZConnector), typeof(SLDZConnector));
            _sldMap.Add(typeof(NetBtsDistribution), typeof(SLDBtsDistribution));
            _sldMap.Add(typeof(NetBtsRiser), typeof(SLDBtsRiser));
            _sldMap.Add(typeof(NetAsynchronousMotor), typeof(SLDAsynchronousMotor));
            _sldMap.Add(typeof(NetVariableSpeedDrive), typeof(SLDVariableSpeedDrive));

            _compMap.Add(NetBlockNameEnumerator.NetLvNetworkFeeder, typeof(NetLvNetworkFeeder));
            _compMap.Add(NetBlockNameEnumerator.NetBusbar, typeof(NetBusbar));
            _compMap.Add(NetBlockNameEnumerator.NetCable, typeof(NetCable));
            _compMap.Add(NetBlockNameEnumerator.NetCircuitBreaker, typeof(NetCircuitBreaker));
            _compMap.Add(NetBlockNameEnumerator.NetLoad, typeof(NetLoad));
            _compMap.Add(NetBlockNameEnumerator.NetBts, typeof(NetBts));
            _compMap.Add(NetBlockNameEnumerator.NetFuseCombinationUnit, typeof(NetFuseCombinationUnit));
            _compMap.Add(NetBlockNameEnumerator.NetInhibit, typeof(NetInhibit));
            _compMap.Add(NetBlockNameEnumerator.NetDirectLink, typeof(NetDirectLink));
            _compMap.Add(NetBlockNameEnumerator.NetSource, typeof(NetSource));
            _compMap.Add(NetBlockNameEnumerator.NetMVProtection, typeof(NetMVProtection));
            _compMap.Add(NetBlockNameEnumerator.NetMVCable, typeof(NetMVCable));
            _compMap.Add(NetBlockNameEnumerator.NetPowerTransformer, typeof(NetPowerTransformer));
            _compMap.Add(NetBlockNameEnumerator.NetSocket, typeof(NetSocket));
            _compMap.Add(NetBlockNameEnumerator.NetSynchronousGenerator, typeof(NetSynchronousGenerator));
            _compMap.Add(NetBlockNameEnumerator.NetSwitch, typeof(NetSwitch));
            _compMap.Add(NetBlockNameEnumerator.NetCapacitor, typeof(NetCapacitor));
            _compMap.Add(NetBlockNameEnumerator.ZConnector, typeof(ZConnector));
            _compMap.Add(NetBlockNameEnumerator.NetBtsDistribution, typeof(NetBtsDistribution));
            _compMap.Add(NetBlockNameEnumerator.NetBtsRiser, typeof(NetBtsRiser));
            _compMap.Add(NetBlockNameEnumerator.NetAsynchronousMotor, typeof(NetAsynchronousMotor));
            _compMap.Add(NetBlockNameEnumerator.NetVariableSpeedDrive, typeof(NetVariableSpeedDrive));


            // Several visibility names share one builder. For example, every BTS phase variant
            // produces a plain NetBts with no options set.
            _visMap.Add("BTS", CreateNetBts);
            _visMap.Add("BTS_ThreePhases", CreateNetBts);
            _visMap.Add("BTS_ThreePhasesNeutral", CreateNetBts);
            _visMap.Add("BTS_TwoPhases", CreateNetBts);
            _visMap.Add("BTS_OnePhase", CreateNetBts);
            _visMap.Add("CircuitBreaker_RCD", CreateNetCircuitBreaker);
            _visMap.Add("CircuitBreaker_NO_RCD", CreateNetCircuitBreaker);
            _visMap.Add("Directlink", CreateNetDirectLink);
            _visMap.Add("DirectLink_ThreePhases", CreateNetDirectLink);
            _visMap.Add("DirectLink_ThreePhasesNeutral", CreateNetDirectLink);
            _visMap.Add("DirectLink_TwoPhases", CreateNetDirectLink);
            _visMap.Add("DirectLink_OnePhase", CreateNetDirectLink);
            _visMap.Add("FuseCombinationUnit_RCD", CreateNetFuseCombinationUnit);
            _visMap.Add("FuseCombinationUnit_NO_RCD", CreateNetFuseCombinationUnit);
            _visMap.Add("Inhibit", CreateNetInhibit);
            _visMap.Add("Switch", CreateNetSwitch);
        }

        private NetComponent CreateNetInhibit(string visibility)
        {
            var netComp = new NetInhibit();
            return netComp;
        }

        private NetComponent CreateNetFuseCombinationUnit(string visibility)
        {
            var netComp = new NetFuseCombinationUnit();
            // The match is exact and case-sensitive. "FuseCombinationUnit_RCD" gives "Yes", and
            // every other string, including "FuseCombinationUnit_NO_RCD", gives "No".
            if (visibility.Equals("FuseCombinationUnit_RCD"))
            {
                netComp.HasRcd = "Yes";
            }
            else
            {
                netComp.HasRcd = "No";
            }
            return netComp;
        }

        private NetComponent CreateNetSwitch(string visibility)
        {
            var netComp = new NetSwitch();
            // HasRcd is "Yes" only for the exact string "Switch_RCD"; any other visibility,
            // "Switch" included, gives "No".
            if (visibility.Equals("Switch_RCD"))
            {
                netComp.HasRcd = "Yes";
            }
            else
            {
                netComp.HasRcd = "No";
            }
            return netComp;
        }

        private NetComponent CreateNetDirectLink(string visibility)
        {
            var netComp = new NetDirectLink();
            return netComp;
        }

        private NetComponent CreateNetCircuitBreaker(string visibility)
        {
            var netComp = new NetCircuitBreaker();
            if (visibility.Equals("CircuitBreaker_RCD"))
            {
                netComp.HasRcd = "Yes";
            }
            else
            {
                netComp.HasRcd = "No";
            }
            return netComp;
        }

        private NetComponent CreateNetBts(string visibility)
        {
            var netComp = new NetBts();
            return netComp;
        }

        internal SLDComponent Create(NetComponent cmp)
        {
            // The lookup uses the exact runtime type, so a subclass of a mapped type is not found
            // and falls through to the exception. A null cmp throws NullReferenceException at
            // GetType().
            if(_sldMap.ContainsKey(cmp.GetType()))
            {
                return Activator.CreateInstance(_sldMap[cmp.GetType()], cmp) as SLDComponent;
            }
            var message = string.Format(
                CompositeApplicationResource.resIsNotSupportedNetcomponent,
                cmp.GetType().ToString());
            throw new Common.GenericException(message);
        }

        internal SLDComponent Create(string blockName, string visibility)
        {

            // The visibility state is checked before the block name. For example, Create(anyName,
            // "CircuitBreaker_RCD") builds a NetCircuitBreaker with HasRcd "Yes", and
            // Create(NetComponent) then wraps it in an SLDCircuitBreaker. A null visibility makes
            // ContainsKey throw ArgumentNullException.
            if(_visMap.ContainsKey(visibility))
            {
                NetComponent netComp = _visMap[visibility](visibility);
                return Create(netComp);

            }
            // this extra processing is to guarantee compatible with component drawing edited earlier
            else if (Enum.IsDefined(typeof(NetBlockNameEnumerator), blockName))
            {
                // Enum.IsDefined matches the name case-sensitively. A name defined in the enum but
                // absent from `_compMap` would make the indexer below throw KeyNotFoundException.
                var netCompBlkName = (NetBlockNameEnumerator)Enum.Parse(typeof(NetBlockNameEnumerator), blockName);
                NetComponent netComp = Activator.CreateInstance(_compMap[netCompBlkName]) as NetComponent;
                return Create(netComp);
            }
            else
            {
                // Reached when neither the visibility nor the block name is recognised.
                var message = string.Format(CompositeApplicationResource.resBlockIsNotSupported, blockName);
                throw new Common.GenericException(message);
            }
        }
    }
}
