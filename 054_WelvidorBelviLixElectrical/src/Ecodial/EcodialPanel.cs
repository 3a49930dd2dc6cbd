/*
 * Wraps a Revit electrical equipment element as a panel node in an Ecodial network tree.
 * GetMainPanels scans the document's electrical equipment for valid main panels. From each panel,
 * SubElements walks downward through sub-panels and, when the calculation method is Circuits,
 * through the remaining circuits. The ParameterGroups setter must be called before the group-based
 * properties are read. RevitParameter maps an EcodialParameter to a shared or built-in Revit
 * parameter, hosted on either the panel or the circuit that feeds it.
 */
namespace Welvidor.BelviLix.Electrical.Ecodial
{
    using Autodesk.Revit.DB;
    using QuateZo;
    using Welvidor.BelviLix.Common.Element;
    using Welvidor.BelviLix.Electrical.Element;
    using Welvidor.RevitAPI.Element;
    using Welvidor.RevitCommonUtils;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// EcodialPanel class implements IEcodialNetworkElement and is Revit Panel instance.
    /// </summary>
    public class EcodialPanel : ElectricalPanel, IEcodialNetworkElement, IEcodialParameterApplicable, IElementBased
    {
        /// <summary>
        /// Stays null until the ParameterGroups setter assigns it; while it is null, the
        /// ParameterGroups getter throws InvalidOperationException.
        /// </summary>
        private List<EcodialParameterGroup> parameterGroups;
        private EcodialStorage extStorage;

        /// <summary>
        /// Lazily cached feeding panel, filled on the first successful MainPanel read.
        /// </summary>
        private EcodialPanel mainPanel;
        /// <summary>
        /// Built on the first SubElements read and then reused, so later changes to the panel's
        /// circuits are not seen by this instance.
        /// </summary>
        private List<IEcodialNetworkElement> subElements;

        public EcodialPanel(Element elem) : base(elem)
        {
            this.parameterGroups = null;
            // Each panel instance gets its own storage, bound to this panel's Revit element.
            this.extStorage = new EcodialStorage(this.ApiElement);
        }

        public List<EcodialParameterGroup> ParameterGroups
        {
            get
            {
                if (this.parameterGroups == null)
                {
                    throw new System.InvalidOperationException("Parameters not initialized");
                }

                return this.parameterGroups;
            }

            set
            {
                this.parameterGroups = value;
            }
        }

        public override ElectricalPanel MainPanel
        {
            get
            {
                if (this.mainPanel == null)
                {
                    // The feeding panel is the base equipment of this panel's own circuit. When
                    // there is no circuit or no base equipment, the cache stays null and the check
                    // runs again on every read.
                    if (this.Circuit?.BaseEquipment != null)
                    {
                        this.mainPanel = new EcodialPanel(this.Circuit.BaseEquipment);
                    }
                }

                return this.mainPanel;
            }
        }

        public override bool IsSupportedPanelTypeForCalculation
        {
            get
            {
                var panelType = this.PanelType;
                // Only PanelBoard and SwitchBoard part types are calculable; every other part type
                // gives false.
                if (panelType == PartType.PanelBoard || panelType == PartType.SwitchBoard)
                {
                    return true;
                }

                return false;
            }
        }

        public EcodialComponentType LoadComponentType
        {
            get { return new EcodialComponentType(ComponentTypeId.NetLoad); }
        }

        public EcodialComponentType CableComponentType
        {
            get
            {
                // Takes the first Switchboard group and asks it for the active Cable component
                // type, passing NetBusbar. Without a Switchboard group the result is Undefined.
                var sbd = this.parameterGroups.Where(x => x.GroupId == EcodialParameterGroupId.Switchboard).FirstOrDefault();
                if (sbd != null) return EcodialParameterGroup.ActiveComponentTypeOfGroup(
                            sbd, EcodialParameterGroupId.Cable, ComponentTypeId.NetBusbar);
                return new EcodialComponentType(ComponentTypeId.Undefined);
            }
        }

        public EcodialComponentType ProtectiveDeviceComponentType
        {
            get
            {
                // Same lookup as CableComponentType, but it asks for the ProtectiveDevice group.
                var sbd = this.parameterGroups.Where(x => x.GroupId == EcodialParameterGroupId.Switchboard).FirstOrDefault();

                if (sbd != null) return EcodialParameterGroup.ActiveComponentTypeOfGroup(
                            sbd, EcodialParameterGroupId.ProtectiveDevice, ComponentTypeId.NetBusbar);
                return new EcodialComponentType(ComponentTypeId.Undefined);
            }
        }

        public EcodialComponentType SourceComponentType
        {
            get
            {
                // Only a main panel can carry a source; every other panel returns Undefined.
                if (this.IsMainPanel)
                {
                    var sbd = this.parameterGroups.Where(x => x.GroupId == EcodialParameterGroupId.Switchboard).FirstOrDefault();

                    if (sbd != null) return EcodialParameterGroup.ActiveComponentTypeOfGroup(
                                sbd, EcodialParameterGroupId.Source, ComponentTypeId.NetBusbar);
                }

                return new EcodialComponentType(ComponentTypeId.Undefined);
            }
        }

        public EcodialStorage Storage
        {
            get { return this.extStorage; }
        }

        public List<EcodialParameterGroupId> ParameterGroupIds
        {
            get
            {
                List<EcodialParameterGroupId> ids = new List<EcodialParameterGroupId>();
                // For a main panel the result is Source, Switchboard, ProtectiveDevice, Cable
                // (four ids). For a sub-panel it is the last three.
                if (this.IsMainPanel)
                {
                    ids.Add(EcodialParameterGroupId.Source);
                }

                ids.Add(EcodialParameterGroupId.Switchboard);
                ids.Add(EcodialParameterGroupId.ProtectiveDevice);
                ids.Add(EcodialParameterGroupId.Cable);

                return ids;
            }
        }

        public string OwnerName
        {
            // Empty for a panel that has no feeding panel, which includes a top-level panel.
            get { return this.MainPanel?.Name ?? string.Empty; }
        }

        public string CircuitNumber
        {
            get { return this.Circuit?.Name ?? string.Empty; }
        }

        public bool IsPanel
        {
            get { return true; }
        }

        public bool IsCircuit
        {
            get { return false; }
        }

        public bool HasSubElements
        {
            get
            {
                if (this.HasSubPanels)
                {
                    return true;
                }

                // Any circuit counts here, including one that only feeds a sub-panel.
                var circs = this.Circuits(false);
                if (circs.Count > 0)
                {
                    return true;
                }

                return false;
            }
        }

        public List<IEcodialNetworkElement> SubElements
        {
            get
            {
                if (this.subElements != null)
                {
                    return this.subElements;
                }

                this.subElements = new List<IEcodialNetworkElement>();
                // Ids of the circuits that feed sub-panels are collected so those circuits are not
                // added a second time as EcodialCircuit nodes.
                var circuitIds = new HashSet<long>();

                foreach (var panel in this.SubPanels)
                {
                    this.subElements.Add(new EcodialPanel(panel.ApiElement));
                    // ElemId.GetValue turns the ElementId into the long that is stored in the set.
                    circuitIds.Add(ElemId.GetValue(panel.Circuit.Id));
                }

                // Under any other calculation method the tree holds sub-panels only.
                if (EcodialParameterManager.Instance.CalculationMethod == CalculationMethod.Circuits)
                {
                    foreach (var circuit in this.Circuits(false))
                    {
                        if (!circuitIds.Contains(ElemId.GetValue(circuit.Id)))
                            this.subElements.Add(new EcodialCircuit(circuit));
                    }
                }

                return this.subElements;
            }
        }

        public bool HasLoad
        {
            get
            {
                double val = 0;
                // The success flag is not checked; if the read fails, val stays 0 and the result
                // is false. A demand of 0 or below also gives false.
                bool ok = this.Parameters.tryGetValue(CSharedParamId.RBS_ELEC_PANEL_TOTAL_ACTIVE_DEMAND_PARAM, ref val);
                if (val > 0)
                {
                    return true;
                }

                return false;
            }
        }

        public static bool GetMainPanels(Autodesk.Revit.DB.Document document, ref List<EcodialPanel> mainPanels)
        {
            // The caller's list is emptied first, so it is empty whenever false is returned early.
            mainPanels.Clear();

            List<Element> panels = ElementIter.ElementInstances(
                document, BuiltInCategory.OST_ElectricalEquipment);
            if (panels.Count == 0)
            {
                return false;
            }

            foreach (Element panel in panels)
            {
                if (ElectricalPanel.IsElectricalPanel(panel))
                {
                    var ep = new EcodialPanel(panel);
                    // A panel is kept only when it is both a main panel and valid for calculation.
                    if (ep.IsMainPanel && ep.IsValidForCalculation())
                    {
                        mainPanels.Add(ep);
                    }
                }
            }

            if (mainPanels.Count == 0)
            {
                return false;
            }

            return true;
        }

        public bool GetParametersByComponentType(ComponentTypeId componentType, ref List<EcodialParameter> parameters)
        {
            // The list must be non-null even though it is passed by ref, because it may be
            // replaced with a filtered list.
            if (parameters == null)
            {
                throw new ArgumentNullException("param is null");
            }

            foreach (var group in this.ParameterGroups)
            {
                // Each matching group overwrites parameters with its parameters of exactly this
                // component type, so when several groups match the last one wins. When none match,
                // the caller's list is left untouched.
                if (group.GroupId == EcodialParameterGroup.GroupIdOfComponentType(componentType, false))
                {
                    parameters = group.Parameters.Where(p => p.ComponentType?.Id == componentType).ToList();
                }
            }

            if (parameters == null)
            {
                return false;
            }

            return true;
        }

        public bool RevitParameterBased(EcodialParameter ep)
        {
            //has to be revit-parameter based
            if (ep.RevitReference.Id != 0 || !string.IsNullOrEmpty(ep.RevitReference.GuidStr))
            {
                // global properties are set from panel only (because revit-params cannot have two different
                // parameters with the same name, one for panel and other for circuit category).
                if (ep.ComponentType?.IsCircuitCategory == true && this.IsMainPanel)
                {
                    // On a main panel, circuit-category parameters are not treated as Revit-based,
                    // so they get no Revit parameter here.
                    return false;
                }

                // Reaching this line means the reference carries a built-in id or a GUID.
                return true;
            }

            return false;
        }

        public CParameter RevitParameter(EcodialParameter ep)
        {
            if (!this.RevitParameterBased(ep))
            {
                return null;
            }

            // global properties - target is the main panel element.
            // load properties - target is the load element in a panel, circuit.
            // source properties - target is the source element in main panel, circuit.

            Guid guid;
            // A GUID that parses takes precedence and resolves a shared parameter definition. A
            // GUID string that fails to parse falls through to the built-in id branch below.
            if (!string.IsNullOrEmpty(ep.RevitReference.GuidStr) && Guid.TryParse(ep.RevitReference.GuidStr, out guid))
            {
                // Both the definition and the host element are needed; if either is missing, the
                // result is null.
                CSharedParamDef def = CParamDefs.instance(this.ApiElement.Document.Application).definition(guid);
                Element host = this.ParameterHostElement(ep);
                if (def != null && host != null)
                {
                    return new CSharedParameter(def, host);
                }
            }
            else if (ep.RevitReference.Id != 0)
            {
                // The stored id is cast to BuiltInParameter. A null host or a missing parameter
                // ends in the null return.
                var param = this.ParameterHostElement(ep)?.get_Parameter((BuiltInParameter)(long)ep.RevitReference.Id);
                if (param != null)
                {
                    return new CParameter(param);
                }
            }

            return null;
        }

        public bool IsCircuitParameter(EcodialParameter ep)
        {
            // Circuit-category parameters are redirected to the circuit only on non-main panels,
            // matching the exclusion in RevitParameterBased.
            return ep.ComponentType?.IsCircuitCategory == true && this.IsMainPanel == false;
        }

        public Element ParameterHostElement(EcodialParameter ep)
        {
            if (this.IsCircuitParameter(ep))
            {
                // The host becomes the circuit that feeds this panel, not the panel element
                // itself.
                return this.Circuit;
            }

            return this.ApiElement;
        }

        protected override bool GetSubPanels(out List<ElectricalPanel> subPanels)
        {
            // Each sub-panel is found as an electrical panel element on one of this panel's
            // circuits, and only panels valid for calculation are kept.
            subPanels = new List<ElectricalPanel>();
            foreach (var circuit in this.Circuits(false))
            {
                // ElectricalSystem might be empty (no circuit elements).
                if (circuit.IsEmpty)
                    continue;

                foreach (Element ele in circuit.Elements)
                {
                    if (ElectricalPanel.IsElectricalPanel(ele))
                    {
                        var ep = new EcodialPanel(ele);
                        if (ep.IsValidForCalculation())
                        {
                            subPanels.Add(ep);
                        }
                    }
                }
            }

            // When no sub-panel is found, the method returns false with an empty list rather than
            // null.
            if (subPanels.Count == 0)
            {
                return false;
            }

            return true;
        }
    }
}
