/*
 * Places air-device products into a Revit project and wires them into duct systems. One service
 * object holds a single device and its chosen variant, copied in by a constructor. Family types
 * are built from the device's model stream, with one type per variant in the all-variants path.
 * The family document is then opened with EditFamily to add flow, pressure-drop, warning and
 * data-connector parameters and is loaded back, and instances are placed into the base-class
 * FamilyInstances list, which SetFamilyInstanceParams and SetFamilyInstanceSystems walk
 * afterwards. Other paths add a connection-node family beside each main instance and group the
 * two, or replace a duct bend with a silencer and reconnect the neighbouring ducts; project
 * transactions are committed before each EditFamily call.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExternalService;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Reflection;
using Welvidor.RevitCommonUtils;
using Welvidor.RevitAPI.Element;
using BelviLix.Plugins.QPD;
using BelviLix.Plugins.Common;
using System.Windows.Media.Media3D;
using DuctSystemType = Autodesk.Revit.DB.Mechanical.DuctSystemType;
using BelviLix.Plugins.Models.Ventilation;
using BelviLix.Plugins.Models;
using BelviLix.Plugins.Models.Configurations;
using BelviLix.Plugins.Models.CustomerData;
using BelviLix.Plugins.Models.Extensions;
using BelviLix.Plugins.Models.Spaces;
using Vector3D = BelviLix.Plugins.QPD.Vector3D;
using BelviLix.Plugins.Application.ProgressBar;
using BelviLix.Plugins.Application.Views;
using BelviLix.Plugins.Revit.Properties;
using BelviLix.Plugins.Revit.Selections;
using Windows = System.Windows;
using BelviLix.Plugins.McRevClient;
using SolnoVia.BelviLix.Interface;
using Autodesk.Revit.DB.Structure;
using System.Globalization;

namespace BelviLix.Plugins.Revit.Ventilation
{
    /// <summary>
    /// Every later step reads the device data that the constructor copies into the fields below, so
    /// one instance of this service serves one device and one chosen variant. The Revit work
    /// happens in the project document reached through RevitUiDoc and, for parameter editing, in
    /// family documents opened from it.
    /// </summary>
    public class RevitVentilationProductService : RevitProductServiceBase
    {
        /// <summary>
        /// These are family parameter names that are looked up with get_Parameter before anything
        /// is added, so a family that already has them reuses them instead of gaining a duplicate.
        /// ValidateWorkingPoint reads the first two back from placed instances by the same names,
        /// so renaming one breaks that check for families built earlier.
        /// </summary>
        public const string AirflowParamName = "Flow";
        public const string DpParamName = "Ventilation Pressure Drop";
        public const string FlowWarningName = "Flow WARNING";
        public const string DataConnectorDesc = "Data Connector Description";
        /// <summary>
        /// The two symbol ids are passed as SymbolId and AdditionalSymbolId in every
        /// CProductDataSettings this class builds, in both the single-variant and the all-variants
        /// creation paths.
        /// </summary>
        protected string symbolId = string.Empty;
        protected string airflowArrowSymbolId = string.Empty;
        /// <summary>
        /// In the extra-device path the offset is converted from millimetres and added to the
        /// node's height. SetFamilyInstanceParams passes it unchanged to SetOffset.
        /// </summary>
        protected float offset;
        /// <summary>
        /// SetFamilyInstanceParams writes this flow to instances, and ValidateWorkingPoint compares
        /// it, rounded to a whole number, against the flow the family reports.
        /// </summary>
        protected float airFlow;
        /// <summary>
        /// This is the UniqueId of the target mechanical system. An empty value skips every system
        /// join, and the extra-device path also skips the value "-1".
        /// </summary>
        protected string systemId;

        private string appName;
        private string variantId;
        private short sizingMode;
        private uint partClassId;
        /// <summary>
        /// The same stream is handed as SourceQb to every family creation call, once per variant in
        /// ExecuteFamilyCreationWithAllVariants, so the stream must stay open for the whole run.
        /// </summary>
        private MemoryStream qpdMemoryStream;
        /// <summary>
        /// This transaction is shared between AddProductWithAllVariants, which starts and commits
        /// it, and ExecuteFamilyCreationWithAllVariants, which creates the types inside it and
        /// rolls it back on error.
        /// </summary>
        private Transaction transaction;
        private string qpdClassName;

        /// <summary>
        /// When deviceInstance is set, the service is updating an already placed instance, and its
        /// flow, pressure drop, lock flag and additional properties take precedence over the
        /// variant's own values.
        /// </summary>
        private AirDevice device = null;
        private AirDeviceVariant productVariant = null;
        private AirDeviceInstance deviceInstance = null;
        /// <summary>
        /// This flag becomes true only when the second constructor receives a family instance. It
        /// keeps SetFamilyInstanceParams from moving that instance to the stored offset.
        /// </summary>
        private bool productUpdateMode = false;

        /// <summary>
        /// Default constructor used by ModelBuilder
        /// </summary>
        /// <param name="revitDoc"></param>
        /// <param name="airDevice"></param>
        public RevitVentilationProductService(Autodesk.Revit.ApplicationServices.Application revitApp, UIDocument revitDoc, AirDevice airDevice) :
            base(revitDoc, revitApp, airDevice)
        {
            // This constructor is used for a fresh placement, so all placement values come from
            // the device's currently selected variant.
            appName = CustomerSpecificData.ApplicationName;
            variantId = airDevice.GetSelectedVariantId();
            productVariant = airDevice.GetVariantById(variantId);
            sizingMode = airDevice.SizingMode;
            partClassId = (uint)QpdUtils.partClassNameToId(airDevice.Class);
            qpdClassName = airDevice.Class;
            qpdMemoryStream = airDevice.QpdMemoryStream;
            // Offset, flow and system are read from the variant at the selected index, while
            // productVariant above is found by the selected id.
            offset = airDevice.Variants[airDevice.GetSelectedVariantIndex()].Offset;
            airFlow = airDevice.Variants[airDevice.GetSelectedVariantIndex()].AirFlow;
            systemId = airDevice.Variants[airDevice.GetSelectedVariantIndex()].SystemId;
            device = airDevice;
            // Both Symbol2D and AdditionalSymbol2D are dereferenced here, so a device without
            // either one makes construction throw.
            symbolId = device.Symbol2D.Id;
            airflowArrowSymbolId = device.AdditionalSymbol2D.Id;
        }

        /// <summary>
        /// This constructor rebuilds the service from a stored instance record, so the placement
        /// values come from that record rather than from the selected variant.
        /// </summary>
        public RevitVentilationProductService(string appName, Autodesk.Revit.ApplicationServices.Application revitApp, UIDocument revitDoc,
            AirDevice airDevice, AirDeviceInstance instance, FamilyInstance familyInstance = null) : base(revitDoc, revitApp, airDevice)
        {
            this.appName = appName;
            this.device = airDevice;
            systemId = instance.SystemId;
            // The height of the stored position becomes the offset, cast down to float.
            offset = (float)instance.Position.Z;
            airFlow = (float)instance.AirFlow;
            variantId = instance.VariantId;
            productVariant = airDevice.GetVariantById(variantId);
            sizingMode = airDevice.SizingMode;
            partClassId = (uint)QpdUtils.partClassNameToId(airDevice.Class);
            qpdClassName = airDevice.Class;
            qpdMemoryStream = airDevice.QpdMemoryStream;
            symbolId = device.Symbol2D.Id;
            airflowArrowSymbolId = device.AdditionalSymbol2D.Id;
            deviceInstance = instance;
            // Passing the placed instance puts it into FamilyInstances, so SetFamilyInstanceParams
            // and SetFamilyInstanceSystems act on it. The update flag then leaves its current
            // offset untouched.
            if (familyInstance != null)
            {
                FamilyInstances.Add(familyInstance);
                productUpdateMode = true;
            }
        }

        /// <summary>
        /// Found or create a Family Symbol.
        /// </summary>
        /// <returns>A Family Symbol, otherwise null.</returns>
        public FamilySymbol GetFamilySymbol(ref string statusMsg)
        {
            // Without a variant id the selected variant's product code is used; otherwise the
            // variant is found by id. When no variant matches, Find returns null and the call
            // throws.
            var familyCode = string.IsNullOrEmpty(variantId)
                ? device.GetSelectedVariantProductCodeAll()
                : device.Variants.Find(vari => vari.ID == variantId).GetProductCodeAll();
            // Family types are named by the variant's product code, so the lookup pairs the family
            // name with that code.
            var familySymbol =
                RevitUtils.GetFamilySymbolWithFamilyAndVariantName(RevitUiDoc.Document, FamilyName, familyCode);
            if (familySymbol != null)
            {
                // The category of the found type is recorded so that later steps, such as the
                // SetFamilyParams overload, work with the right category.
                FamilyBuiltInCategory = familySymbol.BuiltInCategoryValue();
                return familySymbol;
            }
            else
            {
                // When no such type exists, the family is renamed and built from the
                // single-variant settings in ProductDataSettings. A failed build throws a bare
                // Exception, so callers must catch it.
                RenameFamily();
                if (!CreateFamily(ProductDataSettings(), ref statusMsg))
                {
                    throw new Exception();
                }
                // This takes the first type of the first family named in Families, which is the
                // family the creation step has just registered only if no earlier name is ahead of
                // it in that list.
                familySymbol = GetFamilySymbols(Families.First()).First();
                return familySymbol;
            }
        }

        /// <summary>
        /// Creates a plugin family and instance with all product variants.
        /// </summary>
        /// <returns>Instance creation success</returns>
        public bool AddProductWithAllVariants(AirDevice device, ref string statusMsg, bool oneInstanceOnly = false)
        {
            // The method stays false unless family creation, parameter setup and instance
            // placement all run, and it returns the result of CreateFamilyInstances.
            var success = false;

            // Everything runs inside one transaction group, so a failure at any step rolls the
            // whole insert back, and success leaves a single undo entry named after the family.
            using (TransactionGroup transactionGroup =
                new TransactionGroup(RevitUiDoc.Document, "Insert " + FamilyName))
            {
                transactionGroup.Start();
                // The transaction is stored in the field before the dialog opens because the
                // dialog's callback, ExecuteFamilyCreationWithAllVariants, passes that same
                // transaction to each type creation.
                transaction = new Transaction(RevitUiDoc.Document, "Create family");
                transaction.Start();
                try
                {
                    RenameFamily();
                    // The dialog's maximum is the variant count, which matches the progress the
                    // callback reports as it steps through every variant, skipped ones included.
                    ProgressbarView view =
                        new ProgressbarView(CustomerSpecificData.ApplicationName, Resources.ConvertVariantsText,
                            this.device.Variants.Count, ExecuteFamilyCreationWithAllVariants);
                    if (view.ShowDialog() == true)
                    {
                        // The commit has to come before the parameter dialog, because EditFamily
                        // cannot open a family while a transaction is still open in the project
                        // document.
                        transaction.Commit();
                        // The parameter pass, which reopens the family document, runs only when at
                        // least one variant carries additional properties.
                        if (this.device.Variants.Exists(productVar => productVar.AdditionalProperties.Count > 0))
                        {
                            ProgressbarView paramView = new ProgressbarView(CustomerSpecificData.ApplicationName, Resources.SetParamsText, this.device.Variants.Count, ExecuteAddAdditionalParameters);
                            paramView.ShowDialog();
                        }
                        // Each variant's type is found again by its product code, and a type that
                        // is missing is skipped.
                        foreach (var variant in this.device.Variants)
                        {
                            var symbol = GetFamilySymbol(FamilyName, variant.GetProductCodeAll());
                            if (symbol != null)
                            {
                                SetModelParameterForFamilyType(symbol, variant.GetProductCodeAll());
                            }
                        }
                        // The group is assimilated even when CreateFamilyInstances returns false,
                        // because only an exception leads to the rollback.
                        success = CreateFamilyInstances(ref statusMsg, oneInstanceOnly);
                    }
                    else
                    {
                        // A cancelled or failed dialog throws, so control reaches the catch and
                        // the whole group is discarded.
                        throw new Exception();
                    }

                    transactionGroup.Assimilate();
                }
                catch (Exception)
                {
                    // The callback may already have rolled the transaction back, or it may be
                    // committed, so it is rolled back here only while it is still open. The group
                    // rollback then undoes everything, and the method returns false without
                    // rethrowing.
                    if (transaction != null && transaction.HasStarted())
                        transaction.RollBack();
                    transactionGroup.RollBack();
                }

            }

            return success;
        }

        /// <summary>
        /// Creates family and places instance to location from device connection data with additional device
        /// </summary>
        /// <param name="mainDevice">Main device</param>
        /// <param name="extraDevice">Additional device</param>
        /// <param name="minId">Main device connection id</param>
        /// <param name="maxId">Additional device connection id</param>
        /// <param name="statusMsg">For status messages</param>
        /// <returns>Creation success</returns>
        public bool AddProductWithExtraDevice(AirDevice mainDevice, AdditionalVentilationDevice extraDevice, int minId, int maxId, ref string statusMsg)
        {
            // The result depends only on CreateFamilyInstanceWithExtraDevice; every exception
            // before that point rolls back the group and returns false.
            var success = false;
            using (TransactionGroup transactionGroup = new TransactionGroup(RevitUiDoc.Document, "Insert " + FamilyName))
            {
                transactionGroup.Start();
                // The progress form is shown modally on its own thread. Because the variable is
                // assigned inside that thread, it can still be null when Close is called, hence
                // the null-conditional calls.
                PluginProgressBarForm progressBar = null;
                Thread progressBarThread = new Thread(() =>
                {
                    progressBar = new PluginProgressBarForm("", "");
                    progressBar.ShowDialog();
                });
                try
                {
                    RenameFamily();
                    Family additionalDeviceFamily = null;
                    progressBarThread.Start();
                    // The main family is built from the single-variant settings before the
                    // connection-node family is loaded.
                    var famCreationSuccess = CreateFamily(ProductDataSettings(), ref statusMsg);
                    if (famCreationSuccess)
                    {
                        // Once the main family exists the progress form is closed and its thread
                        // aborted, before any further Revit work is done.
                        progressBar?.Close();
                        progressBarThread.Abort();
                        // This local transaction hides the field of the same name and exists only
                        // to load the node family within the group.
                        using (Transaction transaction = new Transaction(RevitUiDoc.Document, "Load from disk"))
                        {
                            try
                            {
                                transaction.Start();
                                bool loadSuccess = LoadExtraDeviceFamilyFromDisk(extraDevice, ref additionalDeviceFamily);
                                if (!loadSuccess)
                                {
                                    statusMsg = "Could not load connection node rfa.";
                                    // A load failure keeps the status message and throws. The
                                    // catch below rolls back this transaction, then the rethrow
                                    // reaches the outer catch, which rolls back the whole group.
                                    throw new Exception();
                                }
                                transaction.Commit();
                            }
                            catch (Exception)
                            {
                                transaction.RollBack();
                                throw;
                            }
                        }
                        // A false result here is not an exception, so the group is still
                        // assimilated and any instances made before the failure are kept.
                        success = CreateFamilyInstanceWithExtraDevice(mainDevice, extraDevice, additionalDeviceFamily,  minId, maxId, ref statusMsg);
                    }
                    else
                    {
                        throw new Exception();
                    }
                    transactionGroup.Assimilate();
                }
                catch (Exception)
                {
                    // Any exception closes the form if it is already showing and aborts its thread
                    // while it is alive, then undoes the group. The exception itself is swallowed.
                    progressBar?.Close();
                    if (progressBarThread.IsAlive)
                    {
                        progressBarThread.Abort();
                    }
                    transactionGroup.RollBack();
                }
            }
            return success;
        }

        /// <summary>
        /// Creates special 2D family instance with QPD data to to 2D and 3D views
        /// </summary>
        /// <param name="symbolBuiltInCategory">2D Family category</param>
        public void SetFamilyParams(BuiltInCategory symbolBuiltInCategory)
        {
            // The category is set before the shared overload runs, so that run, and any family
            // built from it, uses the category passed in.
            FamilyBuiltInCategory = symbolBuiltInCategory;
            SetFamilyParams();
        }

        /// <summary>
        /// Create special family instance with QPD data to to 2D and 3D views
        /// </summary>
        public override void SetFamilyParams()
        {
            try
            {
                // The family is found through the type of the service's own variant, and every
                // variant's parameters are then written into that one family.
                FamilySymbol symbol = GetFamilySymbol(FamilyName, productVariant.GetProductCodeAll());

                // EditFamily returns a separate family document. It fails if a transaction is open
                // in the project, so callers must have committed before calling this.
                Document doc = RevitUiDoc.Document.EditFamily(symbol.Family);

                // Assign parameters to shared parameters
                FamilyManager familyManager = doc.FamilyManager;
                using (Transaction tr = new Transaction(doc, "Set params for family " + symbol.Family.Name))
                {
                    tr.Start();

                    // For an update, only the stored instance's variant is written, using the
                    // instance's recorded flow and pressure drop.
                    if (deviceInstance != null)
                    {
                        AddAdditionalParamsForVariant(familyManager, device.GetVariantById(deviceInstance.VariantId), doc, (float)deviceInstance.AirFlow, (float)deviceInstance.PressureDrop);
                    } else
                    {
                        // When AddAllVariants is set, this alias is the device's own list, which
                        // already holds the selected variant.
                        List<AirDeviceVariant> productVariants = new List<AirDeviceVariant>();
                        if (device.AddAllVariants) productVariants = device.Variants;
                        else productVariants.Add(device.Variants[device.GetSelectedVariantIndex()]);
                        foreach (AirDeviceVariant variant in productVariants)
                        {
                            AddAdditionalParamsForVariant(familyManager, variant, doc, variant.AirFlow, variant.PressureDrop);
                        }
                    }
                    tr.Commit();
                }
                
                // The edited family is loaded back into the project with the given load options,
                // and the family document is then closed without saving, since its changes are now
                // in the project.
                doc.LoadFamily(RevitUiDoc.Document, new FamilyLoadOptions());
                doc.Close(false);
            }
            catch (Exception e)
            {
                // Errors are shown in a message box and not rethrown, so callers cannot tell
                // whether the parameters were written.
                Windows.MessageBox.Show(e.Message);
            }
        }

        /// <summary>
        /// Creates and sets parameters for each family instance.
        /// </summary>
        public override void SetFamilyInstanceParams()
        {
            // The variable is declared outside the using block so the catch can reach it. By the
            // time the catch runs, the using has already disposed the transaction, which is why
            // IsValidObject is checked before the rollback.
            Transaction Transaction = null;
            try
            {
                using (Transaction = new Transaction(RevitDoc, "Set instance parameters"))
                {
                    Transaction.Start();

                    // Null entries, which can come from placed elements that were not family
                    // instances, are skipped.
                    foreach (FamilyInstance i in FamilyInstances.Where(i => i != null))
                    {
                        // The counter covers every HVAC connector, while ductConnectors keeps only
                        // those on supply, exhaust, return or other air. Instances with no
                        // connector manager end up with both at zero.
                        var connectors = 0;
                        List<Connector> ductConnectors = new List<Connector>();
                        var cons = i.MEPModel.ConnectorManager?.Connectors;
                        if(cons != null)
                        {   
                            foreach (Connector connector in cons)
                            {
                                if (connector.Domain == Domain.DomainHvac)
                                {
                                    connectors++;
                                    if (connector.DuctSystemType == DuctSystemType.SupplyAir
                                        || connector.DuctSystemType == DuctSystemType.ExhaustAir
                                        || connector.DuctSystemType == DuctSystemType.ReturnAir
                                        || connector.DuctSystemType == DuctSystemType.OtherAir)
                                    {
                                        ductConnectors.Add(connector);
                                    }
                                    
                                }
                            }
                        }

                        // TrueForAll is true for an empty list, so an instance with no duct
                        // connectors is also moved to the stored offset. An instance with any
                        // connected duct connector keeps its current height.
                        if (ductConnectors.TrueForAll(c => !c.IsConnected))
                        { 
                            if (!productUpdateMode)
                            {
                                // A refused offset throws, which rolls back every instance's
                                // changes and rethrows to the caller.
                                if (!i.SetOffset(this.offset)) throw new Exception();
                            }
                        }

                        // instances with connectors:
                        if (connectors > 0)
                        {
                            // airflow
                            bool cond = true;
                            // For category id value -2008016 the flow is left alone once every
                            // duct connector is connected. With no duct connectors at all,
                            // TrueForAll is true there too, so the flow is also skipped in that
                            // case.
                            if (i.CategoryIdValue() == -2008016)
                            {
                                if (ductConnectors.TrueForAll(c => c.IsConnected)) cond = false;
                            }
                            if (cond)
                            {
                                i.SetAirFlow(this.airFlow);
                            }

                            // pressure drop calculations
                            if (connectors >= 2)
                            {
                                // The loss method is chosen by position in the returned list, so
                                // the list's order must stay stable for index 3 to mean the same
                                // method.
                                List<LossMethod> lossMethodsDuctfitting = RevitUtils.GetLossMethods(ExternalServices.BuiltInExternalServices.DuctFittingAndAccessoryPressureDropService);
                                if (!i.SetDuctFittingLossMethod(lossMethodsDuctfitting[3].id.ToString())) throw new Exception(); // select "Any method (one loss)" as default

                                // The working point is checked only when every duct connector is
                                // joined, because the family's flow and pressure values are read
                                // back from the instance.
                                if (ductConnectors.TrueForAll(c => c.IsConnected))
                                {
                                    ValidateWorkingPoint(i);
                                }
                            }

                            //store product metadata
                            StoreProductMetadata(i);

                            // Force set dp and flow for family mentioned
                            if (productVariant.LockDp || (deviceInstance != null && deviceInstance.LockDp))
                            {
                                i.SetAdjustmentLock(true);
                                var dp = UnitUtils.ConvertToInternalUnits(deviceInstance == null ? productVariant.PressureDrop : deviceInstance.PressureDrop, UnitTypeId.Pascals);
                                i.SetMcVentilationPressureDop(dp);
                                var flow = UnitUtils.ConvertToInternalUnits(deviceInstance == null ? productVariant.AirFlow : deviceInstance.AirFlow, UnitTypeId.LitersPerSecond);
                                i.SetMcActualFlow(flow);
                            }
                        }
                    }

                    Transaction.Commit();
                }
            }
            catch
            {
                // Any failure rolls back every instance's changes together and rethrows, unlike
                // SetVentilationSystemsForInstances, which swallows its errors.
                if (Transaction != null && Transaction.IsValidObject && Transaction.HasStarted())
                    Transaction.RollBack();
                throw;
            }
        }

        /// <summary>
        /// Gets extra device rfa file name
        /// </summary>
        /// <param name="device">connection node</param>
        /// <returns>Rfa file name widthout path</returns>
        public string GetExtraDeviceRfaFileName(AdditionalVentilationDevice device)
        {
            string filename = string.Empty;
            // A nonzero second dimension marks the node as rectangular. For example, D1 250 with
            // D2 0 selects the round file.
            bool isRectangular = device.AirDeviceDimData.D2 != 0;
            // Only the supply and extract classes have node files. Any other class returns an
            // empty name, and the Substring in LoadExtraDeviceFamilyFromDisk then throws
            // ArgumentOutOfRangeException, which ends up rolling back the insert.
            switch (device.Class)
            {
                case "dSupplyType":
                    filename = isRectangular ? "Plugin_ConnectionNode_Supply_Air_Rectangular.rfa" : "Plugin_ConnectionNode_Supply_Air_Round.rfa"; break;
                case "dExtractType":
                    filename = isRectangular ? "Plugin_ConnectionNode_Return_Air_Rectangular.rfa" : "Plugin_ConnectionNode_Return_Air_Round.rfa"; break;
            }
            return filename;
        }

        /// <summary>
        /// Add addtitional Parameters to family in a single thread
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        public bool ExecuteAddAdditionalParameters(ProgressbarView view)
        {
            try
            {
                // The progress count goes up by one per variant, which matches the dialog maximum
                // set in AddProductWithAllVariants.
                var progress = 0;

                // All variants share one family, so it is opened once through the service
                // variant's type, and every variant is written in a single family transaction.
                FamilySymbol symbol = GetFamilySymbol(FamilyName, productVariant.GetProductCodeAll());
                var familyWithVariant = symbol.Family;
                var doc = RevitUiDoc.Document.EditFamily(familyWithVariant);
                // Assign parameters to shared parameters
                var familyManager = doc.FamilyManager;
                using (var tr = new Transaction(doc, "Set additional params for family " + familyWithVariant.Name))
                {
                    tr.Start();
                    foreach (var variant in device.Variants)
                    {
                        var parameters = variant.AdditionalProperties;
                        var variantProductCode = variant.GetProductCodeAll();
                        AddAdditionalParamsForVariant(familyManager, variant, doc, variant.AirFlow, variant.PressureDrop);
                        progress++;
                        view.UpdateStatus(progress);
                    }
                    tr.Commit();
                }
                doc.LoadFamily(RevitUiDoc.Document, new FamilyLoadOptions());
                doc.Close(false);
                // The view is closed with success before returning, so AddProductWithAllVariants
                // continues to the per-variant model parameters.
                view.CloseView(true);
                // This clears the base-class flag setFamilyParams once the parameters have been
                // written here.
                setFamilyParams = false;
                return true;
            }
            catch (Exception exp)
            {
                Windows.MessageBox.Show(exp.Message);
            }
            // Both paths return true. An error is only visible through the message box, and in
            // that case the view is left for the dialog to handle.
            return true;
        }

        /// <summary>
        /// Load additional device from disk
        /// </summary>
        /// <param name="extraDevice">Device which family to be loaded</param>
        /// <param name="additionalDeviceFamily">Reference to created family</param>
        /// <returns></returns>
        public bool LoadExtraDeviceFamilyFromDisk(AdditionalVentilationDevice extraDevice, ref Family additionalDeviceFamily)
        {
            bool success = false;
            string additionalDeviceRfaFileName = GetExtraDeviceRfaFileName(extraDevice);
            // The last four characters, ".rfa", are stripped to get the family name. For example,
            // "Plugin_ConnectionNode_Supply_Air_Round.rfa" becomes
            // "Plugin_ConnectionNode_Supply_Air_Round".
            string additionalDeviceRfaNameWithoutExtension = additionalDeviceRfaFileName.Substring(0, additionalDeviceRfaFileName.Length - 4);
            // Node files are expected in a ConnectionNodes folder beside the executing assembly.
            string currentFolder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\ConnectionNodes";
            string fPathToChosenType = currentFolder + "\\" + additionalDeviceRfaFileName;
            // The name match ignores case, so a node family that is already loaded is reused
            // instead of being loaded from disk a second time.
            IEnumerable<Family> existingFamilies =
                        from element in new FilteredElementCollector(RevitUiDoc.Document).WherePasses(new ElementClassFilter(typeof(Family)))
                        where ((Family)element).Name.ToLower().Equals(additionalDeviceRfaNameWithoutExtension.ToLower())
                        select (Family)element;

            List<Family> families = existingFamilies.ToList();
            if (families.Any())
            {
                additionalDeviceFamily = families.First();
            }
            else
            {
                // The file is loaded only when no family of that name exists. This needs an open
                // transaction, which the caller provides.
                additionalDeviceFamily = StaticUtils.loadFamilyFromDisk(RevitUiDoc.Document, BuiltInCategory.OST_DuctTerminal, fPathToChosenType);
            }
            // Success means only that a family reference was obtained, either an existing one or a
            // newly loaded one.
            if (additionalDeviceFamily != null)
            {
                success = true;
            }
            return success;
        }

        /// <summary>
        /// Creates a plugin family with all product variants.
        /// </summary>
        /// <param name="view">View to update status on family variant creation</param>
        /// <returns>Was creation successful</returns>
        public bool ExecuteFamilyCreationWithAllVariants(ProgressbarView view)
        {
            var progress = 0;
            bool success = false;
            // A null directory ends the run before the view is closed, so the dialog is left open.
            string currentFolder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            if (currentFolder is null) return false;
            string templatePath = Path.Combine(currentFolder, FamilyTemplatesFolder);
            var creator = new CFamilyCreator(RevitApp, RevitUiDoc.Document, templatePath);
            var result = (COperationResult)null;
            string symbol2DRfaFile = string.Empty;
            // The parametric 2D symbol is downloaded only when both the file name and the series
            // id are set; otherwise an empty path goes into every variant's settings.
            if (!string.IsNullOrEmpty(device.Symbol2D.RfaFilename) && !string.IsNullOrEmpty(device.Symbol2D.SeriesId))
            {
                symbol2DRfaFile = Product2DSymbols.Download2DSymbolRfaFile(device.Symbol2D.RfaFilename,
                    device.Symbol2D.SeriesId, RevitApp, CustomerSpecificData.ApplicationName);
            }
            IEnumerable<Family> existingFamilies =
                from element in new FilteredElementCollector(RevitUiDoc.Document).WherePasses(new ElementClassFilter(typeof(Family)))
                where ((Family)element).Name.ToLower().Equals(FamilyName.ToLower())
                select (Family)element;
            Family oldFam = null;
            // An existing family is reused only when exactly one family has this name, ignoring
            // case. With none or several, oldFam is passed on as null.
            if (existingFamilies.Count() == 1)
            {
                oldFam = existingFamilies.ElementAt(0);
            }
            foreach (var variant in device.Variants)
            {
                // Types are named by product code, so a variant whose type already exists is
                // skipped. A rerun therefore creates only the new variants.
                FamilySymbol fs = RevitUtils.FindFamilySymbol(oldFam, variant.GetProductCodeAll());
                if (fs == null)
                {
                    var settings = new CProductDataSettings
                    {
                        SourceQb = qpdMemoryStream,
                        ProductID = variant.ID,
                        VariantID = variant.ID,
                        SizingMode = sizingMode,
                        RfaName = FamilyName,
                        Dictionary = Path.Combine(currentFolder, "MagiMcs.ddq"),
                        SymbolPath = CustomerSpecificData.SymbolDbPath,
                        SymbolId = symbolId,
                        AdditionalSymbolId = airflowArrowSymbolId,
                        ParametricSymbolRfaPath = symbol2DRfaFile
                    };
                     // Every type is created inside the shared transaction started by
                     // AddProductWithAllVariants. The first error stops the loop, and later
                     // variants are not attempted.
                     result = creator.CreateFamily(settings, transaction, ref fs);
                    if (result.result == COperationResult.ResultType.eError)
                        break;

                    // The category is taken from each newly created type, so the last one created
                    // decides the final value.
                    FamilyBuiltInCategory = fs.BuiltInCategoryValue();
                }
                // Skipped variants still advance the progress, so the bar reaches the variant
                // count.
                progress++;
                view.UpdateStatus(progress);
            }
            // When every variant was skipped, result stays null and the run counts as a success.
            if (result != null && result.result == COperationResult.ResultType.eError)
            {
                // On error the shared transaction is rolled back here. That is why the caller
                // checks HasStarted before rolling it back again.
                transaction.RollBack();
            }
            else
            {
                // The name is registered without trailing spaces, and GetFamilySymbol later
                // resolves its type through the first entry of Families.
                Families.Add(FamilyName.TrimEnd(' '));
                success = true;
            }

            // The view is closed with the success flag, and the dialog's result is what
            // AddProductWithAllVariants checks.
            view.CloseView(success);
            return success;
        }

        /// <summary>
        /// Sets params for instances of additional device
        /// </summary>
        /// <param name="instances">List of family instances of additional device</param>
        /// <param name="device">Device with data</param>
        public void SetExtraDeviceInstanceParams(List<FamilyInstance> instances, AdditionalVentilationDevice device)
        {
            // Set params for instances 
            using (Transaction Transaction = new Transaction(RevitUiDoc.Document, "Set instance parameters"))
            {
                Transaction.Start();

                // All instances are handled in one transaction. There is no catch, so any error
                // leaves the using block uncommitted and propagates to the caller.
                foreach (FamilyInstance i in instances)
                {
                    // A null device leaves every instance unchanged, although the transaction
                    // still opens and commits.
                    if (device != null)
                    {
                        string metaData = string.Empty;
                        // Only the four listed classes serialise the device; any other class
                        // stores an empty string as its metadata.
                        switch (device.Class)
                        {
                            case "dSupplyType":
                            case "dExtractType":
                            case "dExhaustType":
                            case "dOutdoorType":
                                // Store Rfa metadata
                                metaData = XmlSerializeUtils.SerializeObject(device);
                                break;
                        }

                        // The metadata goes onto the family, which all instances share, so each
                        // pass of the loop writes the same value again.
                        RevitUtils.SetElementMetaData(i.Symbol.Family, CustomerSpecificData.XRecordVariableName, metaData);

                        // All duct sizes are sent to Revit in mm
                        i.SetNamedParameter("MC_D", device.AirDeviceDimData.D1, UnitTypeId.Millimeters);
                    }
                }
                Transaction.Commit();
            }
        }

        /// <summary>
        /// Adds parameter for data connector description
        /// </summary>
        /// <param name="familyDocument">Document where to add parameter</param>
        /// <param name="description">Description text</param>
        public void AddDataConnectionDescriptionParam(Document familyDocument, string description)
        {
            // The description parameter is reused when the family already has it, and is added as
            // a text parameter only when it is missing.
            var dataConnectorDescFamParam = familyDocument.FamilyManager.get_Parameter(DataConnectorDesc);

            if (dataConnectorDescFamParam == null)
                dataConnectorDescFamParam = familyDocument.FamilyManager.AddPluginParameter(DataConnectorDesc,
                    "PG_ELECTRICAL", "Text", true);

            // Parameters will be available only to MEP connectors
            var mepConnectors = Welvidor.RevitAPI.Element.ElementIter.Elements(familyDocument, BuiltInCategory.OST_ConnectorElem);
            // Only connectors whose classification is one of the listed data or communication
            // types are linked to the parameter; air connectors are left alone.
            foreach (ConnectorElement connector in mepConnectors)
            {
                if (connector.SystemClassification == MEPSystemClassification.DataCircuit
                    || connector.SystemClassification == MEPSystemClassification.Communication
                    || connector.SystemClassification == MEPSystemClassification.Controls
                    || connector.SystemClassification == MEPSystemClassification.FireAlarm
                    || connector.SystemClassification == MEPSystemClassification.NurseCall
                    || connector.SystemClassification == MEPSystemClassification.Security
                    || connector.SystemClassification == MEPSystemClassification.Telephone)
                {
                    // Set associated parameters
                    var connectorDescriptionParam =
                        connector.get_Parameter(BuiltInParameter.RBS_CONNECTOR_DESCRIPTION);
                    familyDocument.FamilyManager.AssociateElementParameterToFamilyParameter(connectorDescriptionParam,
                        dataConnectorDescFamParam);
                }
            }

            // FamilyManager.Set writes the value for the family's current type only, and it needs
            // the open family transaction that the callers hold.
            familyDocument.FamilyManager.Set(dataConnectorDescFamParam, description);
        }

        /// <summary>
        /// Joins the placed instances to the device's system: a supply device through its inlet
        /// connectors, an extract device through its outlet connectors.
        /// </summary>
        public override void SetFamilyInstanceSystems()
        {
            // The class string must match exactly. Any other class, such as exhaust or outdoor,
            // leaves the instances out of every system.
            if (qpdClassName == "dSupplyType")
                SetVentilationSystemsForInstances(FamilyInstances, systemId, Autodesk.Revit.DB.Mechanical.DuctSystemType.SupplyAir, FlowDirectionType.In);
            else if (qpdClassName == "dExtractType")
                SetVentilationSystemsForInstances(FamilyInstances, systemId, Autodesk.Revit.DB.Mechanical.DuctSystemType.ReturnAir, FlowDirectionType.Out);
        }

        /// <summary>
        /// Sets given ventilation system to family instance connectors that match ventilation type
        /// </summary>
        /// <param name="instances">Family instances</param>
        /// <param name="systemId">Systme ID</param>
        /// <param name="systemType">Type of system (supply, extract, exhaust, return)</param>
        /// <param name="flowDirection">Flow direction</param>
        public virtual void SetVentilationSystemsForInstances(List<FamilyInstance> instances, string systemId, Autodesk.Revit.DB.Mechanical.DuctSystemType systemType, FlowDirectionType flowDirection)
        {
            Transaction Transaction = null;
            try
            {
                // An empty system id returns before a transaction is opened, so nothing changes.
                if (string.IsNullOrEmpty(systemId)) return;

                using (Transaction = new Transaction(RevitDoc, "Set ventilation systems"))
                {
                    Transaction.Start();
                    foreach (FamilyInstance i in instances.Where(i => i != null))
                    {
                        // Only HVAC connectors whose direction and system type both match are
                        // moved. For example, a supply device with FlowDirectionType.In moves just
                        // its incoming supply-air connectors.
                        List<Connector> connectorList = i.MEPModel.ConnectorManager.Connectors.Cast<Connector>()
                            .Where(connector => connector.Domain == Domain.DomainHvac && connector.Direction == flowDirection && connector.DuctSystemType == systemType).ToList();
                        connectorList.ForEach(connector =>
                        {
                            // Each connector is moved on its own. It is removed from its current
                            // system first, looked up by that system's UniqueId, and then added to
                            // the target system found by systemId.
                            var connectorSet = new ConnectorSet();
                            connectorSet.Insert(connector);
                            if (connector.MEPSystem != null && connector.MEPSystem.UniqueId != string.Empty)
                            {
                                RevitSystemsService.GetMechanicalSystemWithUniqueId(RevitDoc, connector.MEPSystem.UniqueId).Remove(connectorSet);
                            }
                            RevitSystemsService.GetMechanicalSystemWithUniqueId(RevitDoc, systemId).Add(connectorSet);
                        });
                    }
                    Transaction.Commit();
                }
            }
            catch
            {
                // Failures, including a missing connector manager or an unknown system id, roll
                // back all instances together and are swallowed, so the caller is not told.
                if (Transaction != null && Transaction.IsValidObject && Transaction.HasStarted())
                    Transaction.RollBack();
            }
        }

        /// <summary>
        /// Sets inserted bend silencer
        /// </summary>
        /// <param name="famSymbol">Silencer symbol</param>
        /// <param name="elbowDuct">Bend</param>
        /// <returns></returns>
        public List<Element> InstallBendSilencer(FamilySymbol famSymbol, FamilyInstance elbowDuct)
        {
            var result = new List<Element>();

            // A null bend returns null rather than an empty list, so the caller must check for
            // null.
            if (elbowDuct == null) return null;

            // The type is activated before placement, which Revit needs for a type with no
            // instances yet.
            famSymbol.Activate();
            // The silencer is first placed far from the model at (-1000, -1000, 0) in internal
            // units, and AlignSilencer later moves it onto the bend.
            var silencer = famSymbol.Document.Create.NewFamilyInstance(new XYZ(-1000, -1000, 0.0), famSymbol, StructuralType.NonStructural);
            if (silencer == null) return null;

            // The document is regenerated so that the new instance's connectors have their
            // geometry before they are read.
            famSymbol.Document.Regenerate();
            XYZ flowDir = null;
            // Each step runs only if the one before it succeeded, and any failure returns null.
            // Only a cancelled duct pick deletes the silencer; on other failures it stays in the
            // document, inside the caller's transaction.
            if (!GetFlowDirection(RevitUiDoc, silencer, ref elbowDuct, ref flowDir)) return null;
            if (!AlignSilencer(silencer, elbowDuct, flowDir)) return null;
            if (!ConnectBendSilencer(silencer, elbowDuct)) return null;

            result.Add(silencer);

            return result;
        }


        /// <summary>
        /// Stores product metadata to family instance
        /// </summary>
        /// <param name="instance">Selected instance</param>
        protected void StoreProductMetadata(FamilyInstance instance)
        {
            // Without a device there is nothing to store, so the instance gets no metadata.
            if (device == null) return;
            // Variants recorded earlier on the family are merged in first, so the XML written
            // below keeps variants from earlier loads as well as the current ones.
            AddPossibleExistingVariants(device, instance.Symbol.Family);
            List<KeyValueItem> additionalParams = new List<KeyValueItem>();
            AirDeviceVariant productVariant = device.Variants.Find(variant => variant.ID == variantId);
            // Do not store additional instance parameters to device because of duplicate parameters if changing instance to another symbol
            if (productVariant.AdditionalInstanceProperties != null)
            {
                // The instance-level properties are copied before the list is cleared, so the
                // device XML is serialised without them, while the copy is stored on the instance
                // below.
                additionalParams = productVariant.AdditionalInstanceProperties.ConvertAll(param => new KeyValueItem { Guid = param.Guid, Item = param.Item, Shared = param.Shared, Value = param.Value, Visible = param.Visible });
                productVariant.AdditionalInstanceProperties.Clear();
            }
            string metaData = Utils.SerializeProductToXml(device);
            
            // We store XRecord data into family because of possible data storing errors. XRecords in family does not always exist when storing to project.
            RevitUtils.SetElementMetaData(instance.Symbol.Family, CustomerSpecificData.XRecordVariableName, metaData);
            // Each variant's additional properties are stored on the family under a key built from
            // that variant's product code, so changing an instance to another type can find that
            // type's set.
            foreach (AirDeviceVariant variant in device.Variants)
            {
                string productVariantAdditionalParams = XmlSerializeUtils.SerializeObject(variant.AdditionalProperties);
                string rfaMetadataKey = RevitUtils.GetElementDataKeyForAdditionalParams(variant.GetProductCodeAll());
                RevitUtils.SetElementMetaData(instance.Symbol.Family, rfaMetadataKey, productVariantAdditionalParams);
            }

            // Instance-level values are written to the instance itself, not the family, and only
            // when the copy above is not empty.
            if (additionalParams.Any())
            {
                string additionalInstanceParams = XmlSerializeUtils.SerializeObject(additionalParams);
                string metadataKey = RevitUtils.GetElementDataKeyForAdditionalInstanceParams(productVariant.GetProductCodeAll());
                RevitUtils.SetElementMetaData(instance, metadataKey, additionalInstanceParams);
            }
        }

        /// <summary>
        /// Override this method where symbol creation
        /// data could be updated
        /// </summary>
        /// <returns></returns>
        protected override CProductDataSettings ProductDataSettings()
        {
            // A null directory makes this return null, and the null settings are then passed on to
            // family creation.
            string currentFolder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            if (currentFolder is null)
            {
                return null;
            }
            // Product and variant ids are both the selected variant id. Unlike the all-variants
            // path, no parametric 2D symbol path is given.
            return new CProductDataSettings
            {
                SourceQb = qpdMemoryStream,
                ProductID = variantId,
                VariantID = variantId,
                SizingMode = sizingMode,
                RfaName = FamilyName,
                Dictionary = Path.Combine(currentFolder, "MagiMcs.ddq"),
                SymbolPath = CustomerSpecificData.SymbolDbPath,
                SymbolId = symbolId,
                AdditionalSymbolId = airflowArrowSymbolId,
                ParametricSymbolRfaPath = string.Empty
            };
        }

        protected override ProductVariant GetProductVariant()
        {
            // This returns the variant that was found by id in the constructor, not the one at the
            // selected index.
            return productVariant;
        }

        private void HandleDpAndFlowParams(Document familyDocument, double airflow, double pressureDrop)
        {
            var dpFamParam = familyDocument.FamilyManager.get_Parameter(DpParamName);
            var flowFamParam = familyDocument.FamilyManager.get_Parameter(AirflowParamName);

            // The pressure-drop parameter is added only when API access is not granted. With
            // access granted it can stay null, and every later use of it sits behind the same
            // check.
            if (!McRevApiClient.ApiAccessGranted && dpFamParam == null)
            {
                dpFamParam = familyDocument.FamilyManager.AddPluginParameter(DpParamName, "PG_MECHANICAL_AIRFLOW",
                    "HVACPressure", true);
            }

            // The flow parameter is always ensured, whether or not API access is granted.
            if (flowFamParam == null)
            {
                flowFamParam = familyDocument.FamilyManager.AddPluginParameter(AirflowParamName, "PG_MECHANICAL_AIRFLOW",
                    "HVACAirflow", true);
            }

            // Parameters will be available only to MEP connectors
            var mepConnectors = Welvidor.RevitAPI.Element.ElementIter.Elements(familyDocument, BuiltInCategory.OST_ConnectorElem);
            // Air connectors of supply, return, exhaust, other or undefined classification are
            // linked to the flow parameter; other connectors are skipped.
            foreach (ConnectorElement connector in mepConnectors)
            {
                if (connector.SystemClassification == MEPSystemClassification.SupplyAir ||
                    connector.SystemClassification == MEPSystemClassification.ReturnAir ||
                    connector.SystemClassification == MEPSystemClassification.ExhaustAir
                    || connector.SystemClassification == MEPSystemClassification.OtherAir
                    || connector.SystemClassification == MEPSystemClassification.UndefinedSystemClassification)
                {
                    // Set associated parameters
                    var connectorFlowConfigParam =
                        connector.get_Parameter(BuiltInParameter.RBS_DUCT_FLOW_CONFIGURATION_PARAM);

                    // The flow configuration is written before the association below. The call
                    // assumes each matching connector has this parameter, so a missing one would
                    // throw.
                    connectorFlowConfigParam.Set(4);

                    if (!McRevApiClient.ApiAccessGranted)
                    {
                        var connectorLossMethodParam =
                            connector.get_Parameter(BuiltInParameter.RBS_CURVE_SYSTEM_LOSS_METHOD_PARAM);

                        familyDocument.FamilyManager.AssociateElementParameterToFamilyParameter(connectorLossMethodParam,
                            dpFamParam);
                    }

                    // Each matching connector's RBS_CALCULATED_SIZE parameter is associated with
                    // the flow family parameter, so one family value drives all of them.
                    var connectorFlowParam = connector.get_Parameter(
                        BuiltInParameter.RBS_CALCULATED_SIZE);

                    familyDocument.FamilyManager.AssociateElementParameterToFamilyParameter(connectorFlowParam,
                        flowFamParam);
                }
            }

            if (!McRevApiClient.ApiAccessGranted)
            {
                // The pressure drop is converted from Pascals into Revit internal pressure units
                // before it is stored.
                var pressureDropPa = UnitUtils.ConvertToInternalUnits(pressureDrop, UnitTypeId.Pascals);
                familyDocument.FamilyManager.Set(dpFamParam, pressureDropPa);
            }

            // The flow is converted from litres per second to internal units. For example, 100 L/s
            // is stored as about 3.5315 cubic feet per second.
            var flow = UnitUtils.ConvertToInternalUnits(airflow, UnitTypeId.LitersPerSecond);
            familyDocument.FamilyManager.Set(flowFamParam, flow);
        }

        private void ValidateWorkingPoint(Element instance)
        {
            bool success;
            // A missing pressure-drop parameter ends the check silently, as does a missing flow
            // parameter below.
            var pDrop = instance.GetNamedParameter(DpParamName, out success, UnitTypeId.Pascals);
            if (!success)
            {
                return;
            }
            var airFlow = instance.GetNamedParameter(AirflowParamName, out success, UnitTypeId.LitersPerSecond);
            if (!success)
            {
                // Flow param not set for some reason. Can't validate working point
                return;
            }
            // A zero or negative pressure drop skips the check, so only families that carry a real
            // pressure drop can raise the warning.
            if (pDrop > 0 && success)
            {
                // Both values are rounded to whole numbers using .NET's default banker's rounding.
                // For example, a model flow of 99.6 and a target of 100.4 both give 100, so no
                // warning; 99.4 against 100 gives 99 against 100, so the warning is shown.
                var modelFlow = (int)Math.Round(airFlow, 0);
                // flow is set to be integer when generating family
                var targetFlow = (int)Math.Round(this.airFlow, 0);
                if (modelFlow != targetFlow)
                    Windows.MessageBox.Show(Resources.WorkingPointWarning, Resources.WarningText,
                        Windows.MessageBoxButton.OK, Windows.MessageBoxImage.Warning,
                        Windows.MessageBoxResult.OK);
            }
        }

        /// <summary>
        /// Creates family instance based on created family with extra device
        /// </summary>
        /// <param name="mainDevice">Main device product data</param>
        /// <param name="extraDevice">Extra device data</param>
        /// <param name="extraDeviceFamily">Extra device data</param>
        /// <param name="minId">Main device connection ID</param>
        /// <param name="maxId">Extra device connection ID</param>
        /// <param name="statusMsg">For status messages</param>
        /// <returns>Creation success</returns>
        private bool CreateFamilyInstanceWithExtraDevice(AirDevice mainDevice, AdditionalVentilationDevice extraDevice, Family extraDeviceFamily, int minId, int maxId, ref string statusMsg)
        {
            // Success is set only after every main instance has been handled. Any exception
            // reports a generic message and returns false, while transactions committed earlier
            // stay in the group.
            var success = false;
            try
            {
                var fs = GetFamilySymbol(FamilyName, mainDevice.GetSelectedVariantProductCodeAll());
                if (fs != null)
                {
                    // The placement step may return null, in which case the method returns false
                    // with no status message.
                    var instanceCreator = new CInstanceCreator(RevitApp, RevitUiDoc, fs);
                    var elements = instanceCreator.placeInstances();
                    if (elements is null) return false;
                    // The cast gives null for elements that are not family instances, and later
                    // loops skip those nulls or fail on them.
                    foreach (Element instance in elements.Where(instance => instance != null))
                        FamilyInstances.Add(instance as FamilyInstance);
                    var variantIndex = mainDevice.GetSelectedVariantIndex();
                    // The geometry parameters of the selected variant go with the model stream so
                    // that the ports are read for that variant's size.
                    var geometryParams = mainDevice.Variants[variantIndex].GeometryModelParams;
                    // get matching connection in device model
                    var connectionInModel = new BelviLixConnectionStub();
                    using (MemoryStream ms = mainDevice.GetModelStream())
                    {
                        var qmodelService = new QmodelService(ms, geometryParams);
                        var connectionPorts = qmodelService.GetConnectionPorts();
                        foreach (ConnectionPort port in connectionPorts)
                        {
                            // Only ports whose ID lies strictly between minId and maxId count, and
                            // the last matching port in enumeration order wins. For example, with
                            // minId 10 and maxId 20, ports 11 and 15 both match, and port 15 is
                            // used.
                            if (port.ID > minId && port.ID < maxId)
                            {
                                connectionInModel.Position = port.Position;
                                connectionInModel.Direction = port.Direction;
                                connectionInModel.Normal = port.Normal;
                            }
                        }
                    }
                    // One node type is used for every main instance.
                    var s = extraDeviceFamily.LookupSymbol();
                    var extraInstances = new List<FamilyInstance>();
                    // FamilyInstances can hold instances added before this call, and each of them
                    // also gets a node.
                    foreach (FamilyInstance mainInstance in FamilyInstances)
                    {
                        var ids = new List<ElementId>();
                        ids.Add(mainInstance.Id);
                        // create instance
                        RevitFamilyInstanceLocation loc = null;
                        FamilyInstance extraInstance = null;
                        // Each node is created in its own transaction, so a failure for one main
                        // instance does not undo the nodes already made for the others.
                        using (Transaction transaction = new Transaction(RevitUiDoc.Document, "Add connection"))
                        {
                            transaction.Start();
                            try
                            {
                                Level level = RevitUiDoc.Document.GetElement(mainInstance.LevelId) as Level;
                                Location location = mainInstance.Location;
                                LocationPoint point = location as LocationPoint;
                                XYZ xyz = point.Point;
                                var newPoint = new XYZ(
                                    UnitUtils.ConvertToInternalUnits(connectionInModel.Position.X, UnitTypeId.Millimeters),
                                    UnitUtils.ConvertToInternalUnits(connectionInModel.Position.Y, UnitTypeId.Millimeters),
                                    UnitUtils.ConvertToInternalUnits(connectionInModel.Position.Z, UnitTypeId.Millimeters));
                                // The port offset is converted from millimetres and added to the
                                // main instance's point, then the level's project elevation is
                                // subtracted and the stored offset added. For example, Z 10 ft
                                // with port Z 300 mm (0.984 ft), level elevation 10 ft and offset
                                // 2700 mm (8.858 ft) gives 9.842 ft.
                                XYZ xyzModified = new XYZ(xyz.X + newPoint.X, xyz.Y + newPoint.Y, xyz.Z + newPoint.Z - level.ProjectElevation + UnitUtils.ConvertToInternalUnits(offset, UnitTypeId.Millimeters));
                                loc = new RevitFamilyInstanceLocation(xyz, mainInstance.FacingOrientation, mainInstance.HandOrientation);
                                extraInstance = RevitUiDoc.Document.NewFamilyInstance(xyzModified, s, level, StructuralType.NonStructural);
                                ids.Add(extraInstance.Id);
                                extraInstances.Add(extraInstance);
                                transaction.Commit();
                            } catch
                            {
                                transaction.RollBack();
                                statusMsg = "Extra connection creation failed.";
                            }
                        }
                        if (extraInstance != null)
                        {
                            // Rotation and flow failures only overwrite the status message. The
                            // node is still grouped with its main instance.
                            if (!RotateExtraConnection(mainInstance, connectionInModel, extraInstance))
                            {
                                statusMsg = "Rotation failed.";
                            }
                            FlowDirectionType flowDirectionType = FlowDirectionType.Bidirectional;
                            DuctSystemType ductSystemType = DuctSystemType.UndefinedSystemType;
                            // The node's own class picks the connectors that receive the flow. Any
                            // other class leaves them as bidirectional with an undefined system
                            // type.
                            switch (extraDevice.Class)
                            {
                                case "dExtractType":
                                    flowDirectionType = FlowDirectionType.Out;
                                    ductSystemType = DuctSystemType.ReturnAir;
                                    break;
                                case "dSupplyType":
                                    flowDirectionType = FlowDirectionType.In;
                                    ductSystemType = DuctSystemType.SupplyAir;
                                    break;
                            }
                            if (!SetExtraDeviceInstanceFlow(extraInstance, flowDirectionType, ductSystemType, extraDevice))
                            {
                                statusMsg = "Extra connection flow setting failed.";
                            }
                            // group the instances
                            string groupName = RevitAssembly.GetUniqueName(RevitUiDoc, mainInstance.Name);
                            ElementId categoryId = RevitUiDoc.Document.GetElement(ids.First()).Category.Id;
                            RevitAssembly.Create(RevitUiDoc, ids, categoryId, groupName);
                        }
                    }
                    if (FamilyInstances != null)
                    {
                        // Instance parameters and systems are applied to all main instances after
                        // every node is placed, because both walk the whole FamilyInstances list.
                        SetFamilyInstanceParams();
                        SetFamilyInstanceSystems();
                    }
                    if (extraInstances != null)
                    {
                        SetExtraDeviceInstanceParams(extraInstances, extraDevice);

                        // The value "-1" is treated like an empty system id, so the nodes are left
                        // out of any system.
                        if (!string.IsNullOrEmpty(systemId) && systemId != "-1")
                        {
                            FlowDirectionType flowDirectionType = FlowDirectionType.Bidirectional;
                            DuctSystemType ductSystemType = DuctSystemType.UndefinedSystemType;

                            // Here the main device's class decides the connectors, unlike the
                            // rotation step above, which used the node's class. For example, an
                            // outdoor main device joins the nodes' outgoing supply-air connectors
                            // to the system.
                            switch (qpdClassName)
                            {
                                case "dExtractType":
                                    flowDirectionType = FlowDirectionType.Out;
                                    ductSystemType = DuctSystemType.ReturnAir;
                                    break;
                                case "dExhaustType":
                                    flowDirectionType = FlowDirectionType.In;
                                    ductSystemType = DuctSystemType.ExhaustAir;
                                    break;
                                case "dSupplyType":
                                    flowDirectionType = FlowDirectionType.In;
                                    ductSystemType = DuctSystemType.SupplyAir;
                                    break;
                                case "dOutdoorType":
                                    flowDirectionType = FlowDirectionType.Out;
                                    ductSystemType = DuctSystemType.SupplyAir;
                                    break;
                                case "CoolingBeamType":
                                    flowDirectionType = FlowDirectionType.In;
                                    ductSystemType = DuctSystemType.SupplyAir;
                                    break;
                            }
                            // The nodes are copied into a fresh list before the join.
                            List<FamilyInstance> instances = new List<FamilyInstance>();
                            foreach (FamilyInstance instance in extraInstances)
                            {
                                instances.Add(instance);
                            }

                            SetVentilationSystemsForInstances(instances, systemId, ductSystemType,flowDirectionType);
                        }
                    }

                    success = true;
                }
                else
                {
                    statusMsg = "Family symbol is null.";
                }
            }
            catch (Exception)
            {
                // Any exception lands here, with no rollback of the per-node transactions already
                // committed; the caller still assimilates the group because no exception escapes.
                statusMsg = "Family instance creation failed.";
            }
            return success;
        }

        private bool RotateExtraConnection(FamilyInstance mainInstance, BelviLixConnectionStub connectionInModel, FamilyInstance extraConnectionInstance)
        {
            //get location of original main instance
            Location location = mainInstance.Location;
            // The main instance's location is read up front. If it is not a point, the final turn
            // about the main instance is skipped.
            LocationPoint point = location as LocationPoint;

            using (Transaction transaction = new Transaction(RevitUiDoc.Document, "Rotate extra connection"))
            {
                try
                {
                    transaction.Start();
                    //rotate to correct orientation
                    double angle = connectionInModel.Direction.ToXYZ().AngleTo(XYZ.BasisX);
                    if (connectionInModel.Direction.ToXYZ().AngleTo(XYZ.BasisY.Negate()) > Math.PI / 2)
                    {
                        angle += Math.PI;
                    }
                    CInstanceCreator.rotateInstance(extraConnectionInstance, XYZ.BasisZ, angle);

                    // The second turn is about X by the direction's angle to Y, plus π when that
                    // angle exceeds π/2. For example, (1,0,0) gives π/2, and (0,-1,0) gives π + π.
                    angle = connectionInModel.Direction.ToXYZ().AngleTo(XYZ.BasisY);
                    if (connectionInModel.Direction.ToXYZ().AngleTo(XYZ.BasisY) > Math.PI / 2)
                    {
                        angle += Math.PI;
                    }
                    CInstanceCreator.rotateInstance(extraConnectionInstance, XYZ.BasisX, angle);

                    if (point != null)
                    {
                        // The node is finally turned about a vertical line through the main
                        // instance's point by the main instance's own rotation, so it follows
                        // however the main instance was rotated.
                        XYZ organicPoint = new XYZ(point.Point.X, point.Point.Y, point.Point.Z);
                        Line axis = Line.CreateUnbound(organicPoint, XYZ.BasisZ);
                        ElementTransformUtils.RotateElement(extraConnectionInstance.Document, extraConnectionInstance.Id,
                            axis, point.Rotation);
                    }

                    transaction.Commit();
                }
                catch (Exception)
                {
                    // Any failure rolls back all three turns together and returns false.
                    transaction.RollBack();
                    return false;
                }
                return true;
            }
        }

        private bool SetExtraDeviceInstanceFlow(FamilyInstance instance, FlowDirectionType flowDirectionType, DuctSystemType ductSystemType, AdditionalVentilationDevice extraDevice)
        {
            using (Transaction Transaction = new Transaction(RevitUiDoc.Document, "Set flow"))
            {
                try
                {
                    Transaction.Start();
                    var mechSystemFilter = new FilteredElementCollector(RevitUiDoc.Document).OfClass(typeof(MechanicalSystem));
                    if (instance.MEPModel.ConnectorManager != null)
                    {
                        foreach (Connector connector in instance.MEPModel.ConnectorManager.Connectors)
                        {
                            // Only HVAC connectors matching both the flow direction and the system
                            // type get the node's flow.
                            if (connector.Domain == Domain.DomainHvac && connector.Direction == flowDirectionType && connector.DuctSystemType == ductSystemType)
                            {
                                // Flow is assigned only to connectors whose flow configuration is
                                // Preset; other connectors are left unchanged.
                                if (connector.AssignedDuctFlowConfiguration == DuctFlowConfigurationType.Preset)
                                {
                                    // Force use of decimal dot in locales where default separator is comma.
                                    Thread currentThread = Thread.CurrentThread;
                                    CultureInfo inf = currentThread.CurrentCulture;
                                    currentThread.CurrentCulture = new CultureInfo("en-US");

                                    try
                                    {
                                        connector.AssignedFlow =
                                            UnitUtils.ConvertToInternalUnits(extraDevice.AirFlow,
                                                UnitTypeId.LitersPerSecond);
                                    }
                                    catch (InvalidOperationException)
                                    {
                                        // Returning here leaves the open transaction to be
                                        // disposed by the using block without a commit, so Revit
                                        // rolls it back, after the finally block has restored the
                                        // culture.
                                        return false;
                                    }
                                    finally
                                    {
                                        // The caller's culture is restored whether or not the
                                        // assignment succeeded.
                                        currentThread.CurrentCulture = inf;
                                    }
                                }
                            }
                        }
                    }
                    Transaction.Commit();
                    return true;
                }
                catch
                {
                    // Any other failure rolls back every connector change for this instance and
                    // returns false.
                    Transaction.RollBack();
                    return false;
                }
            }
        }

        /// <summary>
        /// Takes previously stored variants from family XRecord and adds those that are not yet loaded to current variant list
        /// </summary>
        /// <param name="device">Device where to add the data</param>
        /// <param name="family">Family from where to get the data</param>
        private void AddPossibleExistingVariants(AirDevice device, Family family)
        {
            // With no stored metadata on the family there is nothing to merge, and the device
            // keeps only its current variants.
            var metaData = RevitUtils.GetElementMetaData(family, CustomerSpecificData.XRecordVariableName);

            if (!string.IsNullOrEmpty(metaData))
            {
                AirDevice productVariantsWithParams = null;
                productVariantsWithParams = Utils.DeserializeToProduct(metaData);
                // Stored variants are added only when their ID is not already present, so current
                // data always wins. For example, with current IDs A and B and stored IDs B and C,
                // only C is added.
                foreach (AirDeviceVariant variant in productVariantsWithParams.Variants)
                {
                    if (!device.Variants.Exists(prodVar => prodVar.ID == variant.ID))
                    {
                        device.Variants.Add(variant);
                    }
                }
            }
        }

        /// <summary>
        /// Adds params to currently selected variant
        /// </summary>
        /// <param name="familyManager"></param>
        /// <param name="variant"></param>
        /// <param name="familyDocument"></param>
        /// <param name="flow"></param>
        /// <param name="pressureDrop"></param>
        private void AddAdditionalParamsForVariant(FamilyManager familyManager, AirDeviceVariant variant, Document familyDocument, float flow, float pressureDrop)
        {
            // An instance record's properties replace the variant's own for every variant this
            // method is called with.
            List<KeyValueItem> parameterList = deviceInstance == null ? variant.AdditionalProperties : deviceInstance.AdditionalProperties;
            SetAdditionalParameters(familyManager, variant.GetProductCodeAll(), familyDocument, parameterList);
            // Flow and pressure-drop parameters are set up only when at least one of the two
            // values is positive. For example, flow 0 with pressure drop 0 adds neither parameter.
            if(flow > 0 || pressureDrop > 0)
            {
                HandleDpAndFlowParams(familyDocument, flow, pressureDrop);
                if (!McRevApiClient.ApiAccessGranted)
                {
                    // The warning text parameter is reused or added, then filled with the module
                    // name, and only when API access is not granted.
                    var flowWarningParam = familyDocument.FamilyManager.get_Parameter(FlowWarningName) ??
                                           familyDocument.FamilyManager.AddPluginParameter(FlowWarningName, "PG_MECHANICAL_AIRFLOW",
                                               "Text", true);
                    familyDocument.FamilyManager.Set(flowWarningParam, string.Format(Resources.FlowWarning, CustomerSpecificData.ModuleName));
                }
            }
            // The description comes from the service's own variant, by id or by selected index,
            // and not from the variant argument, so every variant written in a pass receives the
            // same text.
            if (device != null)
            {
                string description;
                if (string.IsNullOrEmpty(variantId))
                {
                    description = device.Variants[device.GetSelectedVariantIndex()].DataConnectorDescription;
                } else
                {
                    description = device.Variants.Find(vari => vari.ID == variantId).DataConnectorDescription;
                }
                if (!string.IsNullOrEmpty(description))
                {
                    AddDataConnectionDescriptionParam(familyDocument, description);
                }
            }
            // The model parameter is set on this variant's type, located again by product code,
            // after the family parameters are written.
            FamilySymbol symbol = GetFamilySymbol(FamilyName, variant.GetProductCodeAll());
            SetModelParameterForFamilyType(symbol, variant.GetProductCodeAll());
        }

        private bool GetFlowDirection(UIDocument uiDocument, FamilyInstance silencer, ref FamilyInstance bend, ref XYZ flowDir)
        {
            // Without a longer end connector on the silencer, no duct is asked for, flowDir stays
            // null, and the method still returns true.
            Connector silencerLongerConnector = silencer.GetLongerEndConnector();

            if (silencerLongerConnector != null)
            {
                // With no bend supplied, the user is asked to pick one, and a pick that is not a
                // family instance leaves the bend null.
                if (bend == null)
                {
                    DuctSelection ductSelection = new DuctSelection(uiDocument);
                    var bendElement = ductSelection.SelectBendDuct("Select bend where device will be replaced");
                    if (bendElement != null && bendElement is FamilyInstance)
                    {
                        bend = bendElement as FamilyInstance;
                    }
                }
                // A bend picked by the user is used without a null check. A neighbour lookup
                // that finds no duct is skipped in the owner comparison below.
                List<Connector> bendConnectors = bend.GetEndConnectors();
                // Both ends are read by index, so the bend must have at least two end connectors.
                Connector firstNeighbourConnector = GetNeighbourDuctConnector(bendConnectors[0]);
                Connector secondNeighbourConnector = GetNeighbourDuctConnector(bendConnectors[1]);
                Connector adjacentConnector = null;

                // The pick is limited to duct elements.
                CSelection sel = new CSelection(uiDocument);
                sel.addFilter(BuiltInCategory.OST_DuctCurves);

                // The prompt repeats until a duct joined at one of the bend's ends is picked.
                // Cancelling deletes the silencer and returns false.
                while (adjacentConnector == null)
                {
                    var adjacentDuct = sel.selectElement("Select an adjacent duct to show flow direction");
                    if (adjacentDuct == null)
                    {
                        silencer.Document.Delete(silencer.Id);
                        return false;
                    }

                    if (firstNeighbourConnector != null && adjacentDuct.Id.ElementIdValue() == firstNeighbourConnector.Owner.Id.ElementIdValue())
                    {
                        adjacentConnector = firstNeighbourConnector;
                    }
                    if (secondNeighbourConnector != null && adjacentDuct.Id.ElementIdValue() == secondNeighbourConnector.Owner.Id.ElementIdValue())
                    {
                        adjacentConnector = secondNeighbourConnector;
                    }
                    if (adjacentConnector == null)
                    {
                        MessageBox.Show("Please, select an adjacent duct to show flow direction", CustomerSpecificData.ApplicationName, MessageBoxButton.OK);
                    }
                    else
                    {
                        // A connector's Z axis points out of its owner, so the negation points
                        // from the picked duct toward the bend.
                        flowDir = adjacentConnector.CoordinateSystem.BasisZ.Negate();
                    }
                }
            }
            return true;
        }

        private Connector GetNeighbourDuctConnector(Connector connector)
        {
            // Only end connectors joined to this connector are examined. A match in category id
            // value -2008000 is returned directly.
            foreach (Connector neighbour in connector.AllRefs)
            {
                if (neighbour.ConnectorType == ConnectorType.End)
                {
                    if (neighbour.Owner.Category.Id.ElementIdValue() == -2008000)
                    {
                        return neighbour;
                    }

                    // When the neighbour is in category id value -2008010, the search goes one
                    // element further and returns a connector of that next element whose owner is
                    // in category -2008000 and is not the starting element.
                    if (neighbour.Owner.Category.Id.ElementIdValue() == -2008010)
                    {
                        if (neighbour.Owner is FamilyInstance bend)
                        {
                            foreach (Connector bendConnector in bend.MEPModel.ConnectorManager.Connectors)
                            {
                                if (bendConnector.ConnectorType == ConnectorType.End)
                                {
                                    foreach (Connector neighbourBendConnector in bendConnector.AllRefs)
                                    {
                                        if (neighbourBendConnector.ConnectorType == ConnectorType.End
                                            && neighbourBendConnector.Owner.Id.ElementIdValue() != connector.Owner.Id.ElementIdValue()
                                            && neighbourBendConnector.Owner.Category.Id.ElementIdValue() == -2008000)
                                        {
                                            return neighbourBendConnector;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Null means neither the direct neighbour nor the one reached through a further
            // element matched, and callers must handle it.
            return null;
        }

        private bool AlignSilencer(FamilyInstance silencer, FamilyInstance bend, XYZ flowDir)
        {
            if (bend == null)
            {
                return false;
            }

            LocationPoint bendLocation = bend.Location as LocationPoint;
            // The silencer is moved onto the bend's location point first. A bend without a point
            // location would fail here.
            if (!CInstanceCreator.moveTo(silencer, bendLocation.Point))
            {
                return false;
            }

            XYZ hand = bend.HandOrientation;
            XYZ facing = bend.HandOrientation.CrossProduct(bend.FacingOrientation);
            List<Connector> bendConnectors = bend.GetEndConnectors();
            // The silencer is turned to match the bend's end connectors, and a refusal ends the
            // alignment with false.
            if (!CInstanceCreator.rotateInstance(silencer, bendConnectors))
            {
                return false;
            }

            Connector longerEdge = silencer.GetLongerEndConnector();
            if (longerEdge != null)
            {
                // When the longer connector already faces the flow direction, the silencer is left
                // as it is.
                if (longerEdge.CoordinateSystem.BasisZ.IsAlmostEqualTo(flowDir))
                {
                    return true;
                }

                // A half turn about the flow direction is tried first, and the document is
                // regenerated so the connector axes are read after the turn.
                CInstanceCreator.rotateInstance(silencer, flowDir, Math.PI);
                silencer.Document.Regenerate();

                // After that, quarter turns are made about the cross product of the two end
                // connectors' axes. The guard allows at most 11 of them before giving up with
                // false.
                int loopguard = 0;
                List<Connector> silencerConnectors = silencer.GetEndConnectors();
                while (!longerEdge.CoordinateSystem.BasisZ.IsAlmostEqualTo(flowDir))
                {
                    XYZ crossProduct = silencerConnectors[0].CoordinateSystem.BasisZ.CrossProduct(silencerConnectors[1].CoordinateSystem.BasisZ);
                    CInstanceCreator.rotateInstance(silencer, crossProduct, Math.PI / 2);
                    silencer.Document.Regenerate();
                    if (++loopguard > 10)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        private bool ConnectBendSilencer(FamilyInstance silencer, FamilyInstance bend)
        {
            if (bend == null)
            {
                return false;
            }

            Document doc = silencer.Document;
            List<Connector> bendConnectors = bend.GetEndConnectors();
            // The neighbours are found before the bend is deleted, because afterwards its
            // connectors no longer exist.
            Connector firstNeighbourConnector = GetNeighbourDuctConnector(bendConnectors[0]);
            Connector secondNeighbourConnector = GetNeighbourDuctConnector(bendConnectors[1]);
            doc.Delete(bend.Id);
            if (firstNeighbourConnector != null)
            {
                // On each side, the first other element still joined at that duct end is deleted,
                // at most one per side, so the duct end is free for the silencer.
                foreach (Connector silencerOnOtherSideConnector in firstNeighbourConnector.AllRefs)
                {
                    if (silencerOnOtherSideConnector.ConnectorType == ConnectorType.End
                        && silencerOnOtherSideConnector.Owner.Id.ElementIdValue() != firstNeighbourConnector.Owner.Id.ElementIdValue())
                    {
                        doc.Delete(silencerOnOtherSideConnector.Owner.Id);
                        break;
                    }
                }
            }

            if (secondNeighbourConnector != null)
            {
                foreach (Connector silencerOnOtherSideConnector in secondNeighbourConnector.AllRefs)
                {
                    if (silencerOnOtherSideConnector.ConnectorType == ConnectorType.End
                        && silencerOnOtherSideConnector.Owner.Id.ElementIdValue() != secondNeighbourConnector.Owner.Id.ElementIdValue())
                    {
                        doc.Delete(silencerOnOtherSideConnector.Owner.Id);
                        break;
                    }
                }
            }
            doc.Regenerate();
            try
            {
                List<Connector> silencerConnectors = silencer.GetEndConnectors();
                if (firstNeighbourConnector != null)
                {
                    Connector silencerConnector = null;
                    // Each duct is paired with whichever silencer end is nearer. For example,
                    // distances of 0.2 ft and 1.5 ft pick the first end.
                    if (silencerConnectors[0].Origin.DistanceTo(firstNeighbourConnector.Origin) <
                        silencerConnectors[1].Origin.DistanceTo(firstNeighbourConnector.Origin))
                    {
                        silencerConnector = silencerConnectors[0];
                    }
                    else
                    {
                        silencerConnector = silencerConnectors[1];
                    }

                    // The duct end is moved onto the silencer's connector and the document
                    // regenerated before connecting, so the two origins coincide.
                    firstNeighbourConnector.Origin = silencerConnector.Origin;
                    doc.Regenerate();
                    silencerConnector.ConnectTo(firstNeighbourConnector);

                    bool transition = false;
                    // A transition fitting is added when the sizes differ after rounding to five
                    // decimals in internal units. For example, round radii 0.32808 and 0.41010
                    // differ, so a transition is added.
                    if (silencerConnector.Shape == ConnectorProfileType.Round &&
                        Math.Round(silencerConnector.Radius, 5) != Math.Round(firstNeighbourConnector.Radius, 5))
                    {
                        transition = true;
                    }
                    else if (silencerConnector.Shape == ConnectorProfileType.Rectangular &&
                             (Math.Round(silencerConnector.Width, 5) != Math.Round(firstNeighbourConnector.Width, 5) ||
                             Math.Round(silencerConnector.Height, 5) != Math.Round(firstNeighbourConnector.Height, 5)))
                    {
                        transition = true;
                    }

                    if (transition)
                        doc.Create.NewTransitionFitting(firstNeighbourConnector, silencerConnector);
                }

                if (secondNeighbourConnector != null)
                {
                    Connector silencerConnector = null;
                    if (silencerConnectors[0].Origin.DistanceTo(secondNeighbourConnector.Origin) <
                        silencerConnectors[1].Origin.DistanceTo(secondNeighbourConnector.Origin))
                    {
                        silencerConnector = silencerConnectors[0];
                    }
                    else
                    {
                        silencerConnector = silencerConnectors[1];
                    }

                    // The second side follows the same steps as the first: move the duct end,
                    // regenerate, connect, then add a transition if the sizes differ.
                    secondNeighbourConnector.Origin = silencerConnector.Origin;
                    doc.Regenerate();
                    silencerConnector.ConnectTo(secondNeighbourConnector);

                    bool transition = false;
                    if (silencerConnector.Shape == ConnectorProfileType.Round &&
                        Math.Round(silencerConnector.Radius, 5) != Math.Round(secondNeighbourConnector.Radius, 5))
                    {
                        transition = true;
                    }
                    else if (silencerConnector.Shape == ConnectorProfileType.Rectangular &&
                             (Math.Round(silencerConnector.Width, 5) != Math.Round(secondNeighbourConnector.Width, 5) ||
                              Math.Round(silencerConnector.Height, 5) != Math.Round(secondNeighbourConnector.Height, 5)))
                    {
                        transition = true;
                    }

                    if (transition)
                        doc.Create.NewTransitionFitting(secondNeighbourConnector, silencerConnector);
                }
            }
            catch (Exception)
            {
                // On failure the user is told, and the deletions and moves made so far stay in the
                // caller's transaction.
                MessageBox.Show("Can't connect the silencer", CustomerSpecificData.ApplicationName, MessageBoxButton.OK);
                return false;
            }
            return true;
        }
    }
}
