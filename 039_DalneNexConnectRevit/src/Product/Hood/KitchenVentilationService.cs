/*
 * Applies kitchen hood product data to Revit elements. It writes airflow and K-value texts into
 * element parameters, links duct connectors to an existing mechanical system, and moves a product
 * record in its QPD data from one class to another. Each method that modifies the model opens its
 * own Transaction on the stored document, then rolls back and rethrows on failure. Callers
 * therefore get the whole change or none of it, and must not have another transaction open, since
 * Revit allows one active transaction per document.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using DalneNex.Connect.Common.Models;
using DalneNex.Connect.Revit.Enums;
using DalneNex.Connect.Revit.Extensions;
using RenriRix.Utils.QPD;
using Welvidor.RevitCommonUtils;
using System;
using System.Linq;

namespace DalneNex.Connect.Revit.Product.Hood
{
    public class KitchenVentilationService
    {
        /// <summary>
        /// Every transaction and element lookup in this class uses this UIDocument's Document.
        /// </summary>
        protected UIDocument uiDocument;

        public KitchenVentilationService(UIDocument uiDoc)
        {
            uiDocument = uiDoc;
        }

        /// <summary>
        /// Writes the airflow in litres per second. Which parameter receives it depends on how many
        /// HVAC connectors for supply, return, exhaust or other air the family instance has.
        /// </summary>
        protected void SetAirflow(Element element, double airflow)
        {
            using (var transaction = new Transaction(uiDocument.Document, $"Set airflow"))
            {
                transaction.Start();

                try
                {
                    int count = 0;
                    // The cast assumes a FamilyInstance with an MEP model. Any other element
                    // throws here, and the transaction is rolled back.
                    ConnectorSet connectors = ((FamilyInstance)element).MEPModel.ConnectorManager.Connectors;
                    foreach (Connector con in connectors)
                    {
                        if (con.Domain == Domain.DomainHvac && (con.DuctSystemType == DuctSystemType.SupplyAir
                            || con.DuctSystemType == DuctSystemType.ReturnAir
                            || con.DuctSystemType == DuctSystemType.ExhaustAir
                            || con.DuctSystemType == DuctSystemType.OtherAir))
                            count++;
                    }

                    var elementParams = new CElementParameters(element);

                    // Exactly one matching connector means the built-in parameter is used; zero or
                    // several mean the shared "MC Ventilation Flow" parameter is used. For
                    // example, a hood with one exhaust and one supply connector counts 2 and takes
                    // the named parameter.
                    if (count == 1)
                    {
                        // A false return from setValue is turned into an exception, so the catch
                        // below rolls back instead of committing.
                        if (!elementParams.setValue((BuiltInParameter)(-1013405), airflow, Autodesk.Revit.DB.UnitTypeId.LitersPerSecond))
                        {
                            throw new Exception();
                        }
                    }
                    else
                    {
                        if (!elementParams.setValue("MC Ventilation Flow", airflow, Autodesk.Revit.DB.UnitTypeId.LitersPerSecond))
                        {
                            throw new Exception();
                        }
                    }

                    transaction.Commit();
                }
                catch (Exception ex)
                {
                    // The exception is logged, the transaction is rolled back, and the bare throw
                    // rethrows it with its original stack trace.
                    Console.WriteLine(ex);
                    transaction.RollBack();
                    throw;
                }
            }
        }

        /// <summary>
        /// Re-files a product's QPD record. The entry under class 5724738 for data.ProductID is
        /// copied, with all its attributes, to a new entry under class 5264463, and the original is
        /// then removed.
        /// </summary>
        protected void SwitchToOtherPartRecord(RenriRix.Interfaces.IProductData data)
        {
            QbaseController qbaseController = new QbaseController();
            qbaseController.OpenQbaseFile(data.QpdStream);
            RenriRix.Utils.QPD.Data.Entry keyEntry = qbaseController.GetEntry(5724738, data.ProductID);
            // If there is no entry under the source class, nothing in data is changed.
            if (keyEntry != null)
            {
                // add to otherpart
                RenriRix.Utils.QPD.Data.Entry newEntry = new RenriRix.Utils.QPD.Data.Entry(5264463, data.ProductID);
                foreach (RenriRix.Utils.QPD.Data.ProductAttribute attribute in keyEntry.GetAttributes())
                {
                    newEntry.AddAttribute(attribute);
                }
                // The copy is stored before the original is removed. If removal then fails, data
                // keeps its old stream and class values.
                qbaseController.SetEntry(newEntry);

                // remove key
                bool isRemoved = qbaseController.RemoveEntry(5724738, data.ProductID);
                // Only after a successful removal does data take the rewritten stream, and its
                // class name and PartClassID are switched to match the new record.
                if (isRemoved)
                {
                    data.QpdStream = qbaseController.GetStream();
                    qbaseController.CloseQbaseFile();

                    data.ClassName = "OtherPartType";
                    data.PartClassID = 750;
                }
            }
        }

        /// <summary>
        /// In one transaction, adds each HVAC connector with the given flow direction and duct
        /// system type to the mechanical system whose UniqueId is systemId. If no connector
        /// matches, the transaction commits with no change.
        /// </summary>
        protected void SetSystems(FamilyInstance familyInstance, DuctSystemType ductSystemType, FlowDirectionType flowDirectionType, string systemId)
        {
            new Transaction(uiDocument.Document, $"Set system").Do(() =>
            {
                // ToList collects all matching connectors before any is added. GetSystem is looked
                // up again for each connector.
                familyInstance.MEPModel.ConnectorManager.Connectors
                    .Cast<Connector>()
                    .Where((Connector connector) => connector.Domain == Domain.DomainHvac
                        && connector.Direction == flowDirectionType
                        && connector.DuctSystemType == ductSystemType
                    )
                    .ToList()
                    .ForEach((Connector connector) =>
                    {
                        ConnectorSet connectorSet = new ConnectorSet();
                        connectorSet.Insert(connector);
                        GetSystem(systemId).Add(connectorSet);
                    });
            });
        }

        /// <summary>
        /// Single throws when no mechanical system, or more than one, has this UniqueId. Inside
        /// SetSystems, that rolls back the whole transaction.
        /// </summary>
        private MechanicalSystem GetSystem(string systemId)
        {
            Document document = uiDocument.Document;
            return new FilteredElementCollector(document)
                .WherePasses(new ElementClassFilter(typeof(MechanicalSystem)))
                .ToElements()
                .Cast<MechanicalSystem>()
                .Single(system => system.UniqueId == systemId);
        }

        /// <summary>
        /// Writes one "MC Object Variable n" text per hood device, where n is the device's 1-based
        /// position in hood.Devices. A device that matches no rule gets an empty string, which
        /// overwrites any earlier text in that parameter.
        /// </summary>
        protected void SetKValuesForMainDevice(Element element, KitchenHood hood)
        {
            using (var transaction = new Transaction(uiDocument.Document, $"Set K-value"))
            {
                transaction.Start();

                try
                {
                    var elementParams = new CElementParameters(element);

                    var index = 0;
                    hood.Devices.ForEach((HoodDevice device) =>
                    {
                        // The prefix increment makes the first key "MC Object Variable 1".
                        var key = string.Format("MC Object Variable {0}", ++index);
                        var value = "";
                        if (device.DeviceType == HoodDeviceType.Exhaust)
                        {
                            if (index == 1)
                            {
                                // When the K-value is null, the lifted comparison null > 0 is
                                // false, so a null value and an empty value both leave value
                                // empty.
                                if (hood.ExhaustChamber1KValue?.Length > 0)
                                {
                                    value = $"K-value exhaust chamber 1: {hood.ExhaustChamber1KValue}";
                                }
                            }
                            if (index == 2)
                            {
                                if (hood.ExhaustChamber2KValue?.Length > 0)
                                {
                                    value = $"K-value exhaust chamber 2: {hood.ExhaustChamber2KValue}";
                                }
                            }
                        }
                        else if (device.DeviceType == HoodDeviceType.Supply)
                        {
                            // For supply devices, position 2 always gets the chamber 1 text, and
                            // position 3 gets it only when SupplyChamber1KValue is non-empty.
                            // Position 4 gets the chamber 2 text when that value is non-empty. For
                            // example, devices [Exhaust, Supply] with exhaust chamber 1 value "12"
                            // and supply chamber 1 value "8" give variable 1 "K-value exhaust
                            // chamber 1: 12" and variable 2 "K-value supply chamber 1: 8".
                            if (index == 2 || (index == 3 && hood.SupplyChamber1KValue?.Length > 0))
                            {
                                value = $"K-value supply chamber 1: {hood.SupplyChamber1KValue}";
                            }
                            else if (index == 4)
                            {
                                if (hood.SupplyChamber2KValue?.Length > 0)
                                {
                                    value = $"K-value supply chamber 2: {hood.SupplyChamber2KValue}";
                                }
                            }
                        }

                        elementParams.setValue(key, value);
                    });
                    transaction.Commit();
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                    transaction.RollBack();
                    throw;
                }
            }
            
        }

        /// <summary>
        /// Writes kValue as given into a sub-device's "MC Object Variable 1" in its own
        /// transaction, rolling back and rethrowing on failure.
        /// </summary>
        protected void SetKValueForSubDevice(Element element, string kValue)
        {
            using (var transaction = new Transaction(uiDocument.Document, $"Set K-value"))
            {
                transaction.Start();

                try
                {
                    new CElementParameters(element).setValue("MC Object Variable 1", kValue);

                    transaction.Commit();
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                    transaction.RollBack();
                    throw;
                }
            }
            
        }
    }
}
