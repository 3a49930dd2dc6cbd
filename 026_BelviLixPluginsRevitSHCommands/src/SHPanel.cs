/*
 * Registers the add-in with Revit and keeps a per-document SHInstanceDB record in step with
 * document edits. At startup it loads settings and manufacturer tables, builds a ribbon tab from
 * localized resource strings, deletes leftover temp files and subscribes to document and UI
 * events. The open, create and save-as handlers build a database record keyed by the document's
 * GetHashCode value, and the closing handlers clear it. OnDocumentChanged cannot write to the
 * document, so it only records which tracked instances were added, copied, modified or deleted, or
 * which MEP splits happened, in queue fields. OnIdling later drains each queue inside its own
 * transaction, and transactions carrying the plugin's own names are recognized so their changes
 * are not queued again.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using BelviLixPluginsRevitSHAPI;
using SytaRa;
using ZalveZo;
using AldaZa;
using BrabeRex;
using AlveVia;
using DrareRex;
using ZalroRex.Lib;
using Welvidor.RevitAPI.Element;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace BelviLix.Plugins.Revit.SH.Commands
{
    /// <summary>
    /// Revit loads this class as the external application. OnStartup and OnShutdown are the only
    /// methods Revit calls directly; all other work runs in the event handlers they attach and
    /// detach.
    /// </summary>
    public class SHPanel : IExternalApplication
    {
      
     
        #region Dll
        /// <summary>
        /// Exposes the GDI DeleteObject function, which releases a GDI handle such as a bitmap
        /// handle and returns false when the handle is not a valid GDI object.
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "DeleteObject")]
        public static extern bool DeleteObject(IntPtr hObject);
 
        #endregion

        #region Data
        /// <summary>
        /// One pending batch of changes: the UniqueId strings of the affected instances and the
        /// document they belong to, held from OnDocumentChanged until OnIdling processes it.
        /// </summary>
        private class DocumentChangedData
        {
            public List<string> ChangedIDs
            {
                get;
                set;
            }

            public Document CurrentDoc
            {
                get;
                set;
            }

        }

        /// <summary>
        /// Maps the DocumentId from the closing event to the document's hash code. DocumentClosed
        /// supplies only the id after the Document is gone, while SHInstanceDB is keyed by hash
        /// code, so the value must be captured during DocumentClosing.
        /// </summary>
        private Dictionary<int, int> m_documentId2HashCode = new Dictionary<int, int>();


        /// <summary>
        /// There are four independent queues, one per change kind. Each is null when nothing is
        /// pending, is replaced by OnDocumentChanged, and is set back to null by HandleChangedData
        /// after it is processed or fails.
        /// </summary>
        private DocumentChangedData m_docModifiedData;
        private DocumentChangedData m_docAddedData;
        private DocumentChangedData m_docCopiedData;
        private DocumentChangedData m_docDeletedData;
        /// <summary>
        /// Collects every MEP split detected since the last idle pass, tied to one document;
        /// HandleSpilttingData applies all of them in a single transaction.
        /// </summary>
        class SplittingMEPDatas
        {
            public List<BrabeRex.SplittingMEPData> Datas;

            public Document CurrentDoc
            {
                get;
                set;
            }
	    }

        /// <summary>
        /// Null when no split is pending; IsSplittingMEPSegment creates it with the document of the
        /// first split.
        /// </summary>
        SplittingMEPDatas m_splittingDatas;
        /// <summary>
        /// Main window handle of the Revit process, captured in OnStartup and passed to
        /// InitilizeSettings.
        /// </summary>
        public static IntPtr RevitHwnd { get; set; }
        /// <summary>
        /// Set once in OnStartup; InitInteraction and OnDocumnetOpened rely on it being non-null.
        /// </summary>
        public static UIControlledApplication currentApplication { get; set; }
        /// <summary>
        /// Stays null until OnViewActivated or OnIdling assigns it, so an interaction created
        /// before any view is activated receives null.
        /// </summary>
        public static UIApplication currentUIApplication { get; set; }

        /// <summary>
        /// Location of this add-in assembly, recorded while the ribbon is built.
        /// </summary>
        private string m_assemblyPath;
        #endregion

        #region OnStartup


        /// <summary>
        /// Returns Failed when settings initialization, the settings values or the resource manager
        /// fail. All three checks run before CreateRibbonTab, so a failed startup adds no tab or
        /// panels.
        /// </summary>
        public Result OnStartup(UIControlledApplication application)
        {
             // The MainWindowHandle of the current process is taken as Revit's window.
             SHPanel.RevitHwnd=System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle;
            
            currentApplication = application;

            #region Init
            // The version number string is passed to InitilizeSettings together with the platform
            // type and the window handle.
            string revitVersion = application.ControlledApplication.VersionNumber;
    
            BelviLixSHAPI.Load();

            if (!SHInteractionManager.InitilizeSettings(
                  PlatformType.Revit, 
                  revitVersion,
                  RevitHwnd
                ))
            {
                return Result.Failed;
            }
            
            // Each lookup table is loaded only while it is still null, so a value already set in
            // this session is kept. The manufacturer table and the local factory list are loaded
            // together under the single null check on ManuCodeToManufacturerData.
            if(SHCommonSettings.ManuCodeToManufacturerData == null)
            {
                SHCommonSettings.ManuCodeToManufacturerData = SHCommonLogic.getSHManuCodeToManuDataList();
                SHCommonSettings.LocalManufacturerToCode = SHCommonLogic.getSHCurLocalFactoryNameList();
            }

            if (SHCommonSettings.SteelManuCodeToQSTLName == null)
            {
                SHCommonSettings.SteelManuCodeToQSTLName = SHCommonLogic.getSteelManuCodeToQSTLFileList();

            }

            if(SHCommonSettings.SteelManuCodeToName == null)
            {
                SHCommonSettings.SteelManuCodeToName = SHCommonLogic.getSteelManuCodeToNameList();

            }

            // initSHSettingsValues must succeed for startup to continue. initManufaturerAuthorized
            // runs after it, and its result is not checked.
            if (!SHSettingsLogic.initSHSettingsValues())
            {
                return Result.Failed;
            }

            SHSettingsLogic.initManufaturerAuthorized();
            #endregion

            #region Ribbon
            // The UI culture is switched to the configured language id while resource strings are
            // read, so tab, panel and button names come out in that language. new CultureInfo
            // throws CultureNotFoundException if CurrentLngId is not a recognized culture name.
            // The previous culture is put back after the developer section.
            CultureInfo oldCI = Thread.CurrentThread.CurrentUICulture;
            string cultureString = SHCommonSettings.CurrentLngId;
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(cultureString);

            System.Resources.ResourceManager resourceManager = SHCommonSettings.SHResourceManager;
            if (resourceManager == null)
            {
                return Autodesk.Revit.UI.Result.Failed;
            }

            // The tab name is used both to create the tab and as the parent of every panel below,
            // so every CreateRibbonPanel call must receive this same string.
            string shRibbonTabName = resourceManager.GetString("SHRibbonTabName");
            string installationPanlName = resourceManager.GetString("InstallationPanelName");
            string editPanelName = resourceManager.GetString("EditPanelName");
            string exportImportPanelName = resourceManager.GetString("ExportImportPanelName");
            string commonPanelName = resourceManager.GetString("CommonPanelName");
            string calculationPaneName= resourceManager.GetString("CalculationPaneName");
            string helpPanelName = resourceManager.GetString("HelpPanelName");


            application.CreateRibbonTab(shRibbonTabName);
            m_assemblyPath = Assembly.GetExecutingAssembly().Location;
            // One SHRibbonMenu instance adds every button of the main tab. Each call takes the
            // target panel, a button name and a CommandId.
            SHRibbonMenu shRibbonMenu = new SHRibbonMenu();

            #region Installation Panel
            // The installation panel receives fifteen single buttons, laid out in the order they
            // are added.
            RibbonPanel installationPanel = application.CreateRibbonPanel(shRibbonTabName, installationPanlName);
            shRibbonMenu.AddSingleButton(installationPanel, "InstallSH", CommandId.InstallSH);
            shRibbonMenu.AddSingleButton(installationPanel, "InstallSingleRodHanger", CommandId.InstallSingleRodHangerSH);
            shRibbonMenu.AddSingleButton(installationPanel, "InstallSingleLayerHanger", CommandId.InstallSingleLayerHangerSH);
            shRibbonMenu.AddSingleButton(installationPanel, "InstallMultilayerHanger", CommandId.InstallMultilayerHangerSH);
            shRibbonMenu.AddSingleButton(installationPanel, "InstallMultiColumnHanger", CommandId.InstallMultiColumnHangerSH);
            shRibbonMenu.AddSingleButton(installationPanel, "InstallSupportOnWall", CommandId.InstallSupportOnWallSH);
            shRibbonMenu.AddSingleButton(installationPanel, "InstallSupportVerticalMEP", CommandId.InstallSupportVerticalMEPSH);
            shRibbonMenu.AddSingleButton(installationPanel, "InstallMultiConnectHanger", CommandId.InstallMultiConnectHangerSH);
            shRibbonMenu.AddSingleButton(installationPanel, "InstallSinglelayerSupportFloor", CommandId.InstallSinglelayerSupportFloorSH);
            shRibbonMenu.AddSingleButton(installationPanel, "InstallMultilayerSupportFloor", CommandId.InstallMultilayerSupportFloorSH);
            shRibbonMenu.AddSingleButton(installationPanel, "InstallAnchorSH", CommandId.InstallAnchorSH);
            shRibbonMenu.AddSingleButton(installationPanel, "InstallTransferSteel", CommandId.InstallTransferSteel);
            shRibbonMenu.AddSingleButton(installationPanel, "InstallAntiSeiSH", CommandId.InstallAntiSeiSH);
            shRibbonMenu.AddSingleButton(installationPanel, "InstallNestedSH", CommandId.InstallNestedSH);

            shRibbonMenu.AddSingleButton(installationPanel, "AutoIntegratedSH", CommandId.AutoIntegratedSH);

            #endregion
            #region Edit Panel
            RibbonPanel modifyPanel = application.CreateRibbonPanel(shRibbonTabName, editPanelName);
            // ModifySH and ModifySHBatch share one pulldown button named ModifySH; the remaining
            // edit commands are added as single buttons.
            Dictionary<CommandId, string> pulldownButtons = new Dictionary<CommandId, string>();
            pulldownButtons.Add(CommandId.ModifySH, "ModifySH");
            pulldownButtons.Add(CommandId.ModifySHBatch, "ModifySHBatch");
            shRibbonMenu.AddPulledButtons(modifyPanel, "ModifySH", pulldownButtons, true);
            shRibbonMenu.AddSingleButton(modifyPanel, "CopySH", CommandId.CopySH);
            shRibbonMenu.AddSingleButton(modifyPanel, "DeleteSH", CommandId.DeleteSH);
            shRibbonMenu.AddSingleButton(modifyPanel, "ArraySH", CommandId.ArraySH);
            shRibbonMenu.AddSingleButton(modifyPanel, "BatchArrangementSH", CommandId.BatchArrangementSH);
            shRibbonMenu.AddSingleButton(modifyPanel, "RefreshSH", CommandId.RefreshSH);
            shRibbonMenu.AddSingleButton(modifyPanel, "NumberingSH", CommandId.NumberingSH);
            shRibbonMenu.AddSingleButton(modifyPanel, "DetailedSH", CommandId.DetailedSH);
            #endregion
            #region Calculation Panel
            RibbonPanel calculationPanel = application.CreateRibbonPanel(shRibbonTabName, calculationPaneName);
          
            shRibbonMenu.AddSingleButton(calculationPanel, "CalculateSH", CommandId.CalculateSH);
            // The cloud calculation button is added only when the current language is zhCN or
            // CloudCalculateFlag equals 1; otherwise the calculation panel holds CalculateSH
            // alone.
            if (SHCommonSettings.CurrentLanguage == Language.zhCN || SHCommonSettings.CloudCalculateFlag == 1)
            {
                shRibbonMenu.AddSingleButton(calculationPanel, "CloudCalculateSH", CommandId.CloudCalculateSH);
            }
            #endregion
            #region Import Export Panel
            RibbonPanel exchangePanel = application.CreateRibbonPanel(shRibbonTabName, exportImportPanelName);

            shRibbonMenu.AddSingleButton(exchangePanel, "BOM", CommandId.BOMSH);
            shRibbonMenu.AddSingleButton(exchangePanel, "ExportDxf", CommandId.ExportDxfSH);
            shRibbonMenu.AddSingleButton(exchangePanel, "ExchangeIfc", CommandId.ExchangeIfcSH);
            shRibbonMenu.AddSingleButton(exchangePanel, "ExportInstallationPoint", CommandId.ExportInstallationPointSH);
            #endregion
            #region Common Panel
            RibbonPanel commonPanel = application.CreateRibbonPanel(shRibbonTabName, commonPanelName);
            shRibbonMenu.AddSingleButton(commonPanel, "SHSettings", CommandId.SHSettings);

            #endregion

            #region Dev 
            // When SHAutoTestFlag is 1, OnStartupDev adds a second tab of developer buttons while
            // the plugin culture is still active.
            if (SHCommonSettings.SHAutoTestFlag ==1)
            {
                OnStartupDev(application);
            }
            #endregion

            // Restore culture
            if (oldCI != null)
            {
                Thread.CurrentThread.CurrentUICulture = oldCI;
            }
            #endregion

            #region Clean Temp Files
             // Directory.GetFiles sits before the try block, so only File.Delete errors are
             // swallowed. The first failed delete ends the loop, and any remaining matching files
             // under SHTempPath are left on disk.
             string[] restTempFiles = Directory.GetFiles(SHCommonSettings.SHTempPath, "*"+SHCommonSettings.QLGEXT, SearchOption.AllDirectories);
            try
            {
                foreach(string restTempFile in restTempFiles)
                {
                    File.Delete(restTempFile);
                }
            }
			catch (Exception)
            {
            }
            #endregion


            #region Event
            //event for changing modification
            application.ControlledApplication.DocumentChanged += new EventHandler<DocumentChangedEventArgs>(OnDocumentChanged);
            // DocumentClosing records the hash code that DocumentClosed later uses to clear the
            // per-document database record.
            application.ControlledApplication.DocumentClosing += new EventHandler<DocumentClosingEventArgs>(OnDocumentClosing);
            application.ControlledApplication.DocumentClosed += new EventHandler<DocumentClosedEventArgs>(OnDocumentClosed);
            //event for new document created
            application.ControlledApplication.DocumentSavedAs += new EventHandler<DocumentSavedAsEventArgs>(OnDocumnetSavedAs);
            // The handlers attached here each take the Document from their event arguments. Opened
            // rebuilds the record and overrides any existing one, while Created and SavedAs add a
            // record only if none exists yet.
            application.ControlledApplication.DocumentOpening += new EventHandler<DocumentOpeningEventArgs>(OnDocumnetOpening);
            application.ControlledApplication.DocumentOpened += new EventHandler<DocumentOpenedEventArgs>(OnDocumnetOpened);
            application.ControlledApplication.DocumentCreated += new EventHandler<DocumentCreatedEventArgs>(OnDocumentCreated);
            //switch document
            application.ViewActivated += new EventHandler<ViewActivatedEventArgs>(OnViewActivated);
            // Idling is where the queued changes are written. The document is read-only during
            // DocumentChanged, so edits must wait for an idle pass.
            application.Idling += new EventHandler<Autodesk.Revit.UI.Events.IdlingEventArgs>(OnIdling);
            ModifySelectChanged.CreateEvent();
            #endregion

            //M-3213 Disable Revit Error Report
            System.Diagnostics.Debug.Listeners.Clear();

            return Result.Succeeded;
        }

        /// <summary>
        /// Sends telemetry, closes ZalroRexClient, runs ModuleInitCleanup and removes interaction
        /// temp files, then detaches the handlers. Each -= builds a new delegate from the same
        /// instance method, which still matches the delegate attached in OnStartup because delegate
        /// equality compares the target and the method.
        /// </summary>
        public Result OnShutdown(UIControlledApplication application)
        {
            TelemetryUtil.SendLaunchCommandInformation();
            ZalroRexClient.Close();

            ModuleInitCleanup.Cleanup();

            // SHInteraction stays null until InitInteraction has run in this session, so temp file
            // cleanup is skipped in that case.
            ISHInteraction interaction = SHInteractionManager.GetInstance().SHInteraction;
            if (interaction != null)
            {
                interaction.clearTempFilesOnShutdown();
            }
            #region event
            application.ControlledApplication.DocumentChanged -= new EventHandler<DocumentChangedEventArgs>(OnDocumentChanged);
            application.ControlledApplication.DocumentClosing -= new EventHandler<DocumentClosingEventArgs>(OnDocumentClosing);
            application.ControlledApplication.DocumentClosed -= new EventHandler<DocumentClosedEventArgs>(OnDocumentClosed);

            application.ControlledApplication.DocumentSavedAs -= new EventHandler<DocumentSavedAsEventArgs>(OnDocumnetSavedAs);
            application.ControlledApplication.DocumentOpening -= new EventHandler<DocumentOpeningEventArgs>(OnDocumnetOpening);
            application.ControlledApplication.DocumentOpened -= new EventHandler<DocumentOpenedEventArgs>(OnDocumnetOpened);
            application.ControlledApplication.DocumentCreated -= new EventHandler<DocumentCreatedEventArgs>(OnDocumentCreated);
            application.ViewActivated -= new EventHandler<ViewActivatedEventArgs>(OnViewActivated);
            application.Idling -= new EventHandler<Autodesk.Revit.UI.Events.IdlingEventArgs>(OnIdling);
            #endregion
            return Result.Succeeded;
        }
        #endregion

        #region add-remove instance from databases
        /// <summary>
        /// if the transaction is made by the SH command, the transaction isn't processed in OnDocumentChanged method
        /// </summary>
        /// <param name="transactionName"></param>
        /// <returns>true: if it is a transaction started by SH plugins</returns>
        /// 
        private bool IsSHInternalTransaction(string transactionName)
        {
            // The comparison strings are read in the plugin's culture, the same culture
            // HandleChangedData uses to name its transaction. The old culture is restored on both
            // return paths. For example, the commit of a TRANSACTION_ChangeRelatedSH transaction
            // from an idle pass returns true here, so that commit is not queued again.
            SHCommonSettings.setCurrentCulture();
            ResourceManager resourceManager = SHCommonSettings.SHResourceManager;

            if (transactionName == resourceManager.GetString("TRANSACTION_ChangeRelatedSH")
                || transactionName == resourceManager.GetString("TRANSACTION_CreateSH")
                || transactionName == resourceManager.GetString("TRANSACTION_DeleteSH")
                || transactionName == resourceManager.GetString("TRANSACTION_ModifySH")
                || transactionName == resourceManager.GetString("TRANSACTION_TransformSH")
                || transactionName == resourceManager.GetString("TRANSACTION_CopySH")
                || transactionName == resourceManager.GetString("TRANSACTION_ArraySH")
                || transactionName == resourceManager.GetString("TRANSACTION_RefreshSH")
                || transactionName == resourceManager.GetString("TRANSACTION_UpgradeModel")
                || transactionName == resourceManager.GetString("TRANSACTION_SHNumbering"))
            {
                SHCommonSettings.restoreOldCulture();
                return true;
            }

            SHCommonSettings.restoreOldCulture();
            return false;
        }

        /// <summary>
        /// Init Interaction
        /// </summary>
        private void InitInteraction(Document doc)
        {
            // The first call creates a RevitSHInteration for doc and registers it in the
            // singleton; later calls point the existing one at doc. Both paths also hand over
            // currentUIApplication, which may still be null if no view has been activated.
            if (SHInteractionManager.GetInstance().SHInteraction == null)
            {
                RevitSHInteration interaction = new RevitSHInteration(currentApplication, doc);
                SHInteractionManager.GetInstance().SHInteraction = interaction;
                interaction.SetUiApplication(currentUIApplication);
            }
            else
            {
                RevitSHInteration interaction = SHInteractionManager.GetInstance().SHInteraction as RevitSHInteration;
                interaction.SetCurDocument(doc);
                interaction.SetUiApplication(currentUIApplication);
            }
        }

        /// <summary>
        /// Removes the modified support elements whose state has not changed
        /// </summary>
        /// <param name="modifiedIds"></param>

        private void CheckChangedElementState(ref ICollection<ElementId> modifiedIds, Document doc)
        {

            // Each tracked instance's current state string is passed to UpdateElementState with
            // changeFlag set to true, and IDs for which the flag comes back false are removed from
            // modifiedIds. Missing elements and elements that are not instances stay in the
            // collection. Removal waits until after the loop, because changing a collection while
            // enumerating it throws InvalidOperationException.
            List<ElementId> removedIds = new List<ElementId>();
            foreach (ElementId elementId in modifiedIds)
            {
                Element element = doc.GetElement(elementId);
                if (element != null && SHSearchUtil.IsSHInstance(element))
                {

                    string elementInfo = RevitElementState.GetSHElementState(element);
                    bool changeFlag = true;

                    SHInstanceDB.GetDB().UpdateElementState(doc.GetHashCode(),
                        ElemId.GetValue(elementId),
                        elementInfo,
                        ref changeFlag);

                    if (changeFlag == false)
                    {
                        removedIds.Add(elementId);
                    }
                }
            }
            foreach (ElementId removedId in removedIds)
            {
                modifiedIds.Remove(removedId);
            }

        }
		
        /// <summary>
        /// Stores the state string of each newly added instance in SHInstanceDB, so a later
        /// modification can be compared in CheckChangedElementState. The changeFlag result is
        /// ignored here.
        /// </summary>
        void UpdateChangedElementState(ICollection<ElementId> addedIds, Document doc)
        {
            foreach (ElementId elementId in addedIds)
            {
                Element element = doc.GetElement(elementId);
                if (element != null && SHSearchUtil.IsSHInstance(element))
                {
                    string elementInfo = RevitElementState.GetSHElementState(element);
                    bool changeFlag = true;
                    SHInstanceDB.GetDB().UpdateElementState(doc.GetHashCode(),
                        ElemId.GetValue(elementId),
                        elementInfo,
                        ref changeFlag);
                }
			}
        }

        /// <summary>
        /// Carries over a batch that no idle pass has processed yet, so two DocumentChanged events
        /// between idle passes do not lose the first batch. Queued IDs that are absent from ids are
        /// inserted at the front in their original order, without duplicates. Example: queued [a,
        /// b, c] with ids [c, d] gives [a, b, c, d]. Nothing is merged when there is no queue or
        /// when it belongs to another document.
        /// </summary>
        private static void PrependQueuedIds(DocumentChangedData queued, Document doc, List<string> ids)
        {
            if (queued == null || queued.ChangedIDs == null || !doc.Equals(queued.CurrentDoc))
                return;
            List<string> earlier = new List<string>();
            foreach (string id in queued.ChangedIDs)
            {
                if (!ids.Contains(id) && !earlier.Contains(id))
                    earlier.Add(id);
            }
            ids.InsertRange(0, earlier);
        }

        /// <summary>
        /// When isSplitingMEPSegment returns true, the SplittingMEPData it filled is appended to
        /// the pending list, and the true result makes OnDocumentChanged skip its per-kind queues.
        /// The list's document is set only when the list is created, so every split queued before
        /// the next idle pass is applied to that first document. UpdateMEPCurveInInstanceDB runs
        /// whether or not a split was found.
        /// </summary>
        bool IsSplittingMEPSegment(Document doc, ICollection<ElementId> addedIds, ICollection<ElementId> modifiedIds, ICollection<ElementId> deletedIds)
        {
            bool isSplittingMEPSegment = false;
            SplittingMEPData data = new SplittingMEPData();
            if (SHSearchUtil.isSplitingMEPSegment(addedIds, modifiedIds, deletedIds, doc, ref data))
            {
                if (m_splittingDatas == null)
                {
                    m_splittingDatas = new SplittingMEPDatas();
                    m_splittingDatas.Datas = new List<SplittingMEPData>();
                    m_splittingDatas.CurrentDoc = doc;
				}

		        m_splittingDatas.Datas.Add(data);

                isSplittingMEPSegment = true;
            }

            SHSearchUtil.UpdateMEPCurveInInstanceDB(modifiedIds, deletedIds, doc);

            return isSplittingMEPSegment;
        }

       

        #endregion


        #region OnDocumentChanged
        /// <summary>
        /// when the document's data is changed, update the plugins database
        /// </summary>
        private void OnDocumentChanged(object sender, DocumentChangedEventArgs args)
        {
            // The steps run in a fixed order. Added states are stored and unchanged modifications
            // filtered before the family-conversion check, and new instances enter the database
            // before the internal-transaction check, so the database stays current even on the
            // early-return paths.
            try
            {
                Document doc = args.GetDocument();
                int hashCode = doc.GetHashCode();
                // Changes to invalid documents, or to documents without a database record from the
                // open, create or save-as handlers, are ignored.
                if (!SHCommon.IsDocumentValid(doc))
                {
                    return;
                }
                if (!SHInstanceDB.GetDB().IsExistedDocument(hashCode))
                {
                    return;
                }
                ModifySelectChanged.SetCurDocment(doc);
                ICollection<ElementId> addedIds = args.GetAddedElementIds();
                ICollection<ElementId> modifiedIds = args.GetModifiedElementIds();
                ICollection<ElementId> deletedIds = args.GetDeletedElementIds();

                if (addedIds.Count == 0 && modifiedIds.Count == 0 && deletedIds.Count == 0)
                {
                    return;
                }

                // A full copy of the modified IDs is taken before CheckChangedElementState trims
                // modifiedIds. Plugin transactions update the database with every modified ID,
                // including instances whose state did not change.
                List<ElementId> modifiedIdsResult = new List<ElementId>();
                modifiedIdsResult.AddRange(modifiedIds);

                UpdateChangedElementState(addedIds, doc);

                CheckChangedElementState(ref modifiedIds, doc);

                // While IsConvertingFamily is set, only element states are refreshed, and the
                // database and the queues are left untouched.
                if (SHCommonSettings.IsConvertingFamily)
                {
                    return;
                }

                SHSearchUtil.AddSHInInstanceDB(addedIds, doc);

                IList<String> transNames = args.GetTransactionNames();
                // A change counts as internal only when it reports exactly one transaction name
                // and that name is one of the plugin's. Its deletions and modifications are
                // written straight to the database and nothing is queued. A change that reports
                // several transaction names takes the normal path.
                if (transNames.Count == 1 && IsSHInternalTransaction(transNames[0]))
                {
                    SHSearchUtil.DeleteSHInInstanceDB(deletedIds, doc);
                    SHSearchUtil.ModifySHInInstanceDB(modifiedIdsResult, doc);
                    return;
                }

                InitInteraction(doc);

                // checkDraggingMEPSegment receives the trimmed modifiedIds, not the full copy.
                SHSearchUtil.checkDraggingMEPSegment(modifiedIds, doc);

                // A detected split ends processing here; its data is applied on idle instead of
                // through the add, copy, modify and delete queues.
                if(IsSplittingMEPSegment(doc, addedIds, modifiedIds, deletedIds))
                {
                    return;
                }

                // Added elements are matched by UniqueId against this document's instances.
                // IsSelfIdSameWithInstanceId then sends each match to the add queue when it
                // returns true, or to the copy queue when it returns false.
                if (addedIds.Count > 0)
                {
                    List<string> addedId = new List<string>();
                    Dictionary<string, SHInstance> dictSHInDocument =
                        SHInstanceDB.GetDB().GetAllSHInDocument(hashCode);
                    foreach (ElementId elementId in addedIds)
                    {
                        Element element = doc.GetElement(elementId);
                        if (element != null && dictSHInDocument.ContainsKey(element.UniqueId))
                        {
                            addedId.Add(element.UniqueId);
                        }
                    }

                    List<string> copiedId = new List<string>();
                    List<string> tempId = new List<string>();
                    foreach (string Id in addedId)
                    {
                        if (SHInstanceDB.GetDB().IsSelfIdSameWithInstanceId(Id, hashCode))
                        {
                            tempId.Add(Id);
                        }
                        else
                        {
                            copiedId.Add(Id);
                        }
                    }
                    // Each new batch replaces its field after any earlier unprocessed IDs from the
                    // same document have been prepended to it.
                    if (tempId.Count > 0)
                    {
                        PrependQueuedIds(m_docAddedData, doc, tempId);
                        m_docAddedData = new DocumentChangedData();
                        m_docAddedData.CurrentDoc = doc;
                        m_docAddedData.ChangedIDs = tempId;
                    }
                    if (copiedId.Count > 0)
                    {
                        PrependQueuedIds(m_docCopiedData, doc, copiedId);
                        m_docCopiedData = new DocumentChangedData();
                        m_docCopiedData.CurrentDoc = doc;
                        m_docCopiedData.ChangedIDs = copiedId;
                    }
                }
                // Only elements whose UniqueId isAssociatedElementID accepts are queued.
                // changeFlag becomes true if any one of them passes isParameterChangedInRevit,
                // which leads to a single warning for the whole event rather than one per element.
                if (modifiedIds.Count > 0)
                {
                    List<string> modified = new List<string>();
                    Boolean changeFlag = false;
                    foreach (ElementId elementId in modifiedIds)
                    {
                        string uniqueId = doc.GetElement(elementId).UniqueId;
                        if (SHSearchUtil.isAssociatedElementID(uniqueId, doc))
                        {
                            if (SHSearchUtil.isParameterChangedInRevit(uniqueId, doc))
                            {
                                changeFlag = true;
                            }
                            modified.Add(uniqueId);
                        }
                    }
                    // ModifySHInInstanceDB receives the trimmed modifiedIds here, unlike the
                    // internal-transaction path, which passes the full copy.
                    SHSearchUtil.ModifySHInInstanceDB(modifiedIds, doc);

                    //RwrokAround M-1060
                    if (changeFlag)
                    {
                        // The warning is read in the plugin's culture and is not shown when
                        // SHAutoTestFlag is 1. MessageBox.Show is modal and blocks the handler
                        // until the user dismisses it.
                        SHCommonSettings.setCurrentCulture();
                        System.Resources.ResourceManager resourcemanager = SHCommonSettings.SHResourceManager;
                        if (SHCommonSettings.SHAutoTestFlag !=1)
                        {
                            MessageBox.Show
                                    (resourcemanager.GetString("Warning_ModifySHInRevit"),
                                     resourcemanager.GetString("UI_WaringTitle"));
                        }
                        SHCommonSettings.restoreOldCulture();
                    }

                    if (modified.Count > 0)
                    {
                        PrependQueuedIds(m_docModifiedData, doc, modified);
                        m_docModifiedData = new DocumentChangedData();
                        m_docModifiedData.CurrentDoc = doc;
                        m_docModifiedData.ChangedIDs = modified;
                    }

                }
                // Deleted elements can no longer be fetched, so their UniqueIds are looked up by
                // element id value in the database's id-to-UniqueId map. Deletions are queued only
                // while SHUpdateAuto is true.
                if (deletedIds.Count > 0)
                {
                    List<string> deletedId = new List<string>();
                    Dictionary<long, string> dictUniqueIdInDocument =
                        SHInstanceDB.GetDB().GetAllUinqueIdInDocument(hashCode);

                    if (SHCommonSettings.SHUpdateAuto)
                    {
                        foreach (ElementId elementId in deletedIds)
                        {
                            long shElemId = ElemId.GetValue(elementId);
                            if (dictUniqueIdInDocument.ContainsKey(shElemId))
                            {
                                deletedId.Add(dictUniqueIdInDocument[shElemId]);
                            }
                        }
                        if (deletedId.Count > 0)
                        {
                            PrependQueuedIds(m_docDeletedData, doc, deletedId);
                            m_docDeletedData = new DocumentChangedData();
                            m_docDeletedData.CurrentDoc = doc;
                            m_docDeletedData.ChangedIDs = deletedId;
                        }

                    }
                }
            }
            catch (Exception e)
            {
                // Under auto-test the message is shown first. In every case the bare throw
                // rethrows the exception with its original stack trace.
                if (SHCommonSettings.SHAutoTestFlag ==1)
                {
                    ResourceManager resourceManager = SHCommonSettings.SHResourceManager;
                    MessageBox.Show(e.Message,
                    resourceManager.GetString("UI_WaringTitle"));
                }
                throw;
            }
        }

        /// <summary>
        /// Selects which DocumentChangedHandler routine HandleChangedData calls. OnIdling processes
        /// the queues in the order Modify, Copy, Add, Delete.
        /// </summary>
        private enum DocumentChangedOperation
        {
            Modify,
            Add,
            Copy,
            Delete
        }
        /// <summary>
        /// Applies one queued batch and clears the caller's field through ref. The field is set to
        /// null after success, after an updateSHSymbol failure and after a transaction failure, so
        /// a failing batch is dropped rather than retried on the next idle event.
        /// </summary>
        private void HandleChangedData(ref DocumentChangedData changedData, DocumentChangedOperation op)
        {
            if (changedData == null)
                return;

            SHCommonSettings.setCurrentCulture();

            // The as cast gives null for a missing or non-Revit interaction. In that case the
            // transaction hand-over below is skipped, and the batch is still processed.
            ISHInteraction interaction = SHInteractionManager.GetInstance().SHInteraction;
            RevitSHInteration revitInteraction = null;
            if (interaction != null)
            {
                revitInteraction = interaction as RevitSHInteration;
        }

            if (changedData != null)
            {
                Document doc = changedData.CurrentDoc;

                ResourceManager resourceManager = SHCommonSettings.SHResourceManager;

                Dictionary<string, SHInstance> dictSHInDocument =
                   SHInstanceDB.GetDB().GetAllSHInDocument(doc.GetHashCode());

                    // When the document has no database record yet, one is built from a full
                    // search of the document before the batch is handled.
                    if (dictSHInDocument == null)
                    {
                        NewSHInstanceDB(doc);
                        dictSHInDocument =
                       SHInstanceDB.GetDB().GetAllSHInDocument(doc.GetHashCode());
                }
             

                // For Modify only, updateSHSymbol runs before the transaction and may report
                // instance IDs in invailedSymbolSHIds. Those IDs are filtered out before
                // handleModifiedData runs. An exception at this stage drops the batch without
                // opening a transaction.
                HashSet<string> invailedSymbolSHIds = null;
                try
                {
                    if (op == DocumentChangedOperation.Modify)
                    {
                        DocumentChangedHandler.updateSHSymbol(dictSHInDocument, changedData.ChangedIDs, ref invailedSymbolSHIds);
                    }
                }
                catch (Exception ex)
                {
                    string errstr = ex.Message;
                    changedData = null;
                    return;
                }

                // The transaction is named with TRANSACTION_ChangeRelatedSH, which
                // IsSHInternalTransaction recognizes. The DocumentChanged event raised by this
                // commit therefore writes to the database directly and does not queue the same
                // changes again.
                using (Transaction trans = new Transaction(doc,
                    resourceManager.GetString("TRANSACTION_ChangeRelatedSH")))
                {
                    try
                    {
                        trans.Start();
                        if (revitInteraction != null)
                        {
                            // While the handler runs, the interaction holds the open transaction
                            // and is marked as needing a commit; both are reset once the
                            // transaction has ended.
                            revitInteraction.SetTranstion(trans);
                            revitInteraction.SetNeedCommited(true);
                        }
                        switch (op)
                        {
                            case DocumentChangedOperation.Modify:
                                {
                                    if (invailedSymbolSHIds != null && invailedSymbolSHIds.Count > 0)
                                    {
                                        // A new dictionary holds every entry whose key is not in
                                        // invailedSymbolSHIds, and it replaces the local
                                        // reference. Example: keys {a, b, c} with {b} invalid
                                        // leaves {a, c}.
                                        Dictionary<string, SHInstance> dictSHInDocumentValid = new Dictionary<string, SHInstance>();
                                        foreach (KeyValuePair<string, SHInstance> pair in dictSHInDocument)
                                        {
                                            if (!invailedSymbolSHIds.Contains(pair.Key))
                                            {
                                                dictSHInDocumentValid.Add(pair.Key, pair.Value);
                                            }
                                        }
                                        dictSHInDocument = dictSHInDocumentValid;
                                    }

                                    DocumentChangedHandler.handleModifiedData(dictSHInDocument, changedData.ChangedIDs, true);
                                }
                                break;
                            case DocumentChangedOperation.Copy:
                                {
                                    DocumentChangedHandler.handleCopiedData(dictSHInDocument, changedData.ChangedIDs);
                                }
                                break;
                            case DocumentChangedOperation.Add:
                                {
                                    DocumentChangedHandler.handleAddedData(dictSHInDocument, changedData.ChangedIDs);
                                }
                                break;
                            case DocumentChangedOperation.Delete:
                                {
                                    DocumentChangedHandler.handleDeletedData(dictSHInDocument, changedData.ChangedIDs);
                                }
                                break;
                        }

                        trans.Commit();
                        changedData = null;
                    }
                    catch (Exception ex)
                    {
                        string errstr = ex.Message;
                        trans.RollBack();
                        changedData = null;
                        if (revitInteraction != null)
                        {
                            revitInteraction.SetNeedCommited(false);
                            revitInteraction.SetTranstion(null);
                        }
                    }
                }
            }

            if (revitInteraction != null)
            {
                revitInteraction.SetNeedCommited(false);
                revitInteraction.SetTranstion(null);
            }
            SHCommonSettings.restoreOldCulture();
        }

        /// <summary>
        /// Runs SHProjectVersionManager.DoUpdate inside one transaction group named
        /// TRANSACTION_UpgradeModel, so the transactions it commits are kept or rolled back
        /// together. The outer catch absorbs every exception, so a failed upgrade leaves the
        /// document as it was and the caller continues.
        /// </summary>
        private void CheckModelVersion(Document doc)
        {
            try
            {
                if (!SHCommon.IsDocumentValid(doc))
                {
                    return;
                }

                SHCommonSettings.setCurrentCulture();

                ResourceManager resourceManager = SHCommonSettings.SHResourceManager;
                using (TransactionGroup transGroup = new TransactionGroup(doc,
                    resourceManager.GetString("TRANSACTION_UpgradeModel")))
                {
                    try
                    {
                        transGroup.Start();
                        // InitInteraction points the interaction at doc before DoUpdate runs,
                        // because DoUpdate takes no document argument.
                        InitInteraction(doc);

                        SHProjectVersionManager manager = new SHProjectVersionManager();
                        manager.DoUpdate();


                        transGroup.Commit();
                        SHCommonSettings.restoreOldCulture();
                    }
                    catch (Exception ex)
                    {
                        transGroup.RollBack();

                        throw ex;
                    }
            }
            }
            catch (Exception ex)
            {
                string errstr = ex.Message;
                SHCommonSettings.restoreOldCulture();

            }
        }

        /// <summary>
        /// Applies all queued splits in one TRANSACTION_ChangeRelatedSH transaction on the document
        /// recorded with the first split. Success and failure both clear the queue, and a failure
        /// also rolls back every split in the batch.
        /// </summary>
        void HandleSpilttingData()
        {
            if (m_splittingDatas != null)
            {
                ResourceManager resourceManager = SHCommonSettings.SHResourceManager;
                using (Transaction transaction = new Transaction(m_splittingDatas.CurrentDoc,
                    resourceManager.GetString("TRANSACTION_ChangeRelatedSH")))
                {
                    try
                    {
                        transaction.Start();
                        foreach (SplittingMEPData data in m_splittingDatas.Datas)
                        {
                            DocumentChangedHandler.updateSHDataForSplitting(data.AddedMEPDatas, data.ModifiedMEPDatas, data.DeletedMEPDatas);
                        }

                        transaction.Commit();
                        m_splittingDatas = null;
                    }
                    catch(Exception)
                    {
                        transaction.RollBack();
                        m_splittingDatas = null;
                        //avoid revit error pop out window
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Runs on every Idling event. Each HandleChangedData call returns at once when its queue
        /// is null, so an idle pass with nothing pending does no document work. When an interaction
        /// exists, the sender cast to UIApplication is handed to it on each pass.
        /// </summary>
        private void OnIdling(object sender, IdlingEventArgs args)
        {
            if(null !=SHInteractionManager.GetInstance().SHInteraction)
            {
                UIApplication uiApp = sender as UIApplication;
                 (SHInteractionManager.GetInstance().SHInteraction as RevitSHInteration).SetUiApplication(uiApp);
        }
            // Each queue is drained in its own transaction, so a failure in one kind does not roll
            // back the others; pending splits are handled last.
            HandleChangedData(ref m_docModifiedData, DocumentChangedOperation.Modify);
            HandleChangedData(ref m_docCopiedData, DocumentChangedOperation.Copy);
            HandleChangedData(ref m_docAddedData, DocumentChangedOperation.Add);
            HandleChangedData(ref m_docDeletedData, DocumentChangedOperation.Delete);

            HandleSpilttingData();
        }
        #endregion

        #region document opened/created
        /// <summary>
        /// Clears the database record under the hash code saved in OnDocumentClosing and forgets
        /// the mapping. Nothing is cleared when no hash code was saved for this DocumentId.
        /// </summary>
        private void OnDocumentClosed(object sender, DocumentClosedEventArgs args)
        {
            if(m_documentId2HashCode.ContainsKey(args.DocumentId))
            {
                
                SHInstanceDB.GetDB().ClearSH(m_documentId2HashCode[args.DocumentId]);
                m_documentId2HashCode.Remove(args.DocumentId);
            }
        }
        /// <summary>
        /// The hash code is saved while the Document object is still available. Invalid documents
        /// are not recorded, so DocumentClosed leaves them alone.
        /// </summary>
        private void OnDocumentClosing(object sender, DocumentClosingEventArgs args)
        {
            Document doc = args.Document;
            if(SHCommon.IsDocumentValid(doc))
            {
                m_documentId2HashCode.Add(args.DocumentId, doc.GetHashCode());

            }
        }
        /// <summary>
        /// Builds the per-document record from a full search: searchAllSH fills the five
        /// dictionaries, and NewDBData stores them under the hash code. With overrideDB false, an
        /// existing record is kept and no search runs. With true, an existing record is cleared
        /// first and then rebuilt.
        /// </summary>
        private void NewSHInstanceDB(Document doc, bool overrideDB = false)
        {
            if (!SHCommon.IsDocumentValid(doc))
            {
                return;
            }
            int curHashCode = doc.GetHashCode();
            if (overrideDB)
            {
                if(SHInstanceDB.GetDB().IsExistedDocument(curHashCode))
                {
                    SHInstanceDB.GetDB().ClearSH(curHashCode);
                }
            }
            else
            {
                if (SHInstanceDB.GetDB().IsExistedDocument(curHashCode))
                {
                    return;
                }
            }

            Dictionary<long, string> dictUniqueIdInDocument = new Dictionary<long, string>();
            Dictionary<string, SHInstance> dictSHInDocument = new Dictionary<string, SHInstance>();

            Dictionary<long, string> dictOtherUniqueIdInDocument = new Dictionary<long, string>();

            Dictionary<long, Line3D> steelLocationInDocument = new Dictionary<long, Line3D>();
            Dictionary<long, Line3D> steelScaleInDocument = new Dictionary<long, Line3D>();
            DrareRex.SHSearchUtil.searchAllSH(dictSHInDocument,
                dictUniqueIdInDocument, dictOtherUniqueIdInDocument, steelLocationInDocument, steelScaleInDocument,
                doc);
            SHInstanceDB.GetDB().NewDBData(curHashCode, dictSHInDocument,
                dictUniqueIdInDocument, dictOtherUniqueIdInDocument, steelLocationInDocument, steelScaleInDocument);
        }
        /// <summary>
        /// Save-as adds a record only if this hash code has none yet.
        /// </summary>
        private void OnDocumnetSavedAs(object sender, DocumentSavedAsEventArgs args)
        {
            Document doc = args.Document;
            NewSHInstanceDB(doc, false);
        }

        private void OnDocumnetOpening(object sender, DocumentOpeningEventArgs args)
        {
            string documentPath = args.PathName;
        }

        /// <summary>
        /// Rebuilds the record from scratch, then runs the model upgrade with OnDocumentChanged
        /// detached, so the upgrade's transactions are not queued as user changes.
        /// CheckModelVersion catches its own exceptions, so the handler is reattached even when the
        /// upgrade fails.
        /// </summary>
        private void OnDocumnetOpened(object sender, DocumentOpenedEventArgs args)
        {
            Document doc = args.Document;

            NewSHInstanceDB(doc, true);
            ModifySelectChanged.SetCurDocment(doc);
            currentApplication.ControlledApplication.DocumentChanged -= new EventHandler<DocumentChangedEventArgs>(OnDocumentChanged);


            CheckModelVersion(doc);
            currentApplication.ControlledApplication.DocumentChanged += new EventHandler<DocumentChangedEventArgs>(OnDocumentChanged);

        }
        /// <summary>
        /// A new document gets a record only if its hash code has none yet.
        /// </summary>
        private void OnDocumentCreated(object sender, DocumentCreatedEventArgs args)
        {
            Document doc = args.Document;

            NewSHInstanceDB(doc, false);

        }
        #endregion
        #region switch view

        /// <summary>
        /// Assigns currentUIApplication, which InitInteraction passes on to the interaction, and
        /// points ModifySelectChanged at the activated view's document.
        /// </summary>
        private void OnViewActivated(object sender, ViewActivatedEventArgs args)
        {
            Document doc = args.Document;
            currentUIApplication = sender as UIApplication;
            ModifySelectChanged.SetCurDocment(doc);

        }
        #endregion

        #region OnStartUpDev
        /// <summary>
        /// Adds a separate tab with one panel of developer buttons, each registered with
        /// CommandId.UnknownCommand. The tab and panel names are fixed strings rather than resource
        /// lookups.
        /// </summary>
        public Result OnStartupDev(UIControlledApplication application)
        {

            string devPanelName = "S&H Developer";
            string classifiedName = "Utility Tools";
 
            application.CreateRibbonTab(devPanelName);


        RibbonPanel DevUtilityPanel = application.CreateRibbonPanel(devPanelName, classifiedName);
        SHRibbonMenu shRibbonMenu= new SHRibbonMenu();

        shRibbonMenu.AddSingleButton(DevUtilityPanel, "DevConvertRFA", CommandId.UnknownCommand);
        shRibbonMenu.AddSingleButton(DevUtilityPanel, "DevUpgradeRFA", CommandId.UnknownCommand);
        shRibbonMenu.AddSingleButton(DevUtilityPanel, "DevOutPutRfaWxsInfo", CommandId.UnknownCommand);
        shRibbonMenu.AddSingleButton(DevUtilityPanel, "DevUpdateQPDPreview", CommandId.UnknownCommand);

        shRibbonMenu.AddSingleButton(DevUtilityPanel, "DevAutoTest", CommandId.UnknownCommand);

            shRibbonMenu.AddSingleButton(DevUtilityPanel, "DevCreateSap84Files", CommandId.UnknownCommand);
            shRibbonMenu.AddSingleButton(DevUtilityPanel, "DevPreviewAutoTestPicture", CommandId.UnknownCommand);
            shRibbonMenu.AddSingleButton(DevUtilityPanel, "DevSearchFamilyByID", CommandId.UnknownCommand);
            shRibbonMenu.AddSingleButton(DevUtilityPanel, "DevGroupRFAByManufacture", CommandId.UnknownCommand);


            return Result.Succeeded;
        }
        #endregion

    
    }
}
