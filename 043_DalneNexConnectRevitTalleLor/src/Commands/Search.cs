/*
 * Runs the branded product search as a Revit external command. Before the operation it registers a
 * shared branded page view and enables inserting several products without closing. The operation
 * then opens that page as a dialog and waits while a product browse is running. A click on the
 * page raises BrandedSearch, which creates a feature handler for the chosen feature, points the
 * connection settings at that feature's landing page, browses, and records the feature as recently
 * used. StartOperation's finally block settles the handler's end status, disposes it, detaches the
 * click handler and releases the lock.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

using BelviLix.Plugins;

using DalneNex.Connect.Common;
using DalneNex.Connect.Common.Data;
using DalneNex.Connect.Common.Interfaces;
using DalneNex.Connect.Common.TalleLor.Data;
using DalneNex.Connect.Common.TalleLor.ViewModels;
using DalneNex.Connect.Common.TalleLor.Views;
using DalneNex.Connect.Common.Product;
using DalneNex.Connect.Common.Views;
using DalneNex.Connect.Revit.Commands;

using RenriRix;
using RenriRix.Data;
using RenriRix.Enums;
using RenriRix.Handlers;

using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace DalneNex.Connect.Revit.TalleLor.Commands {
    [Transaction( TransactionMode.Manual )]
    public class Search : InsertCommandBase, IExternalCommand, IConnectFeature {
        /// <summary>
        /// Guards isBrandedSearchInProgress, so a second StartOperation on the same instance
        /// returns false instead of opening another dialog while one is running.
        /// </summary>
        object brandedLock = new object();

        bool isBrandedSearchInProgress;

        /// <summary>
        /// Created on the first read of BrandedPage and then shared by every Search instance, so
        /// the view model and its click event outlive a single command run.
        /// </summary>
        static BrandedPageView brandedPage;

        protected override string AppName => MCCApp.AllSettings.AppName;

        public static ConnectFeatureInfo FeatureInfo { get; set; }

        /// <summary>
        /// Static so that BrandedSearch, running from the page's click event, can hand the handler
        /// it creates to StartOperation's finally block.
        /// </summary>
        private static ControllerFeatureHandler BrandedFeatureHandler { get; set; }

        private static BrandedPageView BrandedPage => brandedPage ?? (brandedPage = new BrandedPageView());
        private static BrandedPageViewModel BrandedPageVM => BrandedPage.BrandedPageVM;

        /// <summary>
        /// Backed by the static FeatureInfo, which AppSettings.InitializeAppSettings assigns; the
        /// constructor reads it, so a Search created before that receives null feature info.
        /// </summary>
        public override ConnectFeatureInfo Info { get => FeatureInfo; set => FeatureInfo = value; }

        public Search() {
            productSelection = new ProductSelection( MCCApp.AllSettings, Info );
            InvokeOnFeatureCreated();
        }

        /// <summary>
        /// The test and the set happen under one lock, so of two concurrent callers exactly one
        /// gets true, and that caller must later call FreeBrandedLock.
        /// </summary>
        private bool GetBrandedLock() {
            lock (brandedLock) {
                if (isBrandedSearchInProgress)
                    return false;

                isBrandedSearchInProgress = true;
                return true;
            }
        }

        private void FreeBrandedLock() {
            lock (brandedLock) {
                isBrandedSearchInProgress = false;
            }
        }

        public override bool StartPreOperation( params object[] parameters ) {
            bool success = base.StartPreOperation( parameters );
            // Cleared before this run, so a handler left over from an earlier run is not reported
            // on again.
            BrandedFeatureHandler = null;
            if (success) {
                WindowManager.Instance.AddView( BrandedPageViewModel.Key, BrandedPage );
                InsertWithoutClosingHandler.InsertProductHandler = InsertProductWithoutClosingHandler;
                productSelection.Settings.ActiveButton.ConnInfo.AllowMultiInsert = true;

                InsertWithoutClosingHandler.InsertProductHandler = InsertProductWithoutClosingHandler;
            }


            return success;
        }

        public override bool StartOperation( params object[] parameters ) {

            bool lockAquired = GetBrandedLock();
            if (lockAquired is false) return false;

            // Reading Instance creates the browser manager if none exists yet, before the dialog
            // can need it.
            if (!BrowserManager.HasInstance) {
                _ = BrowserManager.Instance;
            }

            try {
                BrandedPageVM.OnButtonClicked += BrandedSearch;
                WindowManager.Instance.ShowDialog( BrandedPageViewModel.Key );
                // Blocks the calling thread, polling every 20 ms, until a browse started from the
                // dialog has finished.
                while (productSelection.IsBrowsing) {
                    Task.Delay( 20 ).GetAwaiter().GetResult();
                }
            }
            catch (Exception) {
                //Error occured, something happend the close the application
                if (BrandedFeatureHandler is null is false) {
                    BrandedFeatureHandler.Status = FunctionEndStatus.Error;
                }
                // Rethrows after marking the handler, so the finally block keeps the Error status
                // instead of deriving a new one.
                throw;
            }
            finally {
                if (BrandedFeatureHandler is null is false) {
                    // A status is derived only if nobody set it: Success when the browse returned
                    // product data, otherwise Error; a null BrowseResult, for example, gives
                    // Error.
                    if (BrandedFeatureHandler.Status == FunctionEndStatus.Unknown) {
                        BrandedFeatureHandler.Status = (productSelection.BrowseResult is not null && productSelection.BrowseResult.HasProductDatas) ? FunctionEndStatus.Success : FunctionEndStatus.Error;
                    }

                    BrandedFeatureHandler.Dispose();
                    BrandedFeatureHandler = null;
                }
                // The page view model is static, so without this detach a later run would also
                // invoke this instance's BrandedSearch on every click.
                BrandedPageVM.OnButtonClicked -= BrandedSearch;

                // Released last, after cleanup, so a new run cannot start while this run's handler
                // is still being disposed.
                FreeBrandedLock();
            }


            return (productSelection.BrowseResult is not null) && productSelection.BrowseResult.HasProductDatas;
        }

        public override bool StartPostOperation( params object[] parameters ) {
            bool success = base.StartPostOperation( parameters );
            return success;
        }

        private void BrandedSearch( object sender, BrandedSearchInvokeEventArgs args ) {
            // Each click replaces the stored handler, and only the last one is settled and
            // disposed in StartOperation.
            BrandedFeatureHandler = new ControllerFeatureHandler( args.FeatureInfo, true );

            ConnectionSettings connSettings = productSelection.Settings.ActiveButton.ConnSettings;
            connSettings.FeatureKey = args.FeatureInfo.Key;
            connSettings.LandingPageUrl = ConfigManager.Endpoint.GetUrl( args.FeatureInfo.Key );

            // Waits synchronously for the browse; its success decides whether the feature enters
            // the recently used list.
            bool success = productSelection.BrowseProductsAsync( productSelection.GetUILanguage(), connSettings ).GetAwaiter().GetResult();

            if (success) {
                AddToRecentlyUsed( args.FeatureInfo );
            }
        }

        public void AddToRecentlyUsed( ConnectFeatureInfo feature ) {
            // Matches by Key rather than by reference, so any feature info with the same key
            // counts as already listed.
            if (BrandedPageVM.RecentlyUsedButtonsFeatureInfos.Any( x => x.Key == feature.Key )) {
                int index = BrandedPageVM.RecentlyUsedButtonsFeatureInfos.ToList().FindIndex( x => x.Key == feature.Key );
                if (index < 0) {
                    //Something went very wrong!
                    //Better do not save
                    return;
                }
                // With the list A, B, C and feature C, the index is 2 and the move yields C, A, B;
                // this reorder is not written to the setting.
                BrandedPageVM.RecentlyUsedButtonsFeatureInfos.Move( index, 0 );
            }
            else {
                BrandedPageVM.RecentlyUsedButtonsFeatureInfos.Insert( 0, feature );

                // Only when a feature is inserted, for example D into A, B, C giving D, A, B, C,
                // is the whole list serialized to JSON and saved; the save result is discarded.
                _ = SettingsManager.TrySetSetting( Setting.BrandedSearchSetting, JSonSerializeUtils.SerializeObject( BrandedPageVM.RecentlyUsedButtonsFeatureInfos ) );
            }
        }

        #region Revit API overrides

        /// <summary>
        /// Revit calls this explicit interface implementation, which only forwards to the base
        /// class Execute.
        /// </summary>
        Result IExternalCommand.Execute( ExternalCommandData commandData, ref string message, ElementSet elements ) {
            return base.Execute( commandData, ref message, elements );
        }

        #endregion //Revit API overrides
    }
}
