/*
 * Records one component of a functional bunch: its owning bunch, type, handle, code and name. It
 * also builds display names and splits handles into element, group and type ids.
 * ConstructComponentName prefixes a name with the type's Code, and GetIdsFromHandle parses the
 * three-part handle described on Handle.
 */
using System;
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Element;
using JaldeMex.EAP.FunctionalBlockBuilder;

namespace Welvidor.BelviLix.Electrical.Ecodial
{
    public struct EcodialNetworkComponent
    {
        public EcodialNetworkComponent (FunctionalBunch fb, NetComponent comp):this()
        {
            OwnerBunch = fb;
            // The type goes through EcodialComponentType.ComponentType, so sockets are recorded as
            // NetSocket.
            Type = new EcodialComponentType(EcodialComponentType.ComponentType(comp));
            Handle = comp.Handle;
            Code = comp.Code;
            Name = comp.Name;
        }

        public FunctionalBunch OwnerBunch { get; private set; }

        public EcodialComponentType Type { get; private set; }

        // Handle = ELEMENTID;GROUPID;TYPEID
        // Corresponds directly to Element (ElementID) and EcodialTreeItem (GroupID & TypeID)
        // Accessible through the functional bunch of ECODIAL API -> fb.Components[i].Handle
        public string Handle { get; private set; }

        // Circuit number (given to generated loads by Ecodial engine)
        public string Code { get; private set; }

        // Circuit name (given to generated loads by Ecodial engine)
        public string Name { get; private set; }

        /// <summary>
        /// Builds "&lt;Code&gt; &lt;name&gt;", where the name part depends on whether the element
        /// is a panel and on groupId. For example, a non-main panel whose main panel is P1 and
        /// whose circuit is 3 gives "WD P1-3" for typeId NetCable with group Cable. If the circuit
        /// is null it gives "WD P1-".
        /// </summary>
        public static string ConstructComponentName(IEcodialNetworkElement networkElement, 
                                                    EcodialParameterGroupId groupId, 
                                                    ComponentTypeId typeId)
        {
            EcodialComponentType componentType = new EcodialComponentType(typeId);
            string componentName = string.Empty;
            // IsPanel must only be true for an EcodialPanel; otherwise the as cast yields null and
            // the member reads below throw.
            if (networkElement.IsPanel)
            {
                EcodialPanel ep = networkElement as EcodialPanel;
                if (groupId == EcodialParameterGroupId.Source)
                {
                    // For the Source group the name comes from the panel's source component type,
                    // not from the panel itself.
                    componentName = ep.SourceComponentType.Name;
                }
                else if (groupId == EcodialParameterGroupId.Cable || groupId == EcodialParameterGroupId.ProtectiveDevice)
                {
                    if (ep.IsMainPanel)
                    {
                        componentName = ep.SourceComponentType.Name;
                    }
                    else
                    {
                        componentName = ep.MainPanel.Name + "-" + (ep.Circuit?.Name ?? string.Empty);
                    }
                }
                else
                {
                    // Base panel name
                    componentName = ep.Name;
                }
            }
            else
            {
                // Load that does not have panel info associated, NetLoad
                componentName = networkElement.OwnerName + "-" + networkElement.CircuitNumber;
            }

            return string.Format("{0} {1}", componentType.Code, componentName);
        }

        /// <summary>
        /// Returns false and leaves every ref argument unchanged for a null or empty handle, or for
        /// one without exactly three parts. elementId is replaced only when the first part parses
        /// to a nonzero number; otherwise it keeps the caller's value while the method still
        /// returns true. For example, "123;2;5" gives element 123, group 2 and type 5.
        /// </summary>
        public static bool GetIdsFromHandle(string handle, ref ElementId elementId, ref EcodialParameterGroupId groupId, ref ComponentTypeId typeId)
        {
            if (string.IsNullOrEmpty(handle))
            {
                return false;
            }
            
            string[] parts = handle.Split(new char[] { ';' });
            if (parts.Length != 3)
            {
                return false;
            }

            long elementIntId = 0;
            if (long.TryParse(parts[0], out elementIntId))
            {
                if (elementIntId != 0)
                {
                    elementId = ElemId.Create(elementIntId);
                }
            }

            // Convert.ToInt32 throws FormatException if the second or third part is not an
            // integer; the resulting numbers are cast without checking that they match an enum
            // member.
            groupId = (EcodialParameterGroupId)Convert.ToInt32(parts[1]);
            typeId = (ComponentTypeId)Convert.ToInt32(parts[2]);
            return true;
        }
    }
}
