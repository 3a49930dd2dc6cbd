/*
 * Represents one electrical device in a riser or schematic diagram. It picks a 2D symbol for the
 * device's family type from the shared Settings and sizes its footprint from that symbol's
 * bounding box. Once it is placed and linked to its Previous and Next neighbours in a
 * ParentCircuit, it draws the symbol and the wire that joins it to the network. Draw places and,
 * if needed, mirrors the symbol, can label the count of similar devices, and then chooses between
 * two wiring routines. Location, Orientation, FeederPanel, ParentCircuit and the neighbour links
 * must be set before Draw, and the bounding-box route reads Previous.DrawnSymbol, so the previous
 * device must already be drawn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welvidor.BelviLix.Electrical.Element;
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Element;
using Welvidor.BelviLix.Common.Element;
using Welvidor.RevitAPI.Geometry;

namespace Welvidor.BelviLix.Electrical.RiserDiagram
{

    /// <summary>
    /// Serves both as a leaf in the diagram-item tree, whose parent is the feeder panel, and as
    /// linking data that ties the drawn symbol and wire back to the model device and its circuit by
    /// unique id.
    /// </summary>
    public class SchematicDevice : IDiagramItem, ISchematicLinkingData
    {
        /// <summary>
        /// Bounding box of the symbol type, not of a placed instance. It is refreshed each time
        /// SchematicSymbol is set and is null when the type reports no box.
        /// </summary>
        private BoundingBoxXYZ twoDFamilySymbolBoundingBox;
        private SchematicSymbol twoDRfaSymbol;
        /// <summary>
        /// Shared settings that supply the symbol lookup, the draw and span directions, the gaps
        /// and the grouping options read during drawing.
        /// </summary>
        private Settings defaultSettings;

        public SchematicDevice(ElectricalDevice partIn, Settings defaultSettingsIn)
        {
            ElcPart = partIn;
            // Row and Column start at -1, which marks a device not yet placed in the layout grid.
            Row = -1;
            Column = -1;
            Orientation = new SchematicOrientation(0.0, 0.0, 1.0, 1.0);
            // Default value for adjusted is to draw nothing
            Orientation.AdjustedLength = 0.0;
            Orientation.AdjustedWidth = 0.0;
            defaultSettings = defaultSettingsIn;
            // The symbol is looked up by the instance's family type id through the SchematicSymbol
            // setter, which replaces the zero adjusted size with the symbol's extent.
            // defaultSettings must therefore be assigned first.
            SchematicSymbol = defaultSettings.SchematicSymbols.SymbolByProduct(ElcPart.Instance.Symbol.Id);
        }

        public ElectricalDevice ElcPart
        {
            get;
            private set;
        }

        public int Row
        {
            get;
            set;
        }

        public int Column
        {
            get;
            set;
        }

        public BoundingBoxXYZ FamilySymbolBoundingBox
        {
            get
            {
                return twoDFamilySymbolBoundingBox;
            }
        }

        public double SymbolLength
        {
            get;
            set;
        }

        public double SymbolWidth
        {
            get;
            set;
        }

        public SchematicDevice Previous
        {
            get;
            set;
        }

        public SchematicDevice Next
        {
            get;
            set;
        }

        public SchematicCircuit ParentCircuit
        {
            get;
            set;
        }

        /// <summary>
        /// Position in the circuit's device order. Zero marks the first device, which draws the
        /// wire toward the feeder panel and records WireLineInstanceId.
        /// </summary>
        public int OrderIndexInSchemaCircuit
        {
            get;
            set;
        }

        /// <summary>
        /// Count written beside the symbol by MarkNumberOfSimilar, either as a text note or through
        /// a group tag.
        /// </summary>
        public int NumberOfSimilar
        {
            get;
            set;
        }

        /// <summary>
        /// Devices are leaves: SubItems returns null rather than an empty sequence, and HasSubItems
        /// is always false.
        /// </summary>
        public IEnumerable<IDiagramItem> SubItems
        {
            get
            {
                return null;
            }
        }

        public bool HasSubItems
        {
            get
            {
                return false;
            }
        }

        public IDiagramItem ParentItem => FeederPanel;

        public virtual IElementBased ElementReference => ElcPart;

        /// <summary>
        /// Uses the device's own level when it has one and otherwise falls back to the feeder
        /// panel's level. DrawConnectors compares the two levels' elevations.
        /// </summary>
        public Autodesk.Revit.DB.Level InstanceLevel 
        {
            get
            {
                if (ElcPart.InstanceLevelId != ElementId.InvalidElementId)
                {
                    return ElcPart.Instance.Document.GetElement(ElcPart.InstanceLevelId) as Autodesk.Revit.DB.Level;
                }


                return FeederPanel.InstanceLevel as Autodesk.Revit.DB.Level;
            }
        }

        public RevitAPI.Element.ObjectId InstanceUniqueId
        {
            get
            {
                return new RevitAPI.Element.ObjectId(string.Empty, ElcPart.Instance.UniqueId);
            }
        }

        /// <summary>
        /// The null-conditional chain gives an id whose unique-id part is null for a device with no
        /// circuit, instead of throwing.
        /// </summary>
        public RevitAPI.Element.ObjectId CircuitUniqueId
        {
            get
            {
                return new RevitAPI.Element.ObjectId(string.Empty, ElcPart?.Circuit?.UniqueId);
            }
        }

        public SchematicOrientation Orientation
        {
            get;
            private set;
        }

        /// <summary>
        /// Location is stored in Orientation as LocationRight (X) and LocationUp (Y). Z always
        /// reads as 0, and setting Location ignores value.Z.
        /// </summary>
        public XYZ Location
        {
            get
            {
                return new XYZ(Orientation.LocationRight, Orientation.LocationUp, 0);
            }
            set
            {
                Orientation.LocationRight = value.X;
                Orientation.LocationUp = value.Y;
            }
        }

        /// <summary>
        /// Draw sets this to the instance created before any mirroring. BuildDrawnSymbolBB reads
        /// it, so Draw must run first.
        /// </summary>
        public FamilyInstance DrawnSymbol
        {
            get;
            set;
        }

        public SchematicPanel FeederPanel
        {
            get;
            set;
        }

        /// <summary>
        /// Setting a symbol reads the type's bounding box with no view. The X extent becomes
        /// SymbolLength and the Y extent SymbolWidth, both copied into Orientation's adjusted size;
        /// for example, a box from (-0.1,-0.05) to (0.1,0.05) gives 0.2 by 0.1. Without a box, a
        /// 0.05 by 0.05 size is used and SymbolLength and SymbolWidth keep their earlier values.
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
                    SymbolLength = twoDFamilySymbolBoundingBox.Max.X - twoDFamilySymbolBoundingBox.Min.X;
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

        /// <summary>
        /// Unique id of the placed symbol, which is the mirrored instance when mirroring happened.
        /// Draw sets it.
        /// </summary>
        public RevitAPI.Element.ObjectId TwoDSymbolInstanceId { get; private set; }

        /// <summary>
        /// Unique id of a wire drawn by a device whose order index is 0. Other devices never set
        /// it.
        /// </summary>
        public RevitAPI.Element.ObjectId WireLineInstanceId { get; private set; }

        public ElementId WireFamilySymbolId { get; set; }

        /// <summary>
        /// Fixed clearance added between symbol edges and wire ends. DrawConnectorsByBB also uses
        /// it as the minimum wire length.
        /// </summary>
        public static double DefaultExtraGap()
        {
            return 0.00328084;
        }

        /// <summary>
        /// Draws device and line between
        /// </summary>
        /// <param name="view"></param>
        /// <param name="leftBottomCorner"></param>
        public void Draw(View view, XYZ leftBottomCorner, bool drawWire)
        {
            FamilyInstance fir = DocumentExtension.NewFamilyInstance(view.Document, leftBottomCorner, twoDRfaSymbol.FamilySymbol, view);
            DrawnSymbol = fir;

            // A reflecting drawing transform mirrors the new symbol about a plane through
            // leftBottomCorner whose normal is the transform's negated Y basis. The mirror is made
            // without a copy, and the instance is fetched again from the returned ids.
            if (Orientation.DrawingDirectionTransform != null && Orientation.DrawingDirectionTransform.HasReflection)
            {
                List<ElementId> instancesToMirror = new List<ElementId>();
                instancesToMirror.Add(fir.Id);

                ICollection<ElementId> mirroredSymbol = ElementTransformUtils.MirrorElements(fir.Document, instancesToMirror, 
                    Plane.CreateByNormalAndOrigin(Orientation.DrawingDirectionTransform.BasisY.Negate(), leftBottomCorner), false);
                fir = mirroredSymbol.Select(view.Document.GetElement).FirstOrDefault() as FamilyInstance;
            }

            TwoDSymbolInstanceId = new RevitAPI.Element.ObjectId(string.Empty, fir.UniqueId);

            // The similar-count label appears only for host-and-object-type ELV diagrams with
            // ShowNumberOfDevices on. It is placed relative to Location, not leftBottomCorner.
            if (defaultSettings.ELVDiagramType == TypeOfELVSchematic.HostsAndEachObjectType && defaultSettings.ShowNumberOfDevices)
            {
                MarkNumberOfSimilar(Location, fir);
            }
            
            if (drawWire == true)
            {
                // Is single circuit OR first part of partial circuit, and the first device in the circuits first part then draw
                if (ParentCircuit.IsPartialCircuit == false)
                {
                    DrawConnectors(view);
                }
                else
                {
                    if ((ParentCircuit.PartialCircuitIndex == 0) && (OrderIndexInSchemaCircuit == 0))
                    {
                        DrawConnectors(view);
                    }
                    else
                    {
                        DrawConnectorsByBB(view);
                    }
                }
            }
        }

        /// <summary>
        /// Build BB based on the current drawn symbol and if it has been mirror
        /// </summary>
        /// <returns></returns>
        public Line[] BuildDrawnSymbolBB()
        {
            FamilyInstance fir = DrawnSymbol;
            Autodesk.Revit.DB.View view = fir.Document.GetElement(fir.OwnerViewId) as Autodesk.Revit.DB.View;
            // Regenerates the document first so the view bounding box takes account of the
            // instance just placed or mirrored.
            fir.Document.Regenerate();
            BoundingBoxXYZ bb = fir.get_BoundingBox(view);

            // The box is flattened to Z=0 and returned as four bound lines in counter-clockwise
            // order: bottom, right, top, left.
            XYZ min1 = new XYZ(bb.Min.X, bb.Min.Y, 0.0);
            XYZ min2 = new XYZ(bb.Max.X, bb.Min.Y, 0.0);

            XYZ max1 = new XYZ(bb.Max.X, bb.Max.Y, 0.0);
            XYZ max2 = new XYZ(bb.Min.X, bb.Max.Y, 0.0);

            Line[] rectangle = new Line[4];
            rectangle[0] = Line.CreateBound(min1, min2);
            rectangle[1] = Line.CreateBound(min2, max1);
            rectangle[2] = Line.CreateBound(max1, max2);
            rectangle[3] = Line.CreateBound(max2, min1);

            return rectangle;
        }

        /// <summary>
        /// Mark the number of similar next to the group of similar
        /// </summary>
        /// <param name="location"></param>
        /// <param name="symbolInstance"></param>
        private void MarkNumberOfSimilar(XYZ location, FamilyInstance symbolInstance)
        {
            // A little hazzle to get text box type
            FilteredElementCollector collector = new FilteredElementCollector(symbolInstance.Document);
            // Takes the first text note type the collector finds. Its text size feeds the gap
            // below, and it is the type used for the note.
            var textNoteType = collector.OfClass(typeof(TextNoteType)).ToElements().Cast<TextNoteType>().FirstOrDefault();

            XYZ txtPoint = location;
            double gap = DefaultExtraGap();

            // Use location relative to the winde direction for out numbers
            if (defaultSettings.DefaultDrawDirection.AngleTo(XYZ.BasisX) < 0.0001)
            {
                double txtHeight = textNoteType.get_Parameter(BuiltInParameter.TEXT_SIZE).AsDouble();
                gap += (Math.Abs(ParentCircuit.LargestInCircuitSpanDirection.FamilySymbolBoundingBox.Max.Y) + txtHeight);
            }
            else
            {
                gap += Math.Abs(ParentCircuit.LargestInCircuitSpanDirection.FamilySymbolBoundingBox.Min.X);
            }
            
            // The label point moves against CircuitSpanDirection by the gap.
            txtPoint = txtPoint.Subtract(defaultSettings.CircuitSpanDirection.Multiply(gap));

            // Devices that belong to a defined device group get a tag on the symbol. All other
            // devices get a plain text note.
            if (defaultSettings.DeviceGroups.FindGroup(ElcPart.ApiElement.UniqueId) != null)
            {
                AddTag(txtPoint, symbolInstance);
            }
            else
            {
                AddTextNoteToNumberOfSimilar(textNoteType, txtPoint, symbolInstance);
            }

        }

        /// <summary>
        /// Creates a left-aligned text note in the symbol's owner view that shows NumberOfSimilar.
        /// </summary>
        private void AddTextNoteToNumberOfSimilar(TextNoteType textNoteType, XYZ txtPoint, FamilyInstance symbolInstance)
        {
            TextNoteOptions textNoteOpt = new TextNoteOptions();
            textNoteOpt.TypeId = textNoteType.Id;
            textNoteOpt.HorizontalAlignment = HorizontalTextAlignment.Left;

            TextNote.Create(symbolInstance.Document, symbolInstance.OwnerViewId, txtPoint, NumberOfSimilar.ToString(), textNoteOpt);
        }

        private void AddTag(XYZ location, FamilyInstance symbolInstance)
        {
            string symbolName = "MC Riser Diagram Group Tag";
            // Looks for the tag family by its fixed name among the detail component tags and, if
            // it is absent, loads it from the Design subfolder of ContentFolderPath. If the family
            // is still missing, no tag is drawn.
            Family tagFamily = symbolInstance.Document.Family(BuiltInCategory.OST_DetailComponentTags, symbolName);
            if (tagFamily == null)
            {
                string rfaFile = defaultSettings.ContentFolderPath + @"\Design\" + symbolName + ".rfa";
                RevitAPI.FamilyDocument.FamilyLoadOptions options = new RevitAPI.FamilyDocument.FamilyLoadOptions(true);
                symbolInstance.Document.LoadFamily(rfaFile, options, out tagFamily);
            }

            if (tagFamily == null)
            {
                return;
            }

            // Prefers a type whose name equals the family name and otherwise uses whatever
            // LookupSymbol returns.
            FamilySymbol tagSymbol = null;
            foreach (FamilySymbol symbol in tagFamily.Symbols())
            {
                if (symbol.Name.Equals(symbolName))
                {
                    tagSymbol = symbol;
                    break;
                }
            }

            if (tagSymbol == null)
            {
                tagSymbol = tagFamily.LookupSymbol();
            }

            if (tagSymbol == null)
            {
                return; // Can no draw tag
            }

            // Tags the symbol instance by category at the given point with no leader, and then may
            // change the tag to the chosen type.
            Reference reference = new Reference(symbolInstance);
            IndependentTag tag = IndependentTag.Create(symbolInstance.Document, symbolInstance.OwnerViewId, 
                reference, false, TagMode.TM_ADDBY_CATEGORY, TagOrientation.Horizontal, location);

            if (tag.Id != tagSymbol.Id)
            {
                tag.ChangeTypeId(tagSymbol.Id);
            }
        }

        /// <summary>
        /// Trims the line to the bounding box rectangle and tells end which is
        /// in the BB
        /// </summary>
        /// <param name="rectangle"></param>
        /// <param name="line"></param>
        /// <param name="trimmingEnd">End which is falls on the BB of the rectangle</param>
        /// <returns></returns>
        public static Line TrimByBBRecatngle(Line[] rectangle, Line line, XYZ trimmingEnd)
        {
            // Uses the first side, in array order, whose NearestIntersection with the line for
            // trimmingEnd is not null. Null sides are skipped, and a line with no hit returns
            // null.
            XYZ intersection = null;

            foreach (Line side in rectangle)
            {
                if (side == null)
                {
                    continue;
                }

                intersection = side.NearestIntersection(line, trimmingEnd);
                if (intersection != null)
                {
                    break;
                }
            }

            if (intersection == null)
            {
                return null;
            }

            // Keeps the end of the line that is not at trimmingEnd, so the result runs from the
            // far end to the intersection. For example, a line from (0,0) to (5,0) with
            // trimmingEnd (5,0) and an intersection at (4,0) gives (0,0)-(4,0).
            XYZ start = line.GetEndPoint(0);
            // If distance is smaller than 1e-06 the line is not long enough
            if (trimmingEnd.DistanceTo(start) < 0.000001)
            {
                start = line.GetEndPoint(1);
            }

            // CreateBound throws when the kept end and the intersection are too close together,
            // and that case returns null just like a miss.
            try
            {
                Line trimmedLine = Line.CreateBound(start, intersection);
                return trimmedLine;
            }
            catch (Autodesk.Revit.Exceptions.ArgumentsInconsistentException)
            {
                // Got this error on R2016 and 2017 build
                return null;
            }
        }

        private void DrawConnectorsByBB(View view)
        {
            // A device with no predecessor has nothing to connect to, so nothing is drawn.
            if (Previous == null)
            {
                return;
            }

            Line[] thisRectangle = BuildDrawnSymbolBB();
            Line[] previousRectangle = Previous.BuildDrawnSymbolBB();

            // Starts from the centre-to-centre line from this device to Previous. The end at
            // Previous is trimmed to Previous's box first, then the end at this device is trimmed
            // to this box, leaving a segment that runs between the two box edges.
            Line line = SchematicCircuit.SafeLengthLine(this.Location, Previous.Location);
            if (line == null)
            {
                return;
            }

            line = TrimByBBRecatngle(previousRectangle, line, Previous.Location);
            if (line != null)
            {
                line = TrimByBBRecatngle(thisRectangle, line, this.Location);
            }

            if (line != null)
            {
                XYZ start = line.GetEndPoint(0);
                XYZ end = line.GetEndPoint(1);

                // Both ends move inward by DefaultExtraGap so the wire stops short of each symbol.
                // If the box edges are less than three gaps apart, under one gap of length remains
                // and no wire is drawn.
                start = start.Add(line.Direction.Multiply(DefaultExtraGap()));
                end = end.Add(line.Direction.Negate().Multiply(DefaultExtraGap()));

                if (start.DistanceTo(end) < DefaultExtraGap())
                {
                    return;
                }

                line = SchematicCircuit.SafeLengthLine(start, end);
                if (line != null)
                {
                    FamilyInstance wire = SchematicPanel.DrawWire(defaultSettings, view, line);

                    // Only the first device of a partial circuit records the wire id here.
                    if ((ParentCircuit.IsPartialCircuit == true) && (OrderIndexInSchemaCircuit == 0) && (wire != null))
                    {
                        WireLineInstanceId = new RevitAPI.Element.ObjectId(string.Empty, wire.UniqueId);
                    }
                }
            }
        }

        private void DrawConnectors(View view)
        {
            // offset is the distance from this Location to the symbol edge that faces the previous
            // device or the network; previousOffset is the same for Previous's facing edge, and
            // each includes DefaultExtraGap. Only the four axis directions choose a box side; any
            // other direction leaves both at 0. For example, drawing along +Y with this Min.Y at
            // -0.05 gives 0.05328084.
            double offset = 0.0;
            double previousOffset = 0.0;

            // Draw from device to network
            if (ParentCircuit.DrawingDirection.AngleTo(XYZ.BasisY) < 0.0001)
            {
                offset = Math.Abs(FamilySymbolBoundingBox.Min.Y) + DefaultExtraGap();
                if (Previous != null)
                {
                    previousOffset = Math.Abs(Previous.FamilySymbolBoundingBox.Max.Y) + DefaultExtraGap();
                }
            }
            else if (ParentCircuit.DrawingDirection.AngleTo(XYZ.BasisY.Negate()) < 0.0001)
            {
                offset = Math.Abs(FamilySymbolBoundingBox.Max.Y) + DefaultExtraGap();
                if (Previous != null)
                {
                    previousOffset = Math.Abs(Previous.FamilySymbolBoundingBox.Min.Y) + DefaultExtraGap();
                }
            }
            else if (ParentCircuit.DrawingDirection.AngleTo(XYZ.BasisX) < 0.0001)
            {
                offset = Math.Abs(FamilySymbolBoundingBox.Min.X) + DefaultExtraGap();
                if (Previous != null)
                {
                    previousOffset = Math.Abs(Previous.FamilySymbolBoundingBox.Max.X) + DefaultExtraGap();
                }
            }
            else if (ParentCircuit.DrawingDirection.AngleTo(XYZ.BasisX.Negate()) < 0.0001)
            {
                offset = Math.Abs(FamilySymbolBoundingBox.Max.X) + DefaultExtraGap();
                if (Previous != null)
                {
                    previousOffset = Math.Abs(Previous.FamilySymbolBoundingBox.Min.X) + DefaultExtraGap();
                }
            }

            XYZ startPoint = null;
            XYZ endPoint = null;

            // The first device of a circuit that is not split, or of the first partial circuit,
            // connects to the feeder panel. It projects its Location onto the unbounded line
            // through the panel's Location along CircuitSpanDirection and starts the wire offset
            // toward that foot point.
            if ((OrderIndexInSchemaCircuit == 0) 
                && (ParentCircuit.IsPartialCircuit == false || ParentCircuit.PartialCircuitIndex == 0)) // ensure that first part with multiple partial circuit is fine
            {
                XYZ d = this.defaultSettings.CircuitSpanDirection;
                Line centerLine = Line.CreateUnbound(FeederPanel.Location, d);
                IntersectionResult result = centerLine.Project(this.Location);
                XYZ p = result.XYZPoint;

                XYZ projDir = p.Subtract(this.Location).Normalize();
                startPoint = this.Location.Add(projDir.Multiply(offset));

                // The wire ends exactly at the foot point when the panel is flipped but the
                // circuit is not, or when panels are moved to levels and the panel's level is
                // higher than the device's. Otherwise it stops short of the foot point, back
                // toward the device, by the panel's adjusted width.
                if ((FeederPanel.Orientation.IsFlipped == true) && (ParentCircuit.Orientation.IsFlipped == false))
                {
                    endPoint = p;
                }
                else if (FeederPanel.Orientation.IsMovedToLevels)
                {
                    // Only if the distance / level elevation is larger
                    if (FeederPanel.InstanceLevel.ProjectElevation > InstanceLevel.ProjectElevation)
                    {
                        endPoint = p;
                    }
                    else
                    {
                        endPoint = p.Add(projDir.Negate().Multiply(FeederPanel.Orientation.AdjustedWidth));
                    }
                }
                else
                {
                    endPoint = p.Add(projDir.Negate().Multiply(FeederPanel.Orientation.AdjustedWidth));
                }
            }
            else
            {
                // In partial circuit the wire from networt to the beginning of the circuit is drawn
                // with the first device drawing routine
                if (OrderIndexInSchemaCircuit == 0 && ParentCircuit.PartialCircuitIndex > 0)
                {
                    // Later partial circuits connect centre to centre from the last device of the
                    // preceding partial circuit, with no offsets.
                    SchematicDevice last = ParentCircuit.PreviousPartialNeighbour.SortedDeviceSet.Last<SchematicDevice>();
                    startPoint = last.Location;
                    endPoint = this.Location;
                }
                else if (Previous != null)
                {
                    // The wire runs along the line between the two Locations, from this symbol's
                    // facing edge to Previous's facing edge, each pulled in by its own offset.
                    XYZ projDir = Previous.Location.Subtract(this.Location).Normalize();
                    startPoint = this.Location.Add(projDir.Multiply(offset));
                    endPoint = Previous.Location.Add(projDir.Negate().Multiply(previousOffset));
                }
                else
                {
                    // Not used in the RPCD because the first device will always have next and not previous, but in RD previous is null
                    XYZ direction = this.defaultSettings.DefaultDrawDirection.Negate();

                    // The wire ends DefaultDeviceVerticalGap behind Location, against the draw
                    // direction. Only +X, +Y and -Y are handled here; any other direction leaves
                    // both points unset.
                    if (Math.Abs(this.defaultSettings.DefaultDrawDirection.X - 1) < 0.0001)
                    {
                        startPoint = this.Location.Add(direction.Multiply(offset));
                        endPoint = new XYZ(Orientation.LocationRight - defaultSettings.DefaultDeviceVerticalGap, Orientation.LocationUp, 0);
                    }
                    else if (Math.Abs(this.defaultSettings.DefaultDrawDirection.Y - 1) < 0.0001)
                    {
                        startPoint = this.Location.Add(direction.Multiply(offset));
                        endPoint = new XYZ(Orientation.LocationRight, Orientation.LocationUp - defaultSettings.DefaultDeviceVerticalGap, 0);
                    }
                    else if (Math.Abs(this.defaultSettings.DefaultDrawDirection.Y + 1) < 0.0001)
                    {
                        startPoint = this.Location.Add(direction.Multiply(offset));
                        endPoint = new XYZ(Orientation.LocationRight, Orientation.LocationUp + defaultSettings.DefaultDeviceVerticalGap, 0);
                    }
                }
            }

            // SafeLengthLine can return null, and then no wire is drawn. Only devices with order
            // index 0 keep the id of the wire they draw.
            Line line = SchematicCircuit.SafeLengthLine(startPoint, endPoint);
            if (line != null)
            {
                FamilyInstance ffi = SchematicPanel.DrawWire(defaultSettings, view, line);

                if ((OrderIndexInSchemaCircuit == 0) && (ffi != null))
                {
                    WireLineInstanceId = new RevitAPI.Element.ObjectId(string.Empty, ffi.UniqueId);
                }
            }
        }
    }
}
