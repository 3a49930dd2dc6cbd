/*
 * Wraps a ComponentTypeId in a value type that maps each id to a display name, a lock-option
 * label, a short code prefix and a locked-property name. It also sorts ids into circuit
 * categories, and into sub-types that sit under a source or busbar for a given parameter group.
 * Equality and hashing rest only on Id, so two instances with the same id act as the same
 * dictionary key. ComponentType turns a NetComponent into an id. Code, Name and
 * LockedPropertyNameByType throw ArgumentOutOfRangeException for ids they do not list, so a new
 * enum member needs a case in each of those switches.
 */
using System;
using QuateZo;
using JaldeMex.EAP.FunctionalBlockBuilder;

namespace Welvidor.BelviLix.Electrical.Ecodial
{
    public struct EcodialComponentType : IEquatable<EcodialComponentType>
    {
        /// <summary>
        /// Chains to this() so the struct's auto-property backing field is assigned before Id is
        /// set, which a struct constructor requires.
        /// </summary>
        public EcodialComponentType(ComponentTypeId cat) : this()
        {
            Id = cat;
        }

        public ComponentTypeId Id { get; private set; }

        /// <summary>
        /// Recomputed from LocalizedName on every read; nothing is cached, and an unlisted id
        /// throws here.
        /// </summary>
        public string Name
        {
            get { return LocalizedName(); }
        }

        /// <summary>
        /// Recomputed on every read; unlike Name it never throws and gives an empty string for ids
        /// without a lock label.
        /// </summary>
        public string LockOptionName
        {
            get { return LocalizedLockOptionName(); }
        }

        /// <summary>
        /// True only for NetCircuitBreaker, NetFuseCombinationUnit, NetCable and NetBts; every
        /// other id, including Undefined, gives false.
        /// </summary>
        public bool IsCircuitCategory
        {
            get
            {
                if (Id == ComponentTypeId.NetCircuitBreaker ||
                    Id == ComponentTypeId.NetFuseCombinationUnit ||
                    Id == ComponentTypeId.NetCable ||
                    Id == ComponentTypeId.NetBts)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Returns the prefix that ConstructComponentName puts before component names. Several ids
        /// share a prefix, for example NetSource and NetLVNetworkFeeder, or NetBts and NetCable, so
        /// the prefix alone does not identify the type. Undefined gives an empty string.
        /// </summary>
        public string Code
        {
            get
            {
                switch (Id)
                {
                    case ComponentTypeId.Undefined:
                        return string.Empty;
                    case ComponentTypeId.NetSource:
                    case ComponentTypeId.NetLVNetworkFeeder:
                        return "W";
                    case ComponentTypeId.NetSynchronousGenerator:
                        return "G";
                    case ComponentTypeId.NetPowerTransformer:
                        return "TA";
                    case ComponentTypeId.NetMVCable:
                        return "MVWD";
                    case ComponentTypeId.NetMVProtection:
                        return "MVQA";
                    case ComponentTypeId.NetBusbar:
                        return "WC";
                    case ComponentTypeId.NetCircuitBreaker:
                    case ComponentTypeId.NetFuseCombinationUnit:
                        return "QA";
                    case ComponentTypeId.NetBts:
                    case ComponentTypeId.NetCable:
                        return "WD";
                    case ComponentTypeId.NetLoad:
                    case ComponentTypeId.NetSocket:
                        return "AA";
                    case ComponentTypeId.NetSwitch:
                        return "QB";
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// Only NetCable and NetCircuitBreaker map to the property name "IsSolutionLocked". Every
        /// other listed id returns an empty string, and an unlisted value throws with the offending
        /// value in the exception.
        /// </summary>
        public static string LockedPropertyNameByType(ComponentTypeId type)
        {
            switch (type)
            {
                case ComponentTypeId.NetPowerTransformer:
                case ComponentTypeId.NetSource:
                case ComponentTypeId.NetSynchronousGenerator:
                    return string.Empty;
                case ComponentTypeId.NetCable:
                case ComponentTypeId.NetCircuitBreaker:
                    return "IsSolutionLocked";
                case ComponentTypeId.Undefined:
                case ComponentTypeId.NetBts:
                case ComponentTypeId.NetBusbar:
                case ComponentTypeId.NetFuseCombinationUnit:
                case ComponentTypeId.NetLoad:
                case ComponentTypeId.NetLVNetworkFeeder:
                case ComponentTypeId.NetMVCable:
                case ComponentTypeId.NetMVProtection:
                case ComponentTypeId.NetSocket:
                case ComponentTypeId.NetSwitch:
                    return string.Empty;
                default:
                    throw new ArgumentOutOfRangeException("type", type, null);
            }
        }

        public static ComponentTypeId ComponentType(NetComponent component)
        {
            // Tested before the cast below, so a socket is reported as NetSocket and not as
            // whatever its ComponentType property holds.
            if (component is NetSocket)
            {
                // NetSocket is subtype to NetLoad (all NetSockets are NetLoads, but not all NetLoads are NetSockets)
                return ComponentTypeId.NetSocket;
            }

            // The numeric value is cast straight to ComponentTypeId, so the two enumerations line
            // up only by number. A number with no matching member gives a value that Code, Name
            // and LockedPropertyNameByType throw on.
            return (ComponentTypeId)component.ComponentType;
        }

        /// <summary>
        /// A NetLoad counts only when the group is Switchboard, while NetPowerTransformer,
        /// NetMVCable and NetMVProtection count for any group. For example, NetLoad with group
        /// Cable gives false, but NetMVCable with group Cable gives true.
        /// </summary>
        public bool IsSubType(EcodialParameterGroupId group)
        {
            if (group == EcodialParameterGroupId.Switchboard && Id == ComponentTypeId.NetLoad)
            {
                return true;
            }

            return Id == ComponentTypeId.NetPowerTransformer ||
                   Id == ComponentTypeId.NetMVCable ||
                   Id == ComponentTypeId.NetMVProtection;
        }

        /// <summary>
        /// The other type must be NetSource or NetBusbar before the group is considered at all. For
        /// example, a NetPowerTransformer under NetSource gives true, but under NetCable it gives
        /// false.
        /// </summary>
        public bool IsSubComponentOf(EcodialComponentType other, EcodialParameterGroupId group)
        {
            if (other.Id != ComponentTypeId.NetSource && other.Id != ComponentTypeId.NetBusbar)
            {
                return false;
            }

            return IsSubType(group);
        }

        /// <summary>
        /// Null or a boxed value of another type gives false; otherwise the value is unboxed and
        /// compared by Id.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            return obj is EcodialComponentType && Equals((EcodialComponentType)obj);
        }

        public bool Equals(EcodialComponentType other)
        {
            return Id == other.Id;
        }

        /// <summary>
        /// Uses the enum's integer value, which keeps the hash consistent with Equals comparing
        /// only Id.
        /// </summary>
        public override int GetHashCode()
        {
            return (int)Id;
        }

        /// <summary>
        /// Returns Name, so it throws for the same unlisted ids that Name throws for.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Nine ids map to resource strings. NetBusbar, NetPowerTransformer, NetSwitch, NetMVCable
        /// and NetMVProtection fall back to the enum member name, for example "NetBusbar".
        /// Undefined maps to the EcodialParamCategory_Inhibit resource.
        /// </summary>
        private string LocalizedName()
        {
            switch (Id)
            {
                case ComponentTypeId.NetLVNetworkFeeder:
                    return ElectricalLocalizations.EcodialParamCategory_NetLVNetworkFeeder;
                case ComponentTypeId.NetSource:
                    return ElectricalLocalizations.EcodialParamCategory_NetSource;
                case ComponentTypeId.NetSynchronousGenerator:
                    return ElectricalLocalizations.EcodialParamCategory_NetSynchronousGenerator;
                case ComponentTypeId.NetCircuitBreaker:
                    return ElectricalLocalizations.EcodialParamCategory_NetCircuitBreaker;
                case ComponentTypeId.NetFuseCombinationUnit:
                    return ElectricalLocalizations.EcodialParamCategory_NetFuseCombinationUnit;
                case ComponentTypeId.NetCable:
                    return ElectricalLocalizations.EcodialParamCategory_NetCable;
                case ComponentTypeId.NetBts:
                    return ElectricalLocalizations.EcodialParamCategory_NetBts;
                case ComponentTypeId.NetLoad:
                    return ElectricalLocalizations.EcodialParamCategory_NetLoad;
                case ComponentTypeId.NetSocket:
                    return ElectricalLocalizations.EcodialParamCategory_NetSocket;
                case ComponentTypeId.NetBusbar:
                case ComponentTypeId.NetPowerTransformer:
                case ComponentTypeId.NetSwitch:
                case ComponentTypeId.NetMVCable:
                case ComponentTypeId.NetMVProtection:
                    return Id.ToString();
                case ComponentTypeId.Undefined:
                    return ElectricalLocalizations.EcodialParamCategory_Inhibit;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// NetPowerTransformer and NetSource share the transformer label. Any other id, including
        /// values outside the enum, gives an empty string instead of throwing.
        /// </summary>
        private string LocalizedLockOptionName()
        {
            switch (Id)
            {
                case ComponentTypeId.NetCable:
                    return ElectricalLocalizations.Ecodial_LockOption_Cable;
                case ComponentTypeId.NetCircuitBreaker:
                    return ElectricalLocalizations.Ecodial_LockOption_CircuitBreaker;
                case ComponentTypeId.NetPowerTransformer:
                case ComponentTypeId.NetSource:
                    return ElectricalLocalizations.Ecodial_LockOption_Transformer;
                case ComponentTypeId.NetSynchronousGenerator:
                    return ElectricalLocalizations.Ecodial_LockOption_Generator;
                default:
                    return string.Empty;
            }
        }
    }
}
