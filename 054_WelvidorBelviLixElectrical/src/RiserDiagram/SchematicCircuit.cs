namespace Welvidor.BelviLix.Electrical.RiserDiagram
{
    using Autodesk.Revit.DB;
    using Welvidor.RevitAPI;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Welvidor.RevitAPI.Geometry;

    /// <summary>
    /// This class represents BelviLix circuit symbology in a riser diagram
    /// Can exist partial circuit symbols used when there are many devices and need to split circuit
    /// </summary>
    public class SchematicCircuit
    {
        private ElementId circuitId;
         
        private Settings defaultSettings;

        private List<SchematicDevice> sortedDeviceSet;
        private List<SchematicDevice> sortedDeviceSetBBedge;

        private XYZ drawingDirection;

        /// <summary>
        /// Initializes a new instance of the <see cref="SchematicCircuit"/> class.
        /// Constructor for the BelviLix circuit symbol
        /// </summary>
        /// <param name="circuitIdIn">
        /// Unique identifier for ciruit
        /// </param>
        /// <param name="schemaPanelIn">
        /// Panel that circuit feeds
        /// </param>
        /// <param name="defaultSettingsIn">
        /// layout wise default setting when drawing
        /// </param>
        public SchematicCircuit(ElementId circuitIdIn, SchematicPanel schemaPanelIn, Settings defaultSettingsIn)
        {
            this.circuitId = circuitIdIn;
            this.PartialCircuitId = null;
            this.PartialCircuitIndex = -1;
            this.PreviousPartialNeighbour = null;

            this.SchemaPanel = schemaPanelIn;

            this.defaultSettings = defaultSettingsIn;
            this.Orientation = new SchematicOrientation(0, 0, 1, 1);

            this.sortedDeviceSet = new List<SchematicDevice>();
            this.sortedDeviceSetBBedge = new List<SchematicDevice>();

            // neutral placing
            this.Orientation.IsFlipped = false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SchematicCircuit"/> class.
        /// Constructor for the BelviLix partial circuit symbol
        /// </summary>
        /// <param name="circuitIdIn">
        /// Identifier for circuit
        /// </param>
        /// <param name="previousPartialNeighbourIn">
        /// previous partial circuit
        /// </param>
        /// <param name="partialCircuitIndexIn">
        /// Index of the partial circuit. A circuit is in partial circuit form if it has too many devices to be placed in vertical form
        /// </param>
        /// <param name="schemaPanelIn">
        /// PAnel to which the circuit feeds
        /// </param>
        /// <param name="defaultSettingsIn">
        /// default settings for layout presented drawing/layout style of the riser diagram
        /// </param>
        public SchematicCircuit(ElementId circuitIdIn, SchematicCircuit previousPartialNeighbourIn, int partialCircuitIndexIn, SchematicPanel schemaPanelIn, Settings defaultSettingsIn)
        {
            // The id text joins the circuit id and the part index, so parts 0, 1 and 2 of one
            // circuit get distinct ids ending in "_0", "_1" and "_2".
            this.PartialCircuitId = circuitIdIn.ToString() + "_" + partialCircuitIndexIn.ToString();
            this.circuitId = circuitIdIn;
            this.IsPartialCircuit = true;
            this.PartialCircuitIndex = partialCircuitIndexIn;
            this.PreviousPartialNeighbour = previousPartialNeighbourIn;

            this.SchemaPanel = schemaPanelIn;

            this.defaultSettings = defaultSettingsIn;
            this.Orientation = new SchematicOrientation(0, 0, 1, 1);

            this.sortedDeviceSet = new List<SchematicDevice>();
            this.sortedDeviceSetBBedge = new List<SchematicDevice>();

            // neutral placing
            this.Orientation.IsFlipped = false;
        }

        /// <summary>
        /// Gets and sets the sorted device set
        /// Sorting of devices inside the circuit symbol is based on set sorting parameters
        /// </summary>
        public List<SchematicDevice> SortedDeviceSet
        {
            get
            {
                return this.sortedDeviceSet;
            }

            set
            {
                this.sortedDeviceSet = value;
            }
        }

        /// <summary>
        /// Gets the Id of the circuit
        /// </summary>
        public ElementId CircuitId
        {
            get
            {
                return this.circuitId;
            }
        }

        /// <summary>
        /// Gets the unique Id for partial circuit element
        /// </summary>
        public string PartialCircuitId { get; }

        /// <summary>
        /// Gets and sets the partial circuit index
        /// </summary>
        public int PartialCircuitIndex { get; set; }

        /// <summary>
        /// Gets and sets the number of parts in the partial circuit
        /// </summary>
        public int TotalNumberOfPartialCircuits { get; set; }

        /// <summary>
        /// Gets and sets the previous partial circuit connected to this circuit
        /// </summary>
        public SchematicCircuit PreviousPartialNeighbour { get; set; }

        /// <summary>
        /// Gets the schematic panel of this circuit feeds
        /// </summary>
        public SchematicPanel SchemaPanel
        {
            get;
        }

        /// <summary>
        /// Gets the orientation of the circuit element
        /// </summary>
        public SchematicOrientation Orientation
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets and sets the devices shift by first device in the circuit
        /// </summary>
        public double DeviceShiftByFirst
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the boolean if the circuit is partial circuit
        /// A circuit has devices over presented guideline set in the settings
        /// </summary>
        public bool IsPartialCircuit
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets and sets the XYZ type location of the circuit
        /// </summary>
        public XYZ Location
        {
            get
            {
                return new XYZ(this.Orientation.LocationRight, this.Orientation.LocationUp, 0);
            }
            set
            {
                this.Orientation.LocationRight = value.X;
                this.Orientation.LocationUp = value.Y;

                // Setting the location repositions every device at once, so devices must already
                // be in SortedDeviceSet and linked through Previous before this is assigned.
                this.UpdateDeviceLocations();
            }
        }

        /// <summary>
        /// Get the device which is the largest presented as size along circuit span direction
        /// All circuits are drawn to presetned direction if circuits are flown between two levels includes setting
        /// where size of the devices between these lines would possibly cause collision ~ that would be used
        /// </summary>
        public SchematicDevice LargestInCircuitSpanDirection
        {
            get
            {
                // The bounding-box order is built once, on first read, from the devices present
                // then; devices added to SortedDeviceSet later are not picked up because the list
                // is no longer empty.
                if (this.sortedDeviceSetBBedge.Count == 0)
                {
                    this.sortedDeviceSetBBedge.AddRange(this.sortedDeviceSet);

                    if (this.sortedDeviceSetBBedge.Count > 1)
                    {
                        SortingKey sortingKey = SortingKey.ByLeftMostBoundingBox;

                        // A draw direction along the X axis makes the span vertical, so devices
                        // are ordered by top edge instead of left edge.
                        if (this.defaultSettings.DefaultDrawDirection.AngleTo(XYZ.BasisX) < 0.0001)
                        {
                            sortingKey = SortingKey.ByTopMostBoundingBox;
                        }

                        SchematicCircuitDeviceComparer sortOrder = new SchematicCircuitDeviceComparer(sortingKey);

                        this.sortedDeviceSetBBedge.Sort(sortOrder);
                    }
                }

                // With no devices this returns null.
                return sortedDeviceSetBBedge.FirstOrDefault();
            }
        }

        /// <summary>
        /// Gets the drawing direction of the circuit element
        /// </summary>
        public XYZ DrawingDirection
        {
            get
            {
                // The direction is cached on first read, so flipping Orientation afterwards does
                // not change it.
                if (this.drawingDirection == null)
                {
                    this.drawingDirection = this.defaultSettings.DefaultDrawDirection;
                    if (this.Orientation.IsFlipped)
                    {
                        this.drawingDirection = this.drawingDirection.Negate();
                    }
                }

                return this.drawingDirection;
            }
        }

        /// <summary>
        /// Draws the devices of the circuit and the wires connecting them
        /// </summary>
        /// <param name="view"> transaction document </param>
        /// <param name="drawWire"> boolean to draw wire between devices within first level of the circuit </param>
        public void Draw(View view, bool drawWire)
        {
            for (int index = 0; index < this.SortedDeviceSet.Count; index++)
            {
                SchematicDevice device = this.SortedDeviceSet[index];
                device.Draw(view, device.Location, drawWire);
            }

            // Only parts after the first have a previous neighbour to connect to, so part 0 draws
            // no connector.
            if (this.IsPartialCircuit && this.PartialCircuitIndex > 0) 
            {
                this.DrawPartialCircuitConnector(view);
            }

            if (this.SortedDeviceSet.Count > 0)
            {
                SchematicDevice devLast = this.SortedDeviceSet.Last();
                bool mayBeFeedbackLine = !this.IsPartialCircuit;
                if (this.IsPartialCircuit)
                {
                    // For a split circuit only the last part may run a wire back to the panel.
                    mayBeFeedbackLine = this.PartialCircuitIndex == (this.TotalNumberOfPartialCircuits - 1);
                }
                if (this.defaultSettings.DrawReturnWiresForCircuits && devLast != null && mayBeFeedbackLine)
                {
                    if (!this.IsPartialCircuit)
                    {
                        this.DrawReturnWire(view, devLast);
                    }
                    else
                    {
                        this.DrawReturnWirePartialCircuit(view, devLast);
                    }
                }
            }
        }

        private void DrawPartialCircuitConnector(View view)
        {
            // One millimetre in feet, the internal length unit; wire ends are pulled back by this
            // much so they stop just short of the symbol outline.
            double foot1mm = 0.00328084;

            SchematicDevice device = this.sortedDeviceSet.First();
            SchematicDevice devicePrevTail = this.PreviousPartialNeighbour.SortedDeviceSet.Last();
            // Points that coincide give no line, and then no connector is drawn.
            Line link = SafeLengthLine(device.Location, devicePrevTail.Location);
            if (link == null)
            {
                return;
            }

            Line[] extentDeviceBB = device.BuildDrawnSymbolBB();
            Line[] extentDevicePrevTailBB = devicePrevTail.BuildDrawnSymbolBB();

            XYZ deiceBBpt = null;
            foreach (Line ve_scan in extentDeviceBB)
            {
                if (ve_scan == null)
                {
                    continue;
                }
                deiceBBpt = ve_scan.NearestIntersection(link, this.Location);
                if (deiceBBpt != null)
                {
                    break;
                }
            }

            XYZ devicePrevTailBBpt = null;
            foreach (Line ve_scan in extentDevicePrevTailBB)
            {
                if (ve_scan == null)
                {
                    continue;
                }
                devicePrevTailBBpt = ve_scan.NearestIntersection(link, this.Location);
                if (devicePrevTailBBpt != null)
                {
                    break;
                }
            }

            // The connector is drawn only when the link crosses the outline of both symbols.
            if (deiceBBpt == null || devicePrevTailBBpt == null)
            {
                return;
            }

            Line curveLine = SafeLengthLine(deiceBBpt, devicePrevTailBBpt);
            try
            {
                if (curveLine != null)
                {
                    // Each end moves one millimetre toward the other along the link, so the wire
                    // is 2 mm shorter than the gap between the outlines.
                    deiceBBpt = deiceBBpt.Add(curveLine.Direction.Multiply(foot1mm));
                    devicePrevTailBBpt = devicePrevTailBBpt.Add(curveLine.Direction.Negate().Multiply(foot1mm));

                    curveLine = Autodesk.Revit.DB.Line.CreateBound(deiceBBpt, devicePrevTailBBpt);

                    FamilyInstance fiLine = SchematicPanel.DrawWire(this.defaultSettings, view, curveLine);
                }
            }
            catch (Exception)
            {
                // not acceptable link for partial circuits (not visually usable)
            }
        }

        /// <summary>
        /// Mirror all devices over mirroring line
        /// </summary>
        /// <param name="line"> mirroring line </param>
        public void MirrorDevices(Line line)
        {
            for (int index = 0; index < this.SortedDeviceSet.Count; index++)
            {
                SchematicDevice dev = this.SortedDeviceSet[index];
                IntersectionResult projected = line.Project(dev.Location);
                // Reflection: the projection minus the point gives the offset to the line, and
                // adding it twice puts the point on the other side at the same distance.
                dev.Location = dev.Location.Add(projected.XYZPoint.Subtract(dev.Location).Multiply(2.0));
            }
        }

        /// <summary>
        /// When panel drawing direction is set to angled from vertical there is a need to shift all except the
        /// panel connected device of the circuit to certain direction. Multiple devices for partial devices
        /// are exempted from this rule because their placement is done relative to the previous device.
        /// </summary>
        /// <returns>
        /// boolean if operation success
        /// </returns>
        public bool ShiftDevicesByFirst()
        {
            for (int index = 0; index < this.SortedDeviceSet.Count; index++)
            {
                SchematicDevice dev = this.SortedDeviceSet[index];
                // Parts after the first are placed from the previous part's tail, so only whole
                // circuits and part 0 are shifted.
                if ((!dev.ParentCircuit.IsPartialCircuit) || (dev.ParentCircuit.IsPartialCircuit && dev.ParentCircuit.PartialCircuitIndex == 0))
                {
                    dev.Location = dev.Location.Add(this.defaultSettings.DefaultDrawDirection.Multiply(this.DeviceShiftByFirst));
                }
            }

            if (this.SortedDeviceSet.Count > 1 && !this.SchemaPanel.Orientation.IsFlipped)
            {
                XYZ distancePanelToCircuitVector = this.SortedDeviceSet[0].Location.Subtract(this.SchemaPanel.Location);

                // An angle over 90 degrees means the first device lies behind the panel against
                // the draw direction, so the devices are mirrored across an axis through the
                // midpoint between the first and last device, running along the span direction.
                if (this.defaultSettings.DefaultDrawDirection.AngleTo(distancePanelToCircuitVector) > Math.PI / 2.0)
                {
                    Line line = Autodesk.Revit.DB.Line.CreateBound(
                        this.SortedDeviceSet[0].Location,
                        this.SortedDeviceSet.Last().Location);

                    Line lineExtended = Autodesk.Revit.DB.Line.CreateUnbound(
                        line.Evaluate(0.5, true),
                        this.defaultSettings.CircuitSpanDirection);

                    this.MirrorDevices(lineExtended);
                }
            }

            return true;
        }

        /// <summary>
        /// Calculate dimension of the diagram in soft floor packing style. Height dimension is dependent on
        /// number of device in the circuit
        /// </summary>
        /// <returns>
        /// calculated diagram height
        /// </returns>
        public double DiagramLength()
        {
            // Example: 5 devices with a gap of 2.0 give a length of 10.0.
            return sortedDeviceSet.Count * this.defaultSettings.DefaultDeviceVerticalGap;
        }

        private void UpdateDeviceLocations()
        {
            for (int index = 0; index < this.SortedDeviceSet.Count; index++)
            {
                SchematicDevice dev = this.SortedDeviceSet[index];

                if (index == 0)
                {
                    // A panel on a lower level than the first device uses the floor-line offset
                    // for a whole circuit; otherwise the vertical gap is used.
                    if (dev.FeederPanel.InstanceLevel.ProjectElevation < dev.InstanceLevel.ProjectElevation)
                    {
                        if (!this.IsPartialCircuit)
                        {
                            dev.Location = this.Location.Add(this.defaultSettings.DefaultDrawDirection.Multiply(this.defaultSettings.DefaultOffsetFromFloorLine));
                        }
                        else
                        {
                             if (this.PartialCircuitIndex == 0)
                             {
                                 dev.Location = this.Location.Add(this.defaultSettings.DefaultDrawDirection.Multiply(this.defaultSettings.DefaultDeviceVerticalGap));
                             }
                             else
                             {
                                 // A later part starts one circuit gap along the span direction
                                 // from the last device of the previous part, so
                                 // PreviousPartialNeighbour must already hold its devices and
                                 // locations.
                                 dev.Location = this.PreviousPartialNeighbour.SortedDeviceSet.Last().Location.Add(
                                     this.defaultSettings.CircuitSpanDirection.Multiply(this.defaultSettings.DefaultCircuitGap));
                             }
                        }
                    }
                    else
                    {
                        if (!this.IsPartialCircuit)
                        {
                            dev.Location = this.Location.Add(this.defaultSettings.DefaultDrawDirection.Multiply(this.defaultSettings.DefaultDeviceVerticalGap));
                        }
                        else
                        {
                             if (this.PartialCircuitIndex == 0)
                             {
                                 dev.Location = this.Location.Add(this.defaultSettings.DefaultDrawDirection.Multiply(this.defaultSettings.DefaultDeviceVerticalGap));
                             }
                             else
                             {
                                 dev.Location = this.PreviousPartialNeighbour.SortedDeviceSet.Last().Location.Add(
                                     this.defaultSettings.CircuitSpanDirection.Multiply(this.defaultSettings.DefaultCircuitGap));
                             }
                        }
                    }
                }
                else
                {
                    if (!this.IsPartialCircuit)
                    {
                        dev.Location = dev.Previous.Location.Add(this.defaultSettings.DefaultDrawDirection.Multiply(this.defaultSettings.DefaultDeviceVerticalGap));
                    }
                    else
                    {
                        // Odd parts run against the draw direction, so parts alternate up and down
                        // and the tail of each part sits next to the head of the next.
                        int sign = 1;
                        if ((this.PartialCircuitIndex % 2) != 0)
                        {
                            sign = -1;
                        }

                        dev.Location = dev.Previous.Location.Add(
                            this.defaultSettings.DefaultDrawDirection.Multiply(this.defaultSettings.DefaultDeviceVerticalGap * sign));
                    }
                }
            }
        }

        /// <summary>
        /// Creates a bound line between the two points, or null when the points are too close to form a line
        /// </summary>
        /// <param name="startPnt">
        /// start of the new line
        /// </param>
        /// <param name="endPnt">
        /// end of the new line
        /// </param>
        /// <returns>
        /// safe line OR null
        /// </returns>
        public static Line SafeLengthLine(XYZ startPnt, XYZ endPnt)
        {
            try
            {
                // CreateBound throws when the points are too close together; that case is turned
                // into null so callers can skip the segment.
                Line nLine = Autodesk.Revit.DB.Line.CreateBound(startPnt, endPnt);
                return nLine;
            }
            catch (Autodesk.Revit.Exceptions.ArgumentsInconsistentException)
            {
                return null;
            }
        }

        private void DrawReturnWirePartialCircuit(View view, SchematicDevice devLast)
        {
            // from device location
            bool lineToLevel = ((devLast.ParentCircuit.PartialCircuitIndex) % 2) != 0 || (devLast.ParentCircuit.SortedDeviceSet.Count == 1);

            // draw normal device if default setting is to make on device per line
            if (!lineToLevel)
            {
                this.DrawReturnWire(view, devLast);
                return;
            }

            XYZ dir = this.defaultSettings.DefaultDrawDirection;
            XYZ dirBase = this.defaultSettings.CircuitSpanDirection;
            Line circuitSpanLine = Autodesk.Revit.DB.Line.CreateUnbound(SchemaPanel.Location, dirBase);
            XYZ ve_d = devLast.Location;
            IntersectionResult ve_dP = circuitSpanLine.Project(ve_d);
            XYZ pointPointOnLine = ve_dP.XYZPoint;

            int drawDirection = 1;
            // Panel and circuit both flipped puts the wire end one panel width back against the
            // draw direction; panel flipped with the circuit not flipped leaves it on the span
            // line; an unflipped panel moves it one panel width forward.
            if (this.SchemaPanel.Orientation.IsFlipped && this.Orientation.IsFlipped)
            {
                drawDirection = -1;
            }
            else if (this.SchemaPanel.Orientation.IsFlipped && !this.Orientation.IsFlipped)
            {
                drawDirection = 0;
            }

            pointPointOnLine = pointPointOnLine.Add(this.defaultSettings.DefaultDrawDirection.Multiply(this.SchemaPanel.Orientation.AdjustedWidth * drawDirection));

            Line lineToDevLast = SafeLengthLine(pointPointOnLine, ve_d);
            if (lineToDevLast == null)
            {
                return;
            }

            // Trimming by the symbol outline keeps the wire from being drawn over the device.
            lineToDevLast = SchematicDevice.TrimByBBRecatngle(devLast.BuildDrawnSymbolBB(), lineToDevLast, ve_d);
            if (lineToDevLast != null)
            {
                double foot1mm = 0.00328084;
                XYZ ve_1 = lineToDevLast.GetEndPoint(0);
                XYZ ve_2 = lineToDevLast.GetEndPoint(1);
                ve_2 = ve_2.Add(lineToDevLast.Direction.Negate().Multiply(foot1mm));

                Line curveLine = SafeLengthLine(ve_1, ve_2);

                if (curveLine != null)
                {
                    SchematicPanel.DrawWire(this.defaultSettings, view, curveLine);
                }
            }
        }

        /// <summary>
        /// creates wires between devices and wires devices back to panel
        /// </summary>
        /// <param name="view"> transaction document </param>
        /// <param name="devLast"> final device of the circuit</param>
        private void DrawReturnWire(View view, SchematicDevice devLast)
        {
            // for patch: add wire line device direction | alternative: to circuit from device location
            XYZ dir = this.defaultSettings.DefaultDrawDirection;
            XYZ dirBase = this.defaultSettings.CircuitSpanDirection;

            int lineToLevel = 1;
            if (this.Orientation.IsFlipped)
            {
                lineToLevel = -1;
            }

            // The route leaves the device, goes half a vertical gap along the draw direction
            // (reversed when flipped), then a fifth of the circuit gap sideways, then across to
            // the panel's span line.
            XYZ ptLineStart = devLast.Location.Add(dir.Multiply(lineToLevel * this.defaultSettings.DefaultDeviceVerticalGap / 2.0));

            // seems that this is only necessary modification when flipping panel are not flipped
            XYZ ptPrior = ptLineStart.Add(dirBase.Multiply(this.defaultSettings.DefaultCircuitGap / 5.0));

            Line circuitSpanLine = Autodesk.Revit.DB.Line.CreateUnbound(SchemaPanel.Location, dirBase);

            IntersectionResult ve_dP = circuitSpanLine.Project(ptPrior);
            XYZ pointPointOnLine = ve_dP.XYZPoint;

            // overrite with panel location if main direction is flipped
            int drawDirection = 1;
            if (this.SchemaPanel.Orientation.IsFlipped && this.Orientation.IsFlipped)
            {
                drawDirection = -1;
            }
            else if (this.SchemaPanel.Orientation.IsFlipped && !this.Orientation.IsFlipped)
            {
                drawDirection = 0;
            }

            pointPointOnLine = pointPointOnLine.Add(this.defaultSettings.DefaultDrawDirection.Multiply(this.SchemaPanel.Orientation.AdjustedWidth * drawDirection));

            double foot1mm = 0.00328084;

            double deltaPoint = 0;

            // The wire starts at the symbol edge facing the drawing direction, plus one
            // millimetre; for any direction that is not along an axis the offset stays 0 and the
            // wire starts at the device origin.
            if (this.DrawingDirection.AngleTo(XYZ.BasisY) < 0.0001)
            {
                deltaPoint = Math.Abs(devLast.FamilySymbolBoundingBox.Max.Y);
            }
            else if (this.DrawingDirection.AngleTo(XYZ.BasisY.Negate()) < 0.0001)
            {
                deltaPoint = Math.Abs(devLast.FamilySymbolBoundingBox.Min.Y);
            }
            else if (this.DrawingDirection.AngleTo(XYZ.BasisX) < 0.0001)
            {
                deltaPoint = Math.Abs(devLast.FamilySymbolBoundingBox.Max.X);
            }
            else if (this.DrawingDirection.AngleTo(XYZ.BasisX.Negate()) < 0.0001)
            {
                deltaPoint = Math.Abs(devLast.FamilySymbolBoundingBox.Min.X);
            }

            CurveArray arr = new CurveArray();
            XYZ pt_9 = devLast.Location.Add(this.DrawingDirection.Multiply(deltaPoint + foot1mm));

            Line curveLine = SafeLengthLine(pt_9, ptLineStart);
            if (curveLine != null)
            {
                arr.Append(curveLine as Curve);
            }

            curveLine = SafeLengthLine(ptLineStart, ptPrior);
            if (curveLine != null)
            {
                arr.Append(curveLine as Curve);
            }

            curveLine = SafeLengthLine(ptPrior, pointPointOnLine);
            if (curveLine != null)
            {
                arr.Append(curveLine as Curve);
            }

            // Segments that were too short to form a line were left out of the array, so one to
            // three wires are drawn.
            foreach (Curve c in arr)
            {
                SchematicPanel.DrawWire(
                    this.defaultSettings,
                    view,
                    c as Line);
            }
        }
    }
}
