/*
 * Places kitchen hood products from selection-tool data into a Revit document as family instances,
 * and keeps already placed hoods in step with edited data. AddHood runs the whole insertion inside
 * one named transaction: a progress dialog first turns product data into family symbols through
 * familyCreator, then instances are placed at hoodLocationPoint on hoodLevel, given elevation
 * offsets, duct systems and airflow, and optionally grouped into an assembly. Symbols and
 * instances are kept in fields so that later steps can reuse what earlier steps produced, which
 * makes the conversion step a precondition for placement. UpdateHood and DeleteHood find existing
 * elements by the unique ids stored on the hood and its devices. The hood is serialized to JSON
 * and written onto every element under elementDataKey.
 */
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.Creation;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using BelviLix.Plugins.Products.Revit;
using BelviLix.Plugins.Properties;
using BelviLix.Plugins.Revit;
using BelviLix.Plugins.UI.Views;
using BelviLix.Plugins.Views;
using DalneNex.Connect.Common.HTTP;
using DalneNex.Connect.Common.HTTP.Requests;
using DalneNex.Connect.Common.Logbook;
using DalneNex.Connect.Common.Models;
using DalneNex.Connect.Common.SelectionTool;
using DalneNex.Connect.Common.Utils;
using DalneNex.Connect.Revit.AutodeskWindows;
using DalneNex.Connect.Revit.Extensions;
using RenriRix;
using RenriRix.Interfaces;
using Newtonsoft.Json;
using Welvidor.RevitAPI.Unit.ForgeSupport;
using Welvidor.RevitCommonUtils;
using WelvidorRevitAPI.R2024;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;
using BelviLix.Plugins.Application.ProgressBar;

namespace DalneNex.Connect.Revit.Product.Hood
{
    public partial class HoodRevitService : KitchenVentilationService
    {
        /// <summary>
        /// Passed to CInstanceCreator when an instance is placed interactively.
        /// </summary>
        private readonly Autodesk.Revit.ApplicationServices.Application application;
        /// <summary>
        /// Turns product data into a FamilySymbol; every caller treats a null result as a cancelled
        /// insertion.
        /// </summary>
        private readonly FamilyCreator familyCreator;
        /// <summary>
        /// Source of product data, devices, positions and systems; the second constructor leaves it
        /// null, so methods that read it need it assigned first.
        /// </summary>
        private KitchenHood kitchenHood;
        /// <summary>
        /// Filled during the conversion dialog and consumed afterwards by the placement steps.
        /// </summary>
        private FamilySymbol supplyFamilySymbol;
        private FamilySymbol extractFamilySymbol;
        private FamilySymbol otherPartFamilySymbol;
        /// <summary>
        /// Replaced in AddHood when a supply product exists, so CreateAssembly picks up the
        /// recreated extract.
        /// </summary>
        private Element extractInstance;
        private Element supplyInstance;
        private Element otherPartInstance;
        /// <summary>
        /// Insertion point for the plain CreateHoodInstance overload and the base for
        /// CalculateSubPartPosition; it must hold a value before any instance is created.
        /// </summary>
        private XYZ hoodLocationPoint;
        /// <summary>
        /// Host level for every created instance; its Elevation is subtracted in
        /// CalculateSubPartPosition.
        /// </summary>
        private Level hoodLevel;
        /// <summary>
        /// Read only by PlaceInstanceToPredefinedLocation, which rotates the new instance when this
        /// is true.
        /// </summary>
        private readonly bool isImport;
        /// <summary>
        /// Key under which the serialized hood JSON is stored on each element.
        /// </summary>
        private readonly string elementDataKey;
        private List<FamilySymbol> subDeviceSymbols = new List<FamilySymbol>();

        /// <summary>
        /// Parameter holding the per-module flow in litres per second, added to families and set on
        /// instances.
        /// </summary>
        private const string hoodFlowParam = "MC Hood Module Flow";
        /// <summary>
        /// AppName is used as the caption of the error message boxes.
        /// </summary>
        private ApplicationSettings settings;

        /// <summary>
        /// Constructor for inserting or importing a given hood; elementKey defaults to an empty
        /// key.
        /// </summary>
        public HoodRevitService(KitchenHood kitchenHood, ApplicationSettings settings, Autodesk.Revit.ApplicationServices.Application application, UIDocument uiDocument, FamilyCreator familyCreator, bool isImport = false, string elementKey = "") : base(uiDocument)
        {
            this.application = application;
            this.familyCreator = familyCreator;
            this.isImport = isImport;
            this.kitchenHood = kitchenHood;
            this.elementDataKey = elementKey;
            this.settings = settings;
        }

        /// <summary>
        /// Constructor without a hood; kitchenHood stays null here.
        /// </summary>
        public HoodRevitService(Autodesk.Revit.ApplicationServices.Application application, ApplicationSettings settings, UIDocument uiDocument, FamilyCreator familyCreator, string elementKey = "") : base(uiDocument)
        {
            this.application = application;
            this.familyCreator = familyCreator;
            this.elementDataKey = elementKey;
            this.settings = settings;
        }

        /// <summary>
        /// Finds the hood element by ObjectHandle and returns false without changes if it is gone.
        /// Devices are paired by index, so newHood.Devices needs at least as many entries as
        /// origHood.Devices. A device whose element no longer exists is skipped and keeps whatever
        /// id newHood already carries.
        /// </summary>
        public bool UpdateHood(KitchenHood origHood, KitchenHood newHood)
        {
            Element element = uiDocument.Document.GetElement(origHood.ObjectHandle);
            if (element != null)
            {
                List<Element> updatedElems = new List<Element> { element };
                for (int i = 0; i < origHood.Devices.Count; i++)
                {
                    HoodDevice dev = origHood.Devices[i];

                    Element devElem = uiDocument.Document.GetElement(dev.UniqueInstanceId);

                    if (devElem != null)
                    {
                        HoodDevice newDev = newHood.Devices[i];
                        // Carries the existing element id over so the stored JSON keeps pointing
                        // at the placed element.
                        newDev.UniqueInstanceId = dev.UniqueInstanceId;

                        SetAirflow(devElem, newDev.Airflow);
                        // Values below 1 are ignored there, and a failed parameter write throws
                        // out of UpdateHood.
                        UpdateHoodModuleFlow(devElem, newDev.SpecificFlowBalanceCalc);

                        updatedElems.Add(devElem);
                    }
                }
                // Copied before serializing so the stored JSON refers back to the same hood
                // element.
                newHood.ObjectHandle = origHood.ObjectHandle;
                string hoodInfo = JsonConvert.SerializeObject(newHood);
                // The same JSON goes onto the hood element and each updated device element, so any
                // of them carries the full hood data.
                MCCRevitUtils.SetDataForElements(uiDocument.Document, updatedElems, this.elementDataKey, hoodInfo);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Deletes the hood element and all device elements in one transaction. Reaching the first
        /// delete that removes nothing rolls back everything. An exception, including one from a
        /// missing element whose Id is read, also rolls back. Either failure shows a message and
        /// returns false.
        /// </summary>
        private bool DeleteHood(KitchenHood hood)
        {
            bool success = true;
            using (Transaction transaction = new Transaction(uiDocument.Document, "Delete hood"))
            {
                transaction.Start();
                try
                {
                    var deleted = true;
                    List<string> idsToDelete = new List<string>
                    {
                        hood.ObjectHandle
                    };
                    hood.Devices.ForEach(device =>
                    {
                        idsToDelete.Add(device.UniqueInstanceId);
                    });
                    // The assembly is taken apart before its members are deleted, inside the same
                    // transaction, so a rollback restores it as well.
                    if (!string.IsNullOrEmpty(hood.AssemblyHandle))
                    {
                        var assemblyInstance = (AssemblyInstance)uiDocument.Document.GetElement(hood.AssemblyHandle);
                        assemblyInstance.Disassemble();
                    }
                    foreach (var deviceId in idsToDelete)
                    {
                        Element device = uiDocument.Document.GetElement(deviceId);
                        // Delete returns the ids it removed, including dependent elements; an
                        // empty collection means nothing was deleted.
                        if (uiDocument.Document.Delete(device.Id).Count == 0)
                        {
                            deleted = false;
                            break;
                        }
                    }
                    if (deleted)
                    {
                        transaction.Commit();
                    }
                    else
                    {
                        transaction.RollBack();
                        MessageBox.Show("Failed to delete the device.", settings.AppName);
                        success = false;
                    }
                }
                catch (Exception e)
                {
                    transaction.RollBack();
                    MessageBox.Show("Failed to delete the device: " + e.Message, settings.AppName);
                    success = false;
                }
            }
            return success;
        }

        /// <summary>
        /// Runs the full insertion inside MakeTransaction, named after the first product entry. A
        /// hood with a separate other-part product goes to CreateHoodPackage and stops there.
        /// Otherwise nothing is placed unless the conversion dialog returns true.
        /// </summary>
        public void AddHood()
        {
            uiDocument.Document.MakeTransaction(TransactionName(), () =>
            {
                if (HasSeparateMainGeometry())
                {
                    CreateHoodPackage();
                    return;
                }

                // Step count is 2 with a supply product (preload supply, then extract) and 1
                // without, matching the ++progress calls in ConvertFamilies.
                var progressbarView = new ProgressbarView("BelviLix Connect", "Converting hood geometry models...", HasSupplyProduct() ? 2 : 1, ConvertFamilies, false);
                var result = progressbarView.ShowDialog() ?? false;
                if (result)
                {
                    PlaceExtractProduct();

                    // Without a supply product the extract placed above stays as it is and no
                    // assembly is made.
                    if (HasSupplyProduct())
                    {
                        CreateSupplyProduct();
                        // With a supply product the first extract instance is deleted and a new
                        // one is created through ReCreateExtractProduct at hoodLocationPoint, with
                        // its system and airflow set.
                        using (var transaction = new Transaction(this.uiDocument.Document, "Delete original hood"))
                        {
                            // The delete runs only when Start reports Started.
                            if (transaction.Start() == TransactionStatus.Started)
                            {
                                uiDocument.Document.Delete(extractInstance.Id);
                                transaction.Commit();
                            }
                        }

                        // Stored back into the field so CreateAssembly uses the new extract's id.
                        extractInstance = ReCreateExtractProduct();

                        // The assembly joins extract and supply instances, so it is only built in
                        // this supply branch.
                        if (kitchenHood.CreateAssembly)
                        {
                            CreateAssembly();
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Progress-dialog callback. It fills supplyFamilySymbol when a supply entry exists and
        /// always fills extractFamilySymbol. A null symbol throws TransactionCancelledException,
        /// which ends the dialog without a true result.
        /// </summary>
        private bool ConvertFamilies(ProgressbarView view)
        {
            var progress = 0;
            if (HasSupplyProduct())
            {
                PreloadSupplyProduct();
                view.UpdateStatus(++progress);
            }
            extractFamilySymbol = familyCreator.Create(ExtractProduct());
            if (extractFamilySymbol == null)
            {
                throw new TransactionCancelledException();
            }
            view.UpdateStatus(++progress);
            view.Completed(true);
            return true;
        }

        /// <summary>
        /// Walks the product data list. Extract and supply entries get a symbol stored on the
        /// device at a running index shared by both types, so Devices must follow the order of
        /// those entries. For example, [extract, supply, other] gives Devices[0] the extract
        /// symbol, Devices[1] the supply symbol, sets otherPartFamilySymbol and ends at progress 3.
        /// Any other class name takes the default branch.
        /// </summary>
        private bool ConvertToRevitFamilies(ProgressbarView view)
        {
            var progress = 0;
            int count = 0;

            foreach (var productData in kitchenHood.SelectionToolProductDatas.ProductDataList)
            {
                switch (productData.ClassName)
                {
                    case "dExtractType":
                    case "dSupplyType":
                        FamilySymbol symbol = familyCreator.Create(productData);
                        if (symbol == null)
                        {
                            throw new TransactionCancelledException();
                        }

                        // The flow parameter is written into the family and the family is reloaded
                        // before the symbol is kept on the device.
                        AddHoodModuleFlowProperty(symbol.Family, kitchenHood.Devices[count]);
                        view.UpdateStatus(++progress);
                        kitchenHood.Devices[count].FamilySymbol = symbol;
                        count++;
                        break;

                    case "dOtherPartType":
                    default:
                        SwitchToOtherPartRecord(OtherPartProduct());
                        otherPartFamilySymbol = familyCreator.Create(OtherPartProduct());
                        if (otherPartFamilySymbol == null)
                        {
                            throw new TransactionCancelledException();
                        }
                        view.UpdateStatus(++progress);
                        break;
                }
            }

            view.Completed(true);
            return true;
        }

        /// <summary>
        /// Values below 1, including 0 and negatives, leave the element unchanged. A false return
        /// from setValue is turned into an exception so the catch rolls back and rethrows to the
        /// caller.
        /// </summary>
        private void UpdateHoodModuleFlow(Element element, double specificFlowBalanceCalc)
        {
            if (specificFlowBalanceCalc < 1)
            {
                return;
            }

            using (Transaction transaction = new Transaction(uiDocument.Document, "Update MC Hood Module Flow"))
            {
                transaction.Start();
                try
                {
                    CElementParameters lElemPars = new CElementParameters(element);
                    if (!lElemPars.setValue(hoodFlowParam, specificFlowBalanceCalc, UnitTypeId.LitersPerSecond))
                    {
                        throw new Exception();
                    }
                    transaction.Commit();
                    return;
                }
                catch (Exception)
                {
                    transaction.RollBack();
                    throw;
                }
            }
        }


        /// <summary>
        /// Opens the family document, makes sure hoodFlowParam exists as an instance parameter in
        /// the airflow group, and writes the device's flow. The family is then loaded back into the
        /// project. Devices with a flow below 1 leave the family untouched, the same threshold
        /// UpdateHoodModuleFlow uses.
        /// </summary>
        private void AddHoodModuleFlowProperty(Family family, HoodDevice device)
        {
            if (device.SpecificFlowBalanceCalc < 1)
            {
                return;
            }

            Autodesk.Revit.DB.Document doc = uiDocument.Document.EditFamily(family);
            using (Transaction transaction = new Transaction(doc, "Set MC Hood Module Flow" + family.Name))
            {
                transaction.Start();
                try
                {
                    // An existing parameter is reused, so a second run does not add the same name
                    // again.
                    FamilyParameter param = doc.FamilyManager.get_Parameter(hoodFlowParam);
                    if (param == null)
                    {
                        param = doc.FamilyManager.AddParameter(hoodFlowParam, FBuiltInParameterGroup.GetId("PG_MECHANICAL_AIRFLOW"), FParameterType.GetId("HVACAirflow"), true);
                    }

                    if (param != null)
                    {
                        // The family manager takes internal units, so litres per second are
                        // converted first.
                        var specificFlowBalanceCalc = UnitUtils.ConvertToInternalUnits(device.SpecificFlowBalanceCalc, UnitTypeId.LitersPerSecond);
                        doc.FamilyManager.Set(param, specificFlowBalanceCalc);
                    }

                    transaction.Commit();
                }
                catch (Exception)
                {
                    transaction.RollBack();
                    throw;
                }
            }
            // Loaded after the family transaction has closed.
            doc.LoadFamily(this.uiDocument.Document, new FamilyLoadOptions());
        }

        /// <summary>
        /// Single-step variant: progress is fixed at 1, and the view is closed instead of being
        /// marked completed.
        /// </summary>
        private bool ConvertOtherPartHood(ProgressbarView view)
        {
            var progress = 1;

            otherPartFamilySymbol = familyCreator.Create(OtherPartProduct());
            if (otherPartFamilySymbol == null)
            {
                throw new TransactionCancelledException();
            }

            view.UpdateStatus(progress);
            view.Close();
            return true;
        }

        #region Place instances
        /// <summary>
        /// Creates one instance for each extract or supply entry using the symbol that
        /// ConvertToRevitFamilies stored on the device at the same index. It adds each instance to
        /// hoodElements and records its UniqueId on the device. Other class names are skipped
        /// without moving the index.
        /// </summary>
        private void PlaceSubDeviceInstances(ref List<Element> hoodElements)
        {
            int count = 0;
            // For example, with chamber 1 value "12" and chamber 2 value "15", the first extract
            // gets the chamber 1 text and the second gets the chamber 2 text. With an empty
            // chamber 2 value both get chamber 1, and with an empty chamber 1 value the flag never
            // sets, so chamber 2 is never used.
            bool exChamber1KValueApplied = false;
            bool supChamber1KValueApplied = false;

            foreach (var productData in kitchenHood.SelectionToolProductDatas.ProductDataList)
            {
                switch (productData.ClassName)
                {
                    case "dExtractType":
                        var duct = productData;
                        var extractDevice = (FamilySymbol)kitchenHood.Devices[count].FamilySymbol;
                        var ductDevice = kitchenHood.Devices[count];
                        // "-1" marks no selected system; CreateHoodDevice then skips SetSystems.
                        var systemId = kitchenHood.SelectedExtractSystem != null ? kitchenHood.SelectedExtractSystem.ID : "-1";
                        // Extract devices are connected as ReturnAir with flow out.
                        var extractHoodDevice = CreateHoodDevice(duct, extractDevice, ductDevice, systemId, DuctSystemType.ReturnAir, FlowDirectionType.Out);

                        if (exChamber1KValueApplied && kitchenHood?.ExhaustChamber2KValue.Length > 0)
                        {
                            string kValue = "K-value exhaust chamber 2: " + kitchenHood?.ExhaustChamber2KValue;
                            SetKValueForSubDevice(extractHoodDevice, kValue);
                        }
                        else if (kitchenHood?.ExhaustChamber1KValue.Length > 0)
                        {
                            string kValue = "K-value exhaust chamber 1: " + kitchenHood?.ExhaustChamber1KValue;
                            SetKValueForSubDevice(extractHoodDevice, kValue);
                            exChamber1KValueApplied = true;
                        }

                        hoodElements.Add(extractHoodDevice);
                        kitchenHood.Devices[count].UniqueInstanceId = extractHoodDevice.UniqueId;
                        count++;
                        break;

                    case "dSupplyType":
                        var supplyDuct = productData;
                        var supplyDevice = (FamilySymbol)kitchenHood.Devices[count].FamilySymbol;
                        var supplyhoodDevice = kitchenHood.Devices[count];
                        var supplySystemId = kitchenHood.SelectedSupplySystem != null ? kitchenHood.SelectedSupplySystem.ID : "-1";
                        // Supply devices are connected as SupplyAir with flow in.
                        var supplyHoodDeviceInstance = CreateHoodDevice(supplyDuct, supplyDevice, supplyhoodDevice, supplySystemId, DuctSystemType.SupplyAir, FlowDirectionType.In);

                        if (supChamber1KValueApplied && kitchenHood?.SupplyChamber2KValue.Length > 0)
                        {
                            string kValue = "K-value supply chamber 2: " + kitchenHood?.SupplyChamber2KValue;
                            SetKValueForSubDevice(supplyHoodDeviceInstance, kValue);
                        }
                        else if (kitchenHood?.SupplyChamber1KValue.Length > 0)
                        {
                            string kValue = "K-value supply chamber 1: " + kitchenHood?.SupplyChamber1KValue;
                            SetKValueForSubDevice(supplyHoodDeviceInstance, kValue);
                            supChamber1KValueApplied = true;
                        }

                        hoodElements.Add(supplyHoodDeviceInstance);
                        kitchenHood.Devices[count].UniqueInstanceId = supplyHoodDeviceInstance.UniqueId;
                        count++;
                        break;
                }
            }
        }

        /// <summary>
        /// Places the symbol at the device's YPos, connects the system unless systemId is "-1", and
        /// writes the device airflow.
        /// </summary>
        private Element CreateHoodDevice(IProductData productData, FamilySymbol symbol, HoodDevice device, string systemId, DuctSystemType sysType, FlowDirectionType dirType)
        {
            Element element = null;

            element = CreateHoodInstance(symbol, productData, device.YPos);
            if (systemId != "-1")
            {
                SetSystems((FamilyInstance)element, sysType, dirType, systemId);
            }
            SetAirflow(element, device.Airflow);

            return element;
        }

        /// <summary>
        /// Creates the symbol and its instance at relativeYPos and sets the elevation to
        /// TopLevelOfTheHood. A null symbol or instance throws TransactionCancelledException, and
        /// the instance is returned through the out parameter.
        /// </summary>
        private FamilySymbol CreateProduct(IProductData product, out Element instance, double relativeYPos = 0)
        {
            var familySymbol = familyCreator.Create(product);
            if (familySymbol == null)
            {
                throw new TransactionCancelledException();
            }
            instance = CreateHoodInstance(familySymbol, product, relativeYPos);
            if (instance == null)
            {
                throw new TransactionCancelledException();
            }
            SetOffset(kitchenHood.TopLevelOfTheHood, instance);
            return familySymbol;
        }

        /// <summary>
        /// Fills supplyFamilySymbol ahead of placement so CreateSupplyProduct can use it after the
        /// dialog.
        /// </summary>
        private void PreloadSupplyProduct()
        {
            supplyFamilySymbol = familyCreator.Create(SupplyProduct());
            if (supplyFamilySymbol == null)
            {
                throw new TransactionCancelledException();
            }
        }

        /// <summary>
        /// SingleOrDefault requires at most one dSupplyType entry; two would throw.
        /// </summary>
        private bool HasSupplyProduct()
        {
            return SupplyProduct() != null;
        }

        /// <summary>
        /// Places the preloaded supply symbol at hoodLocationPoint, with its elevation 2 mm above
        /// TopLevelOfTheHood, connected as SupplyAir with flow in.
        /// </summary>
        private void CreateSupplyProduct()
        {
            supplyInstance = CreateHoodInstance(supplyFamilySymbol);
            SetOffset(kitchenHood.TopLevelOfTheHood + 2, supplyInstance);
            if (kitchenHood.SelectedSupplySystem.ID != "-1")
            {
                SetSystems((FamilyInstance)supplyInstance, DuctSystemType.SupplyAir, FlowDirectionType.In, kitchenHood.SelectedSupplySystem.ID);
            }
            SetAirflow(supplyInstance, kitchenHood.SupplyAirflow);
        }

        /// <summary>
        /// The local variable shadows the field; the caller assigns the result to the field.
        /// Extract is connected here as ExhaustAir with flow in.
        /// </summary>
        private FamilyInstance ReCreateExtractProduct()
        {
            var extractInstance = CreateHoodInstance(extractFamilySymbol);
            SetOffset(kitchenHood.TopLevelOfTheHood, extractInstance);
            if (kitchenHood.SelectedExtractSystem.ID != "-1")
            {
                SetSystems(extractInstance, DuctSystemType.ExhaustAir, FlowDirectionType.In, kitchenHood.SelectedExtractSystem.ID);
            }
            SetAirflow(extractInstance, kitchenHood.ExtractAirflow);
            return extractInstance;
        }

        /// <summary>
        /// Groups the extract and supply instances into one assembly under the extract's category.
        /// </summary>
        private void CreateAssembly()
        {
            new Transaction(uiDocument.Document, "Create hood assembly").Do(() =>
            {
                return AssemblyInstance.Create(uiDocument.Document, new List<ElementId> { extractInstance.Id, supplyInstance.Id }, extractInstance.Category.Id);
            });
        }

        /// <summary>
        /// Groups the given elements and stores the assembly's UniqueId in AssemblyHandle, which
        /// DeleteHood reads to disassemble before deleting.
        /// </summary>
        private void CreateAssembly(List<Element> hoodDevices, ElementId catElemId)
        {
            new Transaction(uiDocument.Document, "Create hood assembly").Do(() =>
            {
                var ids = new List<ElementId>();
                hoodDevices.ForEach(elem => ids.Add(elem.Id));
                var assemblyInstance = AssemblyInstance.Create(uiDocument.Document, ids, catElemId);
                kitchenHood.AssemblyHandle = assemblyInstance.UniqueId;
            });
        }

        private FamilyInstance CreateHoodInstance(FamilySymbol familySymbol)
        {
            return new Transaction(this.uiDocument.Document, "Create hood instance").Do(() =>
            {
                // An inactive symbol has to be activated before it can be placed.
                familySymbol.Activate();
                return this.uiDocument.Document.Create.NewFamilyInstance(this.hoodLocationPoint, familySymbol, this.hoodLevel, StructuralType.NonStructural);
            });
        }

        /// <summary>
        /// Places the symbol at the position from GetHoodDevicePos. Wall installations are raised
        /// by the hood height. The instance is then turned about a vertical axis through its
        /// insertion point so that its X axis points along kitchenHood.Direction.
        /// </summary>
        private FamilyInstance CreateHoodInstance(FamilySymbol familySymbol, IProductData productData, double relativeYPos)
        {

            return new Transaction(this.uiDocument.Document, "Create hood instance").Do(() =>
            {
                var newLocationPoint = GetHoodDevicePos(productData, relativeYPos);
                if (kitchenHood.InstallationType == KitchenHood.eInstallationType.SELECTION_TOOL_WALL)
                {
                    // Height is in millimetres and is converted to internal feet; 600 mm becomes
                    // about 1.9685 ft.
                    double heightDouble = UnitUtils.ConvertToInternalUnits(kitchenHood.Height, UnitTypeId.Millimeters);
                    newLocationPoint = new XYZ(newLocationPoint.X, newLocationPoint.Y, newLocationPoint.Z + heightDouble);
                }
                familySymbol.Activate();
                var instance = uiDocument.Document.Create.NewFamilyInstance(newLocationPoint, familySymbol, this.hoodLevel, StructuralType.NonStructural);

                XYZ instanceHandDir = new XYZ(1, 0, 0);
                XYZ newXYZ = global::BelviLix.Plugins.Products.Revit.Extensions.ToXYZ(kitchenHood.Direction);
                // AngleTo gives an unsigned angle from 0 to π, so the sign is set below from the
                // target's Y.
                double rotationAngle = instanceHandDir.AngleTo(newXYZ);

                XYZ point = newLocationPoint;
                XYZ upDir = new XYZ(point.X + 0, point.Y + 0, point.Z + 1);
                Line axis = Line.CreateBound(point, upDir);

                // For Direction (0,-1,0) the angle is π/2, and it flips to -π/2 so X turns towards
                // -Y.
                if (newXYZ.Y < 0)
                {
                    rotationAngle *= -1.0;
                }
                ElementTransformUtils.RotateElement(uiDocument.Document, instance.Id, axis, rotationAngle);

                return instance;
            });
        }

        /// <summary>
        /// Turns Direction a quarter turn counter-clockwise in plan, (-Y, X, Z), scales it by the
        /// distance converted from millimetres to feet, and adds it to hoodLocationPoint. The level
        /// elevation is then subtracted from Z. For example, Direction (1,0,0) and 500 mm give an
        /// offset of (0, about 1.64, 0) ft.
        /// </summary>
        public XYZ CalculateSubPartPosition(double distance)
        {
            var rightNormal = new XYZ(kitchenHood.Direction.Y * -1, kitchenHood.Direction.X, kitchenHood.Direction.Z);
            double heightDouble = UnitUtils.ConvertToInternalUnits(distance, UnitTypeId.Millimeters);
            XYZ pos = rightNormal.Multiply(heightDouble);
            XYZ absPos = hoodLocationPoint.Add(pos);
            absPos = new XYZ(absPos.X, absPos.Y, absPos.Z - this.hoodLevel.Elevation);
            return absPos;
        }
        #endregion

        #region Revit element
        /// <summary>
        /// Writes the instance's elevation parameter in millimetres; for example TopLevelOfTheHood
        /// 2100 sets it to 2100 mm.
        /// </summary>
        private void SetOffset(int offset, Element instance)
        {
            new Transaction(this.uiDocument.Document, "Set offset").Do(() =>
            {
                var lDataEditor = new CElementParameters(instance);
                return lDataEditor.setValue(Autodesk.Revit.DB.BuiltInParameter.INSTANCE_ELEVATION_PARAM, offset, UnitTypeId.Millimeters);
            });
        }

        private IEnumerable<IProductData> ProductDatas()
        {
            return this.kitchenHood.SelectionToolProductDatas.ProductDataList;
        }

        /// <summary>
        /// Named after the first product entry; an empty list makes ElementAt throw.
        /// </summary>
        private string TransactionName()
        {
            return "Insert " + RfaNameFormatter.GetRfaName(ProductDatas().ElementAt(0), this.uiDocument);
        }

        private bool HasSeparateMainGeometry()
        {
            return OtherPartProduct() != null;
        }

        private IProductData SupplyProduct()
        {
            return ProductDatas()
                .SingleOrDefault(p => p.ClassName == "dSupplyType");
        }

        /// <summary>
        /// Single needs exactly one dExtractType entry and throws otherwise, so ConvertFamilies
        /// depends on that.
        /// </summary>
        private IProductData ExtractProduct()
        {
            return ProductDatas()
               .Single(pd => pd.ClassName == "dExtractType");
        }

        /// <summary>
        /// Accepts both class-name spellings; more than one matching entry throws.
        /// </summary>
        private IProductData OtherPartProduct()
        {
            return ProductDatas()
                .SingleOrDefault(pd => pd.ClassName == "dOtherPartType" || pd.ClassName == "OtherPartType");
        }

        /// <summary>
        /// Returns null when the creator returns null or places nothing; SingleOrDefault throws if
        /// more than one instance comes back.
        /// </summary>
        private Element PlaceInstance(FamilySymbol familySymbol)
        {
            var instanceCreator = new CInstanceCreator(application, this.uiDocument, familySymbol);
            List<Element> placedInstances = instanceCreator.placeInstances(true);
            if (placedInstances == null)
            {
                return null;
            }
            return placedInstances.SingleOrDefault();
        }
        /// <summary>
        /// Converts the stored millimetre position to feet and looks up the level whose id text
        /// equals SelectedLevel; exactly one must match or Single throws. It creates the instance
        /// through the batch call with one entry and takes its first id. Imports are rotated with
        /// the same signed-angle rule as CreateHoodInstance.
        /// </summary>
        private FamilyInstance PlaceInstanceToPredefinedLocation(FamilySymbol familySymbol)
        {
            return new Transaction(this.uiDocument.Document, "Create hood assembly").Do(() =>
            {
                XYZ xYZ = new XYZ(
                    HoodRevitService.MillimeterToFeet(this.kitchenHood.Position.X),
                    HoodRevitService.MillimeterToFeet(this.kitchenHood.Position.Y),
                    HoodRevitService.MillimeterToFeet(this.kitchenHood.Position.Z));
                Level level = new FilteredElementCollector(this.uiDocument.Document)
                    .OfClass(typeof(Level))
                        .Cast<Level>()
                            .Single<Level>(l => l.Id.ToString() == this.kitchenHood.SelectedLevel);

                var instanceCreationData = new FamilyInstanceCreationData(xYZ, familySymbol, level, Autodesk.Revit.DB.Structure.StructuralType.NonStructural);
                List<FamilyInstanceCreationData> dataList = new List<FamilyInstanceCreationData>() { instanceCreationData };
                
                ElementId placedElementId = this.uiDocument.Document.Create.NewFamilyInstances2(dataList).First();

                var instance = this.uiDocument.Document.GetElement(placedElementId) as FamilyInstance;

                if (this.isImport)
                {
                    XYZ instanceHandDir = new XYZ(1, 0, 0);
                    XYZ newXYZ = global::BelviLix.Plugins.Products.Revit.Extensions.ToXYZ(this.kitchenHood.Direction);
                    double rotationAngle = instanceHandDir.AngleTo(newXYZ);

                    XYZ point = xYZ;
                    XYZ upDir = new XYZ(point.X + 0, point.Y + 0, point.Z + 1);
                    Line axis = Line.CreateBound(point, upDir);
                    if (newXYZ.Y < 0)
                    {
                        rotationAngle *= -1.0;
                    }
                    ElementTransformUtils.RotateElement(this.uiDocument.Document, instance.Id, axis, rotationAngle);
                }
                return instance;
            });
        }

        /// <summary>
        /// LEFT negates yPos, so 200 becomes -200. RIGHT measures from the centre: Width 1200 and
        /// yPos 200 give 1200/2 - 200 = 400. Both results go through CalculateSubPartPosition. Any
        /// other insertion point returns (0, 0, TopLevelOfTheHood) as it is.
        /// </summary>
        private XYZ GetHoodDevicePos(IProductData productData, double yPos)
        {
            XYZ pos = new XYZ();
            double yPosCalc = 0;

            switch (this.kitchenHood.InsertionPoint)
            {
                case KitchenHood.eInsertionPoint.SELECTION_TOOL_LEFT:
                    yPosCalc = yPos * -1;
                    pos = this.CalculateSubPartPosition(yPosCalc);
                    break;
                case KitchenHood.eInsertionPoint.SELECTION_TOOL_RIGHT:
                    yPosCalc = this.kitchenHood.Width / 2 - yPos;
                    pos = this.CalculateSubPartPosition(yPosCalc);
                    break;
                default:
                    pos = new XYZ(0, 0, this.kitchenHood.TopLevelOfTheHood);
                    break;
            }

            return pos;
        }

        /// <summary>
        /// Revit's internal length unit is the foot, and 1 mm is 0.00328084 ft, so 1000 mm becomes
        /// 3.28084 ft.
        /// </summary>
        private static double MillimeterToFeet(double d) => d * 0.00328084;
        #endregion
    }
}
