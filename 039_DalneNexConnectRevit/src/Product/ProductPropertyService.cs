/*
 * Coordinates two static events for product placement. Instance creation runs through
 * StartDynamicModelUpdater, InvokeDynamicModelUpdaterAfterInsert and EndDynamicModelUpdater, which
 * share the single static updater field; End should therefore follow each Start before the next
 * Start. Symbol creation works in two steps. InvokeSymbolCreated first collects properties from
 * subscribers. WriteFamilySymbolProperties then writes each property into the family by opening it
 * for editing, adding a parameter, setting its value on every type and reloading the family into
 * the project.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using DalneNex.Connect.Common;
using DalneNex.Connect.Revit.Data.Symbol;
using DalneNex.Connect.Revit.Events;
using DalneNex.Connect.Revit.Extensions;
using DalneNex.Connect.Revit.Utils;
using RenriRix.Data;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitAPI.Unit;
using ForgeSupport = Welvidor.RevitAPI.Unit.ForgeSupport;
using Welvidor.RevitCommonUtils;
using System;
using System.Collections.Generic;

namespace DalneNex.Connect.Revit.Product
{
    public static class ProductPropertyService
    {
        #region Private variables
        /// <summary>
        /// Holds the registered updater between Start and End; null means no updater is active.
        /// </summary>
        private static DynamicModelUpdater dynamicModelUpdater;
        #endregion

        #region Product instance create event

        public delegate void OnInstanceCreated(object sender, InstanceCreatedEventArgs args);

        /// <summary>
        /// A private backing event, so the class can test for subscribers and raise it while
        /// outside code can only add or remove handlers.
        /// </summary>
        private static event OnInstanceCreated _InstanceCreated;
        public static event OnInstanceCreated InstanceCreated
        {
            add { _InstanceCreated += value; }
            remove { _InstanceCreated -= value; }
        }
        #endregion

        #region Product symbol create event
        public delegate void OnSymbolCreated(object sender, SymbolCreatedEventArgs args);

        private static event OnSymbolCreated _SymbolCreated;
        public static event OnSymbolCreated SymbolCreated
        {
            add { _SymbolCreated += value; }
            remove { _SymbolCreated -= value; }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Returns false without registering when nobody subscribes to InstanceCreated or the
        /// category is INVALID. In that case the later Invoke and End calls find a null field and
        /// do nothing.
        /// </summary>
        public static bool StartDynamicModelUpdater(UIDocument uiDoc, BuiltInCategory category)
        {
            if (InstanceCreatedHasEventHandlers && category != BuiltInCategory.INVALID)
            {
                dynamicModelUpdater = new DynamicModelUpdater(uiDoc.Application.ActiveAddInId);
                dynamicModelUpdater.Register(uiDoc.Document, category);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Hands the elements collected by the updater to InstanceCreated handlers. Does nothing
        /// when Start returned false or End already ran.
        /// </summary>
        public static void InvokeDynamicModelUpdaterAfterInsert(UIDocument uiDoc)
        {
            if (dynamicModelUpdater != null)
            {
                List<Element> collectedElements = dynamicModelUpdater?.GetCollectedElements();
                InvokeInstanceCreated(uiDoc.Document, collectedElements);
            }
        }

        public static void EndDynamicModelUpdater()
        {
            // Also works with no updater registered, because the null-conditional skips UnRegister
            // before the field is cleared.
            dynamicModelUpdater?.UnRegister();
            dynamicModelUpdater = null;
        }

        /// <summary>
        /// Returns true when the parameter is added or when the symbol already has a parameter of
        /// that name with a value. Returns false for a null or valueless property, an unsupported
        /// value type, or any failure along the way.
        /// </summary>
        public static bool AddSymbolProperty(UIDocument uiDoc, FamilySymbol familySymbol, SymbolProperty property)
        {
            if (property == null)
                return false;
            if (!property.HasValue)
                return false;

            // If symbol properties exists in family don't add it
            var paramFromItem = familySymbol.LookupParameter(property.Name);
            // A parameter that exists but has no value falls through and is added again through
            // the family document.
            if (paramFromItem != null && paramFromItem.HasValue)
                return true;

            Autodesk.Revit.DB.Document doc = uiDoc.Document;
            Autodesk.Revit.DB.Document docFam = null;
            try
            {
                // EditFamily opens a separate family document; Revit does not allow this while the
                // project document has a transaction open. The finally block closes the family
                // document without saving it, whether the method succeeds or fails.
                docFam = doc.EditFamily(familySymbol.Family);
                if (docFam == null)
                    return false;

                // The parameter is typed by property.Type and placed in the identity data group.
                CFamilyParamDef pararmdef = new CFamilyParamDef(property.Name, property.Type, ForgeSupport.FBuiltInParameterGroup.GetId("PG_IDENTITY_DATA"));
                CCategoryBinding binding;
                try
                {
                    var value = property.Value;
                    // The binding depends on the value's runtime type: strings bind the plain
                    // value, while doubles also carry the display unit and formula. Any other type
                    // throws, is logged below and returns false before the family is touched.
                    switch (value)
                    {
                        case SymbolPropertyString stringValue:
                            // The symbol's category id is cast to BuiltInCategory to choose the
                            // binding category.
                            binding = new CCategoryBinding((BuiltInCategory)(long)familySymbol.Category.Id.IntegerValue, false, false, stringValue.Value);
                            break;
                        case SymbolPropertyDouble doubleValue:
                            binding = new CCategoryBinding((BuiltInCategory)(long)familySymbol.Category.Id.IntegerValue, false, false, doubleValue.Value, doubleValue.DisplayUnitType, doubleValue.Formula);
                            break;
                        default:
                            throw new IndexOutOfRangeException(string.Format("Not supported symbol property value type {0}.", property.Value.GetType()));
                    }
                }
                catch (Exception ex)
                {
                    ErrorUtils.LogMessage(ex.Message, Common.Enums.ConnectErrorLevel.ERROR, Common.Enums.ConnectErrorCode.REVIT_CONNECT_PLUGIN_INIT_SYMBOLS_FAILED);
                    return false;
                }
                pararmdef.categoryBindings.Add(binding);

                CParameterManager parameterManager = new CParameterManager(docFam);

                using (Transaction trans = new Transaction(docFam, "Add parameter"))
                {
                    trans.Start();
                    try
                    {
                        FamilyParameter param = parameterManager.addFamilyParameter(pararmdef);
                        // FamilyManager.Set writes only to the current type, so each type is made
                        // current in turn and receives the same value.
                        foreach (FamilyType fType in docFam.FamilyManager.Types)
                        {
                            docFam.FamilyManager.CurrentType = fType;
                            var value = property.Value;
                            switch (value)
                            {
                                case SymbolPropertyString stringValue:
                                    docFam.FamilyManager.Set(param, stringValue.Value);
                                    break;
                                case SymbolPropertyDouble doubleValue:
                                    docFam.FamilyManager.Set(param, doubleValue.Value);
                                    break;
                                default:
                                    throw new IndexOutOfRangeException(string.Format("Not supported symbol property value type {0}.", property.Value.GetType()));
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // The rollback discards the new parameter, so a failure on any type leaves
                        // the family unchanged.
                        trans.RollBack();
                        ErrorUtils.LogMessage(ex.Message, Common.Enums.ConnectErrorLevel.ERROR, Common.Enums.ConnectErrorCode.REVIT_CONNECT_PLUGIN_INIT_SYMBOLS_FAILED);
                        return false;
                    }
                    trans.Commit();
                }
                // Changes reach the project only through this reload; the family document itself
                // is discarded in finally.
                docFam.LoadFamily(doc, new AutomaticFamilyLoadOptions());
            }
            catch (Exception ex)
            {
                // Builds a text description of the arguments for the error report; it may be null
                // if building it fails.
                string devMessage = GetDevelopmentMessageForAddSymbolProperty(uiDoc, familySymbol, property);
                ErrorUtils.HandleError(ex,Common.Enums.ConnectErrorCode.REVIT_CONNECT_PLUGIN_INIT_SYMBOLS, null, devMessage, true);
                return false;
            }
            finally
            {
                docFam?.Close(false);
            }
            return true;
        }

        /// <summary>
        /// The &amp;= operator does not short-circuit, so every property is attempted even after a
        /// failure. For example, results true, false, true give false. A null list returns false,
        /// and an empty list returns true.
        /// </summary>
        public static bool WriteFamilySymbolProperties(UIDocument uiDoc, FamilySymbol familySymbol, List<SymbolProperty> properties)
        {
            if (properties == null)
                return false;
            bool allAdded = true;
            foreach (SymbolProperty symbolProperty in properties)
            {
                allAdded &= ProductPropertyService.AddSymbolProperty(uiDoc, familySymbol, symbolProperty);
            }
            return allAdded;
        }

        internal static List<SymbolProperty> InvokeSymbolCreated(UIDocument uiDoc, FamilySymbol familySymbol)
        {
            // Null means no handler exists, which the caller can tell apart from handlers that set
            // no properties.
            if (_SymbolCreated == null)
                return null;

            SymbolCreatedEventArgs e = new SymbolCreatedEventArgs(uiDoc.Document, familySymbol);

            // Raised with a null sender. All handlers share one args object, so the returned list
            // is whatever SymbolSharedProperties holds after the last handler.
            _SymbolCreated(null, e);

            return e.SymbolSharedProperties;
        }
        #endregion

        #region Private methods
        internal static void InvokeInstanceCreated(Document doc, List<Element> collectedElements)
        {
            // A no-op when nothing subscribes.
            if (_InstanceCreated == null)
                return;
            InstanceCreatedEventArgs e = new InstanceCreatedEventArgs(doc, collectedElements);
            _InstanceCreated(null, e);
        }
        #endregion

        #region Debug methods
        private static bool InstanceCreatedHasEventHandlers => _InstanceCreated != null;
        private static bool SymbolCreatedHasEventHandlers => _SymbolCreated != null;

        /// <summary>
        /// Produces text of the form "uiDoc = [...], familySymbol = [...], property = [...]" and
        /// writes "null" for any missing argument or value. If building the text throws, it logs at
        /// DEBUG level and returns null instead of failing the error report.
        /// </summary>
        private static string GetDevelopmentMessageForAddSymbolProperty(UIDocument uiDoc, FamilySymbol familySymbol, SymbolProperty property)
        {
            try
            {
                string develMsg = "{0}, {1}, {2}";

                string uiDocStr = "uiDoc = {0}";
                uiDocStr = string.Format(uiDocStr, (uiDoc == null ? "null" : "[ uiDoc.ActiveView.Name = " + uiDoc.ActiveView?.Name + ",uiDoc.Document.FileName() = " + uiDoc.Document?.FileName() + " ]"));

                string fsStr = "familySymbol = {0}";
                fsStr = string.Format(fsStr, (familySymbol == null ? "null" : "[ name = " + familySymbol.Name + " ]"));


                string propStr = "property = {0}";
                propStr = string.Format(propStr, (property == null ? "null" : string.Format("[ type = {0}, ", property.Type) + "name = " + property.Name + ", value = " + (!property.HasValue ? "null" : property.Value.ToString()) + " ]"));

                return string.Format(develMsg, uiDocStr, fsStr, propStr);

            }
            catch (Exception e)
            {
                ErrorUtils.LogMessage(e.ToString(), Common.Enums.ConnectErrorLevel.DEBUG);
                return null;
            }
        }
        #endregion
    }
}
