/*
 * Collects Ecodial parameters under one group id and gives static lookup tables between parameter
 * groups, sub-group keys, component types and the parameter name that holds a component-type
 * setting. An instance keeps its group id and a list of parameters, and derives its display name
 * from localized strings. GroupIdOfComponentType maps a component type to its group.
 * ComponentTypePropertyNameByGroup turns a group into a parameter name. ActiveComponentTypeOfGroup
 * uses that name with GetParameter on an owner group to read a stored numeric component type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuateZo;

namespace Welvidor.BelviLix.Electrical.Ecodial
{
   public class EcodialParameterGroup
   {
      public EcodialParameterGroup(EcodialParameterGroupId parameterGroupId)
      {
         GroupId = parameterGroupId;
         // The list starts empty rather than null, so GetParameter can query a newly built group
         // straight away.
         Parameters = new List<EcodialParameter>();
      }

      /// <summary>
      /// Set only in the constructor; Name is derived from this value on every read.
      /// </summary>
      public EcodialParameterGroupId GroupId { get; private set; }
      public List<EcodialParameter> Parameters { get; set; }
      /// <summary>
      /// Only the five groups listed below get localized text; Project, ProductSelection, Undefined
      /// and any other value return the literal "Unknown", which is not localized.
      /// </summary>
      public string Name
      {
         get
         {
            switch (GroupId)
            {
               case EcodialParameterGroupId.Source:
                  return ElectricalLocalizations.EcodialParamGroup_Source;
               case EcodialParameterGroupId.Switchboard:
                  return ElectricalLocalizations.EcodialParamGroup_Switchboard;
               case EcodialParameterGroupId.ProtectiveDevice:
                  return ElectricalLocalizations.EcodialParamGroup_ProtectiveDevice;
               case EcodialParameterGroupId.Cable:
                  return ElectricalLocalizations.EcodialParamGroup_Cable;
               case EcodialParameterGroupId.Load:
                  return ElectricalLocalizations.EcodialParamGroup_Load;
               default:
                  return "Unknown";
            }
         }
      }

      //utility methods
      public static List<string> SubGroupIdsByGroup(EcodialParameterGroupId group)
      {
         // Each call builds a new list, so a caller can change the result without affecting later
         // calls. The keys "EcodialParamGroup_Load" and "EcodialParamGroup_ShortCircuitCurrents"
         // appear under both Switchboard and Load. Unlisted groups, including Undefined, give an
         // empty list.
         switch (group)
         {
            case EcodialParameterGroupId.Source:
               return new List<string>
               {
                  "EcodialParamGroup_LVSource",
                  "EcodialParamGroup_MVSource",
                  "EcodialParamGroup_Transformer",
                  "EcodialParamGroup_MVCable",
                  "EcodialParamGroup_Generator",
               };
            case EcodialParameterGroupId.Switchboard:
               return new List<string>
               {
                  "EcodialParamGroup_Switchboard",
                  "EcodialParamGroup_ShortCircuitCurrents",
                  "EcodialParamGroup_Load",
               };
            case EcodialParameterGroupId.ProtectiveDevice:
               return new List<string>
               {
                  "EcodialParamGroup_CircuitBreaker",
                  "EcodialParamGroup_RCD",
                  "EcodialParamGroup_TripUnit",
                  "EcodialParamGroup_Fuse",
               };
            case EcodialParameterGroupId.Cable:
               return new List<string>
               {
                  "EcodialParamGroup_Cable",
                  "EcodialParamGroup_BTS",
                  "EcodialParamGroup_CircuitParameters",
                  "EcodialParamGroup_Results",
               };
            case EcodialParameterGroupId.Load:
               return new List<string>
               {
                  "EcodialParamGroup_Load",
                  "EcodialParamGroup_ShortCircuitCurrents"
               };
            case EcodialParameterGroupId.Project:
               return new List<string>
               {
                  "EcodialParamGroup_Project"
               };
            case EcodialParameterGroupId.ProductSelection:
               return new List<string>
               {
                  "EcodialParamGroup_ProductSelection"
               };
            default:
               return new List<string>();
         }
      }

      public static List<EcodialComponentType> ComponentTypesByGroup(EcodialParameterGroupId group)
      {
         // NetLoad is listed under both Switchboard and Load, matching GroupIdOfComponentType,
         // which places NetLoad in either group depending on isCircuit.
         switch (group)
         {
            case EcodialParameterGroupId.Source:
               return new List<EcodialComponentType>
               {
                  new EcodialComponentType(ComponentTypeId.NetLVNetworkFeeder),
                  new EcodialComponentType(ComponentTypeId.NetSource),
                  new EcodialComponentType(ComponentTypeId.NetSynchronousGenerator),
                  new EcodialComponentType(ComponentTypeId.NetPowerTransformer),
                  new EcodialComponentType(ComponentTypeId.NetMVCable),
                  new EcodialComponentType(ComponentTypeId.NetMVProtection),
               };
            case EcodialParameterGroupId.Switchboard:
               return new List<EcodialComponentType>
               {
                  new EcodialComponentType(ComponentTypeId.NetBusbar),
                  new EcodialComponentType(ComponentTypeId.NetLoad),
               };
            case EcodialParameterGroupId.ProtectiveDevice:
               return new List<EcodialComponentType>
               {
                  new EcodialComponentType(ComponentTypeId.NetCircuitBreaker),
                  new EcodialComponentType(ComponentTypeId.NetFuseCombinationUnit),
               };
            case EcodialParameterGroupId.Cable:
               return new List<EcodialComponentType>
               {
                  new EcodialComponentType(ComponentTypeId.NetCable),
                  new EcodialComponentType(ComponentTypeId.NetBts),
               };
            case EcodialParameterGroupId.Load:
               return new List<EcodialComponentType>
               {
                  new EcodialComponentType(ComponentTypeId.NetLoad),
                  new EcodialComponentType(ComponentTypeId.NetSocket)

               };
            // Unlike SubGroupIdsByGroup, which returns one key for each of these two groups, this
            // method has no component types for them and throws instead of returning an empty
            // list.
            case EcodialParameterGroupId.Project:
            case EcodialParameterGroupId.ProductSelection:
               throw new InvalidOperationException("Group not supported by component types.");
            // Undefined and any other unlisted group give an empty list rather than an exception.
            default:
               return new List<EcodialComponentType>();
         }
      }

      /// <summary>
      /// Only symbols are considered so NetLoad (in case of NOT in circuit) is considered
      /// to belong to the SwitchboardComponentGroup.
      /// </summary>
      public static EcodialParameterGroupId GroupIdOfComponentType(ComponentTypeId type, bool isCircuit)
      {
         switch (type)
         {
            case ComponentTypeId.NetBusbar:
               return EcodialParameterGroupId.Switchboard;
            case ComponentTypeId.NetPowerTransformer:
            case ComponentTypeId.NetSource:
            case ComponentTypeId.NetSynchronousGenerator:
            case ComponentTypeId.NetLVNetworkFeeder:
            case ComponentTypeId.NetMVCable:
            case ComponentTypeId.NetMVProtection:
               return EcodialParameterGroupId.Source;
            // Undefined is placed in the ProtectiveDevice group, so a component with no set type
            // is treated like a circuit breaker or fuse unit.
            case ComponentTypeId.Undefined:
            case ComponentTypeId.NetCircuitBreaker:
            case ComponentTypeId.NetFuseCombinationUnit:
               return EcodialParameterGroupId.ProtectiveDevice;
            case ComponentTypeId.NetBts:
            case ComponentTypeId.NetCable:
               return EcodialParameterGroupId.Cable;
            case ComponentTypeId.NetLoad:
               // For example, NetLoad with isCircuit true maps to Load, and with isCircuit false
               // maps to Switchboard.
               return isCircuit ? EcodialParameterGroupId.Load : EcodialParameterGroupId.Switchboard;
            case ComponentTypeId.NetSocket:
               return EcodialParameterGroupId.Load;
            // Any type not listed here maps to the Undefined group. It does not throw an
            // exception.
            default:
               return EcodialParameterGroupId.Undefined;
         }
      }

      public static string ComponentTypePropertyNameByGroup(EcodialParameterGroupId grp)
      {
         // Only Source, ProtectiveDevice, Cable and Load have a component-type property. The other
         // four known groups get string.Empty, and any value outside the enum's listed members
         // throws ArgumentOutOfRangeException.
         switch (grp)
         {
            case EcodialParameterGroupId.Source:
               return "MC_SourceComponentType";
            case EcodialParameterGroupId.ProtectiveDevice:
               return "MC_ProtectiveDeviceComponentType";
            case EcodialParameterGroupId.Cable:
               return "MC_CableComponentType";
            case EcodialParameterGroupId.Load:
               return "MC_LoadComponentType";
            case EcodialParameterGroupId.Switchboard:
            case EcodialParameterGroupId.Undefined:
            case EcodialParameterGroupId.ProductSelection:
            case EcodialParameterGroupId.Project:
               return string.Empty;
            default:
               throw new ArgumentOutOfRangeException(nameof(grp), grp, null);
         }
      }

      /// <summary>
      /// Looks up, among the owner group's parameters, the component-type property of
      /// groupIdOfComponentType whose component type equals componentType. It then reads that
      /// parameter's Value as an integer type id. An unknown group id throws from
      /// ComponentTypePropertyNameByGroup before any lookup takes place.
      /// </summary>
      public static EcodialComponentType ActiveComponentTypeOfGroup(EcodialParameterGroup ownerGroupOfParameter,
         EcodialParameterGroupId groupIdOfComponentType, ComponentTypeId componentType)
      {
         EcodialParameter componentTypeConvertParam = null;
         if (ownerGroupOfParameter.GetParameter(ComponentTypePropertyNameByGroup(groupIdOfComponentType), componentType,
            ref componentTypeConvertParam))
         {
            int componentTypeId;
            // If the value is not an integer, or is 0, it counts as not set. For example, the
            // value "abc" or "0" falls through and yields Undefined. Any other integer is cast
            // directly to ComponentTypeId.
            if (int.TryParse(componentTypeConvertParam.Value, out componentTypeId) && componentTypeId != 0)
            {
               return new EcodialComponentType((ComponentTypeId)componentTypeId);
            }
         }

         // This default is also returned when no parameter matches the name and component type.
         return new EcodialComponentType(ComponentTypeId.Undefined);
      }

      /// <summary>
      /// Returns the first parameter in list order whose Name equals name and whose component type
      /// id equals type. The result is written to param, and the return value tells whether one was
      /// found.
      /// </summary>
      public bool GetParameter(string name, ComponentTypeId type, ref EcodialParameter param)
      {
         param = Parameters.Where(x =>
         {
            // string.Equals(string) compares ordinally and is case-sensitive, so a name that
            // differs only in letter case does not match.
            if (x.Name.Equals(name))
            {
               // A parameter with no ComponentType never matches, because the null-conditional
               // gives null and null is never equal to a ComponentTypeId value.
               return x.ComponentType?.Id == type;
            }

            return false;
         }).FirstOrDefault();
         // By this point param has already been set to null, so on a miss the caller's earlier
         // value is overwritten, not kept.
         if (param == null)
         {
            return false;
         }

         return true;
      }

   }
}
