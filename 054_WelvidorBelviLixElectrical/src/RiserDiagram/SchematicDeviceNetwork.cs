/*
 * Builds the riser-diagram layout of the devices fed by an electrical panel and its subpanels,
 * then draws it into a Revit view. The constructor calls Build, which turns each circuit's devices
 * into a SchematicCircuit holding doubly linked SchematicDevice objects with computed up and right
 * positions, and stores them on each panel's ShemaCircuits. Draw later walks the panel tree and
 * draws those circuits, so it depends on construction having filled them. There are two layouts:
 * one column per circuit, with devices filtered by the diagram type, or partial circuits of at
 * most MaxNmbOfDevicesPerCircuit devices that each get their own column and run alternately up and
 * down. The subclass limits all of this to one given circuit on the main panel.
 */
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Electrical.Element;
using Welvidor.RevitAPI.Element;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Welvidor.BelviLix.Electrical.RiserDiagram
{
    using Element = Autodesk.Revit.DB.Element;

    /// <summary>
    /// Network of circuits
    /// </summary>
    public class SchematicDeviceNetwork : IDiagramFigure
    {
        /// <summary>
        /// Root of the panel tree, set once in the constructor; collection, drawing and RootItem
        /// all start from it.
        /// </summary>
        private SchematicPanel mainPanel;
        /// <summary>
        /// Layout settings read by every collection step for the diagram type, gaps, wire symbol
        /// and partial-circuit size.
        /// </summary>
        private Settings defaultSettings;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="mainPanelIn">Eletrical panel to create the Schematic for</param>
        /// <param name="defaultSettingsIn">Default layout setting</param>
        public SchematicDeviceNetwork(SchematicPanel mainPanelIn, Settings defaultSettingsIn)
        {
            if (mainPanelIn == null)
            {
                throw new ArgumentNullException("Panels is null");
            }

            defaultSettings = defaultSettingsIn;

            mainPanel = mainPanelIn;
            // Build is virtual and runs before any derived constructor body, so a subclass whose
            // collection needs its own fields must override Build and collect later, as
            // SchematicDeviceNetworkForCircuit does.
            Build();
        }

        /// <summary>
        /// Build the set of Schematic device from Electrical panel
        /// </summary>
        protected virtual void Build()
        {
            CollectDevies();
        }

        /// <summary>
        /// Collect the Schematic Devies from main panel and its subpanels
        /// </summary>
        protected void CollectDevies()
        {
            // The partial-circuit layout is chosen only when all three settings agree; every other
            // combination uses one column per whole circuit.
            if (defaultSettings.ELVDiagramType == TypeOfELVSchematic.HostsAndAllDevices && !defaultSettings.IsSeperatedToFloors && defaultSettings.SplitToPartialCircuits)
            {
                CollectDevicesByPanelByPartialCircuits(mainPanel);
            }
            else
            {
                CollectDevicesByPanel(mainPanel);
            }
        }

        /// <summary>
        /// Root item of figure
        /// </summary>
        public IDiagramItem RootItem
        {
            get
            {
                return mainPanel;
            }
        }

        public IEnumerable<IDiagramItem> Items 
        { 
            get
            {
                // Items come from the panel's own collection, not from the ShemaCircuits built
                // here.
                return mainPanel.SchematicDevicesFromSubPanels;
            } 
        }

        /// <summary>
        /// Add extra slots from some layout options
        /// </summary>
        /// <param name="defaultSettings">Layout settings</param>
        public void AddExtraSlots(Settings defaultSettings)
        {

        }

        /// <summary>
        /// Transform from X-Y coordinate system to U-V coordinate and vise-versa
        /// </summary>
        /// <param name="transform">Changing of direction</param>
        public void SetDrawDirection(Transform transform)
        {
        }

        /// <summary>
        /// Consider reducing the margin space from panel to the Schematic item below
        /// </summary>
        /// <param name="panel">Schematic panel above</param>
        /// <param name="bb">Space limit from panel border</param>
        /// <returns>No downward consideration</returns>
        public bool BoundingBoxDown(IDiagramItem panel, BoundingBoxUV bb)
        {
            // This figure never asks for the margin below a panel to be reduced.
            return false;
        }

        /// <summary>
        /// Draw schematic Network
        /// </summary>
        /// <param name="view">Revit view</param>
        public void Draw(View view)
        {
            // Reads ShemaCircuits filled during construction; nothing is collected here.
            DrawByPanel(mainPanel, view);
        }

        private void DrawByPanel(SchematicPanel panel, View view)
        {
            if (panel.ShemaCircuits != null)
            {
                panel.ShemaCircuits.ForEach(sc =>
                {
                    sc.Draw(view, true);
                });
            }

            // Recursion follows SubItems, each cast to SchematicPanel, while collection follows
            // SchematicSubPanels; a subpanel with null ShemaCircuits is skipped together with all
            // of its own subpanels.
            foreach (SchematicPanel subPanel in panel.SubItems)
            {
                if (subPanel.ShemaCircuits != null)
                {
                    DrawByPanel(subPanel, view);
                }
            }
        }

        /// <summary>
        /// Create Schematic device for AdditionalELV, HostsAndFirstAndLastDevice, HostsAndAllDevices
        /// </summary>
        /// <param name="allDecvices">Set of devices</param>
        /// <param name="countSimilar">Collected device by its symbol</param>
        /// <returns>COllected instances</returns>
        private List<ElectricalDevice> CollectInstancesByLayoutOptions(List<ElectricalDevice> allDecvices, ref Dictionary<long, int> countSimilar)
        {
            Dictionary<string, List<string>> collectedInstances;
            // The symbol-to-UniqueId map is discarded; only the filtered list and the per-symbol
            // counts matter to the caller.
            return CollectInstancesByLayoutOptions(allDecvices, defaultSettings, ref countSimilar, out collectedInstances);
        }

        /// <summary>
        /// Create Schematic device for AdditionalELV, HostsAndFirstAndLastDevice, HostsAndAllDevices
        /// </summary>
        /// <param name="allDecvices">Set of devices</param>
        /// <param name="settings">Layout settings</param>
        /// <param name="countSimilar">Collected device by its symbol</param>
        /// <param name="collectSimilar">Collected device which was sorted</param>
        /// <returns>COllected instances</returns>
        public static List<ElectricalDevice> CollectInstancesByLayoutOptions(List<ElectricalDevice> allDecvices, Settings settings, ref Dictionary<long, int> countSimilar, out Dictionary<string, List<string>> collectSimilar)
        {
            // collectSimilar stays null for every diagram type except HostsAndEachObjectType.
            collectSimilar = null;
            List<ElectricalDevice> resultInstances = new List<ElectricalDevice>();
            switch (settings.ELVDiagramType)
            {
                case TypeOfELVSchematic.HostsAndAllDevices:
                    resultInstances.AddRange(allDecvices);
                    break;
                case TypeOfELVSchematic.HostsAndFirstAndLastDevice:
                    // First throws InvalidOperationException when the circuit has no devices; with
                    // exactly one device only that device is returned.
                    resultInstances.Add(allDecvices.First());
                    if (allDecvices.Count > 1)
                    {
                        resultInstances.Add(allDecvices.Last());
                    }
                    break;
                case TypeOfELVSchematic.HostsAndEachObjectType:
                    collectSimilar = new Dictionary<string, List<string>>();
                    foreach (var item in allDecvices)
                    {
                        FamilyInstance famIns = item.ApiElement as FamilyInstance;

                        // The first device of each family symbol becomes its representative; later
                        // ones only raise the count and add their UniqueId. Example: symbols A, B,
                        // A give result [A1, B1], counts A=2, B=1, and A's list holding two
                        // UniqueIds.
                        if (!countSimilar.ContainsKey(famIns.Symbol.Id.GetValue()))
                        {
                            countSimilar[famIns.Symbol.Id.GetValue()] = 1;
                            resultInstances.Add(item);
                            collectSimilar.Add(famIns.Symbol.Id.ToString(), new List<string> { famIns.UniqueId });
                        }
                        else
                        {
                            countSimilar[famIns.Symbol.Id.GetValue()]++;
                            collectSimilar[famIns.Symbol.Id.ToString()].Add(famIns.UniqueId);
                        }
                    }
                    break;
                // Any other diagram type returns an empty list, so the circuit gets no devices.
                default:
                    break;
            }
            return resultInstances;
        }

        /// <summary>
        /// Get Schematic Devices by all electrical device in a panel
        /// </summary>
        /// <param name="schematicPanel">Schematic panel</param>
        protected virtual void CollectDevicesByPanel(SchematicPanel schematicPanel)
        {
            GetDevicesByPanel(schematicPanel);
        }

        protected void GetDevicesByPanel(SchematicPanel schematicPanel)
        {
            // Maps each circuit's ElementId to the devices it feeds; the key order sets the order
            // of the columns.
            var circuits = schematicPanel.ElcPanel.ConnectedDevicesByCircuits;
            int indexX = 0;
            List<SchematicCircuit> allCircuitsInPanel = new List<SchematicCircuit>();

            // Horizontal room reserved for subpanels, so circuit columns start to the right of
            // them.
            double allSubPanelLength = 0;

            if (schematicPanel.HasSubItems)
            {
                foreach (SchematicPanel item in schematicPanel.SubItems)
                {
                    // Each subpanel takes at least DefaultCircuitGap. Example: gap 5 and adjusted
                    // lengths 3 and 8 give 5 + 8 = 13.
                    if (item.Orientation.AdjustedLength < defaultSettings.DefaultCircuitGap)
                    {
                        allSubPanelLength += defaultSettings.DefaultCircuitGap;
                    }
                    else
                    {
                        allSubPanelLength += item.Orientation.AdjustedLength;
                    }
                }
            }

            // indexX is the column number, so each circuit sits one DefaultCircuitGap right of the
            // previous one.
            foreach (var circuit in circuits.Keys)
            {
                getDeviesByCircuit(schematicPanel, allCircuitsInPanel, circuits[circuit], circuit, allSubPanelLength, indexX);
                indexX++;
            }
            // Replaces any circuits a previous collection stored on this panel.
            schematicPanel.ShemaCircuits = allCircuitsInPanel;

            // Each subpanel is handled the same way, with its own subpanel offset and columns
            // measured from its own position.
            schematicPanel.SchematicSubPanels.ForEach(GetDevicesByPanel);
        }

        protected void getDeviesByCircuit(SchematicPanel schematicPanel, List<SchematicCircuit> allCircuitsInPanel, List<ElectricalDevice> deviceInstancesByCircuit, ElementId circuitId, double allSubPanelLength, int indexX)
        {
            List<SchematicDevice> allDevicesInACircuit = new List<SchematicDevice>();

            SchematicCircuit circ = new SchematicCircuit(circuitId, schematicPanel, defaultSettings);
            // Counts are new for each circuit, so NumberOfSimilar covers only devices of the same
            // symbol within this circuit.
            Dictionary<long, int> countSimilarInstance = new Dictionary<long, int>();
            List<ElectricalDevice> instances = CollectInstancesByLayoutOptions(deviceInstancesByCircuit, ref countSimilarInstance);
            // orderIndex always advances with revIndex, so orderIndex == 0 marks the first device.
            int orderIndex = 0;
            for (int revIndex = 0; revIndex < instances.Count; revIndex++)
            {
                ElectricalDevice currentdevice = instances[revIndex];
                SchematicDevice currentDevice = new SchematicDevice(currentdevice, defaultSettings);
                currentDevice.FeederPanel = schematicPanel;
                currentDevice.ParentCircuit = circ;
                currentDevice.OrderIndexInSchemaCircuit = revIndex;
                // Devices of one circuit form a doubly linked chain in list order; the first has
                // no Previous and the last no Next.
                if (revIndex > 0)
                {
                    currentDevice.Previous = allDevicesInACircuit[revIndex - 1];
                    allDevicesInACircuit[revIndex - 1].Next = currentDevice;
                }

                if (orderIndex == 0)
                {
                    // The first device sits one panel symbol width plus the vertical gap above the
                    // panel. Example: panel up 10, width 2, gap 1 gives 13.
                    currentDevice.Orientation.LocationUp = schematicPanel.Orientation.LocationUp + schematicPanel.SymbolWidth + defaultSettings.DefaultDeviceVerticalGap;
                }
                else
                {
                    // Each later device stacks above the previous one by its own symbol width plus
                    // the gap. Example: previous at 13, width 2, gap 1 gives 16.
                    currentDevice.Orientation.LocationUp = currentDevice.Previous.Orientation.LocationUp + currentDevice.SymbolWidth + defaultSettings.DefaultDeviceVerticalGap;
                }

                if (defaultSettings.ELVDiagramType == TypeOfELVSchematic.HostsAndEachObjectType)
                {
                    // The key exists because the representative was stored under its symbol id
                    // when the list was filtered.
                    currentDevice.NumberOfSimilar = countSimilarInstance[currentdevice.Instance.Symbol.Id.GetValue()];
                }

                // All devices of a circuit share one x position. Example: panel right 0, subpanel
                // room 13, gap 5, third circuit (indexX 2) gives 23.
                currentDevice.Orientation.LocationRight = schematicPanel.Orientation.LocationRight + allSubPanelLength + (indexX * defaultSettings.DefaultCircuitGap);

                currentDevice.WireFamilySymbolId = defaultSettings.WireFamilySymbolId;

                allDevicesInACircuit.Add(currentDevice);
                orderIndex++;
            }

            // The circuit owns the ordered device list built here; it is added to the panel's list
            // only after all devices are placed.
            circ.SortedDeviceSet = allDevicesInACircuit;
            allCircuitsInPanel.Add(circ);
        }

        protected virtual void CollectDevicesByPanelByPartialCircuits(SchematicPanel schematicPanel)
        {
            GetDevicesByPanelByPartialCircuits(schematicPanel);
        }

        protected void GetDevicesByPanelByPartialCircuits(SchematicPanel schematicPanel)
        {
            var circuits = schematicPanel.ElcPanel.ConnectedDevicesByCircuits;
            List<SchematicCircuit> allCircuitsInPanel = new List<SchematicCircuit>();

            double allSubPanelLength = 0;

            if (schematicPanel.HasSubItems)
            {
                foreach (SchematicPanel item in schematicPanel.SubItems)
                {
                    if (item.Orientation.AdjustedLength < defaultSettings.DefaultCircuitGap)
                    {
                        allSubPanelLength += defaultSettings.DefaultCircuitGap;
                    }
                    else
                    {
                        allSubPanelLength += item.Orientation.AdjustedLength;
                    }
                }
            }
            // First, separate circuits to a list of partial circuits
            Dictionary<ElementId, List<PartialCircuit>> partialCircuitSet = new Dictionary<ElementId, List<PartialCircuit>>();
            foreach (var circuit in circuits.Keys)
            {
                GetDevicesByCircuitByPartialCircuits(partialCircuitSet, circuits[circuit], circuit);
            }

            // Second, create Schematic circuit for each partial circuit
            GetSchematicCircuitFromPartialCircuit(schematicPanel, partialCircuitSet, allCircuitsInPanel, allSubPanelLength);
            schematicPanel.ShemaCircuits = allCircuitsInPanel;

            // Subpanels use the partial-circuit layout too, each measured from its own position.
            schematicPanel.SchematicSubPanels.ForEach(GetDevicesByPanelByPartialCircuits);
        }

        protected void GetDevicesByCircuitByPartialCircuits(Dictionary<ElementId, List<PartialCircuit>> partialCircuitSet, List<ElectricalDevice> deviceInstancesByCircuit, ElementId circuitId)
        {
            // Number of partial circuits need to be created 
            int nmbPartialCigs = (int)Math.Ceiling((double)deviceInstancesByCircuit.Count / defaultSettings.MaxNmbOfDevicesPerCircuit);
            // Example: 7 devices with a maximum of 3 give ceil(7/3) = 3 partial circuits covering
            // indices 0-2, 3-5 and 6; a circuit with no devices gives none.
            List<PartialCircuit> partialCigSet = new List<PartialCircuit>();
            for (int index = 0; index < nmbPartialCigs; index++)
            {
                int startElecDevices = index * defaultSettings.MaxNmbOfDevicesPerCircuit;
                PartialCircuit partialCig = new PartialCircuit();
                int endElecDevices = 0;
                // Every chunk except the last is full; the last takes whatever remains.
                if (index < nmbPartialCigs - 1)
                {
                    endElecDevices = startElecDevices + defaultSettings.MaxNmbOfDevicesPerCircuit;
                }
                else
                {
                    endElecDevices = deviceInstancesByCircuit.Count;
                }

                for (int revIndex = startElecDevices; revIndex < endElecDevices; revIndex++)
                {
                    partialCig.Devices.Add(deviceInstancesByCircuit[revIndex]);
                }

                // Each partial keeps the whole circuit's id so the schematic circuits built later
                // still refer to the real circuit.
                partialCig.MainCircuitId = circuitId;

                partialCigSet.Add(partialCig);
            }



            // Dictionary.Add throws on a repeated circuit id; a panel's circuits come from
            // dictionary keys, so each appears once.
            partialCircuitSet.Add(circuitId, partialCigSet);
        }

        protected void GetSchematicCircuitFromPartialCircuit(SchematicPanel schematicPanel, Dictionary<ElementId, List<PartialCircuit>> partialCircuitSet, List<SchematicCircuit> allCircuitsInPanel, double allSubPanelLength)
        {
            // indexX counts partial circuits across all circuits of the panel, so every partial
            // gets its own column.
            int indexX = 0;
            SchematicCircuit previousCircuit = null;
            foreach (var circuit in partialCircuitSet.Keys)
            {
                List<PartialCircuit> partialCigSet = partialCircuitSet[circuit];
                // Reset for each whole circuit so its first partial has no predecessor.
                previousCircuit = null;
                for (var index = 0; index < partialCigSet.Count; index++)
                {
                    List<SchematicDevice> allDevicesInACircuit = new List<SchematicDevice>();

                    PartialCircuit partialCig = partialCigSet[index];
                    if (index > 0)
                    {
                        // Partials are appended in order, so the last circuit added is the
                        // previous partial of this same circuit.
                        previousCircuit = allCircuitsInPanel.Last();
                    }

                    // Built with the predecessor and the partial's index within its circuit.
                    SchematicCircuit circ = new SchematicCircuit(partialCig.MainCircuitId, previousCircuit, index, schematicPanel, defaultSettings);
                    // Every partial knows how many partials its circuit was split into.
                    circ.TotalNumberOfPartialCircuits = partialCigSet.Count;
                    int orderIndex = 0;
                    for (int revIndex = 0; revIndex < partialCig.Devices.Count; revIndex++)
                    {
                        ElectricalDevice currentdevice = partialCig.Devices[revIndex];
                        SchematicDevice currentDevice = new SchematicDevice(currentdevice, defaultSettings);
                        currentDevice.FeederPanel = schematicPanel;
                        currentDevice.ParentCircuit = circ;
                        currentDevice.OrderIndexInSchemaCircuit = revIndex;
                        if (revIndex > 0)
                        {
                            currentDevice.Previous = allDevicesInACircuit[revIndex - 1];
                            allDevicesInACircuit[revIndex - 1].Next = currentDevice;
                        }

                        if (orderIndex == 0)
                        {
                            if (index == 0)
                            {
                                // Only the first partial starts above the panel, as in the
                                // whole-circuit layout.
                                currentDevice.Orientation.LocationUp = schematicPanel.Orientation.LocationUp + schematicPanel.SymbolWidth + defaultSettings.DefaultDeviceVerticalGap;
                            }
                            else
                            {
                                SchematicDevice previousStart = previousCircuit.SortedDeviceSet.Last();
                                // A later partial starts at the Location.Y of the previous
                                // partial's last device, so the chain continues level with where
                                // the previous column ended.
                                currentDevice.Orientation.LocationUp = previousStart.Location.Y;
                            }
                        }
                        else
                        {
                            // Even-numbered partials grow upward, odd-numbered ones downward,
                            // giving a zigzag. Example: with a step of 3, partial 0 goes 13, 16,
                            // 19; partial 1 starts at partial 0's last device and goes down by 3
                            // each device.
                            if ((index == 0) || (index % 2 == 0))
                            {
                                currentDevice.Orientation.LocationUp = currentDevice.Previous.Orientation.LocationUp + currentDevice.SymbolWidth + defaultSettings.DefaultDeviceVerticalGap;
                            }
                            else
                            {
                                currentDevice.Orientation.LocationUp = currentDevice.Previous.Orientation.LocationUp - (currentDevice.SymbolWidth + defaultSettings.DefaultDeviceVerticalGap);
                            }
                        }

                        // Same x formula as the whole-circuit layout, but indexX here counts
                        // partials, not circuits.
                        currentDevice.Orientation.LocationRight = schematicPanel.Orientation.LocationRight + allSubPanelLength + (indexX * defaultSettings.DefaultCircuitGap);

                        currentDevice.WireFamilySymbolId = defaultSettings.WireFamilySymbolId;

                        allDevicesInACircuit.Add(currentDevice);
                        orderIndex++;
                    }
                    circ.SortedDeviceSet = allDevicesInACircuit;
                    allCircuitsInPanel.Add(circ);
                    // Advances once per partial, moving the next partial one DefaultCircuitGap to
                    // the right.
                    indexX++;
                }
            }
        }

    }

    public class SchematicDeviceNetworkForCircuit : SchematicDeviceNetwork
    {
        /// <summary>
        /// The only circuit shown; when null nothing is collected and the panel's circuits are left
        /// unchanged.
        /// </summary>
        Element circuitElement;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="mainPanelIn">Eletrical panel to create the Schematic for</param>
        /// <param name="defaultSettingsIn">Default layout setting</param>
        public SchematicDeviceNetworkForCircuit(SchematicPanel mainPanelIn, Settings defaultSettingsIn, Element circuit)
            : base (mainPanelIn, defaultSettingsIn)
        {
            // Must be set before collecting, which is why Build was overridden to do nothing and
            // collection runs here instead of in the base constructor.
            this.circuitElement = circuit;
            CollectDevies();
        }

        /// <summary>
        /// Check the base constructor for more information
        /// </summary>
        protected override void Build()
        {
            
        }

        /// <summary>
        /// Check the base function for more information
        /// </summary>
        protected override void CollectDevicesByPanel(SchematicPanel schematicPanel)
        {
            // Only the main panel is handled; unlike the base, subpanels are not visited.
            if (circuitElement == null)
                return;
            // When the circuit is not fed by this panel, ShemaCircuits is left untouched and
            // nothing is drawn from it.
            if (!schematicPanel.ElcPanel.ConnectedDevicesByCircuits.TryGetValue(circuitElement.Id, out List<ElectricalDevice> instancesList))
                return;

            List<SchematicCircuit> allCircuitsInPanel = new List<SchematicCircuit>();
            // Zero subpanel room and column 0 put the circuit directly at the panel's
            // LocationRight.
            getDeviesByCircuit(schematicPanel, allCircuitsInPanel, instancesList, circuitElement.Id, 0, 0);
            schematicPanel.ShemaCircuits = allCircuitsInPanel;
        }

        protected override void CollectDevicesByPanelByPartialCircuits(SchematicPanel schematicPanel)
        {
            if (circuitElement == null)
                return;
            if (!schematicPanel.ElcPanel.ConnectedDevicesByCircuits.TryGetValue(circuitElement.Id, out List<ElectricalDevice> instancesList))
                return;

            Dictionary<ElementId, List<PartialCircuit>> partialCircuitSet = new Dictionary<ElementId, List<PartialCircuit>>();


            // The single circuit is cut into partials the same way as in the base layout.
            GetDevicesByCircuitByPartialCircuits(partialCircuitSet, instancesList, circuitElement.Id);

            List<SchematicCircuit> allCircuitsInPanel = new List<SchematicCircuit>();

            // No subpanel room is reserved, so the first partial's column starts at the panel's
            // LocationRight.
            GetSchematicCircuitFromPartialCircuit(schematicPanel, partialCircuitSet, allCircuitsInPanel, 0);
            schematicPanel.ShemaCircuits = allCircuitsInPanel;
        }
    }
}
