using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Welvidor.BelviLix.Common.Data.Serialization;
using Welvidor.BelviLix.Electrical.Element;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Welvidor.BelviLix.Electrical.ElectricalNetwork
{
    #region electrical network elements
    /// <summary>
    /// This is the root class for all elements involved in electrical
    /// network. Any electrical data that is exported should be based on
    /// this element family.
    /// </summary>
    [XmlRoot(ElementName = "SwitchboardExport")]
    public class ElecNetwork : SerializeXmlBase
    {
        #region construction
        /// <summary>
        /// XmlSerializer needs this parameterless constructor. It also stamps the fixed
        /// application, version and format values that the export writes.
        /// </summary>
        public ElecNetwork()
            : base()
        {
            Application = "MRV";
            Version = "212";
            Format = "212";
            // Panels is always non-null, so CreateNetwork can add to it directly.
            Panels = new List<ElecNWPanel>();
        }

        public ElecNetwork(string app, string version)
            : base(app, version)
        {
            Panels = new List<ElecNWPanel>();
        }
        #endregion

        #region properties
        [XmlArray("Switchboards")]
        [XmlArrayItem("Switchboard")]
        public List<ElecNWPanel> Panels { get; set; }
        #endregion
    }

    /// <summary>
    /// This class represents a circuit in a network.
    /// </summary>
    public class ElecNWCircuit : ElecNWElement
    {
        #region construction
        /// <summary>
        /// Required by XmlSerializer. All members are left null.
        /// </summary>
        public ElecNWCircuit()
        {
        }

        public ElecNWCircuit(string circuitNumber, string uniqueId, ElecNWElement cable, ElecNWElement protection)
        {
            CircuitNumber = circuitNumber;
            UniqueId = uniqueId;
            Cable = cable;
            Protection = protection;
        }
        #endregion

        #region properties
        [XmlAttribute(AttributeName = "CircuitNumber")]
        public string CircuitNumber { get; set; }

        [XmlAttribute(AttributeName = "UniqueId")]
        public string UniqueId { get; set; }

        /// <summary>
        /// With IsNullable false, a null Cable or ProtectiveDevice is left out of the XML instead
        /// of being written as a nil element.
        /// </summary>
        [XmlElement("Cable", IsNullable = false)]
        public ElecNWElement Cable { get; set; }

        [XmlElement("ProtectiveDevice", IsNullable = false)]
        public ElecNWElement Protection { get; set; }
        #endregion
    }

    /// <summary>
    /// This helper class is used for creating network element data that can
    /// be exported.
    /// </summary>
    public class ElecNWElementFactory
    {
        #region properies
        private Document document;
        #endregion

        #region construction
        public ElecNWElementFactory(Document document)
        {
            this.document = document;
        }
        #endregion

        #region public methods
        /// <summary>
        /// This method creates a network from the list of panels based
        /// on the platform's panel elements.
        /// </summary>
        /// <param name="panels"></param>
        /// <returns></returns>
        public ElecNetwork CreateNetwork(List<Element.ElectricalPanel> panels)
        {
            // create network root element
            ElecNetwork network = new ElecNetwork();

            //
            // add panels first creating panel data.
            //
            foreach (Element.ElectricalPanel panel in panels)
            {
                // Every panel passed in becomes a top-level switchboard without the validity check
                // that sub panels get. Its sub panels follow recursively.
                ElecNWPanel panelData = CreatePanel(panel);
                network.Panels.Add(panelData);
            }

            return network;
        }
        #endregion

        #region object factory methods
        /// <summary>
        /// This method creates the panel data and also all its circuits
        /// as its subelements.
        /// </summary>
        /// <param name="panel"></param>
        /// <returns></returns>
        private ElecNWPanel CreatePanel(Element.ElectricalPanel panel)
        {
            // create panel element first
            ElecNWPanel panelData = new ElecNWPanel(panel.Name, panel.ApiElement.UniqueId, panel.PanelType.ToString());

            // collect general panel configuration
            if (panel.MainPanel != null)
            {
                // For a panel without a main panel or feeding circuit, the upstream attributes
                // stay null and XmlSerializer omits them.
                panelData.UpstreamPanel = panel.MainPanel.Name;
                panelData.UpstreamPanelUniqueId = panel.MainPanel.ApiElement.UniqueId;
            }
            if (panel.Circuit != null)
            {
                panelData.CircuitNumber = panel.Circuit.CircuitNumber;
                panelData.CircuitUniqueId = panel.Circuit.UniqueId;
            }

            // then collect panel auxiliary parameters
            if (panel.PanelType == PartType.Transformer)
            {
                // Transformer panels export the Transformer parameter group, and every other panel
                // type exports the Panel group.
                panelData.Parameters = CreateParameters(panel.ApiElement, ElecNWParamGroup.Transformer);
            }
            else
            {
                panelData.Parameters = CreateParameters(panel.ApiElement, ElecNWParamGroup.Panel);
            }

            // then collect panel's circuit data.
            List<ElectricalSystem> circuits = panel.Circuits(false);
            // Sorting by start slot makes the exported circuit order follow the panel's slot
            // order. OrderBy is stable, so circuits with equal slots keep their original order.
            circuits = circuits.OrderBy(c => c.StartSlot).ToList();
            foreach (ElectricalSystem circuit in circuits)
            {
                ElecNWCircuit circuitData = CreateCircuit(circuit);
                panelData.Circuits.Add(circuitData);
            }

            // as last handle the panel sub panels
            panel.SubPanels = panel.SubPanels.OrderBy(p => p.Circuit.StartSlot).ToList();
            // The sort above writes back to the panel's own SubPanels list and reads each sub
            // panel's Circuit. Every sub panel therefore needs a circuit at that point, including
            // the ones skipped below.
            foreach (Element.ElectricalPanel subPanel in panel.SubPanels)
            {
                // A sub panel that fails the check is dropped together with its whole subtree.
                if (subPanel.IsValidForCalculation())
                {
                    // create panel data for valid panels
                    ElecNWPanel subPanelData = CreatePanel(subPanel);
                    panelData.SubPanels.Add(subPanelData);
                }
            }
            return panelData;
        }

        /// <summary>
        /// This method creates the circuit data based on its electrical system
        /// and other circuit related elements: cable and protection.
        /// </summary>
        /// <param name="circuit"></param>
        /// <returns></returns>
        private ElecNWCircuit CreateCircuit(ElectricalSystem circuit)
        {
            // create cable data
            ElecNWElement cableData = new ElecNWElement();
            // Cable, protection and circuit data all come from the same electrical system. Only
            // the parameter group differs.
            cableData.Parameters = CreateParameters(circuit, ElecNWParamGroup.Cable);

            // create protection data
            ElecNWElement protectionData = new ElecNWElement();
            protectionData.Parameters = CreateParameters(circuit, ElecNWParamGroup.Protection);

            // then create the circuit itself
            ElecNWCircuit circuitData = new ElecNWCircuit(circuit.CircuitNumber, circuit.UniqueId, cableData, protectionData);
            circuitData.Parameters = CreateParameters(circuit, ElecNWParamGroup.Circuit);

            // and finally return the created circuit element with all sub data available.
            return circuitData;
        }

        private List<ElecNWParam> CreateParameters(Autodesk.Revit.DB.Element elem,
                                                   ElecNWParamGroup paramGroup)
        {
            List<ElecNWParam> parameters = new List<ElecNWParam>();
            // The configuration decides which parameters are exported. Each configured item yields
            // exactly one entry, so the output always carries the full set of names.
            List<ElecNWParamConfigItem> paramConfigItems = ElecNWParamConfig.Instance.ParameterItems(paramGroup, ElecNWParamOperation.Export);
            foreach (ElecNWParamConfigItem paramConfigItem in paramConfigItems)
            {
                ElecNWParam param = new ElecNWParam();
                param.Name = paramConfigItem.Name;

                CParameter revitParam = null;
                CElementParameters elemParams = new CElementParameters(elem);
                // The built-in parameter is used whenever one is configured. The shared parameter
                // id is consulted only when the built-in id is INVALID.
                if (paramConfigItem.BuiltInParamId != BuiltInParameter.INVALID)
                {
                    revitParam = elemParams.parameter(paramConfigItem.BuiltInParamId);
                }
                else
                {
                    revitParam = elemParams.parameter(paramConfigItem.SharedParamId);
                }

                if (revitParam == null || !revitParam.paramExists)
                {
                    // A missing parameter is still exported with an empty value and, if
                    // configured, its unit, so the receiver sees every expected name.
                    param.Value = string.Empty;
                    if (paramConfigItem.Unit != null)
                        param.Unit = ElecNWParamConfig.UnitAsString(paramConfigItem.Unit);
                }
                else
                {
                    if (paramConfigItem.Unit != null)
                    {
                        // With a configured unit, the value is converted to that unit before it is
                        // formatted.
                        param.Value = revitParam.asString(paramConfigItem.Unit);
                        param.Unit = ElecNWParamConfig.UnitAsString(paramConfigItem.Unit);
                    }
                    // handle element id params.
                    else if (revitParam.storageType == StorageType.ElementId)
                    {
                        // Element id parameters export the referenced element's name. If the id
                        // resolves to no element, the value stays the empty string set by the
                        // constructor.
                        var te = document.GetElement(revitParam.asElementId());
                        if (te != null)
                        {
                            param.Value = te.Name;
                        }
                    }
                    else
                    {
                        param.Value = revitParam.asString();
                    }
                }
                parameters.Add(param);
            }

            // Filling runs before sorting but matches entries by name, so their order does not
            // matter here.
            if (paramGroup == ElecNWParamGroup.Cable)
            {
                CheckCableParams(parameters);
            }

            // Sorting by name gives each group's parameters a fixed order, whatever the
            // configuration order.
            parameters = parameters.OrderBy(p => p.Name).ToList();
            return parameters;
        }

        /// <summary>
        /// Fills blank cable values from the wire type named by the WireType parameter. Nothing
        /// changes when that parameter is empty or no wire type of that name exists.
        /// </summary>
        private void CheckCableParams(List<ElecNWParam> parameters)
        {
            var wireTypeParam = parameters.Where(p => p.Name.Equals("WireType")).FirstOrDefault();
            if (wireTypeParam != null && !string.IsNullOrEmpty(wireTypeParam.Value))
            {
                var wtElem = ElementIter.ElementTypes(document, BuiltInCategory.OST_Wire, wireTypeParam.Value).FirstOrDefault();
                if (wtElem == null)
                {
                    return;
                }

                // Building WireTypeData reads the wire type's parameters and conductor settings at
                // this point.
                WireTypeData wireTypeData = new WireTypeData(wtElem as WireType);

                foreach (ElecNWParam param in parameters)
                {
                    if (param.Name.Equals("CableInsulation") && string.IsNullOrEmpty(param.Value))
                    {
                        param.Value = wireTypeData.ConductorProperties.InsulationName;
                    }
                    else if (param.Name.Equals("ConductorMaterialPhase") && string.IsNullOrEmpty(param.Value))
                    {
                        param.Value = wireTypeData.ConductorProperties.PhaseMaterialName;
                    }
                    else if (param.Name.Equals("ConductorMaterialPE") && string.IsNullOrEmpty(param.Value))
                    {
                        param.Value = wireTypeData.ConductorProperties.PEMaterialName;
                    }
                    else if (param.Name.Equals("CrossSectionalAreaPhase") && (string.IsNullOrEmpty(param.Value) || param.Value.Equals("0")))
                    {
                        // Apart from an empty value, only the exact string "0" counts as unset, so
                        // a value such as "0.0" is kept. Sizes use the invariant culture, so 2.5
                        // is written "2.5" and not "2,5".
                        param.Value = wireTypeData.PhSize.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    }
                    else if (param.Name.Equals("CrossSectionalAreaPE") && (string.IsNullOrEmpty(param.Value) || param.Value.Equals("0")))
                    {
                        param.Value = wireTypeData.PESize.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    }
                    else if (param.Name.Equals("ConductorMaterialNeutral") && (string.IsNullOrEmpty(param.Value) || param.Value.Equals("0")))
                    {
                        // The neutral material is also replaced when its value is "0", unlike the
                        // other material names.
                        param.Value = wireTypeData.ConductorProperties.NeutralMaterialName;
                    }
                    else if (param.Name.Equals("CrossSectionalAreaNeutral") && (string.IsNullOrEmpty(param.Value) || param.Value.Equals("0")))
                    {
                        param.Value = wireTypeData.NSize.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    }
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// This class represents a panel element in network. Panel has a type
    /// either 'General', 'Distribution' or 'Transformer'.
    /// </summary>
    public class ElecNWPanel : ElecNWElement
    {
        #region construction
        /// <summary>
        /// Required by XmlSerializer. The null upstream fields are left out of the XML instead of
        /// being written as empty attributes.
        /// </summary>
        public ElecNWPanel()
        {
            Name = string.Empty;
            Type = string.Empty;
            UniqueId = string.Empty;
            CircuitNumber = null;
            CircuitUniqueId = null;
            UpstreamPanel = null;
            UpstreamPanelUniqueId = null;
            // The lists start empty so the factory can add to them. An empty list is still written
            // as an empty element.
            Circuits = new List<ElecNWCircuit>();
            SubPanels = new List<ElecNWPanel>();
        }

        public ElecNWPanel(string name, string uniqueId, string type)
        {
            Name = name;
            Type = type;
            UniqueId = uniqueId;
            CircuitNumber = null;
            CircuitUniqueId = null;
            UpstreamPanel = null;
            UpstreamPanelUniqueId = null;
            Circuits = new List<ElecNWCircuit>();
            SubPanels = new List<ElecNWPanel>();
        }
        #endregion

        #region properties
        /// <summary>
        /// Panel's name.
        /// </summary>
        [XmlAttribute(AttributeName = "Name")]
        public string Name { get; set; }

        /// <summary>
        /// Panel's type which is one of the following:
        /// - SwitchboardGeneral
        /// - SwitchboardDistribution
        /// - SwitchboardTransformerCircuit
        /// </summary>
        [XmlAttribute(AttributeName = "Type")]
        public string Type { get; set; }

        /// <summary>
        /// Panel's unique id in network.
        /// </summary>
        [XmlAttribute(AttributeName = "UniqueId")]
        public string UniqueId { get; set; }

        /// <summary>
        /// Panel's circuit number for its upstream electrical system.
        /// </summary>
        [XmlAttribute(AttributeName = "UpstreamCircuitNumber")]
        public string CircuitNumber { get; set; }

        /// <summary>
        /// Panel's unique id number of its upstream electrical system.
        /// </summary>
        [XmlAttribute(AttributeName = "UpstreamCircuitUniqueId")]
        public string CircuitUniqueId { get; set; }

        /// <summary>
        /// Panel's upstream panel's name.
        /// </summary>
        [XmlAttribute(AttributeName = "UpstreamSwitchboardName")]
        public string UpstreamPanel { get; set; }

        /// <summary>
        /// Panel's upstream panel unique id.
        /// </summary>
        [XmlAttribute(AttributeName = "UpstreamSwitchboardUniqueId")]
        public string UpstreamPanelUniqueId { get; set; }

        /// <summary>
        /// Panel's circuits list.
        /// </summary>
        [XmlArray("ElectricalCircuits", IsNullable = true)]
        [XmlArrayItem("ElectricalCircuit")]
        public List<ElecNWCircuit> Circuits { get; set; }

        /// <summary>
        /// Panel's sub panels in the tree.
        /// </summary>
        [XmlArray("Switchboards", IsNullable = true)]
        [XmlArrayItem("Switchboard")]
        public List<ElecNWPanel> SubPanels { get; set; }
        #endregion
    }

    /// <summary>
    /// This class represents a single network parameter with its name,
    /// value and optional unit.
    /// </summary>
    public class ElecNWParam
    {
        #region construction
        public ElecNWParam()
        {
            Name = string.Empty;
            Value = string.Empty;
            // A null unit means the Unit attribute is omitted for this parameter.
            Unit = null;
        }

        public ElecNWParam(string name, string value)
        {
            Name = name;
            Value = value;
            Unit = null;
        }

        public ElecNWParam(string name, string value, string unit)
        {
            Name = name;
            Value = value;
            Unit = unit;
        }
        #endregion

        #region properties
        /// <summary>
        /// Parameter's name
        /// </summary>
        [XmlAttribute(AttributeName = "Name")]
        public string Name { get; set; }

        /// <summary>
        /// Parameter's value
        /// </summary>
        [XmlAttribute(AttributeName = "Value")]
        public string Value { get; set; }

        /// <summary>
        /// Parameter's unit type. Value is optional in system
        /// unit settings.
        /// </summary>
        [XmlAttribute(AttributeName = "Unit")]
        public string Unit { get; set; }
        #endregion
    }
    #endregion
}
