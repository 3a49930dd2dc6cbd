/*
 * Collects input for the plugin from the Revit model through user picks made with the stored
 * UIDocument. The duct routine repeats a duct selection until both supply and extract airflow data
 * are present, then reduces the results to non-negative integer totals. The picking helpers report
 * failures through ErrorUtils and return false or null instead of throwing. The parameter helpers
 * read a named parameter from a family instance, looking on its type before the instance itself.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using BelviLix.Plugins.MagiDefines;
using BelviLix.Plugins.Models;
using BelviLix.Plugins.Revit;
using BelviLix.Plugins.Revit.Selections;
using DalneNex.Connect.Common;
using DalneNex.Connect.Common.Enums;
using DalneNex.Connect.Common.Models;
using System;
using System.Collections.Generic;

namespace DalneNex.Connect.Revit
{
    public partial class InputData
    {
        /// <summary>
        /// Every picking and lookup method reads this document, so it must belong to the active
        /// Revit session.
        /// </summary>
        private UIDocument uiDoc;
        public InputData(UIDocument uiDoc) { this.uiDoc = uiDoc; }
        public DuctValues GetAirFlowsAndPressuresFromDucts(string statusBarTip)
        {
            // GetDataFromRevitObjects receives this by ref, so the object seen after that call may
            // not be this one.
            AirSides airSides = new AirSides();
            // select ducts and determine airflows and pressure drops
            while (!airSides.SupplyAirSide.SystemFound(EWA_SystemType.SupplyAir) ||
                   !airSides.SupplyAirSide.SystemFound(EWA_SystemType.OdaAir) ||
                   !airSides.ExtractAirSide.SystemFound(EWA_SystemType.ExtractAir) ||
                   !airSides.ExtractAirSide.SystemFound(EWA_SystemType.ExhaustAir))
            {
                // A new DuctSelection is built on each pass, so nothing from an earlier pick is
                // reused.
                DuctSelection ductSelection = new DuctSelection(uiDoc);
                List<Element> ductElements = ductSelection.SelectDucts(statusBarTip, true);
                // A null or empty pick, such as pressing Esc, ends the loop with airSides set to
                // null, which selects the all-zero result below.
                if (ductElements == null || ductElements.Count <= 0)
                {
                    airSides = null;
                    break;
                }
                GetDataFromRevitObjects(ductElements, ref airSides);
                // at least one supply and one extract duct must be selected
                if (airSides.SupplyAirSide.SystemFound(EWA_SystemType.SupplyAir) &&
                    airSides.ExtractAirSide.SystemFound(EWA_SystemType.ExtractAir))
                {
                    // This stop needs only the supply and extract systems, so the loop can end
                    // while the outdoor or exhaust system is still missing. Their pressure drops
                    // then come from whatever AirSides holds.
                    break;
                }
                ErrorUtils.ShowInfoMessage("Please select at least one supply and one extract duct or skip this step with Esc key");
            }
            if (airSides == null)
            {
                return new DuctValues { OutdoorPressureDrop = 0, SupplyAirflow = 0, SupplyPressureDrop = 0, ExtractAirflow = 0, ExtractPressureDrop = 0, ExhaustPressureDrop = 0 };
            }
            else
            {
                // Math.Abs makes a negative figure positive, so -120 becomes 120. A value outside
                // the int range makes Convert.ToInt32 throw, and nothing in this method catches
                // it.
                return new DuctValues
                {
                    OutdoorPressureDrop = Math.Abs(Convert.ToInt32(airSides.SupplyAirSide.GetOutdoorSystemPressureDrop())),
                    SupplyAirflow = Math.Abs(Convert.ToInt32(airSides.SupplyAirSide.GetSupplySystemAirFlow())),
                    SupplyPressureDrop = Math.Abs(Convert.ToInt32(airSides.SupplyAirSide.GetSupplySystemPressureDrop())),
                    ExtractAirflow = Math.Abs(Convert.ToInt32(airSides.ExtractAirSide.GetExtractSystemAirFlow())),
                    ExtractPressureDrop = Math.Abs(Convert.ToInt32(airSides.ExtractAirSide.GetExtractSystemPressureDrop())),
                    ExhaustPressureDrop = Math.Abs(Convert.ToInt32(airSides.ExtractAirSide.GetExhaustSystemPressureDrop()))
                };
            }
        }
        /// <summary>
        /// Returns true for any parameter it finds, even one whose value reads as null. It returns
        /// false only when an exception is caught.
        /// </summary>
        public bool TryGetValue(FamilyInstance family, string paramName, out string value)
        {
            try
            {
                // A parameter on the family type takes priority, and the instance is tried only
                // when the type has none by that name. When neither has it, param is null and
                // reading StorageType throws, so the method ends in the catch with value null and
                // returns false.
                Parameter param = family.Symbol.LookupParameter(paramName) ?? family.LookupParameter(paramName);
                switch (param.StorageType)
                {
                    case StorageType.String:
                        value = param?.AsString();
                        break;
                    case StorageType.Double:
                        // AsDouble gives the value in Revit internal units, and ToString formats
                        // it with the current culture.
                        value = param != null ? param.AsDouble().ToString() : null;
                        break;
                    case StorageType.Integer:
                        value = param != null ? param.AsInteger().ToString() : null;
                        break;
                    case StorageType.ElementId:
                        value = param.AsElementId().ToString();
                        break;
                    default:
                        value = null;
                        break;
                }
                // StorageType.None also reaches this line, giving true with a null value.
                return true;
            }
            catch (Exception ex)
            {
                ErrorUtils.LogError($"Failed to get family parameter '{paramName}'.", ex, ConnectErrorLevel.UserFriendly);
                value = null;
                return false;
            }
        }
        public bool TryGetPermalink(FamilyInstance family, out string url)
        {
            // Each of these wrappers calls TryGetValue with one fixed parameter name and returns
            // its result unchanged.
            return TryGetValue(family, "MC Cloud Permalink", out url);
        }
        public bool TryGetPartClassId(FamilyInstance family, out string id)
        {
            return TryGetValue(family, "magiPartTypeId", out id);
        }
        public bool TryGetFamilyQpdId(FamilyInstance family, out string id)
        {
            return TryGetValue(family, "magiProductFamilyId", out id);
        }
        public bool TryGetVariantQpdId(FamilyInstance family, out string id)
        {
            return TryGetValue(family, "magiProductId", out id);
        }
        public bool TryGetPermalink(string caption, string statusBarTip, out string url)
        {
            try
            {
                // This stays the output when the method returns false for a null pick or a
                // non-family element.
                url = "about:blank";
                // When the user cancels, PickObject throws, and the catch sets url to null.
                Reference reference = uiDoc.Selection.PickObject(ObjectType.Element, $"{caption}");
                if (reference == null)
                {
                    ErrorUtils.LogMessage("No product was selected.", ConnectErrorLevel.UserFriendly);
                    return false;
                }
                FamilyInstance family = uiDoc.Document.GetElement(reference) as FamilyInstance;
                if (family == null)
                {
                    ErrorUtils.LogMessage("Product family could not be accessed.", ConnectErrorLevel.UserFriendly);
                    return false;
                }
                string parameterName = "MC Cloud Permalink";
                Parameter param = family.Symbol.LookupParameter(parameterName) ?? family.LookupParameter(parameterName);
                // A family that has no such parameter still returns true, with url set to null.
                url = param?.AsString();
                return true;
            }
            catch (Exception ex)
            {
                ErrorUtils.LogError("Failed to get permalink.", ex, ConnectErrorLevel.UserFriendly);
                url = null;
                return false;
            }
        }
        public bool SelectFamily(string caption, string statusBarTip, out FamilyInstance family)
        {
            try
            {
                // Assigned first so every return path has a value for the out parameter.
                family = null;
                Reference reference = uiDoc.Selection.PickObject(ObjectType.Element, $"{caption}");
                if (reference == null)
                {
                    ErrorUtils.LogMessage("No product was selected.", ConnectErrorLevel.UserFriendly);
                    return false;
                }
                // Picking an element that is not a FamilyInstance leaves family null and returns
                // false.
                family = uiDoc.Document.GetElement(reference) as FamilyInstance;
                if (family == null)
                {
                    ErrorUtils.LogMessage("Product family could not be accessed.", ConnectErrorLevel.UserFriendly);
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                family = null;
                ErrorUtils.LogError("Failed to get permalink.", ex, ConnectErrorLevel.UserFriendly);
                return false;
            }
        }
        public Autodesk.Revit.DB.Element SelectElement(string caption)
        {
            Autodesk.Revit.DB.Element element = null;
            try
            {
                // Pick single element
                Reference reference = uiDoc.Selection.PickObject(ObjectType.Element, $"{caption}");
                if (reference == null)
                {
                    ErrorUtils.LogMessage("No product was selected.", ConnectErrorLevel.UserFriendly);
                    return null;
                }
                // GetElement can return null, and that null is returned as-is with no message.
                element = uiDoc.Document.GetElement(reference);
            }
            catch (Exception ex)
            {
                ErrorUtils.LogError("Failed to select element.", ex, ConnectErrorLevel.UserFriendly);
                return null;
            }
            return element;
        }
        public List<Autodesk.Revit.DB.Element> SelectElements(string caption)
        {
            List<Autodesk.Revit.DB.Element> elements = new List<Autodesk.Revit.DB.Element>();
            try
            {
                // Cancelling the pick throws and goes to the catch. Callers therefore receive
                // null, not an empty list, when the user backs out.
                IList<Reference> references = uiDoc.Selection.PickObjects(ObjectType.Element, $"{caption}");
                if (references == null)
                {
                    ErrorUtils.LogMessage("No product was selected.", ConnectErrorLevel.UserFriendly);
                    return null;
                }
                foreach (Reference reference in references)
                {
                    Autodesk.Revit.DB.Element element = uiDoc.Document.GetElement(reference);
                    // References that no longer resolve to an element are left out instead of
                    // being added as nulls.
                    if (element != null)
                    {
                        elements.Add(element);
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorUtils.LogError("Failed to select elements.", ex, ConnectErrorLevel.UserFriendly);
                return null;
            }
            return elements;
        }
        /// <summary>
        /// Air terminals always pass. Mechanical equipment passes only when its end connectors that
        /// belong to a system map to exactly one EWA system type. All other categories fail.
        /// </summary>
        private bool IsSystemElementValid(Autodesk.Revit.DB.Element element)
        {
            int categoryId = element.Category.Id.IntegerValue;
            if (categoryId == (int)BuiltInCategory.OST_DuctTerminal)
            {
                return true; // ok
            }
            else if (categoryId == (int)BuiltInCategory.OST_MechanicalEquipment)
            {
                List<int> systemTypes = new List<int>();
                // The cast assumes every mechanical equipment element is a FamilyInstance with an
                // MEPModel.
                ConnectorSetIterator connectors = (element as FamilyInstance).MEPModel.ConnectorManager.Connectors.ForwardIterator();
                while (connectors.MoveNext())
                {
                    Connector c = connectors.Current as Connector;
                    // Only end connectors that are attached to a system are counted. Unconnected
                    // and non-end connectors are ignored.
                    if (c.MEPSystem != null && c.ConnectorType == ConnectorType.End)
                    {
                        int type = (int)SystemTypeConverter.ConvertDuctSystemTypeToEWASystemType(c.DuctSystemType, c.AssignedFlowDirection);
                        if (!systemTypes.Contains(type)) systemTypes.Add(type);
                    }
                }
                // Zero types, meaning no connected end connector, also fails. A unit with one
                // supply and one extract connector yields two types and fails as well.
                if (systemTypes.Count == 1)
                {
                    return true; // ok
                }
                else
                {
                    return false; // Mixed system types!
                }
            }
            else
            {
                return false; // Not an air terminal or mechanical equipment
            }
        }
    }
}
