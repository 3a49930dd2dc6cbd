/*
 * Holds the data model for generic AHU units: overall size, four air connections and shared
 * component options, plus a connector snapshot type for geometry read from a placed instance.
 * GenericAHUData is the root, and its constructor builds one GenericAHUConnectionData per air
 * system and one GenericAHUCommonData, so a fresh object has no null sub-objects. Text fields
 * start as empty strings rather than null, and each is paired with a bool flag that says whether
 * that component is present. The fields marked NonSerialized, the Revit id and the modify flag,
 * are dropped by serializers that honour the attribute and have to be set again after loading.
 */
using System;

namespace SelvaLin
{
    public class GAHUPredefined
    {
        /// <summary>
        /// Parameter names used for the unit's length, width and height.
        /// </summary>
        public static String AHULengthStr = "MC Length";
        public static String AHUWidthStr = "MC Width";
        public static String AHUHeightStr = "MC Height";
    }

    [Serializable]
    public class GenericAHUConnectionData
    {
        /// <summary>
        /// The air system this connection serves, fixed by the constructor argument.
        /// </summary>
        public AHUSystemEnum SystemEnum;
        public bool IsRectangular;
        public double Width;
        public double Height;
        public double Diameter;
        public AHUSideEnum AHUSide;
        /// <summary>
        /// Row and column position on the unit side; -1 means no position has been chosen yet.
        /// </summary>
        public int AHUSideRow;
        public int AHUSideColumn;
        public double Pressuedrop;
        public double Flow;
        public bool IfZoneHeader;
        public String ZoneHeader;
        public bool IfFilterSection;
        public String FilterSection;
        public bool IfSilencer;
        public String Silencer;
        public bool IfDamper;
        public String Damper;
        public bool IfOther;
        public String Other;
        /// <summary>
        /// Excluded from serialized data. With a formatter that skips constructors, a restored
        /// object reads false here rather than the constructor's true.
        /// </summary>
        [System.NonSerializedAttribute]
        public bool IfCanModified;

        /// <summary>
        /// Only systemType varies between instances. Every connection starts rectangular with zero
        /// size, zero flow and zero pressure drop, an unknown side, no row or column, and all
        /// optional components switched off.
        /// </summary>
        public GenericAHUConnectionData(AHUSystemEnum systemType)
        {
            IsRectangular = true;
            Width = 0.0;
            Height = 0.0;
            Diameter = 0.0;
            AHUSide = AHUSideEnum.Unknow;
            AHUSideRow = -1;
            AHUSideColumn = -1;
            Pressuedrop = 0.0;
            Flow = 0.0;
            IfZoneHeader = false;
            String s = "";
            ZoneHeader = s;
            IfFilterSection = false;
            FilterSection = s;
            IfSilencer = false;
            Silencer = s;
            IfDamper = false;
            Damper = s;
            IfOther = false;
            Other = s;
            IfCanModified = true;

            Width = 0.0;
            Height = 0.0;
            Diameter = 0.0;
            SystemEnum = systemType;
            IfCanModified = true;
            AHUSide = AHUSideEnum.Unknow;
        }
    }

    [Serializable]
    public class GenericAHUCommonData
    {
        public bool IfHeatExchanger;
        public String HeatExchanger;
        public bool IfHeater;
        public String Heater;
        public bool IfCooling;
        public String Cooling;
        public bool IfInspection;
        public String Inspection;
        public bool IfControlSystem;
        public String ControlSystem;
        public String Other;

        public GenericAHUCommonData()
        {
            IfHeatExchanger = false;
            String s = "";
            HeatExchanger = s;
            IfHeater = false;
            Heater = s;
            IfCooling = false;
            Cooling = s;
            IfInspection = false;
            Inspection = s;
            IfControlSystem = false;
            ControlSystem = s;
            Other = s;
        }
    }

    [Serializable]
    public class GenericAHUData
    {
        /// <summary>
        /// -1 means the data is not yet tied to a Revit element. The value is not serialized, so it
        /// must be refreshed from the model after loading.
        /// </summary>
        [System.NonSerializedAttribute]
        public Int64 RevitID;
        public String UnitName;
        public String Description;
        public int Length;
        public int Width;
        public int Height;
        public bool IfOutdoorAir;
        public bool IfSupplyAir;
        public bool IfExtractAir;
        public bool IfExhaustAir;
        public FlowUnitEnum FlowUnit;
        public GenericAHUConnectionData OutdoorAirConnection;
        public GenericAHUConnectionData SupplyAirConnection;
        public GenericAHUConnectionData ExtractAirConnection;
        public GenericAHUConnectionData ExhaustAirConnection;
        public GenericAHUCommonData AHUCommonData;
        public int PartClassId;
        public String ClassificationGuid;

        public GenericAHUData()
        {
            RevitID = -1;
            // A new unit starts with a nonzero box size, all four connections enabled, and flow
            // measured in litres per second.
            Length = 3000;
            Width = 1000;
            Height = 1500;
            IfOutdoorAir = true;
            IfSupplyAir = true;
            IfExtractAir = true;
            IfExhaustAir = true;
            FlowUnit = FlowUnitEnum.LitersPerSecond;
            // Each connection is created with its own system value, so the four connection objects
            // can be told apart by SystemEnum alone.
            OutdoorAirConnection = new GenericAHUConnectionData(AHUSystemEnum.OutdoorAir);
            SupplyAirConnection = new GenericAHUConnectionData(AHUSystemEnum.SupplyAir);
            ExtractAirConnection = new GenericAHUConnectionData(AHUSystemEnum.ExtractAir);
            ExhaustAirConnection = new GenericAHUConnectionData(AHUSystemEnum.ExhaustAir);
            AHUCommonData = new GenericAHUCommonData();
            FlowUnit = FlowUnitEnum.LitersPerSecond;
        }
    }

    /// <summary>
    /// A plain record of a position index with a width and height. It has no constructor, so the
    /// numbers start at zero.
    /// </summary>
    public class GenericAHUExistPositionData
    {
        public int Position;
        public double Width;
        public double Height;
    }


    /// <summary>
    /// Copies connector values into plain fields. Width, Height and Radius are all stored whatever
    /// Shape says, so readers must check Shape to know which of them apply.
    /// </summary>
    public class ConnectorDataByInstanceCS
    {
        public Autodesk.Revit.DB.XYZ Origin;
        public Autodesk.Revit.DB.XYZ HostFaceNormal;
        public Autodesk.Revit.DB.XYZ XDir;
        public Autodesk.Revit.DB.ConnectorProfileType Shape;
        public Double Width;
        public Double Height;
        public Double Radius;
        public bool IsConnected;
        public Autodesk.Revit.DB.Mechanical.DuctSystemType SystemType;
        public Autodesk.Revit.DB.FlowDirectionType FlowDirection;

        public ConnectorDataByInstanceCS(Autodesk.Revit.DB.XYZ originIn, Autodesk.Revit.DB.XYZ hostFaceNormalIn, Autodesk.Revit.DB.XYZ xDirIn, bool isConnectedIn, Autodesk.Revit.DB.ConnectorProfileType shapeIn, Double widthIn, Double heightIn, Double radiusIn, Autodesk.Revit.DB.Mechanical.DuctSystemType systemTypeIn, Autodesk.Revit.DB.FlowDirectionType flowDirection)
        {
            this.Origin = originIn;
            this.HostFaceNormal = hostFaceNormalIn;
            this.XDir = xDirIn;
            this.IsConnected = isConnectedIn;
            this.Shape = shapeIn;
            this.Width = widthIn;
            this.Height = heightIn;
            this.Radius = radiusIn;
            this.SystemType = systemTypeIn;
            this.FlowDirection = flowDirection;
        }
    }
}
