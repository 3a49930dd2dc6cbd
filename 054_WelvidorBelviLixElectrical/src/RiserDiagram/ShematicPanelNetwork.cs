namespace Welvidor.BelviLix.Electrical.RiserDiagram
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Autodesk.Revit.DB;
    using Welvidor.BelviLix.Electrical.Element;

    /// <summary>
    /// Network figure of one main panel: the tree of panels it feeds, one column of slots per end
    /// panel, laid out to the right of the main panel and drawn feeder first.
    /// </summary>
    public class ShematicPanelNetwork : IDiagramFigure
    {
        private readonly Settings defaultSettings;

        public ShematicPanelNetwork(ElectricalPanel mainPanelElem, Settings defaultSettingsIn)
        {
            if (mainPanelElem == null)
            {
                throw new ArgumentNullException("mainPanelElem");
            }

            defaultSettings = defaultSettingsIn;
            AllPanels = new List<SchematicPanel>();
            MainPanel = new SchematicPanel(mainPanelElem);
            AddToList(MainPanel, null);
            MainPanel.Orientation.LocationRight = defaultSettings.DefaultMainPanelStartX;
            MainPanel.Orientation.LocationUp = defaultSettings.DefaultMainPanelStartY;
            Build(MainPanel);
            if (defaultSettingsIn.ELVDiagramType == TypeOfELVSchematic.NotELVSchematic)
                SetSymbols();
        }

        public SchematicPanel MainPanel { get; }

        /// <summary>
        /// A sub-panel is drawn under its feeder when it is of a type the calculation supports.
        /// </summary>
        public static bool IsAllowToAddPanel(ElectricalPanel parentPanel, ElectricalPanel subPanel)
        {
            return parentPanel != null && subPanel != null && subPanel.IsSupportedPanelTypeForCalculation;
        }

        /// <summary>Every panel of the network, the main panel first, feeders before the panels they feed.</summary>
        public List<SchematicPanel> AllPanels { get; }

        public int NumberOfRows { get; set; }

        public bool HasExtraSlotsByPanelFlipShift { get; set; }

        public IEnumerable<IDiagramItem> Items => AllPanels;

        public IDiagramItem RootItem => MainPanel;

        /// <summary>
        /// Puts the panels' symbols on them: by product for ELV diagrams, else by the panel's place
        /// in the tree.
        /// </summary>
        public void SetSymbols()
        {
            SetSymbolsToPanel();
        }

        /// <summary>
        /// Each panel is as long as the slots below it (one circuit gap an end panel), and at least
        /// as long as its symbol.
        /// </summary>
        public void CalaculateSymbolLength()
        {
            foreach (SchematicPanel panel in AllPanels)
            {
                if (!panel.HasSubItems)
                {
                    continue;
                }

                double slotsLength = (panel.NumberOfAllDownwardEndPanels + panel.NumberOfAllDownwardExtraSolts) * defaultSettings.DefaultCircuitGap;
                panel.Orientation.AdjustedLength = Math.Max(panel.SymbolLength, slotsLength);
            }
        }

        /// <summary>
        /// Sub-panels stand side by side from their feeder's left end, each taking the slots of the
        /// end panels below it.
        /// </summary>
        public void CalculateLocationRight()
        {
            CalculateLocationRight(MainPanel);
        }

        /// <summary>
        /// A feeder ends at its last sub-panel's symbol.
        /// </summary>
        public void TrimPanelByLastCircuit()
        {
            foreach (SchematicPanel panel in AllPanels)
            {
                SchematicPanel last = panel.SchematicSubPanels.LastOrDefault();
                if (last != null)
                {
                    double end = last.Orientation.LocationRight + last.Orientation.AdjustedLength - panel.Orientation.LocationRight;
                    panel.Orientation.AdjustedLength = Math.Max(panel.SymbolLength, end);
                }
            }
        }

        public void UpdateDeviceCircuitLocation()
        {
            AllPanels.ForEach(p => p.UpdateDeviceCircuitLocation(defaultSettings));
        }

        public void FlipDeviceCircuits()
        {
            AllPanels.ForEach(p => p.FlipDeviceCircuits());
        }

        public void ShiftDevicesByFirst()
        {
            AllPanels.ForEach(p => p.ShiftDevicesByFirst());
        }

        public void SetMovedToLevels(bool moved)
        {
            AllPanels.ForEach(p => p.Orientation.IsMovedToLevels = moved);
        }

        /// <summary>
        /// A panel's device circuits stand right of its sub-panels: each circuit takes one slot of
        /// the panel and of every feeder above it.
        /// </summary>
        public void AddExtraSlotsByDeviceCircuitsForPanelShift()
        {
            foreach (SchematicPanel panel in AllPanels)
            {
                int circuits = panel.ShemaCircuits?.Count ?? 0;
                for (SchematicPanel feeder = panel.FeederPanel; feeder != null && circuits > 0; feeder = feeder.FeederPanel)
                {
                    feeder.NumberOfAllDownwardExtraSolts += circuits;
                }
            }

            CalaculateSymbolLength();
            CalculateLocationRight();
        }

        /// <summary>
        /// A panel that feeds device circuits gets one slot for each of them.
        /// </summary>
        public void AddExtraSlotsByDeviceCircuitsForDeviceShift()
        {
            foreach (SchematicPanel panel in AllPanels.Where(p => p.ShemaCircuits?.Count > 0))
            {
                panel.NumberOfAllDownwardExtraSolts += panel.ShemaCircuits.Count;
                panel.Orientation.AdjustedLength = Math.Max(panel.Orientation.AdjustedLength,
                    (panel.NumberOfAllDownwardEndPanels + panel.NumberOfAllDownwardExtraSolts) * defaultSettings.DefaultCircuitGap);
            }
        }

        /// <summary>
        /// A flipped panel shifts its circuits by its own length, which widens the network.
        /// </summary>
        public void AddExtraSlots(Settings settings)
        {
            if (!HasExtraSlotsByPanelFlipShift)
            {
                return;
            }

            foreach (SchematicPanel panel in AllPanels.Where(p => p.Orientation.IsFlipped))
            {
                panel.Orientation.OriginExtraShift = panel.Orientation.AdjustedLength;
            }
        }

        /// <summary>
        /// The bounds of the items from rootItem down, in diagram coordinates.
        /// </summary>
        public bool BoundingBoxDown(IDiagramItem rootItem, BoundingBoxUV bb)
        {
            if (rootItem == null)
            {
                return false;
            }

            SchematicOrientation o = rootItem.Orientation;
            bb.Min = new UV(Math.Min(bb.Min.U, o.LocationRight), Math.Min(bb.Min.V, o.LocationUp));
            bb.Max = new UV(Math.Max(bb.Max.U, o.LocationRight + o.AdjustedLength), Math.Max(bb.Max.V, o.LocationUp + o.AdjustedWidth));
            foreach (IDiagramItem item in rootItem.SubItems)
            {
                BoundingBoxDown(item, bb);
            }

            return true;
        }

        public void SetDrawDirection(Transform drawDirectionTransformation)
        {
            AllPanels.ForEach(p => p.Orientation.DrawingDirectionTransform = drawDirectionTransformation);
        }

        public void Draw(View v)
        {
            DrawNetWork(v);
        }

        protected virtual void DrawNetWork(View view)
        {
            DrawByFeederPanels(view, MainPanel);
            BringPanelSymbolsToFront(view);
        }

        protected virtual void Build(SchematicPanel oneNodePanel)
        {
            BuildPanelNetWork(oneNodePanel);
        }

        /// <summary>
        /// Symbols of all panels: the main panel's, parents' and end panels' symbols by type, or
        /// each panel's product symbol in an ELV diagram (the main panel keeps one already set).
        /// </summary>
        protected virtual void SetSymbolsToPanel()
        {
            SymbolSettings symbols = defaultSettings.SchematicSymbols;
            if (symbols == null)
            {
                return;
            }

            foreach (SchematicPanel panel in AllPanels)
            {
                if (defaultSettings.ELVDiagramType != TypeOfELVSchematic.NotELVSchematic)
                {
                    SchematicSymbol product = panel.SchematicSymbol ?? symbols.SymbolByProduct(panel.ElcPanel.Instance.Symbol.Id);
                    if (product != null)
                    {
                        panel.SchematicSymbol = product;
                    }
                }
                else if (panel == MainPanel)
                {
                    panel.SchematicSymbol = symbols.SymbolByType(SchematicSymbolType.MainPanel);
                }
                else if (panel.ElcPanel.PanelType == PartType.Transformer)
                {
                    panel.SchematicSymbol = symbols.SymbolByType(SchematicSymbolType.Transformer);
                }
                else
                {
                    panel.SchematicSymbol = symbols.SymbolByType(panel.HasSubItems ? SchematicSymbolType.SubPanelParent : SchematicSymbolType.SubPanelChildOnly);
                }
            }
        }

        /// <summary>
        /// Registers a panel of the network under its feeder (null for the main panel).
        /// </summary>
        protected void AddToList(SchematicPanel panel, SchematicPanel feeder)
        {
            panel.FeederPanel = feeder;
            panel.LayOutDefaultSettings = defaultSettings;
            panel.WireFamilySymbolId = defaultSettings.WireFamilySymbolId;
            AllPanels.Add(panel);
        }

        /// <summary>
        /// Adds the panels fed by the node, and theirs, to the tree.
        /// </summary>
        protected void BuildPanelNetWork(SchematicPanel oneNodePanel)
        {
            foreach (ElectricalPanel sub in oneNodePanel.ElcPanel.SubPanels.Where(p => IsAllowToAddPanel(oneNodePanel.ElcPanel, p)))
            {
                SchematicPanel subNode = new SchematicPanel(sub);
                AddToList(subNode, oneNodePanel);
                oneNodePanel.SchematicSubPanels.Add(subNode);
                BuildPanelNetWork(subNode);
            }
        }

        /// <summary>
        /// Draws the panel, with its wire to the feeder, and then the panels it feeds.
        /// </summary>
        protected void DrawByFeederPanels(View view, SchematicPanel feederPanel)
        {
            feederPanel.Draw(view, feederPanel.Location, true);
            foreach (SchematicPanel sub in feederPanel.SchematicSubPanels)
            {
                DrawByFeederPanels(view, sub);
            }
        }

        /// <summary>
        /// Panel symbols go over the wires drawn across them.
        /// </summary>
        protected void BringPanelSymbolsToFront(View view)
        {
            foreach (SchematicPanel panel in AllPanels)
            {
                Autodesk.Revit.DB.Element symbol = view.Document.GetElement(panel.TwoDSymbolInstanceId.UniqueId);
                if (symbol != null)
                {
                    DetailElementOrderUtils.BringToFront(view.Document, view, symbol.Id);
                }
            }
        }

        private void CalculateLocationRight(SchematicPanel feeder)
        {
            double right = feeder.Orientation.LocationRight;
            foreach (SchematicPanel sub in feeder.SchematicSubPanels)
            {
                sub.Orientation.LocationRight = right;
                int slots = Math.Max(1, sub.NumberOfAllDownwardEndPanels + sub.NumberOfAllDownwardExtraSolts);
                right += slots * defaultSettings.DefaultCircuitGap;
                CalculateLocationRight(sub);
            }
        }
    }
}
