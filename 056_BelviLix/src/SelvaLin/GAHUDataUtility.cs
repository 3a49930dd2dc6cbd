/*
 * Builds a GenericAHUData view of an AHU family instance and saves edited data back to it.
 * GetGenericAHUData loads the object stored through GAHUDataSchemaUtility and stamps it with the
 * element id. It then walks the instance's duct connectors to copy live sizes into each connection
 * and to mark connections that are already attached as not modifiable. Outdoor-air and supply-air
 * connectors both report DuctSystemType.SupplyAir, so which of the two a connector stands for is
 * worked out from the earlier connectors, the flow direction, the profile shape or the distance to
 * each configured side. SaveGenericAHUData writes the object back only for mechanical equipment.
 */
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Element;
using Autodesk.Revit.DB.Mechanical;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SelvaLin
{
    public class GAHUDataUtility
    {
        public static GenericAHUData GetGenericAHUData(FamilyInstance instance)
        {
            // Non-AHU instances get null, so callers must check the result before using it.
            if (GAHUUtility.IsGAHUInstance(instance) == false)
            {
                return null;
            }

            GenericAHUData data = GAHUDataSchemaUtility.getDataInInstance(instance);
            data.RevitID = ElemId.GetValue(instance.Id);
            // Every connection starts out modifiable; the connector loop below sets this to false
            // for any connector found to be connected.
            data.OutdoorAirConnection.IfCanModified = true;
            data.SupplyAirConnection.IfCanModified = true;
            data.ExtractAirConnection.IfCanModified = true;
            data.ExhaustAirConnection.IfCanModified = true;

            if (instance.MEPModel != null && instance.MEPModel.ConnectorManager != null)
            {
                // Records the role assigned to each supply-type connector so far, so that a later
                // connector in the same pair gets the other role.
                List<AHUSystemEnum> conSystem = new List<AHUSystemEnum>();
                foreach (Connector connector in instance.MEPModel.ConnectorManager.Connectors)
                {
                    if (connector.DuctSystemType == DuctSystemType.SupplyAir)
                    {
                        AHUSystemEnum systemtype = AHUSystemEnum.SystemSupplyAir;
                        // When one connector has already been taken as supply air, the next is
                        // taken as outdoor air, and the reverse; this check runs first, so after
                        // an SA and an OA any further connector also becomes OA.
                        if (conSystem.Contains(AHUSystemEnum.SystemSupplyAir))
                        {
                            systemtype = AHUSystemEnum.SystemOutdoorAir;
                        }
                        else if (conSystem.Contains(AHUSystemEnum.SystemOutdoorAir))
                        {
                            systemtype = AHUSystemEnum.SystemSupplyAir;
                        }
                        else if (data.IfSupplyAir && data.IfOutdoorAir)
                        {
                            // 表示还没有设置为OA还是SA
                            if (connector.Direction == FlowDirectionType.In)
                            {
                                // When neither role is assigned yet and both are enabled in the
                                // data, an inward-flowing connector is treated as outdoor air and
                                // an outward-flowing one as supply air.
                                systemtype = AHUSystemEnum.SystemOutdoorAir;
                            }
                            else if (connector.Direction == FlowDirectionType.Out)
                            {
                                systemtype = AHUSystemEnum.SystemSupplyAir;
                            }
                            else
                            {
                                // With no usable flow direction, the OA and SA profile shapes are
                                // compared; a connection whose AHUSide is None keeps the Invalid
                                // shape.
                                GenericAHUConnectionData oaconnection = data.OutdoorAirConnection;
                                GenericAHUConnectionData saconnection = data.SupplyAirConnection;
                                ConnectorProfileType type1 = ConnectorProfileType.Invalid;
                                if (oaconnection.AHUSide != AHUSideEnum.None)
                                {
                                    type1 = (oaconnection.IsRectangular ? ConnectorProfileType.Rectangular : ConnectorProfileType.Round);
                                }
                                ConnectorProfileType type2 = ConnectorProfileType.Invalid;
                                if (saconnection.AHUSide != AHUSideEnum.None)
                                {
                                    type2 = (saconnection.IsRectangular ? ConnectorProfileType.Rectangular : ConnectorProfileType.Round);
                                }
                                // Equal shapes, including both being Invalid, cannot tell the
                                // connectors apart, so the nearer configured side centre decides
                                // instead.
                                if (type1 == type2)
                                {
                                    XYZ cenOA = null, cenSA;
                                    XYZ p1 = null, p2 = null, plane = null;
                                    XYZ p21 = null, p31 = null;
                                    XYZ pconnection;

                                    // 看位置
                                    GAHUUtility.GetGenericAHUSidePosition(oaconnection.AHUSide, oaconnection.AHUSideRow, oaconnection.AHUSideColumn, 
                                                                          data.Length, data.Width, data.Height, ref cenOA, ref p1, ref p2, ref plane);
                                    // The side centre is raised by half the unit height, so both
                                    // centres are in the same frame as the transformed connector
                                    // origin below.
                                    cenOA = new XYZ(cenOA.X, cenOA.Y, cenOA.Z + data.Height / 2);

                                    cenSA = null;
                                    GAHUUtility.GetGenericAHUSidePosition(saconnection.AHUSide, saconnection.AHUSideRow, saconnection.AHUSideColumn, 
                                                                          data.Length, data.Width, data.Height, ref cenSA, ref p21, ref p31, ref plane);
                                    cenSA = new XYZ(cenSA.X, cenSA.Y, cenSA.Z + data.Height / 2);

                                    // 这个时候需要 转换成AHU安装后的位置
                                    pconnection = RevitCommon.TransformTo(connector.CoordinateSystem.Origin, instance.GetTransform(), false);
                                    // Revit works in feet; multiplying by 304.8 gives millimetres,
                                    // the unit in which the data dimensions are compared here.
                                    pconnection = new XYZ(pconnection.X * 304.8, pconnection.Y * 304.8, pconnection.Z * 304.8);

                                    // On a tie the connector becomes supply air, because only a
                                    // strictly smaller OA distance selects outdoor air.
                                    if (cenOA.DistanceTo(pconnection) < cenSA.DistanceTo(pconnection))
                                    {
                                        systemtype = AHUSystemEnum.SystemOutdoorAir;
                                    }
                                    else
                                    {
                                        systemtype = AHUSystemEnum.SystemSupplyAir;
                                    }
                                }
                                else if (connector.Shape == type1)
                                {
                                    // Differing shapes: a connector whose shape matches the OA
                                    // profile is outdoor air; any other shape, including an
                                    // unmatched one, falls to supply air.
                                    systemtype = AHUSystemEnum.SystemOutdoorAir;
                                }
                                else
                                {
                                    systemtype = AHUSystemEnum.SystemSupplyAir;
                                }
                            }
                        }
                        else if (data.IfSupplyAir == true)
                        {
                            // With only one of the two roles enabled, every supply-type connector
                            // takes that role; with neither enabled it keeps the supply-air
                            // default, and no sizes are copied.
                            systemtype = AHUSystemEnum.SystemSupplyAir;
                        }
                        else if (data.IfOutdoorAir == true)
                        {
                            systemtype = AHUSystemEnum.SystemOutdoorAir;
                        }

                        // The role is recorded even if its connection is disabled, so it still
                        // steers the next connector's choice.
                        conSystem.Add(systemtype);

                        if(systemtype == AHUSystemEnum.SystemSupplyAir && data.IfSupplyAir == true)
                        {
                            // A connector already joined to ductwork locks its connection against
                            // edits.
                            data.SupplyAirConnection.IfCanModified = !connector.IsConnected;
                            if (connector.Shape == ConnectorProfileType.Round)
                            {
                                // The radius is in feet, so the diameter in millimetres is radius
                                // × 2 × 304.8; for example, a radius of 0.25 ft gives 152.4.
                                data.SupplyAirConnection.Diameter = connector.Radius * 2.0 * 304.8;
                            }
                            else
                            {
                                // Any non-round profile copies width and height; the diameter
                                // keeps its stored value.
                                data.SupplyAirConnection.Width = connector.Width * 304.8;
                                data.SupplyAirConnection.Height = connector.Height * 304.8;
                            }
                        }

                        if (systemtype == AHUSystemEnum.SystemOutdoorAir && data.IfOutdoorAir == true)
                        {
                            data.OutdoorAirConnection.IfCanModified = !connector.IsConnected;
                            if (connector.Shape == ConnectorProfileType.Round)
                            {
                                data.OutdoorAirConnection.Diameter = connector.Radius * 2.0 * 304.8;
                            }
                            else
                            {
                                data.OutdoorAirConnection.Width = connector.Width * 304.8;
                                data.OutdoorAirConnection.Height = connector.Height * 304.8;
                            }
                        }
                    }
                    else if(connector.DuctSystemType == DuctSystemType.ReturnAir)
                    {
                        // Return-air connectors map directly onto the extract-air connection, and
                        // only when extract air is enabled.
                        if (data.IfExtractAir == true)
                        {
                            data.ExtractAirConnection.IfCanModified = !connector.IsConnected;
                            if (connector.Shape == ConnectorProfileType.Round)
                            {
                                data.ExtractAirConnection.Diameter = connector.Radius * 2.0 * 304.8;
                            }
                            else
                            {
                                data.ExtractAirConnection.Width = connector.Width * 304.8;
                                data.ExtractAirConnection.Height = connector.Height * 304.8;
                            }
                        }
                    }
                    else if (connector.DuctSystemType == DuctSystemType.ExhaustAir)
                    {
                        // Exhaust-air connectors fill the exhaust connection only when exhaust air
                        // is enabled; other duct system types are ignored.
                        if (data.IfExhaustAir == true)
                        {
                            data.ExhaustAirConnection.IfCanModified = !connector.IsConnected;
                            if (connector.Shape == ConnectorProfileType.Round)
                            {
                                data.ExhaustAirConnection.Diameter = connector.Radius * 2.0 * 304.8;
                            }
                            else
                            {
                                data.ExhaustAirConnection.Width = connector.Width * 304.8;
                                data.ExhaustAirConnection.Height = connector.Height * 304.8;
                            }
                        }
                    }

                }
            }


            return data;
        }

        public static bool SaveGenericAHUData(FamilyInstance instance, GenericAHUData ahudata)
        {
            // The category check compares numeric ids, so only mechanical equipment instances are
            // written to; others return false with nothing stored.
            if ((long)ElemId.GetCategoryValue(instance.Category.Id) != (long)BuiltInCategory.OST_MechanicalEquipment)
            {
                return false;
            }
            // Replaces the whole stored object with the serialized ahudata, including the RevitID
            // and IfCanModified values filled in by GetGenericAHUData.
            GAHUDataSchemaUtility.storeDataInInstance(instance, ahudata);

            return true;
        }
    }
}
