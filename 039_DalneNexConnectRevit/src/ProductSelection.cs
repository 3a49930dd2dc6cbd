/*
 * Connects the shared product-selection flow to one Revit session, so products, kitchen hoods and
 * ventilation-ceiling products chosen in the browser are placed into the active model. Initialize
 * must run first: it takes the Revit application and active document from the command data, checks
 * BelviLix client access, refreshes connection settings and loads dataset info, and most later
 * members read the app and uiDoc fields it sets. Browse calls pass the UI language and the active
 * button's connection settings to the base class, and SetOperationData and UpdateConnectionInfo
 * set and clear operation fields on those same settings. Insert overrides build a ProductCreator
 * for each product, while incremental inserts keep one creator across calls for the same product.
 * Hood, duct-series and permalink helpers read and write Revit elements, with model changes made
 * inside Revit transactions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using DalneNex.Connect.Common;
using DalneNex.Connect.Common.Data;
using DalneNex.Connect.Common.Enums;
using DalneNex.Connect.Common.Handlers;
using DalneNex.Connect.Common.Models;
using DalneNex.Connect.Common.Product;
using DalneNex.Connect.Common.Services;
using DalneNex.Connect.Revit.Product;
using DalneNex.Connect.Revit.Product.Ducts;
using DalneNex.Connect.Revit.Product.Hood;
using DalneNex.Connect.Revit.Product.VentilationCeiling;
using DalneNex.Connect.Revit.Product.VentilationCeiling.VentilationCeilingDevices;
using RenriRix.Data;
using RenriRix.Data.Cloud;
using RenriRix.Handlers;
using RenriRix.Utils;
using Newtonsoft.Json;
using Welvidor.Revit.ComponentData;
using Welvidor.RevitAPI;
using Welvidor.RevitCommonUtils;
using Welvidor.RevitAPI.Element;
using AppServices = Autodesk.Revit.ApplicationServices;
using Element = Autodesk.Revit.DB.Element;
using MagiQpdSrv;

namespace DalneNex.Connect.Revit
{
    /// <summary>
    /// The app and uiDoc fields stay null until Initialize assigns them, so members that touch the
    /// model, the Revit version or the language depend on Initialize having run.
    /// </summary>
    public class ProductSelection : ProductSelectionBase
    {
        private UIDocument uiDoc = null;
        private AppServices.Application app = null;

        /// <summary>
        /// Null whenever the constructor found no button with a ClassName matching the feature.
        /// </summary>
        protected override DalneNexConnectionInfo ConnectionInfo
        {
            get
            {
                return Settings?.ActiveButton?.ConnInfo;
            }
        }

        /// <summary>The model's systems a hood is connected to, gathered before it is inserted.</summary>
        public List<BelviLix.Plugins.BelviLixProjectSystem> BelviLixSystems { get; set; }

        private ProductData ProductDataForIncrementalInsert { get; set; }
        private ProductCreator ProductCreatorForIncrementalInsert { get; set; }

        /// <summary>
        /// Picks the first configured button whose ClassName equals the feature's ClassName, and
        /// leaves ActiveButton null when none matches; many members below read
        /// Settings.ActiveButton directly.
        /// </summary>
        public ProductSelection(ApplicationSettings settings, ConnectFeatureInfo feature) : base(settings, feature)
        {
            Settings.ActiveButton = Settings.RevitSettings.Buttons.ToList().FirstOrDefault(c => c.ClassName == feature.ClassName);
        }

        /// <summary>
        /// Hides the base property with a typed view; the getter's cast throws InvalidCastException
        /// if base.Settings holds an object of another type.
        /// </summary>
        public new ApplicationSettings Settings
        {
            get
            {
                return (ApplicationSettings)base.Settings;
            }
            set
            {
                base.Settings = value;
            }
        }

        public override bool Initialize(params object[] parameters)
        {
            bool success = base.Initialize(parameters);
            // The Revit command data is expected as the first parameter; anything else gives null
            // here.
            ExternalCommandData commandData = (parameters != null && parameters.Length > 0) ? parameters[0] as ExternalCommandData : null;
            app = commandData.Application.Application;
            uiDoc = commandData.Application.ActiveUIDocument;
            // BelviLix is only required when plain use is not supported. Without it, success
            // becomes false, but settings and dataset info are still initialised below.
            if (Settings.MagiRevClient == null && !Settings.PlainUseSupported)
            {
                ErrorUtils.ShowInfoMessage(Resources.BelviLixRequired);
                success = false;
            }
            else if (!Settings.MagiRevClientAccessGranted && !Settings.PlainUseSupported)
            {
                ErrorUtils.ShowErrorMessage(Resources.CannotAccssToMcRevApi);
                success = false;
            }

            // Connection settings are refreshed only when a matching button exists.
            if (Settings.ActiveButton != null)
            {
                ConnectionSettings.UpdateSettings(Settings.MagiRevClient, Settings.ActiveButton.ConnSettings, app, uiDoc, Settings.AppType, Settings.ActiveButton.HasPlainEndpoint);
            }

            HandleDatasetInfoInit();
            return success;
        }

        /// <summary>
        /// Adds a flex duct type named "manufacturer seriesName" by duplicating an existing flex
        /// duct type; for example "Maker" and "Flex" give the type name "Maker Flex". When a type
        /// with that name already exists, nothing is changed.
        /// </summary>
        public void AddDuctSeries(string manufacturer, string seriesName, string size, string manufacturerUrl = "")
        {
            try
            {
                ElementClassFilter ductTypeFilter = new ElementClassFilter(typeof(FlexDuctType));
                var collector = new FilteredElementCollector(uiDoc.Document);
                collector.WherePasses(ductTypeFilter);
                ICollection<Element> collection = collector.ToElements();

                string duplicateName = manufacturer + " " + seriesName;
                FlexDuctType ductType = null;
                foreach (Element elem in collection)
                {
                    ductType = elem as FlexDuctType;
                    if (ductType.Name == duplicateName)
                    {
                        return;
                    }
                }

                // The second pass stops at the first type whose first placed instance has a round
                // End connector, and ductType then refers to that type; when no type qualifies,
                // ductType is left on the last type in the collection.
                bool roundShapeAvailable = false;
                foreach (Element elem in collection)
                {
                    ductType = elem as FlexDuctType;
                    CheckFlexDuctShape(ductType, ref roundShapeAvailable);
                    if (roundShapeAvailable)
                    {
                        break;
                    }
                }

                // The helper places a temporary duct and rolls it back, so the model is unchanged
                // afterwards and the duplicate below is still made from ductType.
                if (!roundShapeAvailable)
                {
                    CreateAndGetRoundShape(ductType);
                }

                CreateDuctSeries(manufacturer, seriesName, size, manufacturerUrl, ductType, duplicateName);
            }
            catch (Exception e)
            {
                // Failures are only logged, so the caller gets no return value or exception to
                // signal them.
                ErrorUtils.LogError("Adding duct series '" + manufacturer + " " + seriesName + "' failed.", e);
            }
        }

        public DuctValues SelectDucts()
        {
            var input = new InputData(uiDoc);
            return input.GetAirFlowsAndPressuresFromDucts(
                "Select ducts for air handling unit and accept with Finish button or continue without data with ESC key");
        }

        /// <summary>
        /// The language is derived from the Revit version number and UI language, and the active
        /// button's connection settings go along with it.
        /// </summary>
        public bool BrowseProducts()
        {
            return BrowseProducts(MCCRevitUtils.GetUILanguage(app.VersionNumber, app.Language), Settings.ActiveButton.ConnSettings);
        }

        public bool BrowseCustom(
            CustomFunctionInvokeHandler invokerHandler = null)
        {
            return BrowseCustom(MCCRevitUtils.GetUILanguage(app.VersionNumber, app.Language), Settings.ActiveButton.ConnSettings, invokerHandler);
        }

        /// <summary>
        /// IsCustom is the inverse of useConnectionSettings: passing true clears IsCustom, so the
        /// button's configured connection settings are used with the new landing page.
        /// </summary>
        public void SetCustomLandingPage(string url, bool useConnectionSettings)
        {
            Settings.ActiveButton.ConnInfo.LandingPageUrl = url;
            Settings.ActiveButton.ConnSettings.IsCustom = !useConnectionSettings;
        }

        /// <summary>
        /// Lets the user pick a family instance and stores its permalink as the landing page URL.
        /// It first tries the permalink stored on the family. Otherwise it builds one through
        /// DalneNexUtils from partClassId, which must parse as an int, and familyQpdId, with
        /// variantQpdId read on a best-effort basis. It returns false if nothing usable is found.
        /// </summary>
        public bool SelectFamilyAndReadPermalink()
        {
            InputData input = new InputData(uiDoc);
            bool success = input.SelectFamily(Settings.AppName, "Select product for inspection.", out FamilyInstance inst) && inst != null;

            string permalink = null;
            if (success)
            {
                if (!input.TryGetPermalink(inst, out permalink)
                    || string.IsNullOrEmpty(permalink))
                {
                    ErrorUtils.LogMessage("Product has no permalink stored. Attempting to get partClassId, familyQpdId and variantQpdId values from the Revit family.");
                    if (input.TryGetPartClassId(inst, out string partClassIdStr) &&
                        int.TryParse(partClassIdStr, out int partClassIdInt) &&
                        input.TryGetFamilyQpdId(inst, out string familyQpdId))
                    {
                        // An empty familyQpdId parameter is replaced by the product family id read
                        // from the family's own data.
                        if (string.IsNullOrEmpty(familyQpdId))
                        {
                            familyQpdId = new CMagiProductData(inst.Symbol.Family).productFamilyId;
                        }
                        // The result of this lookup is not checked, so variantQpdId may be null
                        // when it is passed on.
                        input.TryGetVariantQpdId(inst, out string variantQpdId);
                        var classId = (partClassId)partClassIdInt;
                        ErrorUtils.LogMessage(String.Format("Got following values: partClassId='{0}', familyQpdId='{1}', variantQpdId='{2}' from the Revit family.",
                            classId, familyQpdId, variantQpdId));
                        permalink = DalneNexUtils.TryGetPermalink(classId, familyQpdId, variantQpdId);
                        ErrorUtils.LogMessage("Got '" + permalink + "' from Cloud.");
                    }
                    else
                    {
                        ErrorUtils.LogMessage("Failed to get required values: partClassId and familyQpdId from the Revit family.");
                    }
                }
                else
                {
                    ErrorUtils.LogMessage("Got '" + permalink + "' from the Revit family.");
                }

                // Success survives only if one of the two paths produced a non-empty permalink.
                success &= !string.IsNullOrEmpty(permalink);
            }

            if (success)
            {
                // A permalink that is not an absolute URI throws UriFormatException instead of
                // returning false, so callers see malformed links as exceptions.
                success = Uri.TryCreate(permalink, UriKind.Absolute, out _);
                if (!success)
                {
                    throw new UriFormatException("Invalid URL!");
                }
                Settings.ActiveButton.ConnInfo.LandingPageUrl = permalink;
            }

            return success;
        }

        protected override List<KeyValuePair<string, string>> GetLevels()
        {
            var allLevels = new FilteredElementCollector(uiDoc.Document)
                .OfClass(typeof(Level)).ToElements().Cast<Level>();

            // Each level becomes a pair of its name and its element id as a string, in collector
            // order.
            return allLevels.Select(l => new KeyValuePair<string, string>(l.Name, l.Id.ToString())).ToList();
        }

        protected override void InsertHood(KitchenHood kitchenHood, bool isImport = false)
        {
            // On import, the hood's own first product data is used; otherwise the first entry of
            // the browse result is used. Either list must hold at least one entry.
            ProductData productData = isImport
                                      ? kitchenHood.SelectionToolProductDatas[0]
                                      : BrowseResult.ProductDataSet.ProductDataList[0];

            var creator = new ProductCreator(Settings, app, uiDoc, productData);
            creator.InsertHood(kitchenHood, isImport);
        }

        protected override bool InsertVentilationCeilingProductGroup(VentCeilingProductGroup productGroup)
        {
            // Product groups are not supported, so nothing is inserted
            return false;
        }

        protected override bool InsertProduct(ProductData productData)
        {
            if (productData != null)
            {
                // The log shows the product code, or the product ID when the code is null.
                ErrorUtils.LogMessage("Inserting product " + (productData.ProductCode ?? productData.ProductID) + " to Revit.");

                var creator = new ProductCreator(Settings, app, uiDoc, productData);
                return creator.Insert();
            }
            return false;
        }

        /// <summary>
        /// A package is inserted product by product; it counts as inserted when all of them are.
        /// </summary>
        protected override bool InsertProduct(ProductDataSet productDataSet)
        {
            // A null set or list gives false, while an empty list gives true. Because &= does not
            // short-circuit, every product is attempted; with three products where the second
            // fails, the result is false but the third is still inserted.
            bool success = productDataSet?.ProductDataList != null;
            foreach (ProductData productData in productDataSet?.ProductDataList ?? new List<ProductData>())
            {
                success &= InsertProduct(productData);
            }
            return success;
        }

        protected override KitchenHood GetSelectedHoodData(string prompt)
        {
            var input = new InputData(uiDoc);
            // The prompt argument is not passed on; the selection always uses this fixed text.
            Element element = input.SelectElement("Select Hood:");
            string json = string.Empty;

            if (element == null)
            {
                return null;
            }

            // For an assembly, the hood data is read from its first member element.
            if (element is AssemblyInstance asmInst)
            {
                var memberIds = asmInst.GetMemberIds();
                json = MCCRevitUtils.GetDataFromElement(uiDoc.Document.GetElement(memberIds.ElementAt(0)), Settings.ElementKey);
            }
            else
            {
                json = MCCRevitUtils.GetDataFromElement(element, Settings.ElementKey);
            }

            // An empty string means the element carries no data under Settings.ElementKey, so the
            // user is told and null is returned.
            if (json == string.Empty)
            {
                MessageBox.Show("Selected object is not valid kitchen hood object.", Settings.AppName);
                return null;
            }

            return JsonConvert.DeserializeObject<KitchenHood>(json);
        }

        protected override bool InsertProductIncremental(ProductData productData)
        {
            if (productData != null)
            {
                // The creator is cached by reference: repeated calls with the same ProductData
                // object reuse it, so its incremental state carries over, and a different object
                // starts a new creator.
                if (productData != ProductDataForIncrementalInsert)
                {
                    ErrorUtils.LogMessage("Inserting product " + (productData.ProductCode ?? productData.ProductID) + " to Revit.");

                    ProductDataForIncrementalInsert = productData;
                    ProductCreatorForIncrementalInsert = new ProductCreator(Settings, app, uiDoc, productData);
                }

                // Products without variant IDs are inserted in one full Insert call instead of
                // incrementally.
                if (productData.VariantIDs == null || productData.VariantIDs.Count == 0)
                {
                    return ProductCreatorForIncrementalInsert.Insert();
                }

                // Any non-negative result from InsertIncremental counts as success.
                return ProductCreatorForIncrementalInsert.InsertIncremental() >= 0;
            }
            return false;
        }

        protected override void FinalizeProductDataDataStream(ProductData productData)
        {
        }

        protected override void UpdateConnectionInfo()
        {
            // Clears the operation name and data that SetOperationData placed on the active
            // button's connection settings.
            var settings = Settings.ActiveButton.ConnSettings;
            settings.OperationName = null;
            settings.OperationData = null;
        }

        protected override bool ImportVentCeilingProductToDrawing(List<VentilationCeilingProduct> products)
        {
            // A new family creator and service are built on each call, and the service's result is
            // returned unchanged.
            FamilyCreator familyCreator = new FamilyCreator(uiDoc, app, Settings.AppName);
            VentilationCeilingService importProductsService = new VentilationCeilingService(app, uiDoc, familyCreator, Settings);
            return importProductsService.ImportProducts(products);
        }

        /// <summary>
        /// Does nothing when manufacturer or seriesName is empty, or when the transaction fails to
        /// start. Otherwise it duplicates flexDuct under duplicateName and fills in roughness
        /// 0.0025 mm, description "manufacturer series size", model "series size", manufacturer and
        /// URL.
        /// </summary>
        private void CreateDuctSeries(string manufacturer, string seriesName, string size, string manufacturerUrl, FlexDuctType flexDuct, string duplicateName)
        {
            if (!string.IsNullOrEmpty(manufacturer) && !string.IsNullOrEmpty(seriesName))
            {
                using (Transaction trans = new Transaction(uiDoc.Document))
                {
                    if (TransactionStatus.Started == trans.Start("Create " + seriesName + " duct series"))
                    {
                        FlexDuctType newType = flexDuct.Duplicate(duplicateName) as FlexDuctType;
                        CElementParameters cElementParameters = new CElementParameters(newType);
                        cElementParameters.setValue(BuiltInParameter.RBS_FLEXBUILTINROUGHNESS, 0.0025, UnitTypeId.Millimeters);
                        cElementParameters.setValue(BuiltInParameter.ALL_MODEL_DESCRIPTION, manufacturer + " " + seriesName + " " + size);
                        cElementParameters.setValue(BuiltInParameter.ALL_MODEL_MODEL, seriesName + " " + size);
                        cElementParameters.setValue(BuiltInParameter.ALL_MODEL_MANUFACTURER, manufacturer);
                        cElementParameters.setValue(BuiltInParameter.ALL_MODEL_URL, manufacturerUrl);

                        // A failed commit throws, and the AddDuctSeries catch block then logs the
                        // failure.
                        if (TransactionStatus.Committed != trans.Commit())
                        {
                            throw new Exception("Duct series could not be created");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only the first placed instance of the type is inspected, so a type with no instances in
        /// the model leaves the flag unchanged. The flag is only ever set to true, never reset.
        /// </summary>
        private void CheckFlexDuctShape(ElementType ductType, ref bool shapeFound)
        {
            Element firstInstanceOfType = ElementIter.FirstInstanceOfType(ductType.Document, ductType);
            if (firstInstanceOfType != null)
            {
                FlexDuct flexDuct = firstInstanceOfType as FlexDuct;
                foreach (Connector connector in flexDuct.ConnectorManager.Connectors)
                {
                    if (connector.ConnectorType == ConnectorType.End && connector.Shape == ConnectorProfileType.Round)
                    {
                        shapeFound = true;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Uses the first mechanical system type in the document and the level whose name equals
        /// the active view's "Associated Level" value. Single throws if no level, or more than one,
        /// matches.
        /// </summary>
        private void CreateAndGetRoundShape(ElementType ductType)
        {
            var collector = new FilteredElementCollector(ductType.Document);
            collector.OfClass(typeof(Autodesk.Revit.DB.Mechanical.MechanicalSystemType));
            ElementId systemTypeId = collector.FirstElementId();
            Autodesk.Revit.DB.View activeView = uiDoc.Document.ActiveView;
            Parameter assocLevel = activeView.LookupParameter("Associated Level");
            Level level = new FilteredElementCollector(uiDoc.Document).OfClass(typeof(Level)).ToElements().Cast<Level>().Single(l => l.Name.ToString() == assocLevel.AsString());
            // These two points give a duct 10 units long on the X axis, starting at the origin, in
            // Revit's internal length units (feet).
            List<XYZ> points = new List<XYZ> { new XYZ(0, 0, 0), new XYZ(10, 0, 0) };
            using (Transaction createElement = new Transaction(uiDoc.Document))
            {
                if (createElement.Start("Flex duct shape") == TransactionStatus.Started)
                {
                    FlexDuct flexDuct = FlexDuct.Create(ductType.Document, systemTypeId, ductType.Id, level.Id, points);
                    foreach (Connector connector in flexDuct.ConnectorManager.Connectors)
                    {
                        if (connector.ConnectorType == ConnectorType.End && connector.Shape == ConnectorProfileType.Round)
                        {
                            _ = connector.Shape;
                        }
                    }

                    // Rolling back discards the temporary duct, so nothing created here stays in
                    // the model.
                    createElement.RollBack();
                }
            }
        }

        protected override void SetOperationData(string operationName, object operationData)
        {
            // These fields live on the active button's connection settings, which are the same
            // settings passed to BrowseProducts and BrowseCustom.
            var settings = Settings.ActiveButton.ConnSettings;
            settings.OperationName = operationName;
            settings.OperationData = operationData;
        }

        protected override void UpdateHood(KitchenHood oldHood, KitchenHood newHood)
        {
            FamilyCreator fc = new FamilyCreator(uiDoc, app, Settings.AppName);
            HoodRevitService srv = new HoodRevitService(app, Settings, uiDoc, fc, this.Settings.ElementKey);

            // Only success is reported to the user; a false result from the service shows no
            // message here.
            if (srv.UpdateHood(oldHood, newHood)) {
               MessageBox.Show("Hood successfully updated.", Settings.AppName);
            }
        }

        protected override void ReplaceHood(KitchenHood oldHood, KitchenHood newHood)
        {
            FamilyCreator fc = new FamilyCreator(uiDoc, app, Settings.AppName);
            HoodRevitService srv = new HoodRevitService(app, Settings, uiDoc, fc, this.Settings.ElementKey);

            // As with UpdateHood, only success shows a message.
            if (srv.ReplaceHood(oldHood, newHood))
            {
                MessageBox.Show("Hood successfully replaced.", Settings.AppName);
            }
        }

        protected override bool TryGetAndSetDatasetInfoToConnectionInfo()
        {
            return TryGetAndSetDatasetInfoToConnectionInfo(Settings?.ActiveButton?.ConnInfo);
        }

        /// <summary>
        /// Checks the BelviLix version first, then lets the base class fetch and apply the dataset
        /// info. Both a version that is too old and any exception are logged with distinct error
        /// codes and give false.
        /// </summary>
        public bool TryGetAndSetDatasetInfoToConnectionInfo(DalneNexConnectionInfo info)
        {
            try
            {
                if (!HasBelviLixAccessSupportingGetDatasetStream())
                {
                    ErrorUtils.LogError("Required BelviLix API version not available for getting Dataset stream.", null, ConnectErrorLevel.ERROR, (int)ConnectErrorCode.RevitDataExchangePlainConnectDatasetPathNotGeneratedBelviLixApiUnsupported);
                    return false;
                }

                return GetAndSetDatasetInfoToConnectionInfoIfValid(info);
            }
            catch (Exception e)
            {
                ErrorUtils.LogError(Resources.ErrorGetBelviLixDatasetFailed, e, ConnectErrorLevel.ERROR, (int)ConnectErrorCode.RevitDataExchangePlainConnectGetBelviLixDatasetPathException);
                return false;
            }
        }

        protected bool HasBelviLixAccessSupportingGetDatasetStream()
        {
            // Reads app.VersionNumber, so Initialize must have set app first.
            return HasBelviLixAccessSupportingGetDatasetStream(app.VersionNumber);
        }

        /// <summary>
        /// A null version, which means no BelviLix version was found, gives false. Otherwise the
        /// version must be 2022.1 or later. For example, 2022.0 gives false.
        /// </summary>
        protected static bool HasBelviLixAccessSupportingGetDatasetStream(string platformVersion)
        {
            Version belviLixVersion = MCCRevitUtils.GetBelviLixVersion(platformVersion);
            return belviLixVersion != null && belviLixVersion >= new Version(2022, 1);
        }

        protected override MemoryStream GetBelviLixDatasetStream()
        {
            // The dataset stream is fetched through the BelviLix client held in Settings.
            return MCCRevitUtils.GetDatasetStream(Settings.MagiRevClient);
        }

        /// <summary>
        /// Uses the same language derivation as the browse methods.
        /// </summary>
        public string GetUILanguage() => MCCRevitUtils.GetUILanguage(app.VersionNumber, app.Language);
    }
}
