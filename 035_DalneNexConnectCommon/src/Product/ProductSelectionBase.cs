/*
 * Runs product selection and insertion for a drawing host. Subclasses supply the host-specific
 * parts: ConnectionInfo, the insert, update and replace members, selection pickers and the dataset
 * stream. This base runs the shared command flows. The browse methods store a BrowseResult that
 * the insert, hood and edit commands read later, so a browse has to come first. InsertProducts
 * chooses between insertion during browsing, event-driven multi-insert through MultiInsertHandler,
 * or a plain loop over the dataset. Hood, ventilation-ceiling and device-group commands show WPF
 * dialogs and hand their results to the host through SetOperationData or the abstract insert
 * methods.
 */
namespace DalneNex.Connect.Common.Product
{
    using BelviLix.Plugins;
    using BelviLix.Plugins.MagiUtils;
    using BelviLix.Plugins.Utils.RevitUtils;
    using BelviLix.Plugins.Utils.UnitConvert;
    using DalneNex.Connect.Common.Data;
    using DalneNex.Connect.Common.Enums;
    using DalneNex.Connect.Common.Models;
    using DalneNex.Connect.Common.ViewModels;
    using DalneNex.Connect.Common.ViewModels.ProductContainers;
    using DalneNex.Connect.Common.Views;
    using RenriRix;
    using RenriRix.Constants;
    using RenriRix.Data;
    using RenriRix.Data.Cloud;
    using RenriRix.Data.Report;
    using RenriRix.Data.Report.ProvidedValues;
    using RenriRix.Data.Report.RequestedValues;
    using RenriRix.Enums;
    using RenriRix.Extensions;
    using RenriRix.Utils;
    using RenriRix.Handlers;
    using Microsoft.Win32;
    using Newtonsoft.Json;
    using System.IO;
    using System.Windows;
    using System.Collections.Generic;
    using System;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using System.Threading.Tasks;
    using RenriRix.Events;
    using static DalneNex.Connect.Common.Views.DeviceGroupMeasure;

    /// <summary>
    /// Base for the host-specific product selection classes. Instance state, mainly JsonData and
    /// BrowseResult, carries data from one command to the next.
    /// </summary>
    public abstract class ProductSelectionBase
    {
        // Prevents issue that Browser API returns to invoke some another function while awaiting product data from server.
        public bool IsBrowsing;

        /// <summary>
        /// Both arguments are only stored here. Settings supplies the manufacturer name, app name
        /// and platform used throughout, and FeatureInfo gates dataset stream handling.
        /// </summary>
        protected ProductSelectionBase(CommonSettings settings, ConnectFeatureInfo feature)
        {
            Settings = settings;
            FeatureInfo = feature;
        }

        protected CancellationToken CurrentMultiInsertCancellationToken { get; set; }

        public CommonSettings Settings { get; set; }
        public List<BelviLix.Plugins.BelviLixProjectSystem> BelviLixSystems { get; set; }
        public string JsonData { get; set; }
        /// <summary>
        /// Reads and writes go straight through to the subclass's ConnectionInfo, so this value
        /// does not outlive a change of connection object.
        /// </summary>
        public object OperationData { get => this.ConnectionInfo.OperationData; set => this.ConnectionInfo.OperationData = value; }
        protected ConnectFeatureInfo FeatureInfo { get; set; }

        public BrowseResult BrowseResult { get; set; }
        /// <summary>
        /// These three shortcuts return null until a browse has stored a result.
        /// </summary>
        public OperationSwitchInfo SwitchInfo => this.BrowseResult?.SwitchInfo;
        public ProductDataSet ProductDataSet => this.BrowseResult?.ProductDataSet;
        public object CustomData => this.BrowseResult?.CustomResponse;

        protected abstract DalneNexConnectionInfo ConnectionInfo { get; }

        protected abstract void SetOperationData(string operationName, object operationData);
        /// <summary>
        /// Insert one product.
        /// </summary>
        /// <param name="productData"></param>
        /// <returns></returns>
        protected abstract bool InsertProduct(ProductData productData);
        /// <summary>
        /// Insert one packaged product where product code is inside dataset.
        /// </summary>
        /// <param name="productDataSet"></param>
        /// <returns></returns>
        protected abstract bool InsertProduct(ProductDataSet productDataSet);
        protected abstract void InsertHood(KitchenHood kitchenHood, bool isImport = false);
        protected abstract bool InsertVentilationCeilingProductGroup(VentCeilingProductGroup productGroup);

        /// <summary>
        /// Stream the necessary data like preview image and 3D geometry to the <see cref="BelviLix.Plugins.BelviLixSystem"/>.
        /// </summary>
        /// <remarks>This method is to be called on "PRE-INSERT" categories. Otherwise, the streams are unavailable.</remarks>.
        /// <param name="productData">The data of the product to insert.</param>
        protected abstract void FinalizeProductDataDataStream(ProductData productData);
        /// <summary>The active drawing document (AcAcAe/AcMAe/RvRac) has changed. Update the <see cref="ConnectionInfo"/> state accordingly.</summary>
        protected abstract void UpdateConnectionInfo();
        protected abstract void UpdateHood(KitchenHood oldHood, KitchenHood newHood);
        protected abstract void ReplaceHood(KitchenHood oldHood, KitchenHood newHood);

        /// <summary>
        /// BelviLix OR some HOST-application AND API Version specific.<br/>
        /// This implementation will try to get the Dataset using the "modern" <see cref="BelviLixDatasetInfo"/> method from the currently active document and host application.
        /// </summary>
        /// <returns></returns>
        protected abstract bool TryGetAndSetDatasetInfoToConnectionInfo();
        protected abstract MemoryStream GetBelviLixDatasetStream();
        #region Commands

        /// <summary>
        /// Clears JsonData and the previous BrowseResult before refreshing the connection state, so
        /// a new command never sees data from an earlier browse. Any exception from
        /// UpdateConnectionInfo is reported through ErrorUtils and turned into a false return.
        /// </summary>
        public virtual bool Initialize(params object[] parameters)
        {
            this.JsonData = string.Empty;
            this.BrowseResult = null;
            try
            {
                this.UpdateConnectionInfo();
                return true;
            }
            catch (System.Exception ex)
            {
                ErrorUtils.HandleError(ex, ConnectErrorLevel.ERROR, ConnectErrorCode.ErrorCommandProductSelectionFailed, true);
                return false;
            }
        }

        /// <summary>
        /// Browses with a real dialog, builds a KitchenHood from the returned dataset and inserts
        /// it only if the user confirms the hood window. No insert happens when the browse yields
        /// no dataset.
        /// </summary>
        [Obsolete("Do not use! NO NEW Add-methods!! Always split into Browse and Insert!!")]
        public void AddHoodProduct(
            DalneNexConnectionInfo connectionInfo,
            string belviLixLanguage,
            string jsonData,
            List<BelviLixProjectSystem> systems)
        {
            // The culture applies only until this method returns, when the using declaration
            // disposes it.
            using var applyLanguage = new CultureSettings(belviLixLanguage);
            this.BrowseResult = BrowserManager.Instance.Browse(connectionInfo, jsonData, null, true);
            var productDataSet = this.BrowseResult?.ProductDataSet;
            if (productDataSet != null)
            {
                KitchenHood kitchenHood = new KitchenHood(productDataSet, systems, this.Settings.ManufacturerName);
                HoodInsertView hoodWindow = new HoodInsertView(kitchenHood, this.Settings.Platform);
                if (hoodWindow.ShowHoodView(out kitchenHood))
                {
                    this.InsertHood(kitchenHood);
                }
            }
        }

        /// <summary>
        /// Succeeds only when a result came back and it holds product data. A result without
        /// product data still replaces any earlier BrowseResult.
        /// </summary>
        public bool BrowseProducts(string language, DalneNexConnectionInfo connectionInfo, bool realDialog = true)
        {
            using var applyLanguage = new CultureSettings(language);
            this.BrowseResult = BrowserManager.Instance.Browse(connectionInfo, this.JsonData, null, realDialog);

            return (this.BrowseResult != null && this.BrowseResult.HasProductDatas);
        }

        /// <summary>
        /// IsBrowsing stays true for the whole await and is reset in finally, so it is cleared even
        /// when BrowseAsync throws.
        /// </summary>
        public async Task<bool> BrowseProductsAsync(string language, DalneNexConnectionInfo connectionInfo)
        {
            using var applyLanguage = new CultureSettings(language);
            try
            {
                this.IsBrowsing = true;
                this.BrowseResult = await BrowserManager.Instance.BrowseAsync(connectionInfo, this.JsonData, null);

                return (this.BrowseResult != null && this.BrowseResult.HasProductDatas);
            }
            finally
            {
                this.IsBrowsing = false;
            }
        }

        /// <summary>
        /// Flags the caller's connection object as custom before browsing. Success is judged by a
        /// custom response rather than by product data.
        /// </summary>
        public bool BrowseCustom(
            string language,
            DalneNexConnectionInfo connectionInfo,
            CustomFunctionInvokeHandler invokerHandler = null,
            bool realDialog = true)
        {
            connectionInfo.IsCustom = true;
            using var applyLanguage = new CultureSettings(language);
            this.BrowseResult = BrowserManager.Instance.Browse(connectionInfo, this.JsonData, invokerHandler, realDialog);

            return this.BrowseResult?.HasCustomResponse ?? false;
        }

        /// <summary>
        /// Writes the selected products of type T as indented JSON to a file the user picks. Only
        /// the first selected item's manufacturer is compared with the configured one. An empty or
        /// null selection shows a message and writes nothing.
        /// </summary>
        public void ExportProduct<T>(string prompt, string fileExtension) where T : SelectionToolProduct
        {
            List<T> selected = GetSelectedProductsData<T>(prompt);
            if (selected != null && selected.Count > 0)
            {
                if (selected[0].ManufacturerName != this.Settings.ManufacturerName)
                {
                    MessageBox.Show("Selected object is invalid.", Settings.AppName);
                }
                else
                {
                    string name = "Export";
                    // A single selection is named after its first product code, with every
                    // character that is invalid in file names removed by splitting on them and
                    // joining the pieces. Any other count keeps the name "Export".
                    if (selected.Count == 1)
                    {
                        var data = (SelectionToolProduct)selected[0];
                        name = string.Concat(data.SelectionToolProductDatas.ProductDataList[0].ProductCode.Split(Path.GetInvalidFileNameChars()));
                    }

                    // Year, month, day, hour and minute are joined with no padding or separators,
                    // so a single-digit month and a single-digit day take one character each.
                    name += string.Format("_{0}{1}{2}{3}{4}", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute);

                    var sfd = new SaveFileDialog()
                    {
                        FileName = $"{name}.{fileExtension}",
                        Filter = $"Selection tool export (*.{fileExtension})|*.{fileExtension}|All files (*.*)|*.*",
                        DefaultExt = fileExtension
                    };

                    bool? sfdSave = sfd.ShowDialog();
                    // A dialog cancelled or closed without saving leaves no file.
                    if (sfdSave.HasValue && sfdSave.Value == true)
                    {
                        var json = JsonConvert.SerializeObject(selected, Formatting.Indented);
                        using (StreamWriter writer = new StreamWriter(sfd.FileName))
                        {
                            writer.Write(json);
                        }
                    }
                }
            }
            else
            {
                MessageBox.Show("No object was selected or the selected object is invalid.", Settings.AppName);
            }
        }

        /// <summary>
        /// Loads hoods from an .mchood JSON file, marks each one as imported through Init(true) and
        /// attaches the given systems. Each hood then goes through its own insert dialog with the
        /// host's levels before InsertHood is called in import mode.
        /// </summary>
        public virtual void ImportHood(List<BelviLixProjectSystem> systems)
        {
            var ofd = new OpenFileDialog()
            {
                Filter = "Hood export file (*.mchood)|*.mchood|All files (*.*)|*.*"
            };

            bool? ofdOpen = ofd.ShowDialog();

            if (ofdOpen.HasValue && ofdOpen.Value == true)
            {
                if (Path.GetExtension(ofd.FileName) == ".mchood")
                {
                    using (StreamReader sr = new StreamReader(ofd.FileName))
                    {
                        List<KitchenHood> importedHood = null;
                        try
                        {
                            string readContents = sr.ReadToEnd();
                            importedHood = JsonConvert.DeserializeObject<List<KitchenHood>>(readContents);
                            importedHood.ForEach(hood =>
                            {
                                hood.Init(true);
                                hood.Systems = systems;
                            });
                        }
                        catch (Exception ex)
                        {
                            ErrorUtils.ShowErrorMessage("The imported hood file could not be read: " + ex.Message);
                        }

                        // Only the first hood's manufacturer is checked for the whole file. When
                        // reading failed, importedHood is still null, so this comparison falls
                        // through to the else message.
                        if (importedHood?[0].ManufacturerName == this.Settings.ManufacturerName)
                        {
                            importedHood?.ForEach(hood =>
                            {
                                // Levels are queried again for each hood. The base GetLevels
                                // returns null.
                                var levels = GetLevels();
                                var hoodWindow = new HoodInsertView(hood, this.Settings.Platform, true, levels);
                                if (hoodWindow.ShowHoodView(out hood))
                                {
                                    InsertHood(hood, true);
                                }
                            });
                        }
                        else
                        {
                            ErrorUtils.ShowErrorMessage("Selected file does not contain " + this.Settings.ManufacturerName + " hoods.");
                        }
                    }
                }
                else
                {
                    ErrorUtils.ShowErrorMessage("Only .mchood files can be imported.");
                }
            }
        }
        /// <summary>
        /// Returns the deserialized products, or null on three paths: the dialog is cancelled, the
        /// extension is not .mcceiling (no message is shown), or reading fails (a message is
        /// shown).
        /// </summary>
        public virtual List<VentilationCeilingProduct> SelectVentilationCeilingImportFile()
        {
            List<VentilationCeilingProduct> importProducts = null;
            var ofd = new OpenFileDialog()
            {
                Filter = "Ventilation ceiling export file (*.mcceiling)|*.mcceiling|All files (*.*)|*.*"
            };

            bool? ofdOpen = ofd.ShowDialog();

            if (ofdOpen.HasValue && ofdOpen.Value == true)
            {
                if (Path.GetExtension(ofd.FileName) == ".mcceiling")
                {
                    using (StreamReader sr = new StreamReader(ofd.FileName))
                    {
                        try
                        {
                            string readContents = sr.ReadToEnd();
                            importProducts = JsonConvert.DeserializeObject<List<VentilationCeilingProduct>>(readContents);
                        }
                        catch (Exception ex)
                        {
                            ErrorUtils.ShowErrorMessage("The ventilation ceiling file could not be read: " + ex.Message);
                        }
                    }
                }
            }
            return importProducts;
        }

        /// <summary>
        /// Null or empty input from SelectVentilationCeilingImportFile ends here with false.
        /// Otherwise the same list goes through the import dialog and is then passed to
        /// ImportVentCeilingProductToDrawing, which returns false in this base.
        /// </summary>
        public virtual bool ImportVentilationCeilingProducts(List<VentilationCeilingProduct> products, List<BelviLixProjectSystem> systems)
        {
            if (products == null || products.Count == 0)
                return false;

            List<KeyValuePair<string, string>> levels = GetLevels();

            VentilationCeilingImportViewModel vm = new VentilationCeilingImportViewModel(products, systems);
            var ceilingProductsView = new VentilationCeilingImportView(vm, this.Settings.Platform, levels);
            bool? openWindow = ceilingProductsView.ShowDialog();
            if (openWindow.HasValue && openWindow.Value == true)
            {
                return ImportVentCeilingProductToDrawing(products);
            }
            return false;
        }

        /// <summary>
        /// The data stream is finalized before the insert so that the preview and geometry streams
        /// are in place when the host inserts the product. A null product is skipped.
        /// </summary>
        [System.Obsolete("Is this function obsolete?")]
        private void HandleSelectionToolProductData(ProductData productData)
        {
            // Continue only if DataSet is available.
            if (productData != null)
            {
                this.FinalizeProductDataDataStream(productData);
                this.InsertProduct(productData);
            }
        }

        /// <summary>
        /// These virtual defaults give hosts without an override fixed results: null levels, an
        /// empty selection, a new empty hood and a default area.
        /// </summary>
        protected virtual List<KeyValuePair<string, string>> GetLevels()
        {
            return null;
        }

        protected virtual List<T> GetSelectedProductsData<T>(string prompt, bool singleOnly = false) where T : SelectionToolProduct
        {
            return new List<T>();
        }

        protected virtual KitchenHood GetSelectedHoodData(string prompt)
        {
            return new KitchenHood();
        }

        protected virtual DeviceGroupArea GetKitchenDeviceGroupArea(DeviceGroupType groupType = DeviceGroupType.KitchenHoodGroup)
        {
            return new DeviceGroupArea();
        }

        /// <summary>
        /// The checks are ordered. Products already inserted during browsing are only checked for
        /// complete success. A multi-insert result is handed to the event-driven handler. Only
        /// otherwise is the dataset inserted here. A missing BrowseResult throws.
        /// </summary>
        public virtual bool InsertProducts()
        {
            if (this.BrowseResult == null)
                throw new NullReferenceException("BrowseResult is null.");

            if (this.BrowseResult.InsertDuringBrowsing)
            {
                return this.BrowseResult.IsCompleteSuccess();
            }
            if (this.BrowseResult.IsMultiInsert)
            {
                return HandleMultiInsertInsert(this.ConnectionInfo, this.BrowseResult);
            }

            return this.InsertProducts(this.BrowseResult.ProductDataSet);
        }

        /// <summary>
        /// Subscribes this instance's handler before delegating, so insert requests raised during
        /// HandleMultiInsertInsert reach OnInsertRequestedHandler.
        /// </summary>
        private bool HandleMultiInsertInsert(DalneNexConnectionInfo connectionInfo, BrowseResult browseResult)
        {
            MultiInsertHandler.Instance.InsertRequested += this.OnInsertRequestedHandler;
            return MultiInsertHandler.Instance.HandleMultiInsertInsert(this.ConnectionInfo, this.BrowseResult);
        }

        /// <summary>
        /// Locking on the args object and setting Handled means only the first subscriber to see a
        /// request acts on it. The insert itself is queued on the UI dispatcher because host
        /// insertion runs there.
        /// </summary>
        private void OnInsertRequestedHandler(object sender, InsertRequestedEventArgs args)
        {
            if (args != null)
            {
                lock (args)
                {
                    if (args.Handled)
                        return;

                    args.Handled = true;
                    Action insert = () => InsertProductForMultiInsert(args.ProductData);
                    UiDispatcherHandler.DoActionOnUiDispatcher(insert);
                }
            }
        }

        /// <summary>
        /// Marks the product as Inserting before the host call. On success it becomes Inserted only
        /// when it has no variant IDs or all of them are completed; otherwise it stays Inserting. A
        /// false result or any exception, which is logged, sets InsertFailed.
        /// </summary>
        private void InsertProductForMultiInsert(ProductData productData)
        {
            try
            {
                productData.InsertState = InsertState.Inserting;
                bool success = this.InsertProductIncremental(productData);

                if (success)
                {
                    if (productData.VariantIDs == null || !(productData.VariantIDs.Values.ToList().Exists(val => !val.IsCompleted())))
                        productData.InsertState = InsertState.Inserted;
                }
                else
                    productData.InsertState = InsertState.InsertFailed;
            }
            catch (Exception ex)
            {
                ErrorUtils.LogMessage(ex.ToString(), ConnectErrorLevel.ERROR);
                productData.InsertState = InsertState.InsertFailed;
            }
        }

        /// <summary>
        /// A null dataset or product list returns true with nothing inserted. A package goes to the
        /// host as a single call. Otherwise every product is attempted even after a failure, each
        /// one's state is set from its own result, and the return value is true only if all of them
        /// succeeded.
        /// </summary>
        protected virtual bool InsertProducts(ProductDataSet productDataSet)
        {
            bool success = true;
            if (productDataSet?.ProductDataList != null)
            {
                if (productDataSet.IsProductPackage)
                {
                    success &= this.InsertProduct(productDataSet);
                }
                else
                {
                    foreach (ProductData productData in productDataSet.ProductDataList)
                    {
                        productData.InsertState = InsertState.Inserting;
                        bool isSuccess = this.InsertProduct(productData);
                        productData.InsertState = isSuccess ? InsertState.Inserted : InsertState.InsertFailed;
                        success &= isSuccess;

                    }
                }
            }

            return success;
        }

        /// <summary>
        /// Throws unless a platform subclass overrides it. Multi-insert depends on that override.
        /// </summary>
        protected virtual bool InsertProductIncremental(ProductData productData)
        {
            throw new NotImplementedException("InsertProductIncremental defined in ProductSelectionBase is not overriden in platform specific code.");
        }

        /// <summary>
        /// Builds the hood from the stored browse result. With no result it passes a null dataset
        /// to KitchenHood. It returns true only when the user confirms the hood window and the
        /// edited hood is inserted.
        /// </summary>
        public virtual bool InsertHoodProduct(List<BelviLixProjectSystem> systems)
        {
            KitchenHood kitchenHood = new KitchenHood(this.BrowseResult?.ProductDataSet, systems, this.Settings.ManufacturerName);
            HoodInsertView hoodWindow = new HoodInsertView(kitchenHood, this.Settings.Platform);
            if (hoodWindow.ShowHoodView(out kitchenHood))
            {
                this.InsertHood(kitchenHood);
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Needs a stored BrowseResult. The view model edits the group, and the group is inserted
        /// only on a true dialog result.
        /// </summary>
        public virtual bool InsertVentilationCeilingProducts(List<BelviLixProjectSystem> systems)
        {
            VentCeilingProductGroup productGroup = new VentCeilingProductGroup(this.BrowseResult.ProductDataSet, this.Settings.ManufacturerName);
            VentilationCeilingProductsViewModel vm = new VentilationCeilingProductsViewModel(productGroup, systems);
            var ceilingProductsView = new VentilationCeilingProductsView(vm);
            bool? openWindow = ceilingProductsView.ShowDialog();

            if (openWindow.HasValue && openWindow.Value == true)
            {
                return InsertVentilationCeilingProductGroup(productGroup);
            }
            return false;
        }

        protected virtual bool ImportVentCeilingProductToDrawing(List<VentilationCeilingProduct> products)
        {
            return false;
        }

        protected virtual List<VentilationCeilingProduct> GetSelectedVentilationCeilingProducts(string prompt)
        {
            return null;
        }

        /// <summary>
        /// Reads the selected hood and sums device airflow by type into edit data for the host. For
        /// example, extract devices of 200 and 150 and one supply device of 300 give ExtractAirflow
        /// 350 and SupplyAirflow 300. Devices of other types are ignored. Returns null when no hood
        /// is selected.
        /// </summary>
        public KitchenHood PreEditHood(string prompt)
        {
            KitchenHood kitchenHood = GetSelectedHoodData(prompt);

            if (kitchenHood == null)
            {
                return null;
            }

            var devices = kitchenHood.Devices;
            double extractAirflow = 0;
            double supplyAirflow = 0;
            foreach (HoodDevice dev in devices)
            {
                switch (dev.DeviceType)
                {
                    case HoodDeviceType.Extract:
                        extractAirflow += dev.Airflow;
                        break;
                    case HoodDeviceType.Supply:
                        supplyAirflow += dev.Airflow;
                        break;
                    default:
                        break;
                }
            }

            HoodEditData editData = new HoodEditData
            {
                ProductCode = kitchenHood.ProductCode,
                QmodelParams = kitchenHood.QmodelParams,
                ExtractAirflow = extractAirflow,
                SupplyAirflow = supplyAirflow,
                InstallationType = (int)kitchenHood.InstallationType,
                StoredEditData = kitchenHood.StoredEditData
            };

            // The "Edit" operation data goes to the host, which uses it for the following browse.
            // PostEditHood then reads that browse's result.
            this.SetOperationData("Edit", editData);

            return kitchenHood;
        }

        /// <summary>
        /// Builds the new hood from the browse that followed PreEditHood. If Compare reports a
        /// match, the existing hood is updated; otherwise it is replaced.
        /// </summary>
        public void PostEditHood(KitchenHood oldHood, List<BelviLixProjectSystem> systems)
        {
            KitchenHood newHood = new KitchenHood(this.BrowseResult?.ProductDataSet, systems, this.Settings.ManufacturerName);
            if (oldHood.Compare(newHood))
            {
                UpdateHood(oldHood, newHood);
            }
            else
            {
                ReplaceHood(oldHood, newHood);
            }
        }

        /// <summary>
        /// Repeats measurement until the user accepts or cancels; MeasureAgain, or any other
        /// action, loops and reads the area again. A cancel returns false. Only the kitchen hood
        /// group stores the area as "DeviceGroupArea"; only the ventilation ceiling group stores
        /// the ceiling input.
        /// </summary>
        public bool MeasureDeviceGroupArea(DeviceGroupType groupType = DeviceGroupType.KitchenHoodGroup)
        {
            bool isAccepted = false;
            bool isSuccessful = true;
            DeviceGroupArea areaData = null;

            while (!isAccepted)
            {
                areaData = GetKitchenDeviceGroupArea(groupType);
                var deviceGroupAreaWindow = new DeviceGroupMeasure(areaData, groupType);
                DeviceGroupAction action = deviceGroupAreaWindow.ShowView();

                switch (action)
                {
                    case DeviceGroupAction.Accepted:
                        if (groupType == DeviceGroupType.KitchenHoodGroup)
                            SetOperationData("DeviceGroupArea", areaData);
                        isSuccessful = true;
                        isAccepted = true;
                        break;
                    case DeviceGroupAction.Cancelled:
                        isAccepted = true;
                        isSuccessful = false;
                        break;
                    case DeviceGroupAction.MeasureAgain:
                        break;
                    default:
                        break;
                }
            }

            if (!isSuccessful)
                return false;

            // This step runs only after the area is accepted.
            var ceilingInputData = new VentilationCeilingInputData
            {
                AreaLength = areaData.Length,
                AreaWidth = areaData.Width
            };

            // Only extract devices, supply devices and ozonators add to the airflow totals. Other
            // product types are skipped.
            if (areaData.SelectProducts)
            {
                List<VentilationCeilingProduct> selectedProducts = GetSelectedVentilationCeilingProducts("Select ventilation ceiling products:");

                foreach (var product in selectedProducts)
                {
                    switch (product.ProductType)
                    {
                        case CeilingProductType.ExtractDevice:
                            ceilingInputData.ExtractDevicesAirflow += product.Airflow;
                            break;
                        case CeilingProductType.SupplyDevice:
                            ceilingInputData.SupplyDevicesAirflow += product.Airflow;
                            break;
                        case CeilingProductType.Ozonator:
                            ceilingInputData.OzonatorsAirflow += product.Airflow;
                            break;
                    }
                }
            }
            if (groupType == DeviceGroupType.VentilationCeilingGroup)
                SetOperationData("CeilingProductsInput", ceilingInputData);

            return isSuccessful;
        }

        #endregion Commands

        /// <summary>
        /// The dataset entries are initialized only when the feature wants the stream, the host
        /// delivered it, the feature asks for immediate initialization, and the connection reports
        /// the info as available.
        /// </summary>
        protected void HandleDatasetInfoInit()
        {
            if (this.FeatureInfo.ShouldGetDatasetStream)
            {
                if (this.TryGetAndSetDatasetInfoToConnectionInfo() && this.FeatureInfo.ShouldInitDatasetMetaImmediatelyAfterReceivingStream)
                {
                    ErrorUtils.LogMessage($"Dataset meta data read from the stream.", ConnectErrorLevel.INFO);
                    if (!this.ConnectionInfo.HasDatasetInfoAvailable)
                        return;

                    this.ConnectionInfo.DatasetInfo.InitializeDatasetEntries();
                }
            }
        }

        /// <summary>
        /// Get Dataset Entry list from host application.
        /// </summary>
        /// <inheritdoc cref="BelviLixDatasetInfo.DatasetEntry"/>
        /// <inheritdoc cref="DalneNexConnectionInfo.DatasetInfo"/>
        /// <inheritdoc cref="BelviLixDatasetInfo.InitializeDatasetEntries"/>
        protected bool GetAndSetDatasetInfoToConnectionInfoIfValid(DalneNexConnectionInfo info)
        {
            if (info == null)
                return false;

            var stream = this.GetBelviLixDatasetStream();
            var belviLixDatasetInfo = new BelviLixDatasetInfo { DatasetStream = stream };
            var hasInfo = belviLixDatasetInfo.HasDatasetInfoAvailable;
            if (hasInfo)
            {
                info.DatasetInfo = belviLixDatasetInfo;
                ErrorUtils.LogMessage($"BelviLix Dataset stream (length={stream.Length}) received from API.", ConnectErrorLevel.INFO, ConnectErrorCode.InfoGetBelviLixDatasetSuccessful);
            }
            return hasInfo;
        }

        public delegate void HandleDataBeforeInsert(string customData);
    }
}
