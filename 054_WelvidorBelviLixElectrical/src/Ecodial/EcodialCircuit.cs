/*
 * Wraps a Revit electrical circuit (ElectricalSystem) as a leaf node of an Ecodial network: it is
 * never a panel, has no sub-elements, and reports its name, owner panel, circuit number and pole
 * count. Ecodial parameter groups are assigned from outside through ParameterGroups and must be
 * set before the component-type properties or Name are read. An EcodialStorage on the same element
 * holds stored values, which IsLoadTypeInitialized checks. Ecodial parameters are mapped to Revit
 * parameters on the circuit element, either by shared-parameter GUID or by built-in parameter id.
 */
using Autodesk.Revit.DB.Electrical;
using Welvidor.BelviLix.Common;
using Welvidor.BelviLix.Common.Element;
using Welvidor.BelviLix.Electrical.Ecodial;
using Welvidor.RevitCommonUtils;
using Autodesk.Revit.DB;
using System.Collections.Generic;
using System.Linq;
using Welvidor.RevitAPI.Element;
using System;

namespace Welvidor.BelviLix.Electrical.Ecodial
{
    using Element = Autodesk.Revit.DB.Element;

    public class EcodialCircuit : ElementBase, IEcodialNetworkElement, IEcodialParameterApplicable, IElementBased
    {
        /// <summary>
        /// Null until assigned through the ParameterGroups setter; the getter throws while it is
        /// still null.
        /// </summary>
        private List<EcodialParameterGroup> parameterGroups;
        /// <summary>
        /// Built from ApiElement in the constructor and read through Storage, for example by
        /// IsLoadTypeInitialized.
        /// </summary>
        private EcodialStorage extStorage;
        /// <summary>
        /// Kept as the typed ElectricalSystem so DefaultLoadType can list the circuit's elements.
        /// </summary>
        private ElectricalSystem circuit;
        
        public EcodialCircuit(ElectricalSystem elem)
        : base(elem) {
            parameterGroups = null;
            extStorage = new EcodialStorage(ApiElement);
            circuit = elem;
        }

        public List<EcodialParameterGroup> ParameterGroups
        {
            get
            {
                if (parameterGroups == null)
                {
                    throw new System.InvalidOperationException("Parameters not initialized");
                }
                return parameterGroups;
            }
            set { parameterGroups = value; }
        }

        public EcodialComponentType LoadComponentType
        {
            get
            {
                // Takes the first group whose id is Load. If there is none, the result is an
                // Undefined component type; otherwise the group, the Load id and NetLoad go to
                // ActiveComponentTypeOfGroup.
                EcodialParameterGroup grp = parameterGroups.Where(x => x.GroupId == EcodialParameterGroupId.Load).FirstOrDefault();
                if (grp != null)
                {
                    return EcodialParameterGroup.ActiveComponentTypeOfGroup(grp, EcodialParameterGroupId.Load, ComponentTypeId.NetLoad);
                }
                return new EcodialComponentType(ComponentTypeId.Undefined);
            }
        }

        public EcodialComponentType CableComponentType
        {
            get
            {
                // Looks up the same Load group as LoadComponentType, but passes the Cable group id
                // to ActiveComponentTypeOfGroup.
                EcodialParameterGroup grp = parameterGroups.Where(x => x.GroupId == EcodialParameterGroupId.Load).FirstOrDefault();
                if (grp != null)
                {
                    return EcodialParameterGroup.ActiveComponentTypeOfGroup(grp, EcodialParameterGroupId.Cable, ComponentTypeId.NetLoad);
                }
                return new EcodialComponentType(ComponentTypeId.Undefined);
            }
        }

        public EcodialComponentType ProtectiveDeviceComponentType
        {
            get
            {
                // Looks up the Load group as well, and passes the ProtectiveDevice group id.
                EcodialParameterGroup grp = parameterGroups.Where(x => x.GroupId == EcodialParameterGroupId.Load).FirstOrDefault();
                if (grp != null)
                {
                    return EcodialParameterGroup.ActiveComponentTypeOfGroup(grp, EcodialParameterGroupId.ProtectiveDevice, ComponentTypeId.NetLoad);
                }
                return new EcodialComponentType(ComponentTypeId.Undefined);
            }
        }

        public EcodialStorage Storage
        {
            get { return extStorage; }
        }

        public List<EcodialParameterGroupId> ParameterGroupIds
        {
            get
            {
                // Each call builds a new list in the fixed order Load, ProtectiveDevice, Cable, so
                // a caller that changes it affects no other caller.
                List<EcodialParameterGroupId> groups = new List<EcodialParameterGroupId>();
                groups.Add(EcodialParameterGroupId.Load);
                groups.Add(EcodialParameterGroupId.ProtectiveDevice);
                groups.Add(EcodialParameterGroupId.Cable);
                return groups;
            }
        }

        // IEcodialNetworkElement interface

        public string Name
        {
            // Depends on LoadComponentType, so the parameter groups must be assigned first.
            get { return LoadComponentType.Name; }
        }

        public string OwnerName
        {
            get {
                // Empty when the circuit has no base equipment; otherwise it is filled from that
                // equipment's fed-from-panel parameter through tryGetValue's out argument.
                string OwnerName = string.Empty;
                if (((ElectricalSystem)ApiElement).BaseEquipment != null)
                {
                    CElementParameters.tryGetValue(((ElectricalSystem)ApiElement).BaseEquipment, BuiltInParameter.RBS_ELEC_FED_FROM_PANEL_PARAM, out OwnerName);
                }
                return OwnerName; }
        }

        public string CircuitNumber
        {
            // The circuit number is simply the Revit element's name.
            get { return ApiElement.Name; }
        }

        public bool IsPanel
        {
            get { return false; }
        }

        public bool IsCircuit
        {
            get { return true; }
        }

        public int NumberOfPoles
        {
            get { int poles = 0;
                // The starting value 0 is replaced by whatever tryGetValue writes to its out
                // argument.
                Parameters.tryGetValue(BuiltInParameter.RBS_ELEC_NUMBER_OF_POLES, out poles);
                return poles; }
        }

        public bool HasSubElements
        {
            get { return false; }
        }

        public List<IEcodialNetworkElement> SubElements
        {
            get { return new List<IEcodialNetworkElement>(); }
        }

        public bool IsLoadTypeInitialized
        {
            get
            {
                // The key combines the Load group, NetLoad and the load-component-type name; any
                // non-empty stored value counts as initialized.
                string storageId = EcodialStorage.BuildStorageId(EcodialParameterGroupId.Load, ComponentTypeId.NetLoad, "MC_LoadComponentType");
                return !string.IsNullOrEmpty(Storage.GetParameterValue(storageId));
            }
        }

        public ComponentTypeId DefaultLoadType
        {
            get {
                // Only the circuit's first element decides the type, and a circuit with no
                // elements gives NetLoad.
                Element firstElement = MEPSystemExtension.ElementList(circuit).FirstOrDefault();
                if (firstElement != null)
                {
                    long categoryValue = (long)ElemId.GetCategoryValue(firstElement.Category.Id);
                    // A first element in one of these three category values gives NetSocket; an
                    // element in any other category gives NetLoad.
                    if (categoryValue == -2001060L || categoryValue == -2001120L || categoryValue == -2008087L)
                    {
                        return ComponentTypeId.NetSocket;
                    }
                }
                return ComponentTypeId.NetLoad;
            }
        }

        // static methods

        static public bool IsValidForCalculation(EcodialCircuit circuit)
        {
            // A deleted or otherwise invalid Revit element makes the circuit unusable for
            // calculation.
            if (!circuit.ApiElement.IsValidObject)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Check is parameter only valid when in circuit
        /// </summary>
        public bool IsCircuitParameter(EcodialParameter ep)
        {
            // Every parameter counts as a circuit parameter, whatever ep holds.
            return true;
        }

        /// <summary>
        /// Collect parameters for specific component type
        /// </summary>
        public bool GetParametersByComponentType(ComponentTypeId componentType, ref List<EcodialParameter> parameters)
        {
            // The caller must pass an existing list, even though a match replaces it.
            if (parameters == null)
            {
                throw new System.ArgumentNullException("param is null");
            }
            foreach (EcodialParameterGroup grp in ParameterGroups)
            {
                // For each group whose id matches the component type's group, the list is replaced
                // by that group's parameters whose ComponentType is set and equals componentType.
                // If several groups match, the last one wins; if none match, the list comes back
                // unchanged.
                if (grp.GroupId == EcodialParameterGroup.GroupIdOfComponentType(componentType, true))
                {
                    parameters = grp.Parameters.Where(p => p.ComponentType != null ? p.ComponentType.Value.Id == componentType : false).ToList();
                }
            }
            if (parameters == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Check is elementparameter based
        /// </summary>
        public bool RevitParameterBased(EcodialParameter ep)
        {
            // A parameter is Revit-based when it has a non-zero id or a non-empty GUID string.
            if (ep.RevitReference.Id == 0 && string.IsNullOrEmpty(ep.RevitReference.GuidStr))
            {
                return false;
            }
            return true;
        }

        public Element ParameterHostElement(EcodialParameter ep)
        {
            // The host is always the circuit element itself, whatever the parameter.
            return ApiElement;
        }

        /// <summary>
        /// Access parameter object
        /// </summary>
        public CParameter RevitParameter(EcodialParameter ep)
        {
            if (!RevitParameterBased(ep))
            {
                return null;
            }

            Guid guid;
            // The GUID path comes first. If the GUID string is non-empty but fails to parse,
            // control falls to the id branch below, which runs only when the id is non-zero.
            if (!string.IsNullOrEmpty(ep.RevitReference.GuidStr) && System.Guid.TryParse(ep.RevitReference.GuidStr, out guid))
            {
                CSharedParamDef pd = CParamDefs.instance(ApiElement.Document.Application).definition(guid);
                Element e = ParameterHostElement(ep);
                if (pd != null && e != null)
                {
                    return new CSharedParameter(pd, e);
                }
            }
            else if (ep.RevitReference.Id != 0)
            {
                // The id is cast to int and turned into a built-in parameter, and that parameter's
                // name is then looked up on the host element.
                Parameter parameter = ParameterHostElement(ep)?.LookupParameter(((int)ep.RevitReference.Id).GetBuiltInParameter().SafeGetName());
                if (parameter != null)
                {
                    return new CParameter(parameter);
                }
            }
            // Reached when no shared definition or host is found, no parameter matches the name,
            // or neither reference path applies.
            return null;
        }
    }
}
