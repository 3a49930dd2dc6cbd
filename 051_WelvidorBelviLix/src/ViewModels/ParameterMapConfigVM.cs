/*
 * Two view models cooperate here: one edits a parameter map configuration and the other imports
 * mappings from another configuration file. ParameterMapConfigVM builds its map item list from
 * modelData and wires commands to an edit view model. It tracks unsaved changes until SaveMapping
 * raises ChangesCommitted. Dialogs are triggered by setting a bound flag to true and then false,
 * and the code reads ConfirmResult, BrowseCancelled or ImportFilePath right after. Import creates
 * an ImportConfigDlgVM that loads the chosen file, lets the user check items and reports whether
 * any were chosen. The editor then merges the active items, skipping duplicates, shows a summary
 * and calls ResetMapping.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Welvidor.BelviLix.Common.Data.Parameters;
using Welvidor.BelviLix.Common.Data.Serialization;
using Welvidor.RevitAPI.Parameter;
using Welvidor.BelviLix.GUI.Interfaces.Markers;
using Welvidor.BelviLix.GUI.Utility;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Interfaces;

namespace Welvidor.BelviLix.ViewModels
{
    public class ParameterMapConfigVM : ParameterMapConfigBaseVM, IConfirmOnExitVM
    {
        /// <summary>
        /// Shown in ViewHeader and compared with the chosen import path to refuse importing the
        /// file into itself.
        /// </summary>
        public string FilePath;

        /// <summary>
        /// Fills LocalPartTypeItems once, keyed by part class, before any instance's Init builds
        /// its sorted part list from it.
        /// </summary>
        static ParameterMapConfigVM()
        {
            CreateLocalPartTypes();
        }

        /// <summary>
        /// The field this.localParams receives the data provider, not the list parameter, and it
        /// must be set before Init because Init passes it to EnableCommonFilter; modelData must
        /// also be set first since Init reads modelData.Mapping.
        /// </summary>
        public ParameterMapConfigVM(ParameterMapConfigData data, CRevParameterDataProvider localPdp, List<CRevParameterItemVM> localParams, Func<long, List<CRevParameterItemVM>> remoteParamFunc, List<SimpleItemVM> remoteSources)
        {
            this.localParams = localPdp;
            modelData = data;
            Init(localParams, remoteParamFunc, remoteSources);
        }

        #region Events

        /// <summary>
        /// Raised only by SaveToModel; the view model writes nothing itself, so subscribers must
        /// persist the mapping.
        /// </summary>
        public event EventHandler ChangesCommitted;

        #endregion

        /// <summary>
        /// Pulsed true then false to ask about unsaved changes; the answer is read from
        /// ConfirmResult immediately afterwards, so any handler must set it before the setter
        /// returns.
        /// </summary>
        public bool ConfirmUnsaved
        {
            get => PropertyValue(() => ConfirmUnsaved);
            set => SetPropertyValue(() => ConfirmUnsaved, value);
        }

        public bool ConfirmEditCancel { get => PropertyValue(() => ConfirmEditCancel);
            set => SetPropertyValue(() => ConfirmEditCancel, value);
        }

        /// <summary>
        /// Shared answer slot for both the edit-cancel and the unsaved-changes prompts.
        /// </summary>
        public System.Windows.MessageBoxResult ConfirmResult{ get => PropertyValue(() => ConfirmResult);
            set => SetPropertyValue(() => ConfirmResult, value);
        }

        /// <summary>
        /// Pulsed to open a file browser; OpenImportConfig then reads BrowseCancelled and
        /// ImportFilePath.
        /// </summary>
        public bool ShowOpenImportFile { get => PropertyValue(() => ShowOpenImportFile);
            set => SetPropertyValue(() => ShowOpenImportFile, value);
        }

        public string ImportFilePath { get => PropertyValue(() => ImportFilePath);
            set => SetPropertyValue(() => ImportFilePath, value);
        }

        public bool BrowseCancelled{ get => PropertyValue(() => BrowseCancelled);
            set => SetPropertyValue(() => BrowseCancelled, value);
        }

        public string ViewHeader{ get => PropertyValue(() => ViewHeader);
            set => SetPropertyValue(() => ViewHeader, value);
        }

        /// <summary>
        /// Contains reference to vm that will hold the data for imported configurations.
        /// </summary>
        public ImportConfigDlgVM ImportConfigDlgVM
        {
            get => PropertyValue(() => ImportConfigDlgVM);
            set => SetPropertyValue(() => ImportConfigDlgVM, value);
        }

        #region Commands

        public RelayCommand AddMapItem { get; private set; }
        public RelayCommand CopyMapItem { get; private set; }
        public RelayCommand RemoveMapItem { get; private set; }
        public RelayCommand EditMapItem { get; private set; }
        public RelayCommand SaveMapping { get; private set; }
        public RelayCommand ImportConfig { get; private set; }

        #endregion

        /// <summary>
        /// Enables the copy, remove and edit commands only while a row is current.
        /// </summary>
        private bool ItemSelected => MapItems.CurrentItem != null;

        #region Overrides

        /// <summary>
        /// Init already built the header, but FilePath is a public field that can be assigned after
        /// construction, so the header is rebuilt here; an empty list opens the editor in New mode
        /// straight away.
        /// </summary>
        public override void OnWindowLoaded()
        {
            base.OnWindowLoaded();

            if (MapItems.Count == 0)
            {
                OpenNew();
            }

            ViewHeader =
                $"{CRevString.localStr(73300, "Parameter Map Configuration: ")} {FilePath}";
        }

        /// <summary>
        /// An open editor is asked about first, and a No answer keeps the window open. Without
        /// unsaved changes the window closes, and otherwise it closes only on Yes. Example: editor
        /// open, Yes to the first prompt, unsaved changes present leads to a second prompt.
        /// </summary>
        public bool ConfirmOnCancel()
        {
            if (EditVm.IsOpen)
            {
                ConfirmEditCancel = true;
                ConfirmEditCancel = false;
                if (ConfirmResult == System.Windows.MessageBoxResult.No)
                {
                    return false;
                }
            }

            if (!unsavedChanges)
            {
                return true;
            }

            ConfirmUnsaved = true;
            ConfirmUnsaved = false;

            return ConfirmResult == System.Windows.MessageBoxResult.Yes;
        }

        /// <summary>
        /// OK never needs confirmation here.
        /// </summary>
        public bool ConfirmOnOK()
        {
            return true;
        }

        #endregion

        private static void CreateLocalPartTypes()
        {
            foreach (int type in CRevSchematicUtils.supportedPartClasses)
            {
                LocalPartTypeItems.Add(type, new SimpleItemVM(CRevSchematicUtils.getPartClassName(type), type));
            }
        }

        /// <summary>
        /// The three arguments are stored so OpenImportConfig can hand them to each new
        /// ImportConfigDlgVM.
        /// </summary>
        protected override void Init(List<CRevParameterItemVM> localParams, Func<long, List<CRevParameterItemVM>> remoteParamFunc, List<SimpleItemVM> remoteSources)
        {
            localParameters = localParams;
            remoteParamFunction = remoteParamFunc;
            remoteSourcesList = remoteSources;

            //init local part type list
            var localSortedPartsList = new CRevMultiSelListCollectionView<SimpleItemVM>(LocalPartTypeItems.Values.ToList());
            // Sorts the part type view alphabetically by its Text1 property.
            localSortedPartsList.SortDescriptions.Add(new SortDescription("Text1", ListSortDirection.Ascending));

            LocalParametersSelection = ParameterSelectionVM.LocalParameterSelection(localParams);
            RemoteParametersSelection = ParameterSelectionVM.RemoteParameterSelection(remoteSources, remoteParamFunc);

            MapItems = CreateParameterMapList(modelData.Mapping);

            ViewHeader =
                $"{CRevString.localStr(73300, "Parameter Map Configuration: ")} {FilePath}";
            // ItemOnEdit and HandleItemCommit come from the base class; commits from the editor
            // are routed back through HandleItemCommit.
            EditVm = new ParameterMappingEditVM(localSortedPartsList,
                LocalParametersSelection, RemoteParametersSelection, ItemOnEdit);
            EditVm.CommitFunc = HandleItemCommit;
            LocalParametersSelection.EnableCommonFilter(this.localParams, EditVm.CategoryList);

            AddMapItem = new RelayCommand(o => OpenNew(), o => true);
            CopyMapItem = new RelayCommand(o => OpenCopy(), o => ItemSelected);
            RemoveMapItem = new RelayCommand(o => RemoveCurrentItem(), o => ItemSelected);
            EditMapItem = new RelayCommand(o => OpenEdit(), o => ItemSelected);

            // Saving is available only while unsavedChanges is set, and RemoveCurrentItem and
            // SaveToModel both toggle it.
            SaveMapping = new RelayCommand(o => SaveToModel(), o => unsavedChanges);
            ImportConfig = new RelayCommand(o => OpenImportConfig(), o => true);
        }

        private void OpenNew()
        {
            OpenEdit(MapItemEditMode.New);
        }

        /// <summary>
        /// The command's CanExecute already requires a selection, so the throw guards only direct
        /// calls.
        /// </summary>
        private void OpenCopy()
        {
            if (MapItems.CurrentItem == null)
            {
                throw new InvalidOperationException("Internal error: Edit on non existing selection.");
            }

            OpenEdit(MapItemEditMode.NewCopy);
        }

        private void OpenEdit()
        {
            if (MapItems.CurrentItem == null)
            {
                throw new InvalidOperationException("Internal error: Edit on non existing selection.");
            }

            OpenEdit(MapItemEditMode.Edit);
        }

        /// <summary>
        /// Reset runs before Open so state from a previous edit does not carry into the new mode.
        /// </summary>
        private void OpenEdit(MapItemEditMode mode)
        {
            EditVm.Reset();
            EditVm.Open(mode);
        }

        private void OpenImportConfig()
        {
            // A fresh dialog view model is built for every import, so no checks or items survive
            // from an earlier one.
            ImportConfigDlgVM = new ImportConfigDlgVM(localParameters, remoteParamFunction, remoteSourcesList);

            ShowOpenImportFile = true;
            ShowOpenImportFile = false;
            if (BrowseCancelled)
            {
                return;
            }
            if (string.IsNullOrEmpty(ImportFilePath))
            {
                return;
            }

            // The comparison is an exact string match, so only the identical path string is
            // caught.
            if (ImportFilePath == FilePath)
            {
                ImportConfigDlgVM.ImportTxt = CRevString.localStr(73306, "Imported file is same as current file.") ?? "";
                ImportConfigDlgVM.ShowImport = true;
                ImportConfigDlgVM.ShowImport = false;
                ImportConfigDlgVM.ImportTxt = string.Empty;
                return;
            }
            // True only when the file loaded and the dialog closed through ImportSelections with
            // at least one item checked.
            bool out_import = ImportConfigDlgVM.ShowConfiguration(ImportFilePath);

            // check if items were imported
            int mapItemsBefore = MapItems.SourceCollection.Cast<ParameterMapItemVM>().ToList().Count;
            int itemsCount = 0;
            bool isCategoryImported = false;
            bool isDuplicateSkipped = false;
            bool isValidationPassed = false;

            // Category sets match when they have equal counts and every category of the first is
            // in the second; for example {A,B} and {B,A} match, while {A} and {A,B} do not.
            Func<ParameterMapItemVM, ParameterMapItemVM, bool> isSameCategory = 
                (ParameterMapItemVM item1, ParameterMapItemVM item2) =>
                item1.Categories.All(item2.Categories.Contains) && item1.Categories.Count == item2.Categories.Count;

            if (out_import)
            {
                foreach (ParameterMapItemVM item in ImportConfigDlgVM.MapItems.SourceCollection)
                {
                    if (item.IsActive)
                    {
                        // Finds an existing mapping with the same local and remote parameter
                        // identifiers, whatever its categories.
                        var duplicated = MapItems.SourceCollection.Cast<ParameterMapItemVM>()
                            .Where(x => x.LocalParameter.IdentifierString == item.LocalParameter.IdentifierString
                            && x.RemoteParameter.IdentifierString == item.RemoteParameter.IdentifierString)
                            .FirstOrDefault();

                        // Overwritten for each active item, so after the loop it holds only the
                        // last active item's result, and the closing message depends on that.
                        isValidationPassed = ValidateNewItem(item);

                        // Only process it if validation passed
                        if (isValidationPassed)
                        {
                            // check for duplicate mapping with categroies added as well -> will be skipped
                            ParameterMapItemVM newTest = FindSimilarMapping(item);
                            // When FindSimilarMapping returns a mapping with exactly the same
                            // category set, the imported item is dropped.
                            if (newTest != null &&
                                isSameCategory(item, newTest))
                            {
                                isDuplicateSkipped = true;
                                // do nothing with this item
                            }
                            // check for duplicated mapping
                            else
                            {
                                if (duplicated != null)
                                {
                                    // handle merging categories
                                    var difCat = duplicated.Categories.Where(x => !item.Categories.Contains(x)).ToList();
                                    MapItems.Remove(duplicated);
                                    if (difCat.Count < 1)
                                    {
                                        isDuplicateSkipped = true;
                                    }
                                    foreach (var cat in difCat)
                                    {
                                        // This changes the dialog's own item before it is cloned.
                                        item.Categories.Add(cat);
                                        isCategoryImported = true;
                                    }
                                }
                                // A clone is added so the editor's list does not share objects
                                // with the dialog's list, which ResetMapping discards.
                                ParameterMapItemVM dupItem = (ParameterMapItemVM)item.Clone();
                                MapItems.AddNewItem(dupItem);
                                EditVm.ImportMap(dupItem);
                                // AddNewItem can leave the view in adding mode, and committing
                                // ends it before the next item is added.
                                if (MapItems.IsAddingNew)
                                {
                                    MapItems.CommitNew();
                                }
                            }
                        }
                    }
                }
                // calculate return int
                itemsCount = Math.Abs(((List<ParameterMapItemVM>)MapItems.SourceCollection).Count - mapItemsBefore);

                ImportConfigDlgVM.ImportTxt =
                    $"{CRevString.localStr(34108, "Configurations imported:")} {itemsCount}";

                //handle categories
                if (isCategoryImported)
                {
                    ImportConfigDlgVM.ImportTxt += "\n" + CRevString.localStr(73304, "Categories imported!");
                }

                // handle skipped combinations
                if (isDuplicateSkipped)
                {
                    ImportConfigDlgVM.ImportTxt += "\n" + CRevString.localStr(73308, "Duplicate mappings were skipped!");
                }

                //handle combination checking

                if (!isValidationPassed)
                {
                    ImportConfigDlgVM.ImportTxt += "\n" + CRevString.localStr(34158, "Selected category & target combination already exists.");
                }
                ImportConfigDlgVM.ShowImport = true;
                ImportConfigDlgVM.ShowImport = false;
                // Clears the dialog's list and Import flag after the summary has been shown.
                ImportConfigDlgVM.ResetMapping();
            }
        }

        private void RemoveCurrentItem()
        {
            if (MapItems.CurrentItem == null)
            {
                return;
            }

            // Removal is the only list change in this class that sets unsavedChanges directly.
            MapItems.Remove(MapItems.CurrentItem);
            unsavedChanges = true;
        }

        private void SaveToModel()
        {
            // Subscribers must read the current MapItems during this call, because the flag is
            // cleared right after it.
            ChangesCommitted?.Invoke(this, EventArgs.Empty);
            unsavedChanges = false;
        }
    }

    /// <summary>
    /// ViewModel for import config dialog, derives from ParameterMapConfigBaseVM for reusing already written code.
    /// </summary>
    public class ImportConfigDlgVM : ParameterMapConfigBaseVM, IModalDlgVM, IRevMapImportParamConfsDlgVM
    {
        /// <summary>
        /// Loaded from filePath by InitMap and turned into modelData by ShowConfiguration.
        /// </summary>
        private ParameterMap pmap;

        private string filePath;

        /// <summary>
        /// Init is not called here, so MapItems and the commands stay null until ShowConfiguration
        /// loads a valid file.
        /// </summary>
        public ImportConfigDlgVM(List<CRevParameterItemVM> localParams, Func<long, List<CRevParameterItemVM>> remoteParamFunc, List<SimpleItemVM> remoteSourcesList)
        {
            localParameters = localParams;
            remoteParamFunction = remoteParamFunc;
            this.remoteSourcesList = remoteSourcesList;
        }

        #region Properties

        /// <summary>
        /// ShowConfiguration reads Import right after setting this, so showing the dialog must
        /// block until it closes.
        /// </summary>
        public bool IsOpen { get => PropertyValue(() => IsOpen);
            set => SetPropertyValue(() => IsOpen, value);
        }

        public bool ShowImport { get => PropertyValue(() => ShowImport);
            set => SetPropertyValue(() => ShowImport, value);
        }
        
        public string ImportTxt { get => PropertyValue(() => ImportTxt);
            set => SetPropertyValue(() => ImportTxt, value);
        }

        public string Tittle { get => PropertyValue(() => Tittle);
            set => SetPropertyValue(() => Tittle, value);
        }

        /// <summary>
        /// Closes the dialog
        /// </summary>
        public RelayCommand CloseCommand
        {
            get => PropertyValue(() => CloseCommand);
            set => SetPropertyValue(() => CloseCommand, value);
        }

        /// <summary>
        /// Set to OK or Cancel on close; the editor relies on Import instead.
        /// </summary>
        public int DialogResult { get; set; }

        public System.Windows.Window HostWindow { get; set; }

        /// <summary>
        /// Set true on OK only when some item is active, and cleared only by ResetMapping.
        /// </summary>
        public bool Import { get; set; }

        #endregion

        #region Commands
        public RelayCommand CheckAllCmd { get; private set; }
        public RelayCommand UnCheckAllCmd { get; private set; }

        public RelayCommand ImportSelections { get; private set; }

        #endregion

        /// <summary>
        /// Unlike the editor's Init, this builds no part type list and no edit view model, only the
        /// selections, the item list and the dialog commands.
        /// </summary>
        protected override void Init(List<CRevParameterItemVM> localParams, Func<long, List<CRevParameterItemVM>> remoteParamFunc, List<SimpleItemVM> remoteSources)
        {
            LocalParametersSelection = ParameterSelectionVM.LocalParameterSelection(localParams);
            RemoteParametersSelection = ParameterSelectionVM.RemoteParameterSelection(remoteSources, remoteParamFunc);

            MapItems = CreateParameterMapList(modelData.Mapping);
            CheckAllCmd = new RelayCommand(o => CheckAll(), o => true);
            UnCheckAllCmd = new RelayCommand(o => UncheckAll(), o => true);

            ImportSelections = new RelayCommand(o => ExecuteOKCloseCommand(), o => true);

            CloseCommand = new RelayCommand(o => ExecuteCloseCommand(), o => true);
        }

        /// <summary>
        /// Used to show configuration dialog for another parameter configuration.
        /// </summary>
        /// <param name="importFilePath"></param>
        public bool ShowConfiguration(string importFilePath)
        {
            // InitMap fails and returns false for a file whose format string differs. Otherwise
            // the loaded map replaces modelData, and Init rebuilds the list and commands before
            // the dialog opens.
            filePath = importFilePath;

            bool out_Init = InitMap();

            if (!out_Init)
            {
                return false;
            }

            if (pmap != null)
            {
                // update the Mapping property by overriding the modelData with the loaded ParameterMap
                ParameterMapConfigData data = new ParameterMapConfigData()
                {
                    Mapping = pmap,
                    LocalDomain = ParameterDomain.local,
                    RemoteDomain = ParameterDomain.remote
                };
                modelData = data;

                Init(localParameters, remoteParamFunction, remoteSourcesList);
            }

            Tittle = $"{CRevString.localStr(73302, "Import Configuration: ")} {filePath}";
            IsOpen = true;

            // Import is set only in ExecuteOKCloseCommand, so cancelling returns whatever value
            // Import already had, which ResetMapping leaves false.
            return Import;
        }

        private bool InitMap()
        {
            // pmap.Format is read right after this, so a null result from Create would throw here.
            pmap = ParameterMap.Create(filePath);

            // string.Equals compares ordinally, so the format must match exactly, including case.
            if (!string.Equals(pmap.Format, ParameterMap.Formatting()))
            {
                ImportTxt = CRevString.localStr(34100, "Invalid configuration file format.");
                ShowImport = true;
                ShowImport = false;
                ImportTxt = string.Empty;
                return false;
            }

            return true;
        }

        public override void OnWindowLoaded()
        {
            base.OnWindowLoaded();
        }

        /// <summary>
        /// Both check helpers do nothing when the list has no source collection, for example after
        /// ResetMapping.
        /// </summary>
        private void CheckAll()
        {
            if (MapItems.SourceCollection == null)
            {
                return;
            }

            foreach (ParameterMapItemVM mapItem in MapItems.SourceCollection)
            {
                mapItem.IsActive = true;
            }
        }

        private void UncheckAll()
        {
            if (MapItems.SourceCollection == null)
            {
                return;
            }

            foreach (ParameterMapItemVM mapItem in MapItems.SourceCollection)
            {
                mapItem.IsActive = false;
            }
        }

        private void ExecuteOKCloseCommand()
        {
            // The class declaration does not list IConfirmOnExitVM, so for an instance of exactly
            // this type the cast yields null and no confirmation is asked.
            IConfirmOnExitVM confirmVM = this as IConfirmOnExitVM;
            if (confirmVM != null && !confirmVM.ConfirmOnOK())
            {
                return;
            }

            // With no checked items Import keeps its previous value, but the dialog still closes
            // with OK.
            if (((List<ParameterMapItemVM>)MapItems.SourceCollection).Any(x => x.IsActive))
            {
                Import = true;
            }

            DialogResult = ModalDlgResults.OK;

            IsOpen = false;
        }

        private void ExecuteCloseCommand()
        {
            // As in ExecuteOKCloseCommand, the confirmation applies only to a subtype that
            // implements IConfirmOnExitVM.
            IConfirmOnExitVM confirmVM = this as IConfirmOnExitVM;
            if (confirmVM != null && !confirmVM.ConfirmOnCancel())
            {
                return;
            }
            DialogResult = ModalDlgResults.Cancel;
            IsOpen = false;
        }

        /// <summary>
        /// Used to acknoledge that configurations were already imported.
        /// </summary>
        public void ResetMapping()
        {
            // Dropping MapItems leaves CheckAll and UncheckAll with nothing to do until
            // ShowConfiguration loads a file again.
            this.MapItems = null;
            Import = false;
        }
    }
}
