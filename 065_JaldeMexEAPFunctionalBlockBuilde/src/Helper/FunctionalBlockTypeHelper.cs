/*
 * Maps network component types to name tokens and builds functional block type names from them.
 * GetFunctionalType joins the tokens of the given components in argument order. It puts the prefix
 * in front and the suffix at the end, then parses the result into FunctionalBunchTypeEnumeration.
 * For example, a circuit breaker, cable, variable-speed drive and asynchronous motor with the
 * suffix "LoadBlockType" give "CBCableVSDMotorLoadBlockType". The only instance is reached through
 * Instance.
 */
using System;
using System.Collections.Generic;

namespace JaldeMex.EAP.FunctionalBlockBuilder.Helper
{
    internal class FunctionalBlockTypeHelper
    {
        /// <summary>
        /// Keys are exact runtime types, so a subclass of a listed type gets no token.
        /// NetCircuitBreaker and NetInhibit both map to "CB", and NetCable and NetDirectLink both
        /// map to "Cable".
        /// </summary>
        private readonly Dictionary<Type, string> _map = new Dictionary<Type, string>();

        private FunctionalBlockTypeHelper()
        {
            _map.Add(typeof(NetAsynchronousMotor), "Motor");
            _map.Add(typeof(NetBts), "Bts");
            _map.Add(typeof(NetBtsDistribution), "DistributionBTS");
            _map.Add(typeof(NetBtsRiser), "RisingBTS");
            _map.Add(typeof(NetBtsLighting), "LightingBTS");
            _map.Add(typeof(NetBusbar), "Busbar");
            _map.Add(typeof(NetCable), "Cable");
            _map.Add(typeof(NetMVCable), "MVCable");
            _map.Add(typeof(NetCircuitBreaker), "CB");
            _map.Add(typeof(NetInhibit), "CB");
            _map.Add(typeof(NetDirectLink), "Cable");
            _map.Add(typeof(NetFuseCombinationUnit), "Fuse");
            _map.Add(typeof(NetLighting), "Lighting");
            _map.Add(typeof(NetLoad), "Passive");
            _map.Add(typeof(NetLvNetworkFeeder), "BTSource");
            _map.Add(typeof(NetLVPowerTransformer), "LvlvTransformer");
            _map.Add(typeof(NetMVProtection), "MVProtection");
            _map.Add(typeof(NetMVSwitchgear), "Unknown");
            _map.Add(typeof(NetPowerTransformer), "MvlvTransformer");
            _map.Add(typeof(NetSocket), "Socket");
            _map.Add(typeof(NetSource), "MTSource");
            _map.Add(typeof(NetSwitch), "Switch");
            _map.Add(typeof(NetSynchronousGenerator), "SynchronousGenerator");
            _map.Add(typeof(NetCapacitor), "Capacitor");
            _map.Add(typeof(NetVariableSpeedDrive), "VSD");
        }

        public FunctionalBunchTypeEnumeration GetFunctionalType(string sufix, params NetComponent[] components)
        {
            return GetFunctionalType("", sufix, components);
        }

        public FunctionalBunchTypeEnumeration GetFunctionalType(
            string prefix,
            string sufix,
            params NetComponent[] components)
        {
            string typeName = "";
            // A component whose type is not in the map adds nothing to the name. A null component
            // throws at GetType.
            foreach (NetComponent component in components)
            {
                if (_map.ContainsKey(component.GetType()))
                {
                    typeName = $"{typeName}{_map[component.GetType()]}";
                }
            }

            // An empty prefix and suffix leave just the concatenated tokens, as in the suffix-only
            // overload.
            var fullName = prefix + typeName + sufix;

            FunctionalBunchTypeEnumeration blockType = EnumUtil.Instance.ParseEnum<FunctionalBunchTypeEnumeration>(fullName);

            return blockType;
        }

        #region singleton
        public static FunctionalBlockTypeHelper Instance
        {
            get { return JaldeMex.EAP.Common.ThreadSafeSingleton<FunctionalBlockTypeHelper>.Instance; }
        }
        #endregion

    }
}
