/*
 * Static helpers for finding and reading air-handling-unit elements in a Revit document.
 * IsGAHUInstance recognises a unit by element type, category and an attached extensible-storage
 * entity. GAHUFilter relies on it when PickSingleGAHU and PickGAHUs ask the user to select units.
 * PickDuctForGAHU lets the user pick one duct and returns its size in millimetres, its pressure
 * drop and its flow through ref parameters. The remaining methods check family-name uniqueness,
 * place duct start points on a face of the unit from a row/column grid, and convert flow between
 * display and internal units.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Welvidor;

namespace SelvaLin
{
    public class GAHUUtility
    {
        /// <summary>
        /// Judge whether the element is a Generic AHU by DataStorage GUID
        /// </summary>
        /// <param name="ele">The element to check</param>
        /// <returns>Generic AHU or Not</returns>
        public static bool IsGAHUInstance(Element ele)
        {
            // Checks run cheapest first: element type, then category, then schema lookup, then the
            // stored entity. The first failing step returns false.
            if ((ele as FamilyInstance) == null)
            {
                return false;
            }
            else
            {
                // Filter by MechanicalEquipment Category, the category the unit's data is saved on (GAHUDataUtility)
                if ((int)Welvidor.RevitAPI.Element.ElemId.GetCategoryValue(ele.Category.Id) != (int)BuiltInCategory.OST_MechanicalEquipment)
                {
                    // The category value is compared as an integer with OST_MechanicalEquipment,
                    // so elements in any other category are never matched.
                    return false;
                }

                // Get GAHU metadata schema
                Schema GAHUschema = GAHUSchemaUtility.getInstanceSchema();
                // Without a schema there is nothing to read, so no element is accepted.
                if (null == GAHUschema)
                {
                    return false;
                }

                // Filter the family instance by DataStorage
                Entity entity = ele.GetEntity(GAHUschema);
                // An element counts only when all three hold: an entity is returned, it has a
                // schema, and that schema's GUID equals the looked-up schema's GUID.
                if (entity != null && null != entity.Schema && GAHUschema.GUID.Equals(entity.SchemaGUID))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Manually Pick duct
        /// </summary>
        public static Boolean PickDuctForGAHU(
                UIDocument uiDoc, String statusPrompt,
                Autodesk.Revit.DB.Mechanical.DuctSystemType ductSystemType,
                ref Boolean bRectangle,
                ref double width, ref double height,
                ref double pressueDrop,
                ref double flow)
        {
            // A null UI document returns false and leaves every ref value untouched.
            if (null == uiDoc)
            {
                return false;
            }

            Document doc = uiDoc.Document;
            Selection sel = uiDoc.Selection;
            try
            {
                // Blocks until the user picks an element admitted by the duct filter built for
                // ductSystemType. Pressing Escape makes Revit throw OperationCanceledException,
                // which the catch below handles.
                Reference refer
                    = sel.PickObject(ObjectType.Element, new GAHUDuctFilter(ductSystemType), statusPrompt);
                if (refer != null)
                {
                    Autodesk.Revit.DB.Mechanical.Duct pickedDuct
                    = doc.GetElement(refer.ElementId) as Autodesk.Revit.DB.Mechanical.Duct;
                    if ( null != pickedDuct )
                    {
                        // Only the first connector decides the shape, hence the break. Rectangular
                        // and oval both count as rectangular. A duct with no connectors leaves
                        // bRectangle at the caller's incoming value.
                        foreach (Connector connector
                                    in pickedDuct.ConnectorManager.Connectors)
                        {
                            if (connector.Shape == Autodesk.Revit.DB.ConnectorProfileType.Rectangular
                                        || connector.Shape == Autodesk.Revit.DB.ConnectorProfileType.Oval)
                            {
                                bRectangle=true;
                            }
                            else
                            {
                                bRectangle=false;
                            }
                            break;
                        }

                        if (bRectangle)
                        {
                            // Revit stores lengths in feet, and ×304.8 gives millimetres. The ×10,
                            // int cast and /10 then truncate toward zero to 0.1 mm. Example: 0.98
                            // ft → 298.704 mm → 2987 → 298.7.
                            width = (int)(pickedDuct.Width * 304.8 * 10) / 10.0;
                            height = (int)(pickedDuct.Height * 304.8 * 10) / 10.0;
                        }
                        else
                        {
                            // A round duct reports its diameter, truncated the same way, as both
                            // width and height.
                            double diameter = (int)(pickedDuct.Diameter * 304.8 * 10) / 10.0;
                            width = diameter;
                            height = diameter;
                        }

                        // Reset to 0 before the lookup. A value is converted from internal units
                        // to pascals only when the read reports success.
                        pressueDrop = 0.0;
                        Guid pressureDropPGuid = new Guid("2579825d-0a50-453a-ba65-5d00bd69beae");
                        if (RevitCommon.GetValue<double>(pickedDuct, pressureDropPGuid, ref pressueDrop))
                        {
                            pressueDrop = UnitUtils.ConvertFromInternalUnits(pressueDrop, UnitTypeId.Pascals);
                        }

                        flow = 0.0;
                        Guid flowPGuid = new Guid("1f735c26-6dcb-4590-b91a-3c090ce3f60d");
                        // Flow is not unit-converted here, unlike pressure drop. If this read
                        // succeeds, a second parameter is also read; when it is found and differs
                        // from the first by more than 0.001, its value replaces flow.
                        if (RevitCommon.GetValue<double>(pickedDuct, flowPGuid, ref flow))
                        {
                            // Similar with other plugins that Airflow(_l/s) API has unit issue and Airflow(l/s) should be more believable
                            double airflow = 0.0;
                            Guid airflowLPGuid = new Guid("88235d8c-2a73-41d5-99b7-ec3cd8f8b42a");
                            if (RevitCommon.GetValue<double>(pickedDuct, airflowLPGuid, ref airflow)
                                        && Math.Abs(airflow - flow) > 0.001)
                            {
                                flow = airflow;
                            }
                        }

                        // Returns true as soon as a duct was picked, even when the pressure drop
                        // or flow parameters were not found.
                        return true;
                    }
                }
            }
            catch (Exception)
            {
                // Any exception, including a cancelled pick, reports false. Ref values written
                // before the failure keep their new values.
                return false;
            }

            // Reached when the pick gave no reference or the picked element is not a Duct.
            return false;
        }

        /// <summary>
        /// Pick Generic AHU
        /// </summary>
        /// <param name="uiDoc">the current document</param>
        /// <param name="statusPrompt">prompt for picking element</param>
        /// <returns>Generic AHU instance or null</returns>
        public static FamilyInstance PickSingleGAHU(UIDocument uiDoc, String statusPrompt)
        {
            // Returns null for a null UI document, a cancelled pick or any other exception.
            if (null == uiDoc)
            {
                return null;
            }

            Document doc = uiDoc.Document;
            Selection sel = uiDoc.Selection;
            try
            {
                Reference refer = sel.PickObject(ObjectType.Element, new GAHUFilter(), statusPrompt);
                if (refer != null)
                {
                    // GAHUFilter admits only elements that pass IsGAHUInstance, and that check
                    // requires a FamilyInstance, so this cast matches the filter.
                    return doc.GetElement(refer.ElementId) as FamilyInstance;
                }
            }
            catch (Exception)
            {

            }

            return null;
        }

        /// <summary>
        /// Pick Generic AHU
        /// </summary>
        /// <param name="uiDoc">the current document</param>
        /// <param name="statusPrompt">prompt for picking element</param>
        /// <returns>List of Generic AHU instance or null</returns>
        public static List<FamilyInstance> PickGAHUs(UIDocument uiDoc, String statusPrompt)
        {
            if (null == uiDoc)
            {
                return null;
            }

            Document doc = uiDoc.Document;
            Selection sel = uiDoc.Selection;
            try
            {
                // The user selects several units and confirms. Null means no UI document, a
                // cancelled pick or an exception; an empty list means no elements were returned.
                IList<Reference> refers = sel.PickObjects(ObjectType.Element, new GAHUFilter(), statusPrompt);
                if (null != refers)
                {
                    List<FamilyInstance> GAHUListS = new List<FamilyInstance>();
                    foreach (Reference refer in refers)
                    {
                        FamilyInstance fs = doc.GetElement(refer.ElementId) as FamilyInstance;
                        // Elements that are not family instances are skipped.
                        if (null != fs)
                        {
                            GAHUListS.Add(fs);
                        }
                    }
                    return GAHUListS;
                }
            }
            catch (Exception)
            {

            }

            return null;
        }

        /// <summary>
        /// Judge whether the element is a unique family instance among all exist family instance
        /// </summary>
        /// <param name="fs">the element to check</param>
        /// <returns>Unique or not</returns>
        public static bool IsUniqueFamilyInstance(FamilyInstance fs)
        {
            // Null is treated as not unique.
            if (null == fs)
            {
                return false;
            }

            FilteredElementCollector collector = new FilteredElementCollector(fs.Document);
            // Candidates are placed instances only, narrowed to fs's category when it has one.
            collector.WhereElementIsNotElementType().OfClass(typeof(FamilyInstance));
            if (fs.Category != null)
            {
                collector.OfCategoryId(fs.Category.Id);
            }

            // To check uniqueness exclude the current element
            foreach (Element element in collector.ToElements())
            {
                // The existing family instance should not equal the current element
                if (element.Id == fs.Id)
                {
                    continue;
                }
                else
                {
                    // Uniqueness is judged by family name. Another instance of a different type in
                    // the same family still makes fs non-unique.
                    FamilyInstance item = element as FamilyInstance;
                    if (item.Symbol.FamilyName == fs.Symbol.FamilyName)
                    {
                        return false;
                    }
                }
            }

            // True when no other candidate shares the family name, including when fs is the only
            // instance.
            return true;
        }

        /// <summary>
        /// Get the duct start position of each AHU Axes
        /// </summary>
        /// <param name="AHUSide">side of AHU</param>
        /// <param name="AHUSideRow">the row of AHU side</param>
        /// <param name="AHUSideColumn">the column position of AHU side</param>
        /// <param name="Length">the length of AHU</param>
        /// <param name="Width">the width of AHU</param>
        /// <param name="Height">the height of AHU</param>
        /// <param name="ductStartPt">the position of duct's start point</param>
        /// <param name="ductHeightDir">the direction of duct's height</param>
        /// <param name="ductLengthDir">the direction of duct's length</param>
        /// <param name="sideCenterPt">the position of the center of each side</param>
        public static void GetGenericAHUSidePosition(
            AHUSideEnum AHUSide, int AHUSideRow, int AHUSideColumn,
            double Length, double Width, double Height,
            ref XYZ ductStartPt, ref XYZ ductHeightDir, ref XYZ ductLengthDir,
            ref XYZ sideCenterPt)
        {
            // Get the duct start position of each AHU Axes
            if (AHUSide == AHUSideEnum.Left)
            {
                // Each face is split into a grid measured from its centre; on Left and Right,
                // width is cut in thirds and height in fifths, with row 0 highest. Example: Length
                // 3000, Width 1200, Height 1500, Left, row 1, column 0 gives ductStartPt (-1500,
                // 400, 300). Row and column are not range-checked. An AHUSide value matching none
                // of the branches leaves all four ref values as passed in.
                double leftCenterX = Length * -0.5;
                ductStartPt = new XYZ(leftCenterX, (1 - AHUSideColumn) * (Width / 3), (2 - AHUSideRow) * (Height / 5));
                sideCenterPt = new XYZ(leftCenterX, 0, 0);
                ductHeightDir = new XYZ(0, 0, 1);
                // ductLengthDir is the face's outward normal. ductHeightDir is +Z on the four
                // vertical faces and +Y on top and bottom.
                ductLengthDir = new XYZ(-1, 0, 0);
            }
            else if (AHUSide == AHUSideEnum.Right)
            {
                double rightCenterX = Length * 0.5;
                // Right mirrors Left in Y, so column 0 lies at -Width/3 here but at +Width/3 on
                // Left.
                ductStartPt = new XYZ(rightCenterX, (AHUSideColumn - 1) * (Width / 3), (2 - AHUSideRow) * (Height / 5));
                sideCenterPt = new XYZ(rightCenterX, 0, 0);
                ductHeightDir = new XYZ(0, 0, 1);
                ductLengthDir = new XYZ(1, 0, 0);
            }
            else if (AHUSide == AHUSideEnum.Front)
            {
                double frontCenterY = Width * -0.5;
                // Front and Back cut length in fifths and height in thirds; column 2 with row 1
                // gives the face centre.
                ductStartPt = new XYZ((AHUSideColumn - 2) * (Length / 5), frontCenterY, (1 - AHUSideRow) * (Height / 3));
                sideCenterPt = new XYZ(0, frontCenterY, 0);
                ductHeightDir = new XYZ(0, 0, 1);
                ductLengthDir = new XYZ(0, -1, 0);
            }
            else if (AHUSide == AHUSideEnum.Back)
            {
                double backCenterY = Width * 0.5;
                // Back mirrors Front in X.
                ductStartPt = new XYZ((2 - AHUSideColumn) * (Length / 5), backCenterY, (1 - AHUSideRow) * (Height / 3));
                sideCenterPt = new XYZ(0, backCenterY, 0);
                ductHeightDir = new XYZ(0, 0, 1);
                ductLengthDir = new XYZ(0, 1, 0);
            }
            else if (AHUSide == AHUSideEnum.Top)
            {
                double topCenterZ = Height * 0.5;
                // Top and Bottom cut length in fifths and width in thirds, and Bottom mirrors Top
                // in X.
                ductStartPt = new XYZ((AHUSideColumn - 2) * (Length / 5), (1 - AHUSideRow) * (Width / 3), topCenterZ);
                sideCenterPt = new XYZ(0, 0, topCenterZ);
                ductHeightDir = new XYZ(0, 1, 0);
                ductLengthDir = new XYZ(0, 0, 1);
            }
            else if (AHUSide == AHUSideEnum.Bottom)
            {
                double bottomCenterZ = Height * -0.5;
                ductStartPt = new XYZ((2 - AHUSideColumn) * (Length / 5), (1 - AHUSideRow) * (Width / 3), bottomCenterZ);
                sideCenterPt = new XYZ(0, 0, bottomCenterZ);
                ductHeightDir = new XYZ(0, 1, 0);
                ductLengthDir = new XYZ(0, 0, -1);
            }
        }

        #region Flow Unit Converter

        /// <summary>
        /// Converts a flow value from display units to internal units.
        /// </summary>
        public static double FlowConvertToInternalUnits(double value, FlowUnitEnum flowUnit)
        {
            // Enum values other than the two handled fall back to litres per second. Revit's
            // internal flow unit is cubic feet per second, so 1 L/s becomes about 0.0353.
            ForgeTypeId pressureUnit = UnitTypeId.LitersPerSecond;
            if (FlowUnitEnum.LitersPerSecond == flowUnit)
            {
                pressureUnit = UnitTypeId.LitersPerSecond;
            }
            else if (FlowUnitEnum.CubicMetersPerHour == flowUnit)
            {
                pressureUnit = UnitTypeId.CubicMetersPerHour;
            }

            return UnitUtils.ConvertToInternalUnits(value, pressureUnit);
        }

        /// <summary>
        /// Converts a flow value from internal units to display units.
        /// </summary>
        public static double FlowConvertFromInternalUnits(double value, FlowUnitEnum flowUnit)
        {
            // Inverse of FlowConvertToInternalUnits for the same enum value, with the same
            // litres-per-second fallback. Example: 0.0353147 internal becomes about 1 L/s, or
            // about 3.6 m³/h when CubicMetersPerHour is given.
            ForgeTypeId pressureUnit = UnitTypeId.LitersPerSecond;
            if (FlowUnitEnum.LitersPerSecond == flowUnit)
            {
                pressureUnit = UnitTypeId.LitersPerSecond;
            }
            else if (FlowUnitEnum.CubicMetersPerHour == flowUnit)
            {
                pressureUnit = UnitTypeId.CubicMetersPerHour;
            }

            return UnitUtils.ConvertFromInternalUnits(value, pressureUnit);
        }
        #endregion
    }
}
