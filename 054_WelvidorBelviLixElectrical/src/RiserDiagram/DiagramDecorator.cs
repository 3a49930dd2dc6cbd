/*
 * Decorators that lay out an electrical riser diagram before it is drawn. Each one wraps an
 * IDiagram, shares its figures through Figures, changes their positions, symbols or orientation in
 * place, and then calls the wrapped diagram's Draw. Because a decorator is itself an IDiagram,
 * decorators can be stacked, and each Draw does its own work before passing control inward. The
 * device decorators add device networks when they are built. The floor layout decorator places
 * panels and devices on floor bands and sizes those bands. The multi-network decorator spreads
 * networks side by side and applies the draw direction.
 */
using System;
using System.Linq;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Electrical.RiserDiagram
{
    using Element = Autodesk.Revit.DB.Element;

    /// <summary>
    /// Base for all decorators. It keeps the wrapped diagram and forwards Figures to it, so every
    /// decorator in a chain reads and changes the same figure objects. The base constructor does
    /// not set DiagramSettings; each subclass sets it before it is used.
    /// </summary>
    public abstract class DiagramDecorator : IDiagram
    {
        protected DiagramDecorator( IDiagram decorable )
        {
            Decorable = decorable;
        }

        public IDiagram Decorable { get; private set; }
        public System.Collections.Generic.IEnumerable<IDiagramFigure> Figures => Decorable.Figures;
        public Settings DiagramSettings { get; set; }
        public abstract void Draw( View v );
    }

    /// <summary>
    /// Adds device networks to each panel network in an ELV schematic and sets panel symbols. All
    /// of this work happens in the constructor, so the wrapped diagram is changed as soon as this
    /// object exists.
    /// </summary>
    public class DiagramDeviceDecorator : DiagramDecorator
    {
        #region Public
        /// <summary>
        /// Settings are assigned before Create runs because SetPanelSymbols and CollectDevies both
        /// read DiagramSettings. Create is virtual and is called from this constructor, so a
        /// subclass override runs before that subclass's own constructor body.
        /// </summary>
        public DiagramDeviceDecorator( Diagram decorable, Settings defaultSettingsIn ) : base( decorable )
        {
            DiagramSettings = defaultSettingsIn;
            Create(decorable);
        }

        public override void Draw( View v )
        {
            // Device placement steps run only for ELV schematic types, and they run before the
            // wrapped diagram draws, so the drawing uses the adjusted device positions.
            if( DiagramSettings.ELVDiagramType != TypeOfELVSchematic.NotELVSchematic )
            {
                foreach( IDiagramFigure fig in Figures )
                {
                    if( fig is ShematicPanelNetwork netw )
                    {
                        // The order is location update, then flip, then shift by the first device.
                        // Each step works on the positions the step before it left.
                        netw.UpdateDeviceCircuitLocation();
                        netw.FlipDeviceCircuits();
                        netw.ShiftDevicesByFirst();
                    }
                }
            }

            Decorable.Draw( v );
        }

        protected virtual void Create( Diagram decorable )
        {
            SetPanelSymbols( decorable );
            CollectDevies( decorable );
        }

        /// <summary>
        /// For each panel network, looks up the main panel's schematic symbol from the settings by
        /// the family symbol id of its Revit instance. It then lets the network set its other
        /// symbols and compute symbol lengths, which later layout steps read.
        /// </summary>
        protected void SetPanelSymbols( Diagram decorable )
        {
            foreach( IDiagramFigure fig in decorable.Figures )
            {
                if( fig is ShematicPanelNetwork netw )
                {
                    netw.MainPanel.SchematicSymbol = DiagramSettings.SchematicSymbols.SymbolByProduct( netw.MainPanel.ElcPanel.Instance.Symbol.Id );
                    netw.SetSymbols();
                    netw.CalaculateSymbolLength();
                }
            }
        }

        /// <summary>
        /// Builds one device network per panel network through the overridable GetDeviceNetWork,
        /// then adds them all to the diagram. The new networks are collected in a list first, so
        /// the figure set is not added to while it is being walked.
        /// </summary>
        protected void CollectDevies( Diagram decorable )
        {
            if( DiagramSettings.ELVDiagramType != TypeOfELVSchematic.NotELVSchematic )
            {
                var devNetWorks = new System.Collections.Generic.List<SchematicDeviceNetwork>();
                foreach( IDiagramFigure fig in decorable.Figures )
                {
                    if( fig is ShematicPanelNetwork netw )
                    {
                        SchematicDeviceNetwork nw = GetDeviceNetWork(netw.MainPanel);
                        devNetWorks.Add( nw );
                    }
                }

                // Add device circuits
                devNetWorks.ForEach(decorable.AddFigure);
            }

            // The second loop walks Figures after the device networks have been added. This lets
            // each panel network reserve extra slots for the device circuits it now has, both for
            // shifting panels and for shifting devices.
            if( DiagramSettings.ELVDiagramType != TypeOfELVSchematic.NotELVSchematic )
            {
                // Must come after the devnetw has been added
                foreach( IDiagramFigure fig in Figures )
                {
                    if( fig is ShematicPanelNetwork netw )
                    {
                        netw.AddExtraSlotsByDeviceCircuitsForPanelShift();
                        netw.AddExtraSlotsByDeviceCircuitsForDeviceShift();
                    }
                }
            }
        }

        /// <summary>
        /// Extension point that chooses which device network type is built for each panel. The
        /// subclasses return their own variants.
        /// </summary>
        protected virtual SchematicDeviceNetwork GetDeviceNetWork( SchematicPanel panel )
        {
            return new SchematicDeviceNetwork( panel, DiagramSettings );
        }
        #endregion
    }

/// <summary>
/// Variant for sub-panel diagrams. It overrides Create with an empty body and runs the same two
/// steps from its own constructor, so the sub-panel device network type is used.
/// </summary>
public class DiagramDeviceDecoratorForSubPanel : DiagramDeviceDecorator
    {
        #region Public
        public DiagramDeviceDecoratorForSubPanel( Diagram decorable, Settings defaultSettingsIn ) : base( decorable, defaultSettingsIn )
        {
            // The base constructor's call to Create lands on the empty override below, so symbols
            // and devices are set up here instead, once.
            SetPanelSymbols( decorable );
            CollectDevies( decorable );
        }
        #endregion

        protected override void Create( Diagram decorable )
        {
        }

        protected override SchematicDeviceNetwork GetDeviceNetWork( SchematicPanel panel )
        {
            return new SchematicDeviceNetworkForSubPanel( panel, DiagramSettings );
        }
    }

    /// <summary>
    /// Variant that builds device networks limited to a given circuit element.
    /// </summary>
    public class DiagramDeviceDecoratorForCircuit : DiagramDeviceDecorator
    {
        Element circuitElement;
        /// <summary>
        /// circuitElement is assigned before SetPanelSymbols and CollectDevies run.
        /// GetDeviceNetWork reads it, and it would still be null if this work ran through the base
        /// constructor's Create call.
        /// </summary>
        public DiagramDeviceDecoratorForCircuit( Diagram decorable, Settings defaultSettingsIn, Element circuit) : base(decorable, defaultSettingsIn)
        {
            circuitElement = circuit;
            SetPanelSymbols(decorable);
            CollectDevies(decorable);
        }

        /// <summary>
        /// Left empty on purpose so the base constructor does nothing before circuitElement has
        /// been set.
        /// </summary>
        protected override void Create( Diagram decorable )
        {
        }

        protected override SchematicDeviceNetwork GetDeviceNetWork( SchematicPanel panel )
        {
            return new SchematicDeviceNetworkForCircuit( panel, DiagramSettings, circuitElement );
        }
    }

    /// <summary>
    /// Places each network on horizontal floor bands, one band per level in FloorDiagram. It sizes
    /// the bands from the content they hold and can optionally draw the floor lines.
    /// </summary>
    public class DiagramFloorLayoutDecorator : DiagramDecorator
    {
        #region Public
        public SchematicFloorGrid FloorDiagram { get; set; }

        public DiagramFloorLayoutDecorator( IDiagram decorable, SchematicFloorGrid fd, Settings defaultSettingsIn )
            : base( decorable )
        {
            FloorDiagram = fd;
            DiagramSettings = defaultSettingsIn;
        }

        /// <summary>
        /// Marks every panel network as having flip-shift slots and as moved to levels before any
        /// layout step. Each later step depends on the one before it: the line length and flips
        /// read the final vertical positions, and the device shift reads CalculatedFloorGap, which
        /// MovePanelsToFloors sets.
        /// </summary>
        public override void Draw( View v )
        {
            foreach (IDiagramFigure fig in Figures)
            {
                if (fig is ShematicPanelNetwork netw)
                {
                    netw.HasExtraSlotsByPanelFlipShift = true;
                    netw.SetMovedToLevels(true);
                }
            }

            AddExtraSolts();
            MovePanelsToFloors();
            CalculateFloorLineLength();
            FlipPanels();
            ShiftDevicesByFirstInCircuit( FloorDiagram );

            // A direction within 0.001 rad of +Y is the native layout, so no transform is applied
            // in that case.
            if (DiagramSettings.DefaultDrawDirection.AngleTo(XYZ.BasisY) >= 0.001)
            {
                SetDrawDirection();
            }

            if(DiagramSettings.DrawFloorLine)
                FloorDiagram.Draw( v );

            Decorable.Draw( v );
        }

        /// <summary>
        /// For -Y it reflects through the plane with normal +Y at the origin, which mirrors the
        /// vertical axis. For +X it rotates by -90 degrees about Z, which turns +Y into +X. For any
        /// other direction t stays null and is passed to FloorDiagram as is.
        /// </summary>
        public void SetDrawDirection()
        {
            Transform t = null;
            if (DiagramSettings.DefaultDrawDirection.AngleTo(XYZ.BasisY.Negate()) < 0.001)
            {
                t = Transform.CreateReflection(Plane.CreateByNormalAndOrigin(DiagramSettings.DefaultDrawDirection.Negate(), XYZ.Zero));
            }
            else if(DiagramSettings.DefaultDrawDirection.AngleTo(XYZ.BasisX) < 0.001)
            {
                t = Transform.CreateRotationAtPoint(XYZ.BasisZ, -Math.PI / 2, XYZ.Zero);
            }

            FloorDiagram.SetDrawDirection(t);
        }
        #endregion


        /// <summary>
        /// Lets every figure reserve extra slots from the settings before its positions are
        /// assigned.
        /// </summary>
        void AddExtraSolts()
        {
            foreach( IDiagramFigure fig in Figures )
                fig.AddExtraSlots( DiagramSettings );
        }

        /// <summary>
        /// First pass: each figure's root is placed DefaultOffsetFromFloorLine above its floor line
        /// with upward direction, its sub-items are placed recursively, and crossed panels are
        /// shifted. The floor gap is then measured from those positions and the floors are
        /// re-sized. The second pass places everything again on the re-sized floors.
        /// </summary>
        void MovePanelsToFloors()
        {
            foreach( IDiagramFigure fig in Figures )
            {
                SchematicFloor sf = SeekFloorForFigure( fig );

                if( sf != null )
                {
                    fig.RootItem.Orientation.LocationUp = sf.Orientation.LocationUp + DiagramSettings.DefaultOffsetFromFloorLine;
                    fig.RootItem.Orientation.DirectionY = 1;
                    PanelLocationYByFloor( FloorDiagram, fig.RootItem );
                    ShiftPanelsForCrossedConnectors( fig );
                }
            }

            DiagramSettings.CalculatedFloorGap = MaxFloorGapByParts();
            FloorDiagram.SetDimension( DiagramSettings );

            foreach( IDiagramFigure fig in Figures )
            {
                // Here the root item must be a SchematicPanel whose level has a floor in
                // FloorDiagram. The code makes no null check in this loop.
                ElementId levelId = ((fig.RootItem as SchematicPanel).InstanceLevel as Element).Id;

                SchematicFloor sf = FloorDiagram.FloorForLevel( levelId );

                fig.RootItem.Orientation.LocationUp = DiagramSettings.DefaultOffsetFromFloorLine + sf.Orientation.LocationUp;

                PanelLocationYByFloor( FloorDiagram, fig.RootItem );
            }
        }

        /// <summary>
        /// Returns the band height that fits the tallest content of any single level. For each
        /// level it collects the vertical positions of panels, panel tops and devices, takes the
        /// spread between the lowest and highest, adds a margin above and below, and adds the
        /// largest height of a circuit's last device symbol.
        /// </summary>
        double MaxFloorGapByParts()
        {
            var floorLocationsByLevel = new System.Collections.Generic.Dictionary<ElementId, System.Collections.Generic.List<double>>();
            double maxSymbolWidth = 0;

            // Initialize with floors
            foreach (SchematicFloor floor in FloorDiagram.Items)
            {
                // Store the values between where the gap will appear. Will be calculated into floor gap
                var floorLocations = new System.Collections.Generic.List<double>();
                
                // Every level of a panel or device that is looked up below must have an entry
                // created here from the floor items, or the dictionary indexer throws
                // KeyNotFoundException.
                floorLocationsByLevel.Add( floor.ElemID, floorLocations );
            }

            // Get Levels
            foreach (IDiagramFigure fig in Figures)
            {
                if (fig is ShematicPanelNetwork netwr)
                {
                    foreach (SchematicPanel panel in netwr.Items)
                    {
                        System.Collections.Generic.List<double> floorLocations = floorLocationsByLevel[panel.InstanceLevel.Id];
                        floorLocations.Add( panel.Orientation.LocationUp );

                        // When a panel sits on a higher level than its parent, its recorded bottom
                        // is raised by the floor offset. This accounts for the gap left above the
                        // floor line.
                        if (panel.ParentItem != null && // This happens also in 'SchematicPanelNetwork'
                            panel.InstanceLevel.ProjectElevation > (panel.ParentItem as SchematicPanel).InstanceLevel.ProjectElevation)
                        {
                            // Add gap between panel and parent item
                            floorLocations[floorLocations.Count - 1] = floorLocations[floorLocations.Count - 1] + DiagramSettings.DefaultOffsetFromFloorLine;
                        }

                        floorLocations.Add( panel.Orientation.LocationUp + panel.SymbolWidth );

                        if (DiagramSettings.ELVDiagramType != TypeOfELVSchematic.NotELVSchematic &&
                            panel.ShemaCircuits != null)
                        {
                            // Gap between panel and devices and between devices
                            foreach (SchematicCircuit circu in panel.ShemaCircuits)
                            {
                                // The level of a circuit's first device decides where its devices
                                // are counted. Devices on the panel's level are stacked one
                                // vertical gap apart above the panel. For example, with panel Up
                                // 5, gap 1.5 and two devices, the positions 6.5 and 8 are added.
                                if (circu.SortedDeviceSet[0].InstanceLevel.Id == panel.InstanceLevel.Id)
                                {
                                    for (int i = 0; i < circu.SortedDeviceSet.Count; i++)
                                    {
                                        floorLocations.Add(panel.Orientation.LocationUp + (i + 1) * DiagramSettings.DefaultDeviceVerticalGap);
                                    }
                                }
                                else
                                {
                                    // In different floor than panel
                                    var floorLocations2 = floorLocationsByLevel[circu.SortedDeviceSet[0].InstanceLevel.Id];
                                    SchematicFloor sf = FloorDiagram.FloorForLevel(circu.SortedDeviceSet[0].InstanceLevel.Id);

                                    // Up or down direction
                                    double shift = circu.DiagramLength();
                                    int dirFactor = -1;
                                    // Devices below the panel hang down from the top of their
                                    // floor, shifted by the circuit length, with dirFactor -1.
                                    // Devices above the panel rise from their floor line with
                                    // shift 0 and dirFactor 1. The first device uses the floor
                                    // offset and the rest use multiples of the device gap.
                                    if (circu.SortedDeviceSet[0].InstanceLevel.ProjectElevation > circu.SchemaPanel.InstanceLevel.ProjectElevation)
                                    {
                                        shift = 0;
                                        dirFactor = 1;
                                    }

                                    floorLocations2.Add( sf.Orientation.LocationUp + shift + dirFactor * DiagramSettings.DefaultOffsetFromFloorLine );

                                    for (int i = 1; i < circu.SortedDeviceSet.Count; i++)
                                        floorLocations2.Add( sf.Orientation.LocationUp + shift + dirFactor * i * DiagramSettings.DefaultDeviceVerticalGap );
                                }

                                // Also need height of device
                                if (circu.SortedDeviceSet.LastOrDefault().SymbolWidth > maxSymbolWidth)
                                {
                                    maxSymbolWidth = circu.SortedDeviceSet.LastOrDefault().SymbolWidth;
                                }
                            }
                        }
                    }
                }
            }

            // The largest per-level spread wins. For example, the sorted locations 3, 5 and 7 give
            // a spread of 4. Levels with no entries are skipped.
            double gap = 0;
            foreach (ElementId key in floorLocationsByLevel.Keys)
            {
                System.Collections.Generic.List<double> floorLocations = floorLocationsByLevel[key];
                if (floorLocations.Count > 0)
                {
                    floorLocations.Sort();
                    double dif = Math.Abs(floorLocations.FirstOrDefault() - floorLocations.LastOrDefault());
                    if (dif > gap)
                    {
                        gap = dif;
                    }
                }
            }

            // In one line there could be two gaps -- from panel and from devices -- so take into account
            double gapSize = DiagramSettings.DefaultOffsetFromFloorLine;
            // For ELV schematics the margin is the larger of the floor offset and the device gap.
            // For example, with spread 4, offset 1, device gap 1.5 and symbol width 0.5, the
            // result is 4 + 2 × 1.5 + 0.5 = 7.5.
            if (DiagramSettings.ELVDiagramType != TypeOfELVSchematic.NotELVSchematic &&
                DiagramSettings.DefaultDeviceVerticalGap > DiagramSettings.DefaultOffsetFromFloorLine)
            {
                gapSize = DiagramSettings.DefaultDeviceVerticalGap;
            }

            gap = gap + 2 * gapSize + maxSymbolWidth; // Add also gaps to the top and bottom

            return gap;
        }

        /// <summary>
        /// Sums, over the panel networks, the rightmost extent of any item, with a floor of 0.1 per
        /// network. It then adds one network gap between neighbours. For example, extents of 10 and
        /// 6 with gap 2 give 18. The floors are then re-sized with this length.
        /// </summary>
        void CalculateFloorLineLength()
        {
            double maxLength = 0;
            int nwCount = 0;

            foreach( IDiagramFigure fig in Figures )
            {
                if( fig is ShematicPanelNetwork netw )
                {
                    double maxHorLength = 0.1;

                    foreach (IDiagramItem type in netw.Items)
                    {
                        if (maxHorLength < type.Orientation.LocationRight + type.Orientation.AdjustedLength)
                        {
                            maxHorLength = type.Orientation.LocationRight + type.Orientation.AdjustedLength;
                        }
                    }

                    maxLength += maxHorLength;
                    nwCount++;
                }
            }

            DiagramSettings.CalculatedFloorLineLength = maxLength + (nwCount - 1)*DiagramSettings.DefaultNetworkGap;
            FloorDiagram.SetDimension( DiagramSettings );
        }

        /// <summary>
        /// Flips each panel that now lies below its parent. The vertical vector from parent to
        /// panel points more than 90 degrees away from +Y only when the panel's Up is smaller than
        /// its parent's.
        /// </summary>
        void FlipPanels()
        {
            foreach( IDiagramFigure fig in Figures )
            {
                if( fig is ShematicPanelNetwork netw )
                {
                    foreach( SchematicPanel p in netw.AllPanels )
                    {
                        if( p.ParentItem != null )
                        {
                            var v = new XYZ( 0, p.Orientation.LocationUp - p.ParentItem.Orientation.LocationUp, 0 );

                            if( XYZ.BasisY.AngleTo( v ) > Math.PI / 2 )
                            {
                                p.Orientation.IsFlipped = true;

                                if( p.ShemaCircuits != null )
                                {
                                    foreach(SchematicCircuit circui in p.ShemaCircuits)
                                    {
                                        // Under a flipped panel, a circuit is flipped only when
                                        // all of its devices share the panel's level. The loop
                                        // breaks at the first device on another level and leaves
                                        // the circuit unflipped.
                                        bool nonsense = true;
                                        foreach (SchematicDevice dev in circui.SortedDeviceSet)
                                        {
                                            if (p.InstanceLevel.Id != dev.InstanceLevel.Id)
                                            {
                                                nonsense = false;
                                                break;
                                            }
                                        }

                                        circui.Orientation.IsFlipped = nonsense;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Finds panels whose horizontal body is crossed by a vertical connector. A connector is an
        /// item with OriginExtraShift &gt; 0, running from its own Up to its parent's Up. For each
        /// crossed panel, every sub-item at or right of the crossing is pushed right, so the
        /// connector no longer runs through it.
        /// </summary>
        void ShiftPanelsForCrossedConnectors( IDiagramFigure figure )
        {
            var linkItems = from x in figure.Items where x.Orientation.OriginExtraShift > 0 select x;

            // Panels which are vertically inside the vertical connector
            var crossedPanels = new System.Collections.Generic.List<IDiagramItem>();

            // Initialize dictionary with crossed panel ElementIds and the leftmost crossing connector RightEdge values
            var crossingRightByPanel = new System.Collections.Generic.Dictionary<long, double>();

            foreach (IDiagramItem linkItem in linkItems)
            {
                foreach (IDiagramItem panel in figure.Items)
                {
                    // Cheap bounds tests run before building lines. The panel must have sub-items,
                    // must lie strictly between the connector's ends vertically, and the
                    // connector's x must lie strictly inside the panel's span.
                    if (panel.HasSubItems &&
                        // Only vertical range needs checking
                        panel.Orientation.LocationUp > linkItem.Orientation.LocationUp &&
                        panel.Orientation.LocationUp < linkItem.ParentItem.Orientation.LocationUp)
                    {
                        if (linkItem.Orientation.LocationRight > panel.Orientation.LocationRight &&
                            linkItem.Orientation.LocationRight < panel.Orientation.LocationRight + panel.Orientation.AdjustedLength)
                        {
                            var line1 = Line.CreateBound(
                                new XYZ(panel.Orientation.LocationRight, panel.Orientation.LocationUp, 0),
                                new XYZ(panel.Orientation.LocationRight + panel.Orientation.AdjustedLength, panel.Orientation.LocationUp, 0));
                            var line2 = Line.CreateBound(
                                new XYZ(linkItem.Orientation.LocationRight, linkItem.Orientation.LocationUp, 0),
                                new XYZ(linkItem.Orientation.LocationRight, linkItem.ParentItem.Orientation.LocationUp, 0));
                            // The Revit intersection leaves results null when the lines do not
                            // meet. Each point is projected back onto the panel line to measure
                            // its distance to both ends.
                            line1.Intersect(line2, out IntersectionResultArray results);
                            if (results != null)
                            {
                                foreach (IntersectionResult pp in results)
                                {
                                    XYZ pp2 = pp.XYZPoint;

                                    IntersectionResult rs = line1.Project(pp2);
                                    XYZ proj = null;
                                    if (rs != null)
                                    {
                                        proj = rs.XYZPoint;
                                        double d1 = proj.DistanceTo(line1.GetEndPoint(0));
                                        double d2 = proj.DistanceTo(line1.GetEndPoint(1));
                                        // Hits within 0.003 of either end of the panel line are
                                        // ignored, so a connector that only touches a panel's edge
                                        // does not count. The sum check confirms that the point
                                        // lies between the ends.
                                        if (d1 > 0.003 && d2 > 0.003)
                                        {
                                            if (Math.Abs(d1 + d2 - line1.Length) < .00001)
                                            {
                                                // The key is the crossed panel's element id, matching
                                                // the lookup below. The leftmost crossing is kept.
                                                long panelId = Welvidor.RevitAPI.Element.ElemId.GetValue(panel.ElementReference.ApiElement.Id);
                                                if (!crossingRightByPanel.ContainsKey(panelId))
                                                {
                                                    crossingRightByPanel.Add(panelId, linkItem.Orientation.LocationRight);

                                                    crossedPanels.Add(panel);
                                                }
                                                else if (linkItem.Orientation.LocationRight < crossingRightByPanel[panelId])
                                                {
                                                    crossingRightByPanel[panelId] = linkItem.Orientation.LocationRight;
                                                }
                                            }
                                        }

                                    }
                                }
                            }
                        }
                    }
                }
            }

            // The keyed rightmost-crossing value is the dividing x. For example, with divider 4,
            // sub-items at x 4 and 6 are shifted, together with their whole subtrees, and a
            // sub-item at x 3 stays in place.
            foreach (IDiagramItem panel in crossedPanels)
            {
                long elemId = Welvidor.RevitAPI.Element.ElemId.GetValue(panel.ElementReference.ApiElement.Id);
                if (crossingRightByPanel.ContainsKey(elemId))
                {
                    double dividerRight = crossingRightByPanel[elemId];

                    foreach (IDiagramItem subItem in panel.SubItems)
                    {
                        if (subItem.Orientation.LocationRight >= dividerRight)
                        {
                            Shift(subItem);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Finds the floor of the first item in the figure by that item's level. A non-panel first
        /// item is cast as SchematicDevice. An empty figure returns null, and the caller then skips
        /// placing it.
        /// </summary>
        SchematicFloor SeekFloorForFigure( IDiagramFigure f )
        {
            IDiagramItem rootItem = (from x in f.Items select x).FirstOrDefault();

            if( rootItem != null )
            {
                ElementId levelId = null;

                if( rootItem is SchematicPanel panel )
                {
                    levelId = panel.InstanceLevel.Id;
                }
                else
                {
                    levelId = ((rootItem as SchematicDevice).InstanceLevel as Element).Id;
                }

                return FloorDiagram.FloorForLevel( levelId );
            }

            return null;
        }

        /// <summary>
        /// Recursively places every descendant of feederItem. Items on the same level are stacked
        /// DefaultPanelVerticalGap from the feeder in the feeder's direction, so an upward feeder
        /// at 11 with gap 2 puts its child at 13. Items on other levels are moved onto their own
        /// floor.
        /// </summary>
        void PanelLocationYByFloor( SchematicFloorGrid floorGrid, IDiagramItem feederItem )
        {
            ElementId levelId = null;

            if( feederItem is SchematicPanel panel )
                levelId = (panel.InstanceLevel as Element).Id;
            else
                levelId = ((feederItem as SchematicDevice).InstanceLevel as Element).Id;

            // Take all panels and devices connected to this and move them according to the floor dimensions
            foreach( IDiagramItem item in feederItem.SubItems)
            {
                ElementId itemLevelId = null;

                if( item is SchematicPanel spanel )
                    itemLevelId = (spanel.InstanceLevel as Element).Id;
                else
                    itemLevelId = ((item as SchematicDevice).InstanceLevel as Element).Id;

                if( levelId == itemLevelId )
                {
                    item.Orientation.LocationUp = feederItem.Orientation.LocationUp + DiagramSettings.DefaultPanelVerticalGap * feederItem.Orientation.DirectionY;
                    item.Orientation.DirectionY = feederItem.Orientation.DirectionY;
                }
                else
                {
                    // Vertical line between floors upwards
                    SchematicFloor sf1 = floorGrid.FloorForLevel( itemLevelId );
                    SchematicFloor sf2 = floorGrid.FloorForLevel( levelId );

                    // Check if up or down
                    if( sf1.Orientation.LocationUp > sf2.Orientation.LocationUp )
                    {
                        item.Orientation.LocationUp = sf1.Orientation.LocationUp + DiagramSettings.DefaultOffsetFromFloorLine;
                        item.Orientation.DirectionY = 1; // Above floor
                    }
                    else
                    {
                        SchematicFloor sfnext = floorGrid.FloorUp( sf1 );
                        item.Orientation.LocationUp = sfnext.Orientation.LocationUp - DiagramSettings.DefaultOffsetFromFloorLine;
                        item.Orientation.DirectionY = -1;// Below floor
                    }
                }

                PanelLocationYByFloor( floorGrid, item );
            }
        }

        /// <summary>
        /// Sets each circuit's DeviceShiftByFirst from the level of its first device relative to
        /// the panel. Circuits whose first device shares the panel's level are left unchanged.
        /// Every circuit must have at least one device, because index 0 is read directly.
        /// </summary>
        void ShiftDevicesByFirstInCircuit(SchematicFloorGrid floorGrid)
        {
            foreach( IDiagramFigure fig in Figures )
            {
                if( fig is ShematicPanelNetwork netw )
                {
                    foreach( SchematicPanel p in netw.AllPanels )
                    {
                        if( p.ShemaCircuits != null )
                        {
                            foreach( SchematicCircuit cir in p.ShemaCircuits )
                            {
                                var firstDevice = cir.SortedDeviceSet[0];

                                if( p.InstanceLevel.ProjectElevation < firstDevice.InstanceLevel.ProjectElevation )
                                {

                                    SchematicFloor sf1 = floorGrid.FloorForLevel( p.InstanceLevel.Id );
                                    SchematicFloor sf2 = floorGrid.FloorForLevel( firstDevice.InstanceLevel.Id );

                                    // Devices above the panel are shifted up to their floor line.
                                    // For example, a device floor at 20 with the panel at 11 gives
                                    // a shift of 9.
                                    double shift = sf2.Orientation.LocationUp - p.Orientation.LocationUp;

                                    cir.DeviceShiftByFirst = shift;
                                }
                                else if (p.InstanceLevel.ProjectElevation > firstDevice.InstanceLevel.ProjectElevation)
                                {
                                    // Flipping this first since it is mostly for graphical realixm in electrical diagram
                                    cir.Orientation.IsFlipped = true;

                                    SchematicFloor topSF = floorGrid.FloorForLevel( firstDevice.InstanceLevel.Id );
                                    SchematicFloor winnerSF = FloorDiagram.FloorUp( topSF );

                                    double shift1 = DiagramSettings.CalculatedFloorGap;

                                    // Devices below the panel are flipped and shifted, so the
                                    // circuit hangs from near the top of the devices' band. For
                                    // example, with that floor at 0, gap 10, panel Up 21, circuit
                                    // length 3 and offset 1, the shift is 0 + 10 - 21 - 3 - 1 =
                                    // -15.
                                    double shift3 = topSF.Orientation.LocationUp + (shift1) - 
                                        p.Orientation.LocationUp - cir.DiagramLength() - DiagramSettings.DefaultOffsetFromFloorLine;

                                    cir.DeviceShiftByFirst = shift3;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Moves an item and its whole subtree right by DefaultCircuitGap through recursion.
        /// </summary>
        void Shift( IDiagramItem item )
        {
            item.Orientation.LocationRight += DiagramSettings.DefaultCircuitGap;

            foreach( IDiagramItem subitManager in item.SubItems )
            {
                Shift( subitManager );
            }
        }
    }

    /// <summary>
    /// Lays the networks out left to right without overlap, then applies the configured draw
    /// direction around the main panel start point before the wrapped diagram draws.
    /// </summary>
    public class DiagramMultiNetworkDecorator : DiagramDecorator
    {
        public DiagramMultiNetworkDecorator( IDiagram decorable, Settings defaultSettingsIn )
            : base( decorable )
        {
            DiagramSettings = defaultSettingsIn;
        }

        public override void Draw( View v )
        {
            double shiftX = 0;
            double shiftY = 0;

            // Each figure after the first is shifted so that it starts one network gap right of
            // where the previous figure's bounding box ended. For example, if the first figure
            // ends at U 12 and the gap is 3, the next figure is moved by 15. shiftY stays 0, so
            // only horizontal moves happen.
            foreach( IDiagramFigure fig in Figures )
            {
                if( Math.Abs( shiftX ) > 0.01 || Math.Abs( shiftY ) > 0.01 )
                {
                    Shift( fig, shiftX, shiftY );
                }

                // The box starts inverted at ±10000 so that the first point found sets both
                // bounds. If BoundingBoxDown returns false, the previous shift is kept.
                var bbox = new BoundingBoxUV { Min = new UV( 10000, 10000 ), Max = new UV( -10000, -10000 ) };
                if( fig.BoundingBoxDown( fig.RootItem, bbox ) )
                {
                    // Reset shift to biggest boundingbox bound
                    shiftX = bbox.Max.U + DiagramSettings.DefaultNetworkGap;
                }
            }

            if( DiagramSettings.DefaultDrawDirection.AngleTo( XYZ.BasisY ) >= 0.001 )
            {
                // These are the same two cases as the floor layout's SetDrawDirection, but the
                // mirror plane and the rotation pivot sit at the main panel start point instead of
                // the origin. Any other non-+Y direction leaves the figures untouched.
                if (DiagramSettings.DefaultDrawDirection.AngleTo(XYZ.BasisY.Negate()) < 0.001)
                {
                    XYZ ori = new XYZ(DiagramSettings.DefaultMainPanelStartX, DiagramSettings.DefaultMainPanelStartY, 0);

                    var t = Transform.CreateReflection(Plane.CreateByNormalAndOrigin(DiagramSettings.DefaultDrawDirection.Negate(), ori));

                    foreach (IDiagramFigure fig in Figures)
                    {
                        fig.SetDrawDirection(t);
                    }
                }
                else if (DiagramSettings.DefaultDrawDirection.AngleTo(XYZ.BasisX) < 0.001)
                {
                    XYZ ori = new XYZ(DiagramSettings.DefaultMainPanelStartX, DiagramSettings.DefaultMainPanelStartY, 0);

                    var t = Transform.CreateRotationAtPoint(XYZ.BasisZ, -Math.PI / 2, ori);

                    foreach (IDiagramFigure fig in Figures)
                    {
                        fig.SetDrawDirection(t);
                    }
                }
            }

            Decorable.Draw( v );
        }


        /// <summary>
        /// Translates every item of the figure by dx and dy. Positions are not recursed, so this
        /// relies on figure.Items holding every item to be moved.
        /// </summary>
        static void Shift( IDiagramFigure figure, double dx, double dy )
        {
            foreach( IDiagramItem manager in figure.Items )
            {
                manager.Orientation.LocationRight += dx;
                manager.Orientation.LocationUp += dy;
            }
        }
    }

    /// <summary>
    /// Orders floors by the ProjectElevation of their level in ascending order, so lower levels
    /// come first. Elevations are compared for exact equality, so only identical values compare as
    /// equal.
    /// </summary>
    public class LevelComparer : System.Collections.Generic.IComparer<SchematicFloor>
    {
        public int Compare( SchematicFloor a, SchematicFloor b )
        {
            int returnValue = 0;
            if( a.LevelElem.ProjectElevation == b.LevelElem.ProjectElevation )
            {
                return returnValue;
            }

            if( a.LevelElem.ProjectElevation > b.LevelElem.ProjectElevation )
            {
                returnValue = 1;
            }
            else
            {
                returnValue = -1;
            }

            return returnValue;
        }
    }
}
