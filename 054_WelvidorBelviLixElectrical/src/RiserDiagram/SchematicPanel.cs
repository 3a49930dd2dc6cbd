/*
 * Represents one panel node in the riser diagram tree, wrapping an ElectricalPanel with its
 * children, feeder link, row and column, end-panel counters and orientation. The network builder
 * fills the tree fields. Assigning SchematicSymbol sizes the node from its family symbol, and that
 * setter reads LayOutDefaultSettings, so the settings must be assigned first.
 * UpdateDeviceCircuitLocation lines the panel's circuits up after the space taken by its
 * subpanels. Draw places the 2D family instance in a view, turns or mirrors it to match the
 * orientation, writes its size parameters and can draw the wire to the feeder. Both device lists
 * are built on first read and cached.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Element;
using Welvidor.BelviLix.Electrical.Element;
using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix.Electrical.RiserDiagram
{
    public class SchematicPanel : IDiagramItem, ISchematicLinkingData
    {
        private BoundingBoxXYZ twoDFamilySymbolBoundingBox;
        private SchematicSymbol twoDRfaSymbol;
        private List<SchematicDevice> schematicDeviceSetByLayout;
        private List<SchematicDevice> schematicDevicesFromSubPanels;

        /// <summary>
        /// Row and Column stay -1 until the network builder numbers them. ShemaCircuits starts
        /// null, and every reader in this class checks for that.
        /// </summary>
        public SchematicPanel(ElectricalPanel electricalPanleIn)
        {
            this.ElcPanel = electricalPanleIn;
            Row = -1;
            Column = -1;
            SchematicSubPanels = new List<SchematicPanel>();
            Orientation = new SchematicOrientation(0.0, 0.0, 1.0, 1.0);
            Orientation.AdjustedLength = 0;
            Orientation.AdjustedWidth = 0;
        }
  
        public ElectricalPanel ElcPanel { get; private set; }
        public int Row { get; set; }
        public int Column { get; set; }
        /// <summary>
        /// Filled by the builder's end-panel walk with the number of leaf panels below this one.
        /// </summary>
        public int NumberOfAllDownwardEndPanels { get; set; }
        public int NumberOfAllDownwardExtraSolts { get; set; }
        /// <summary>
        /// Carrier used during that walk. Afterwards it is zero on every panel with a feeder and
        /// holds the total leaf count on the root.
        /// </summary>
        public int PassingNmbOfEndPanels { get; set; }
        public int PassingNmbOfExtraSolts { get; set; }
        public double SymbolLength { get; set; }
        public double SymbolWidth { get; set; }
        public List<SchematicCircuit> ShemaCircuits { get; set; }

        public IEnumerable<IDiagramItem> SubItems
        {
            get { return SchematicSubPanels.Cast<IDiagramItem>(); }
        }
        /// <summary>
        /// Looks at the schematic children, not at the electrical panel's own SubPanels list.
        /// </summary>
        public bool HasSubItems
        {
            get { return SchematicSubPanels.Any(); }
        }

        public IDiagramItem ParentItem
        {
            get { return FeederPanel; }
        }

        public virtual IElementBased ElementReference
        {
            get
            {
                return ElcPanel;
            }
        }

        public SchematicOrientation Orientation { get; private set; }

        /// <summary>
        /// The getter builds a new point with Z = 0, and the setter keeps only X and Y.
        /// </summary>
        public XYZ Location
        {
            get { return new XYZ(Orientation.LocationRight, Orientation.LocationUp, 0.0); }
            set
            {
                Orientation.LocationRight = value.X;
                Orientation.LocationUp = value.Y;
            }
        }
        public Settings LayOutDefaultSettings { get; set; }
        public SchematicPanel FeederPanel { get; set; }
        /// <summary>
        /// The setter takes the symbol's length from the bounding box width, capped below
        /// DefaultCircuitGap. Example with a gap of 1.0: a box 0.6 wide gives 0.6, and a box 1.0 or
        /// 1.5 wide gives 0.9. Without a bounding box, the adjusted size falls back to 0.05 by 0.05
        /// and SymbolLength and SymbolWidth keep their old values.
        /// </summary>
        public SchematicSymbol SchematicSymbol 
        {
            get
            {
                return twoDRfaSymbol;
            }
            set
            {
                twoDRfaSymbol = value;
                twoDFamilySymbolBoundingBox = twoDRfaSymbol.FamilySymbol.get_BoundingBox(null);
                if (twoDFamilySymbolBoundingBox != null)
                {
                    double lenght = twoDFamilySymbolBoundingBox.Max.X - twoDFamilySymbolBoundingBox.Min.X;
                    if (lenght < LayOutDefaultSettings.DefaultCircuitGap)
                        SymbolLength = lenght;
                    else
                        SymbolLength = LayOutDefaultSettings.DefaultCircuitGap * 0.9;

                    SymbolWidth = twoDFamilySymbolBoundingBox.Max.Y - twoDFamilySymbolBoundingBox.Min.Y;
                    Orientation.AdjustedLength = SymbolLength;
                    Orientation.AdjustedWidth = SymbolWidth;
                }
                else
                {
                    Orientation.AdjustedLength = 0.05;
                    Orientation.AdjustedWidth = 0.05;
                }
            }
        }
        public List<SchematicPanel> SchematicSubPanels { get; }
        /// <summary>
        /// Looked up in the document on every read, and null when the id does not lead to a Level.
        /// </summary>
        public Level InstanceLevel
        {
            get { return ElcPanel.Instance.Document.GetElement(ElcPanel.InstanceLevelId) as Level; }
        }
        public ObjectId TwoDSymbolInstanceId { get; private set; }
        public ObjectId WireLineInstanceId { get; private set; }
        public ObjectId InstanceUniqueId { get { return new ObjectId(string.Empty, ElcPanel.Instance.UniqueId); } }
        /// <summary>
        /// The null-conditional access passes a null unique id when there is no electrical panel or
        /// no circuit.
        /// </summary>
        public ObjectId CircuitUniqueId { get { return new ObjectId(string.Empty, ElcPanel?.Circuit?.UniqueId); } }
        public ElementId WireFamilySymbolId { get; set; }

        /// <summary>
        /// Built once, on first read, from each circuit's SortedDeviceSet in circuit order. If
        /// ShemaCircuits is still null then, the cached list stays empty even after circuits are
        /// assigned.
        /// </summary>
        public List<SchematicDevice> SchematicDeviceSetByLayoutOption
        {
            get
            {
                if (schematicDeviceSetByLayout == null)
                {
                    schematicDeviceSetByLayout = new List<SchematicDevice>();
                    if (ShemaCircuits != null)
                    {
                        foreach (SchematicCircuit oneShemaCircuit in ShemaCircuits)
                        {
                            schematicDeviceSetByLayout.AddRange(oneShemaCircuit.SortedDeviceSet);
                        }
                    }
                }
                return schematicDeviceSetByLayout;
            }
        }

        /// <summary>
        /// Holds this panel's devices, then each subpanel's devices depth-first. Filling it also
        /// fills every subpanel's own cached list.
        /// </summary>
        public List<SchematicDevice> SchematicDevicesFromSubPanels
        {
            get
            {
                if (schematicDevicesFromSubPanels == null)
                {
                    schematicDevicesFromSubPanels = new List<SchematicDevice>();
                    GetAllSubpanelDevices(this, schematicDevicesFromSubPanels);
                }
                return schematicDevicesFromSubPanels;
            }
        }
        /// <summary>
        /// Places circuit i along CircuitSpanDirection, after room reserved for every subpanel and
        /// any flip shift, at i circuit gaps further on. It then offsets the circuit along the
        /// drawing direction.
        /// </summary>
        public void UpdateDeviceCircuitLocation(Settings defaultSettings)
        {
            double subPanelLenghtSum = 0.0;
            double extraLengthForSubPanelSet = 0.0;
            double spaceForFlippedPanel;
            double extraRoomForFlippedPanel;

            if (HasSubItems)
            {
                foreach (SchematicPanel subPanel in SchematicSubPanels)
                {
                    //space for subpanels drawing
                    double subPanelLenght = subPanel.Orientation.AdjustedLength;
                    // A subpanel as long as the gap (within 0.001) or longer reserves its length
                    // plus one gap, and a shorter one reserves one gap. Example with gap 1:
                    // subpanels 0.6 and 1.5 long reserve 1 + 2.5 = 3.5, so circuit 0 sits at 3.5
                    // and circuit 2 at 5.5.
                    if (System.Math.Abs(subPanelLenght - defaultSettings.DefaultCircuitGap) < 0.001 || subPanelLenght > defaultSettings.DefaultCircuitGap)
                        subPanelLenghtSum += subPanelLenght + defaultSettings.DefaultCircuitGap;
                    else
                        subPanelLenghtSum += defaultSettings.DefaultCircuitGap;
                }
            }

            spaceForFlippedPanel = 0.0;
            extraRoomForFlippedPanel = 0.0;
            // A flipped panel that has a feeder shifts its circuits by OriginExtraShift and
            // measures how far it sits from the feeder. The distance is taken along X when the
            // draw direction points along +X (angle under 0.0001 rad), and along Y otherwise,
            // including for -X.
            if (FeederPanel != null && Orientation.IsFlipped)
            {
                spaceForFlippedPanel = Orientation.OriginExtraShift;
                if (LayOutDefaultSettings.DefaultDrawDirection.AngleTo(XYZ.BasisX) < 0.0001)//HORIZONTAL
                    extraRoomForFlippedPanel = System.Math.Abs(FeederPanel.Orientation.LocationRight - Orientation.LocationRight);
                else
                    extraRoomForFlippedPanel = System.Math.Abs(FeederPanel.Orientation.LocationUp - Orientation.LocationUp);
            }

            if (this.ShemaCircuits != null)
            {
                for (int i = 0; i < this.ShemaCircuits.Count; i++)
                {
                    var onCirc = this.ShemaCircuits[i];
                    onCirc.Location = Location.Add(defaultSettings.CircuitSpanDirection.Multiply(subPanelLenghtSum + extraLengthForSubPanelSet + spaceForFlippedPanel + defaultSettings.DefaultCircuitGap * i));
                    // Unflipped circuits are offset by that distance when it is non-zero.
                    // Otherwise each circuit is offset by the AdjustedWidth of its own
                    // SchemaPanel.
                    if (extraRoomForFlippedPanel != 0 && !onCirc.Orientation.IsFlipped)
                    {
                        onCirc.Location = onCirc.Location.Add(defaultSettings.DefaultDrawDirection.Multiply(extraRoomForFlippedPanel));
                    }
                    else
                    {
                        onCirc.Location = onCirc.Location.Add(defaultSettings.DefaultDrawDirection.Multiply(onCirc.SchemaPanel.Orientation.AdjustedWidth));
                    }
                }
            }
            // Level shifting runs last so it adds to the positions computed above.
            UpdateShiftedDeviceCircuitLocation(defaultSettings);
        }

        /// <summary>
        /// Applies only to a panel moved to levels that has no subpanels and exactly one circuit.
        /// If that circuit's first sorted device is on a lower level than the panel, the circuit
        /// moves one more circuit gap along the span direction.
        /// </summary>
        public void UpdateShiftedDeviceCircuitLocation(Settings defaultSettings)
        {
            if (Orientation.IsMovedToLevels)
            {
                if (ShemaCircuits != null)
                {
                    if (!HasSubItems && ShemaCircuits.Count == 1) //in case there is only a single device, or its is an orphan base device set
                    {
                        SchematicCircuit onCirc = ShemaCircuits[0];
                        if (onCirc.SortedDeviceSet[0].InstanceLevel.ProjectElevation < InstanceLevel.ProjectElevation)
                        {
                            onCirc.Location = onCirc.Location.Add(defaultSettings.CircuitSpanDirection.Multiply(defaultSettings.DefaultCircuitGap));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The root panel is skipped. Each flipped circuit mirrors its devices across the line that
        /// runs from the panel location along the span direction for the panel's AdjustedLength.
        /// </summary>
        public void FlipDeviceCircuits()
        {
            if (this.FeederPanel == null)
                return;

            if (this.ShemaCircuits != null)
            {
                for (int i = 0; i < this.ShemaCircuits.Count; i++)
                {
                    var onCirc = this.ShemaCircuits[i];
                    if (onCirc.Orientation.IsFlipped)
                    {
                        XYZ startPt = this.Location;
                        XYZ endPt = startPt.Add(this.LayOutDefaultSettings.CircuitSpanDirection.Multiply(this.Orientation.AdjustedLength));
                        onCirc.MirrorDevices(Line.CreateBound(startPt, endPt));
                    }
                }
            }
        }

        /// <summary>
        /// Only panels moved to levels are processed, and only circuits with a non-zero
        /// DeviceShiftByFirst are shifted.
        /// </summary>
        public void ShiftDevicesByFirst()
        {
            if (Orientation.IsMovedToLevels)
            {
                if (ShemaCircuits != null)
                {
                    for (int i = 0; i < ShemaCircuits.Count; i++)
                    {
                        SchematicCircuit onCirc = ShemaCircuits[i];
                        if (onCirc.DeviceShiftByFirst != 0)
                        {
                            onCirc.ShiftDevicesByFirst();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Places nothing when no symbol or family symbol is set. Otherwise the instance goes at
        /// the given corner and is then reoriented. The size parameters and the stored id apply to
        /// whichever instance fi points to after the mirror steps.
        /// </summary>
        public void Draw(View view, XYZ leftBottomCorner, bool drawWire)
        {
            if (twoDRfaSymbol == null || twoDRfaSymbol.FamilySymbol == null)
                return;

            var fi = view.Document.NewFamilyInstance(leftBottomCorner, twoDRfaSymbol.FamilySymbol, view);
            if (Orientation.DrawingDirectionTransform != null)
            {
                // A reflecting transform mirrors the instance across the plane through the corner
                // whose normal is the transform's negated Y basis, unless the settings keep the
                // base direction. When the mirror call returns an id, fi switches to that element,
                // and otherwise the original is kept.
                if (Orientation.DrawingDirectionTransform.HasReflection)
                {
                    if (!LayOutDefaultSettings.IsMaintainBaseDirection)
                    {
                        List<ElementId> panelSymbols2 = new List<ElementId>();
                        panelSymbols2.Add(fi.Id);

                        ICollection<ElementId> invertedPanels = ElementTransformUtils.MirrorElements(fi.Document, panelSymbols2, Plane.CreateByNormalAndOrigin(Orientation.DrawingDirectionTransform.BasisY.Negate(), leftBottomCorner), false);
                        ElementId newIdInvertedPanelSymbol = null;
                        foreach (ElementId oneId in invertedPanels)
                        {
                            newIdInvertedPanelSymbol = oneId;
                            break;
                        }

                        if (newIdInvertedPanelSymbol != null)
                        {
                            fi = view.Document.GetElement(newIdInvertedPanelSymbol) as FamilyInstance;
                        }
                    }
                }
                else
                {
                    // A transform without reflection turns the instance -90° about a vertical axis
                    // through the corner.
                    Line rotatingAxis = Line.CreateBound(leftBottomCorner, leftBottomCorner.Add(XYZ.BasisZ.Multiply(2.0)));
                    ElementTransformUtils.RotateElement(fi.Document, fi.Id, rotatingAxis, -System.Math.PI / 2.0);
                }
            }

            if (Orientation.IsFlipped)
            {
                List<ElementId> panelSymbols2 = new List<ElementId>();
                panelSymbols2.Add(fi.Id);

                // A flipped panel is mirrored again, across the plane through the corner that
                // faces the instance's current facing orientation.
                ICollection<ElementId> invertedPanels = ElementTransformUtils.MirrorElements(fi.Document, panelSymbols2, Plane.CreateByNormalAndOrigin(fi.FacingOrientation, leftBottomCorner), false);

                ElementId newIdInvertedPanelSymbol = null;
                foreach (ElementId oneId in invertedPanels)
                {
                    newIdInvertedPanelSymbol = oneId;
                    break;
                }

                if (newIdInvertedPanelSymbol != null)
                {
                    fi = view.Document.GetElement(newIdInvertedPanelSymbol) as FamilyInstance;
                }
            }

            // L2D and W2D are written only when the family defines them.
            var lenParam = fi.LookupParameter("L2D");
            if (lenParam != null)
                lenParam.Set(Orientation.AdjustedLength);

            var widParam = fi.LookupParameter("W2D");
            if (widParam != null)
                widParam.Set(Orientation.AdjustedWidth);

            TwoDSymbolInstanceId = new ObjectId(string.Empty, fi.UniqueId);

            if (drawWire)
                DrawConnectors(view);
        }

        /// <summary>
        /// Returns null when the settings hold no wire symbol id or the id does not resolve to a
        /// FamilySymbol. Otherwise it places a line-based instance in the view and sets its Gap
        /// Enabled parameter to 0 when that parameter exists.
        /// </summary>
        public static FamilyInstance DrawWire(Settings settings, View view, Line line)
        {
            FamilyInstance lineDrawAssist = null;
            FamilySymbol twoDLineFamilySymbol = null;

            if (settings.WireFamilySymbolId != null)
            {
                twoDLineFamilySymbol = view.Document.GetElement(settings.WireFamilySymbolId) as FamilySymbol;
            }

            if (twoDLineFamilySymbol != null)
            {
                lineDrawAssist = view.Document.NewFamilyInstance(line, twoDLineFamilySymbol, view);
                var gapEn = lineDrawAssist.LookupParameter("Gap Enabled");
                if (gapEn != null)
                    gapEn.Set(0);
            }

            return lineDrawAssist;
        }

        /// <summary>
        /// Recurses through SubItems, so devices are gathered in depth-first order with each panel
        /// before its children.
        /// </summary>
        private void GetAllSubpanelDevices(SchematicPanel panel, List<SchematicDevice> devSet)
        {
            devSet.AddRange(panel.SchematicDeviceSetByLayoutOption);
            foreach (SchematicPanel oneSubPanel in panel.SubItems)
            {
                GetAllSubpanelDevices(oneSubPanel, devSet);
            }
        }

        private void DrawConnectors(View view)
        {
            // Only panels with a feeder get a wire. WireLineInstanceId stays unset whenever no
            // wire is placed.
            if (FeederPanel == null)
                return;

            XYZ pt = Location;  //new point
            XYZ dir = LayOutDefaultSettings.CircuitSpanDirection;
            // The wire runs from this panel's location at a right angle onto the feeder's span
            // line. If the panel already lies on that line, no wire is drawn.
            Line ln = Line.CreateUnbound(FeederPanel.Location, dir);
            IntersectionResult interSectRes = ln.Project(pt);
            XYZ onWirePoint = interSectRes.XYZPoint;
            // Stopping below ShortCurveTolerance also keeps Line.CreateBound from receiving two
            // points that are too close together.
            if (pt.DistanceTo(onWirePoint) < view.Document.Application.ShortCurveTolerance)
                return;
            Line filtedLine = Line.CreateBound(pt, onWirePoint);
            var wireLine = DrawWire(LayOutDefaultSettings, view, filtedLine);
            if (wireLine != null)
            {
                WireLineInstanceId = new ObjectId(string.Empty, wireLine.UniqueId);
            }
        }

    }   
}
