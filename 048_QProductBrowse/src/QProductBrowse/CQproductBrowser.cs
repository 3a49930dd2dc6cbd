/*
 * Static entry point that runs one browse session from a CBrowseSettings object. show stores the
 * settings in a shared static field, then either hands off to the DalneNex browser or, for every
 * other mode, sets the search filters, registers the shared product searcher, initializes or
 * synchronizes the content server and runs the modal dialog from the factory. While the dialog is
 * open, its settingsUpdated event calls onSettingsChange, which pushes the changed settings to
 * every registered searcher through updatePs. The telemetry client is created once in the static
 * constructor, and sendTelemetry reads the same stored settings.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace QProductBrowse
{
    using Common;
    using Interfaces;
    using QProductBrowserForm;
    using RenriRix;

    // entry point to the product browser component
    public static class CQproductBrowser
    {
        /// <summary>
        /// Runs once before first use. The telemetry client's enabled state comes from a registry
        /// value, the client is closed when the process exits, and the primary part class stays
        /// NUL_PC until onSettingsChange sets it.
        /// </summary>
        static CQproductBrowser()
        {
            m_psList = new List<MagiQpdSrv.CProductSearch>();
            m_teleClient =
                ZalroRex.Lib.ZalroRexClient.CreateClient("YOUR_TELEMETRY_APP_ID", ZalroRex.Lib.Server.Production,
                ZalroRex.Lib.Classes.ZalroRexEnabler.FromRegistry(CCommonUtils.mainRegistryKey(), CCommonUtils.telemetrySwRegistryValue(), true));

            AppDomain.CurrentDomain.ProcessExit += (sender, args) => { m_teleClient.Close(); };
            primaryPcId = MagiQpdSrv.partClassId.NUL_PC;
        }

        //interface
        public static bool show(CBrowseSettings settings)
        {
            // Stored before anything else because registerProductSearcher, updatePs, initSrv and
            // sendTelemetry all read this field.
            m_settings = settings;

            // DalneNex mode skips searcher registration, initSrv and the dialog.
            if (settings.cloudMode == CloudMode.DalneNex)
                return showDalneNexBrowser();

            // The active filter is cleared and the common filter is replaced by contentFilter,
            // which is null when no manufacturer or attribute filter is set.
            CProductSearchManager.instance.activeFilter = null;
            CProductSearchManager.instance.commonFilter = m_settings.contentFilter;
            // Registration applies the settings to the searcher at once through updatePs, and it
            // runs before initSrv can switch cloudMode to Cloud.
            registerProductSearcher(CProductSearchManager.instance.productSearcher);
            initSrv();
            Interfaces.IBrowserDialog dlg = CBrowserDialogFactory.createBrowserDialog();
            dlg.settingsUpdated += onSettingsChange;
            bool result = dlg.showDialog(settings);
            // The searcher is unregistered once the modal dialog returns, so later settings
            // changes no longer reach it.
            unRegisterProductSearcher(CProductSearchManager.instance.productSearcher);

            return result;
        }

        /// <summary>
        /// Both out values are always set to empty and false; the outcome is only the bool returned
        /// by show.
        /// </summary>
        public static bool show(CBrowseSettings settings, out string product, out bool familySelected)
        {
            product = "";
            familySelected = false;
            return show(settings);
        }

        internal static IProductItemFactory prItemFactory { get { return m_prItemFactory; } }

        /// <summary>
        /// Applies the current settings right away, so a newly registered searcher matches the ones
        /// already in the list.
        /// </summary>
        internal static void registerProductSearcher(MagiQpdSrv.CProductSearch ps)
        {
            m_psList.Add(ps);
            updatePs(ps);
        }

        internal static void unRegisterProductSearcher(MagiQpdSrv.CProductSearch ps)
        {
            m_psList.Remove(ps);
        }

        /// <summary>
        /// Returns without sending when telemetry is switched off. The description falls back to
        /// "Unknown" when no database item is found, the user id is sent only as a hash, and an
        /// empty market area is reported as "All".
        /// </summary>
        internal static void sendTelemetry(MagiQpdSrv.CProductSearchItem psi, string locale)
        {
            if (!m_settings.telemetrySettings.telemetryEnabled)
                return;

            MagiQpdSrv.CProductSearchItem dbItem = null;
            string productDescription = "Unknown";
            if (CProductItemUtils.getDatabaseItemOf(psi, out dbItem) && dbItem != null)
                productDescription = dbItem.desc;


            string m_is64Os = string.Format("{0}", Environment.Is64BitOperatingSystem ? "yes" : "no");

            string m_application = CBrowserModule.clientApplication;
            string m_platform = CBrowserModule.clientPlatform;
            string m_appVersion = CBrowserModule.clientVersion;
            // Environment.UserName is not reliable in Citrix sessions 
            // and the variable does not exist in UNIX-type environments.
            string m_userName = CCommonUtils.currentUserId();

            m_teleClient.SendEvent("ProductBrowserSelection",
	            new {
					client_application             = m_application,
					client_platorm                 = m_platform,
					client_version                 = m_appVersion,
					client_user                    = CCommonUtils.createHash(m_userName),
					client_is64OperatingSystem     = m_is64Os,
					product_browser_marketArea     = string.IsNullOrEmpty(m_settings.marketArea) ? "All" : m_settings.marketArea,
					product_browser_locale         = locale,
					product_browser_partClass      = CCommonUtils.partClassNonLocalizedIdentifier(psi.pcId()),
					product_browser_discipline     = CCommonUtils.disciplineNonLocalizedIdentifier(MagiQpdSrv.CProductSearch.disciplineOfPartClass(psi.pcId())),
					product_browser_IsCloudEnabled = m_settings.cloudMode == CloudMode.Cloud ? true : false,
					product_browser_description    = productDescription,
					product_browser_productCode    = psi.code,
					product_browser_productId     = CProductItemUtils.productId(psi)
				}
			);
        }

        internal static MagiQpdSrv.partClassId primaryPcId { get; set; }

        //private methods and fields
        private static void initSrv()
        {
            // When the server has no content folder yet, it is initialized; a settings object
            // without localFolder falls back to the startup folder and is switched to Cloud mode.
            // Otherwise server and settings are synchronized both ways: an empty setting is filled
            // from the server, and a non-empty one overwrites the server's value.
            string sPath = string.Empty;
            MagiQpdSrv.QpdSrv.getContentFolder(ref sPath);
            if (string.IsNullOrEmpty(sPath))
            {
                if (string.IsNullOrEmpty(m_settings.localFolder))
                {
                    m_settings.localFolder = Application.StartupPath;
                    m_settings.cloudMode = CloudMode.Cloud;
                }
                MagiQpdSrv.QpdSrv.init(Application.StartupPath, m_settings.localFolder, m_settings.webFolder);
            }
            else
            {
                if (string.IsNullOrEmpty(m_settings.localFolder))
                {
                    string localFolder = "";
                    MagiQpdSrv.QpdSrv.getContentFolder(ref localFolder);
                    m_settings.localFolder = localFolder;
                }
                else
                    MagiQpdSrv.QpdSrv.setContentFolder(m_settings.localFolder);

                if (string.IsNullOrEmpty(m_settings.webFolder))
                {
                    string sURL = "";
                    MagiQpdSrv.QpdSrv.getWebAddress(ref sURL);
                    m_settings.webFolder = sURL;
                }
                else
                    MagiQpdSrv.QpdSrv.setWebAddress(m_settings.webFolder);
            }
        }

        /// <summary>
        /// The application symbol is set even without settings, while the rest needs m_settings.
        /// MeldaBexOnly selects the MeldaBex source, and every other mode selects the hidden source.
        /// </summary>
        private static void updatePs(MagiQpdSrv.CProductSearch ps)
        {
            ps.setApplicationSymbol(CBrowserModule.applicationSymbol);

            if (m_settings == null)
                return;

            if (m_settings.cloudMode == CloudMode.MeldaBexOnly)
                ps.setDataSource(MagiQpdSrv.dataSourceIds.DATASOURCE_MELDABEX);
            else
                ps.setDataSource(MagiQpdSrv.dataSourceIds.DATASOURCE_HIDDEN);

            // Part class ids are cast to the server enum in their original order, so the first one
            // stays the primary one.
            List<MagiQpdSrv.partClassId> pcs = new List<MagiQpdSrv.partClassId>();
            foreach (int pcId in m_settings.partClassIds)
            {
                pcs.Add((MagiQpdSrv.partClassId)pcId);
            }
            ps.setPcs(pcs.ToArray());
            ps.setMarketArea(m_settings.marketArea);
            ps.setDescriptionLng(m_settings.languageId);
            ps.setQmodelMaxVersionId(m_settings.qmdMaxVersionId);
        }

        private static void onSettingsChange()
        {
            // m_localFolder remembers the last folder pushed from here and starts as null, so the
            // content folder is only reset when the setting changed.
            if (m_localFolder != m_settings.localFolder)
            {
                MagiQpdSrv.QpdSrv.setContentFolder(m_settings.localFolder);
                m_localFolder = m_settings.localFolder;
            }

            // partClassIds[0] needs a non-empty list; the constructor checks this, but the public
            // setter can replace the list.
            primaryPcId = (MagiQpdSrv.partClassId)m_settings.partClassIds[0];

            foreach (MagiQpdSrv.CProductSearch ps in m_psList)
            {
                updatePs(ps);
            }
        }

        /// <summary>
        /// For segment series targets, the family is taken from MrvStream first. If there is none,
        /// or for other targets, QpdStream is saved as a size when CreateSizeDatabase is set and as
        /// a family otherwise. Returns true only when one stream was written to the selection
        /// buffer.
        /// </summary>
        private static bool showDalneNexBrowser()
        {
            DalneNexBrowserCtrl mcB = DalneNexBrowserCtrl.Instance;
            RenriRix.Args.DalneNexSearchProductsArgs args = new RenriRix.Args.DalneNexSearchProductsArgs();

            CCloudConnectionUtils.initByBrowserSettings(args, m_settings);

            RenriRix.Interfaces.IProductData result = mcB.BrowseProducts(args);

            if (CCloudConnectionUtils.targetsSegmentSeries(args))
            {
                if (result?.MrvStream != null)
                {
                    CProductSearchManager.instance.productSearcher.saveFamilyToSelectionBuffer(result?.MrvStream, result.ProductID);
                    return true;
                }
            }
            if (result?.QpdStream != null)
            {
                if (args.CreateSizeDatabase)
                    CProductSearchManager.instance.productSearcher.saveSizeToSelectionBuffer(result.QpdStream, result.VariantID);
                else
                    CProductSearchManager.instance.productSearcher.saveFamilyToSelectionBuffer(result.QpdStream, result.ProductID);
                return true;
            }

            return false;
        }

        private static QProductBrowserForm.CConcreteProductItemFactory m_prItemFactory = new QProductBrowserForm.CConcreteProductItemFactory();
        private static CBrowseSettings m_settings;
        private static List<MagiQpdSrv.CProductSearch> m_psList;
        private static string m_localFolder;
        private static ZalroRex.Lib.ITelemetryClient m_teleClient;
    }
}
