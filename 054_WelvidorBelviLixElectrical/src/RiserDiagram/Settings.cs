/*
 * Holds the layout options for drawing riser diagrams: the start point, the gaps, the floor-line
 * options, the wire and line styles, the ELV diagram mode, device grouping and partial-circuit
 * limits. Setting DefaultDrawDirection also derives CircuitSpanDirection. Setting the default
 * floor gap or floor line length resets its Calculated counterpart to the same value.
 */
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Electrical.RiserDiagram
{
    public class Settings
    {
        private double floorLineLength;
        private double floorGap;
        private XYZ drawDirection;
        private XYZ circuitSpanDirection;

        /// <summary>
        /// The defaults are a start at the origin, 0.10 for every gap and length, a floor line
        /// drawn, drawing upward along +Y, no wire or floor-line style ids, no ELV schematic, and
        /// splitting into partial circuits off with 10 devices per circuit. SchematicSymbols stays
        /// null until assigned, and SchematicDevice's constructor reads it.
        /// </summary>
        public Settings()
        {
            DefaultMainPanelStartX = 0.0;
            DefaultMainPanelStartY = 0.0;
            LayoutBasePoint = new XYZ(0.0, 0.0, 0.0);
            DefaultCircuitGap = 0.10;
            DefaultPanelVerticalGap = 0.10;
            DefaultDeviceVerticalGap = 0.10;
            DefaultOffsetFromFloorLine = 0.10;
            DrawFloorLine = true;
            DefaultFloorGap = 0.10;
            DefaultFloorLineLength = 0.10;
            DefaultNetworkGap = 0.10;
            WireFamilySymbolId = null;
            FloorLineStyle = null;
            DrawReturnWiresForCircuits = false; // According specs do not draw
            ShowNumberOfDevices = false;
            ELVDiagramType = TypeOfELVSchematic.NotELVSchematic;
            DrawReturnWiresForCircuits = false;
            DefaultDrawDirection = new XYZ(0.0, 1.0, 0.0);
            DeviceGroups = null;
            ContentFolderPath = null;
            SplitToPartialCircuits = false;
            MaxNmbOfDevicesPerCircuit = 10;
        }

        public double DefaultMainPanelStartX { get; set; }

        public double DefaultMainPanelStartY { get; set; }

        public XYZ DefaultDrawDirection
        {
            get
            {
                return drawDirection;
            }

            // The span direction is the draw direction crossed with +Z, so +Y gives (1,0,0) and +X
            // gives (0,-1,0). For -Y the cross product is (-1,0,0), which is negated back to
            // (1,0,0), so drawing up or down spans circuits the same way.
            set
            {
                drawDirection = value;
                circuitSpanDirection = drawDirection.CrossProduct(XYZ.BasisZ);

                if (drawDirection.AngleTo(XYZ.BasisY.Negate()) < 0.001)
                {
                    circuitSpanDirection = circuitSpanDirection.Negate();
                }
            }
        }

        public XYZ CircuitSpanDirection
        {
            get
            {
                return circuitSpanDirection;
            }
        }

        public SymbolSettings SchematicSymbols { get; set; }

        public XYZ LayoutBasePoint { get; set; }

        public double DefaultCircuitGap { get; set; }

        public double DefaultPanelVerticalGap { get; set; }

        public double DefaultDeviceVerticalGap { get; set; } // Unit is decmal foots (feet)

        public bool IsSeperatedToFloors { get; set; }

        public double DefaultOffsetFromFloorLine { get; set; }

        public bool DrawFloorLine { get; set; }

        public double DefaultFloorGap
        {
            get
            {
                return floorGap;
            }
            set
            {
                // Assigning the default also overwrites CalculatedFloorGap, so any calculated
                // value must be set after this.
                floorGap = value;
                CalculatedFloorGap = floorGap;
            }
        }

        public double CalculatedFloorGap { get; set; }

        public double DefaultFloorLineLength { get
            {
                return floorLineLength;
            }
            set
            {
                // Like the floor gap, this resets CalculatedFloorLineLength to the new default.
                floorLineLength = value;
                CalculatedFloorLineLength = floorLineLength;
            }
        }

        public double CalculatedFloorLineLength { get; set; }

        public double DefaultNetworkGap { get; set; }

        public ElementId WireFamilySymbolId { get; set; }

        public ElementId FloorLineStyle { get; set; }

        public TypeOfELVSchematic ELVDiagramType { get; set; }

        public bool ShowNumberOfDevices { get; set; }

        public bool DrawReturnWiresForCircuits { get; set; }

        public bool IsMaintainBaseDirection { get; set; }

        /// <summary>
        /// MarkNumberOfSimilar looks devices up here by unique id to choose a group tag over a text
        /// note.
        /// </summary>
        public Common.Data.Serialization.ElementGroups DeviceGroups { get; set; }

        /// <summary>
        /// Base folder under whose Design subfolder the group tag family file is looked for.
        /// </summary>
        public string ContentFolderPath { get; set; }

        public bool SplitToPartialCircuits { get; set; }

        public int MaxNmbOfDevicesPerCircuit { get; set; }
    }
}
