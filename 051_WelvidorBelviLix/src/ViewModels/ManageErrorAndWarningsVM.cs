/*
 * Backs a modeless window that lists model elements carrying warnings or errors. The constructor
 * makes one WarningElemVM per affected element and four filter lists: part class, system type,
 * level and warning id. It also builds a flat list of every warning item. WarningElemList shows
 * only elements that match all current filter selections. WarningDescriptionList shows only the
 * warnings of CurrentElement, matched through each warning item's Role. Change handlers are
 * attached in OnWindowLoaded and removed in PostOperations, and the internalChange flag stops
 * handlers from reacting to currency moves made by other handlers.
 */
namespace Welvidor.BelviLix.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using WPFAPI.Message;
    using WPFAPI.Utils;
    using WPFAPI.ViewModels;
    using WPFAPI.ViewModels.Generic;
    using System.Windows.Data;
    using Welvidor.BelviLix.Interop.Calculation;
    using BelviLix.GUI.Utility;

    internal class ManageErrorAndWarningsVM : ModelessWindowVM
    {
        /// <summary>
        /// Id of the "All" entry added to a filter list; when it is selected, CheckFilterValue lets
        /// every element through.
        /// </summary>
        static readonly int NoFiltering = -1;

        /// <summary>
        /// The input elements; entries whose hasWarningsOrErrors is false get no view model.
        /// </summary>
        List<CRevWarningElementData> warningdata;
        List<WarningElemVM> warningdataListVM;
        /// <summary>
        /// Warning ids already seen, so the warning filter gets one entry per distinct id.
        /// </summary>
        HashSet<int>         foundWarnings;
        /// <summary>
        /// The first item seen for each warning id; these same instances also sit in their
        /// element's list and in allWarningsList.
        /// </summary>
        List<SimpleItemVM<CRevWarningItem>> warningfilterVmList;
        /// <summary>
        /// Every warning item of every element, duplicates across elements included; this is the
        /// source of WarningDescriptionList.
        /// </summary>
        List<SimpleItemVM<CRevWarningItem>> allWarningsList;

        /// <summary>
        /// True while this class moves currency itself. OnCurrentElemChanged,
        /// OnCurrentElemWarningChanged and OnCurrentWarningDescriptionChanged return at once while
        /// it is set, so they don't run recursively.
        /// </summary>
        bool   internalChange;
        /// <summary>
        /// The one warning item that is highlighted and selected now; MarkCurrentWarningHighLighted
        /// clears it before replacing it.
        /// </summary>
        SimpleItemVM<CRevWarningItem> currentActiveWarning;

        public RelayCommand ZoomDeviceCommand { get; private set; }

        public ListCollectionView PartClassList   { get; private set; }
        public ListCollectionView SystemTypeList  { get; private set; }
        public ListCollectionView LevelList       { get; private set; }
        public ListCollectionView WarningFilterList { get; private set; }

        public ListCollectionView WarningElemList        { get; private set; }
        public ListCollectionView WarningDescriptionList { get; private set; }

        /// <summary>
        /// Starts as the count of all input elements, including those without warnings, and becomes
        /// the filtered count after a filter change.
        /// </summary>
        public int  ElementCount        { get; private set; }
        /// <summary>
        /// Each flag is true only when its list got an "All" entry, that is, it had more than one
        /// value; when false, that filter is ignored.
        /// </summary>
        public bool PartClassListEnabled { get; private set; }
        public bool SystemTypeListEnabled { get; private set; }
        public bool LevelListEnabled { get; private set; }
        public bool WarningListEnabled { get; private set; }

        public WarningElemVM CurrentElement { get { return PropertyValue(() => CurrentElement); }
                                              set { SetPropertyValue(() => CurrentElement, value); } }

        /// <summary>
        /// warningdataListVM must exist before CreateFiltersAndWarnings runs, because
        /// AddElementWarnings numbers elements from its Count.
        /// </summary>
        public ManageErrorAndWarningsVM(List<CRevWarningElementData> warningElems)
        {
            this.internalChange  = false;

            this.warningdata    = warningElems;
            this.warningdataListVM = new List<WarningElemVM>();

            ElementCount = warningdata.Count;

            CreateFiltersAndWarnings();

            ZoomDeviceCommand = new RelayCommand(ExecuteZoomDeviceCommand, CanExecuteZoomDeviceCommand);
            this.currentActiveWarning = null;
        }

        public void PostOperations()
        {
            RemoveEventHandlers();
        }

        /// <summary>
        /// Element ids are 1-based positions: with two elements already added, the next gets 3.
        /// Every warning item of the element stores that id in Role, and the description filter and
        /// the lookups match warnings to their element by it.
        /// </summary>
        public void AddElementWarnings(CRevWarningElementData warningElem)
        {
            List<SimpleItemVM<CRevWarningItem>> warningItems = new List<SimpleItemVM<CRevWarningItem>>();

            int elemIndexAsId = this.warningdataListVM.Count + 1;
            // Falls back to the type name when the family name is null or empty.
            string familyName = string.IsNullOrEmpty(warningElem.familyName) ? warningElem.typeName : warningElem.familyName;
            WarningElemVM newElemVm = new WarningElemVM(warningElem.typeName, familyName, warningElem.elementId.ToString(), elemIndexAsId, warningElem);
            newElemVm.UniqueId = Guid.NewGuid();
            warningElem.warningsAndErrors.ForEach(item => {
                var warningListitem = new SimpleItemVM<CRevWarningItem>(item.code, item.description, item.explanation, item.correction, item.id, item);
                warningListitem.UniqueId = Guid.NewGuid();
                // Errors get priority 0 and warnings 1.
                warningListitem.Priority = item.isError ? 0 : 1;
                warningListitem.Role = elemIndexAsId;

                // Only the first occurrence of each warning id goes into the filter list, so the
                // entry shown there is the item of the first element that has that id.
                if (!foundWarnings.Contains(item.id))
                {
                    foundWarnings.Add(item.id);
                    warningfilterVmList.Add(warningListitem);
                }

                warningItems.Add(warningListitem);
            });

            newElemVm.AddWarnings(warningItems);
            this.warningdataListVM.Add(newElemVm);

            allWarningsList.AddRange(warningItems);
        }

        /// <summary>
        /// Handlers are attached only once the window has loaded. The following MoveCurrentToFirst
        /// can then fire OnCurrentElemChanged and select the first element's first warning.
        /// </summary>
        public override void OnWindowLoaded()
        {
            base.OnWindowLoaded();
            AddEventHandlers();
            this.WarningElemList.MoveCurrentToFirst();
        }

        /// <summary>
        /// Elements without warnings or errors are skipped here, so they appear in no list. Part
        /// classes are de-duplicated by id and keep that id. System types and levels are
        /// de-duplicated by name and get sequential Ids starting at 1, so they never equal
        /// NoFiltering.
        /// </summary>
        private void CreateFiltersAndWarnings()
        {
        	HashSet<int>    foundpcIds       = new HashSet<int>();
            HashSet<string> foundSystemNames = new HashSet<string>();
            HashSet<string> foundLevelNames  = new HashSet<string>();
            this.foundWarnings               = new HashSet<int>();
            List<SimpleItemVM> partClassVmList = new List<SimpleItemVM>();
            List<SimpleItemVM> systemVmList    = new List<SimpleItemVM>();
            List<SimpleItemVM> levelVmList     = new List<SimpleItemVM>();

            this.warningfilterVmList = new List<SimpleItemVM<CRevWarningItem>>();
            this.allWarningsList     = new List<SimpleItemVM<CRevWarningItem>>();

            this.warningdata.ForEach(item => {
                if (item.hasWarningsOrErrors)
                {
                    if (!foundpcIds.Contains(item.partClassId))
                    {
                        foundpcIds.Add(item.partClassId);
                        partClassVmList.Add(new SimpleItemVM(item.partClassName, item.partClassId));
                    }

                    item.systemTypeNames.ForEach(sysTypeName => { 
                        if (!foundSystemNames.Contains(sysTypeName))
                        {
                            foundSystemNames.Add(sysTypeName);
                            systemVmList.Add(new SimpleItemVM(sysTypeName, systemVmList.Count + 1));
                        }
                    });

                    if (!foundLevelNames.Contains(item.elemLevelName))
                    {
                        foundLevelNames.Add(item.elemLevelName);
                        // ValueDouble carries the level elevation so the list can be sorted by
                        // height.
                        var levelNameElev = new SimpleItemVM(item.elemLevelName, levelVmList.Count + 1);
                        levelNameElev.ValueDouble = item.levelElevation;
                        levelVmList.Add(levelNameElev);
                    }            
                    
                    AddElementWarnings(item);
                }
            });

            var foundItems = false;

            this.PartClassList   = SetFilterView(partClassVmList, out foundItems);
            this.PartClassListEnabled = foundItems;

            this.SystemTypeList  = SetFilterView(systemVmList, out foundItems);
            this.SystemTypeListEnabled = foundItems;

            // Sorts levels by ascending elevation. Elevations less than 0.0001 apart count as
            // equal: 3.00005 and 3.0 compare as 0.
            levelVmList.Sort(delegate (SimpleItemVM item1, SimpleItemVM item2)
            {
                if (Math.Abs(item1.ValueDouble - item2.ValueDouble) < 0.0001) return 0;
                else if (item1.ValueDouble > item2.ValueDouble) return 1;
                return -1;
            });

            this.LevelList       = SetFilterView(levelVmList, out foundItems);
            this.LevelListEnabled = foundItems;

            // Reset because SetFilterView left the level result in it; the warning filter list is
            // built by hand below.
            foundItems = false;
            var warningElems = new List<SimpleItemVM<CRevWarningItem>>();
            // As in SetFilterView, the "All" entry is added only when there are at least two
            // distinct warning ids.
            if (this.warningfilterVmList?.Count > 1)
            {
                string allText = LocalString.Get(76004, "All");
                warningElems.Add(new SimpleItemVM<CRevWarningItem>(allText, NoFiltering, new  CRevWarningItem(NoFiltering, allText)));
                foundItems = true;
            }

            warningElems.AddRange(this.warningfilterVmList);
            this.WarningFilterList    = new ListCollectionView(warningElems);
            this.WarningListEnabled = foundItems;

            this.WarningElemList        = new ListCollectionView(this.warningdataListVM);
            // ListCollectionView evaluates this predicate again on each Refresh, so it always
            // reads the current selection of every filter view.
            this.WarningElemList.Filter = item => { return CheckFilterValue(item as WarningElemVM); };

            this.WarningDescriptionList        = new ListCollectionView(this.allWarningsList);
            // Keeps only warning items whose Role equals the current element's Id; with no current
            // element the list is empty.
            this.WarningDescriptionList.Filter = item => 
            {
                WarningElemVM  currElem    = this.CurrentElement;
                if (currElem != null && item != null)
                {
                    SimpleItemVM<CRevWarningItem> warnItem = item as SimpleItemVM<CRevWarningItem>;
                    if (warnItem != null && currElem != null)
                    {
                        return currElem.Id == warnItem.Role;
                    }
                }
                return false;
            };
        }

        /// <summary>
        /// internalChange is set while each filter view moves to its first entry, which is "All"
        /// when one exists. Each element's own warning list is hooked too, so choosing a warning
        /// inside an element row updates the description list.
        /// </summary>
        private void AddEventHandlers()
        {
            this.internalChange = true;
            PartClassList?.MoveCurrentToFirst();
            SystemTypeList?.MoveCurrentToFirst();
            LevelList?.MoveCurrentToFirst();
            WarningFilterList?.MoveCurrentToFirst();

            if (this.PartClassList != null)
            {
                PartClassList.CurrentChanged += OnCurrentFilterChanged;
            }

            if (this.SystemTypeList != null)
            {
                SystemTypeList.CurrentChanged += OnCurrentFilterChanged;
            }

            if (this.LevelList != null)
            {
                LevelList.CurrentChanged += OnCurrentFilterChanged;
            }

            if (this.WarningFilterList != null)
            {
                WarningFilterList.CurrentChanged += OnCurrentFilterChanged;
            }

            if (this.WarningElemList != null)
            {
                WarningElemList.CurrentChanged += OnCurrentElemChanged;
                WarningElemList.Cast<WarningElemVM>().ToList().ForEach(elemVm => { elemVm.WarningList.CurrentChanged += OnCurrentElemWarningChanged; });
            }

            WarningDescriptionList.CurrentChanged += OnCurrentWarningDescriptionChanged;
            this.internalChange = false;
        }

        /// <summary>
        /// Undoes AddEventHandlers; internalChange is set while handlers are removed.
        /// </summary>
        private void RemoveEventHandlers()
        {
            this.internalChange = true;
            if (this.PartClassList != null)
            {
                PartClassList.CurrentChanged -= OnCurrentFilterChanged;
            }

            if (this.SystemTypeList != null)
            {
                SystemTypeList.CurrentChanged -= OnCurrentFilterChanged;
            }

            if (this.LevelList != null)
            {
                LevelList.CurrentChanged -= OnCurrentFilterChanged;
            }

            if (this.WarningFilterList != null)
            {
                WarningFilterList.CurrentChanged -= OnCurrentFilterChanged;
            }

            if (this.WarningElemList != null)
            {
                WarningElemList.CurrentChanged -= OnCurrentElemChanged;
                WarningElemList.Cast<WarningElemVM>().ToList().ForEach(elemVm => { elemVm.WarningList.CurrentChanged -= OnCurrentElemWarningChanged; });
            }

            if (WarningDescriptionList != null)
            {
                WarningDescriptionList.CurrentChanged -= OnCurrentWarningDescriptionChanged;
            }
            this.internalChange = false;
        }

        /// <summary>
        /// Prepends an "All" entry with Id NoFiltering only when there are at least two items. Two
        /// levels give [All, L1, L2] with enabled true. A single item gives [L1] with enabled
        /// false, and CheckFilterValue then ignores that filter.
        /// </summary>
        ListCollectionView SetFilterView(List<SimpleItemVM> items, out bool enabled)
        {
            enabled = false;
            List<SimpleItemVM> filterList = new List<SimpleItemVM>();

            if (items?.Count > 1)
            {
                string allText = LocalString.Get(76004, "All");
                filterList.Add(new SimpleItemVM(allText, NoFiltering));
                enabled = true;
            }

            filterList.AddRange(items);
            var resultCollectionView = new ListCollectionView(filterList);
            return resultCollectionView;
        }

        /// <summary>
        /// An element passes when it matches the part class name, has the selected system type
        /// among its systemTypeNames, matches the level name, and has at least one warning with the
        /// selected id. A null element never passes. The part class is compared by name, not by
        /// partClassId.
        /// </summary>
        bool CheckFilterValue(WarningElemVM elemVM)
        {
            if (elemVM != null)
            {
                CRevWarningElementData attachment = elemVM.Attachment;

                if (CheckFilterValue(this.PartClassListEnabled, this.PartClassList, attachment.partClassName) &&
                    CheckFilterValue(this.SystemTypeListEnabled, this.SystemTypeList, attachment.systemTypeNames) &&
                    CheckFilterValue(this.LevelListEnabled, this.LevelList, attachment.elemLevelName))
                {
                    // With the warning filter disabled or at "All", every item matches, so any
                    // element with at least one warning passes this step.
                    var foundItem = attachment.warningsAndErrors.Find(item => CheckFilterValue(this.WarningListEnabled, this.WarningFilterList, item.id));
                    return foundItem != null;
                }
                
            }
            return false;
        }

        /// <summary>
        /// Acts only when the warning belongs to the current element. The same item is searched for
        /// by Role and Id among the items the description view currently shows; if found, it is
        /// highlighted and made current there. Returns true only in that case.
        /// </summary>
        bool UpdateWarningDescriptions(SimpleItemVM<CRevWarningItem> warnItem)
        {
            if (warnItem != null && WarningDescriptionList != null && CurrentElement != null &&  warnItem.Role == CurrentElement.Id)
            {
                var descrWarning = WarningDescriptionList.Cast<SimpleItemVM<CRevWarningItem>>().FirstOrDefault(item =>  warnItem.Role == item.Role && warnItem.Id== item.Id );
                if (descrWarning != null)
                {
                    MarkCurrentWarningHighLighted(descrWarning);

                    this.WarningDescriptionList.MoveCurrentTo(descrWarning);
                    NotifyPropertyChanged(() => WarningDescriptionList);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Shared by all four filter views and not blocked by internalChange. The element view is
        /// refreshed and ElementCount is set to the number of elements still visible.
        /// </summary>
        void OnCurrentFilterChanged(object sender, EventArgs args)
        {
            if (!InUse)
            {
                return;
            }

            if (WarningElemList != null)
            {
                WarningElemList.Refresh();
                this.ElementCount = this.WarningElemList.Count;
                NotifyPropertyChanged(() => ElementCount);

                if (CurrentElement == null)
                {
                    WarningElemList.MoveCurrentToFirst();
                }
            }
        }

        /// <summary>
        /// With no visible elements, only the description list is refreshed. Otherwise the
        /// description list is refreshed first so it holds the new element's warnings, then the
        /// element's first warning is picked if none is current. That warning is highlighted and
        /// found in the description list.
        /// </summary>
        void OnCurrentElemChanged(object sender, System.EventArgs args)
        {
            if (!InUse || this.internalChange) return;

            if (WarningElemList == null)
            {
                return;
            }

            if (WarningElemList.Count == 0)
            {
                WarningDescriptionList.Refresh();

                return;
            }

            this.internalChange = true;
            if (CurrentElement != null && this.WarningDescriptionList != null)
            {
                WarningDescriptionList.Refresh();
                
                if (CurrentElement.WarningList != null && CurrentElement.WarningList.CurrentItem == null) 
                {
                    CurrentElement.WarningList.MoveCurrentToFirst();
                }

                if (CurrentElement.WarningList?.CurrentItem != null)
                {
                    var newWarnItem = CurrentElement.WarningList.CurrentItem as SimpleItemVM<CRevWarningItem>;
                    MarkCurrentWarningHighLighted(newWarnItem);
                    UpdateWarningDescriptions(newWarnItem);
                }
            }
            this.internalChange = false;
        }

        /// <summary>
        /// newCurrent must not be null, as it is dereferenced. If the old highlight belonged to
        /// another element (different Role), that element's warning list loses its current item, so
        /// only one warning across all elements appears selected.
        /// </summary>
        void MarkCurrentWarningHighLighted(SimpleItemVM<CRevWarningItem> newCurrent)
        {
            if (this.currentActiveWarning != null)
            {
                this.currentActiveWarning.IsHighlighted = false;
                this.currentActiveWarning.IsSelected    = false;
                if (this.currentActiveWarning.Role != newCurrent.Role)
                {
                    WarningElemVM  previousElem  = WarningElemList?.Cast<WarningElemVM>().ToList().Find(elem => { return elem.Id == currentActiveWarning.Role; });
                    previousElem?.WarningList.MoveCurrentTo(null);
                }
            }

            this.currentActiveWarning = newCurrent;
            this.currentActiveWarning.IsHighlighted = true;
            this.currentActiveWarning.IsSelected = true;
        }

        /// <summary>
        /// Reads the current item of CurrentElement's warning list, whichever element's list raised
        /// the event.
        /// </summary>
        void OnCurrentElemWarningChanged(object sender, System.EventArgs args)
        {
            if (!InUse || this.internalChange)
            {
                return;
            }

            object obj = CurrentElement?.WarningList?.CurrentItem;
            if (obj != null)
            {
                var currentItem = obj as SimpleItemVM<CRevWarningItem>;
                if (currentItem != null)
                {
                    UpdateWarningDescriptions(currentItem);
                }
            }
        }

        /// <summary>
        /// Works the other way round from OnCurrentElemWarningChanged: the chosen description row
        /// moves the current element's warning list to the item with the same Role and Id.
        /// internalChange keeps that move from firing the element-warning handler.
        /// </summary>
        void OnCurrentWarningDescriptionChanged(object sender, System.EventArgs args)
        {
            if (!InUse || this.internalChange || CurrentElement == null)
            {
                return;
            }

            this.internalChange = true;

            ListCollectionView descrWarningList = CurrentElement.WarningList;
            if (this.WarningDescriptionList.CurrentItem != null && descrWarningList != null)
            {
                var descrWarning = this.WarningDescriptionList.CurrentItem  as SimpleItemVM<CRevWarningItem> ;
                var warningItem  = descrWarningList.Cast<SimpleItemVM<CRevWarningItem>>().ToList().Find(warnItem => {  return warnItem.Role == descrWarning.Role && warnItem.Id == descrWarning.Id;  });

                if (warningItem != null)
                {
                    MarkCurrentWarningHighLighted(warningItem);
                    descrWarningList.MoveCurrentTo(warningItem);
                }
            }
            this.internalChange = false;
        }


        /// <summary>
        /// Each CheckFilterValue overload returns true when the filter is disabled, nothing is
        /// current or "All" is selected. This list overload otherwise passes when the selected name
        /// is in the element's list.
        /// </summary>
        bool CheckFilterValue(bool enabled, ListCollectionView view, List<string> values)
        {
            if (enabled && view.CurrentItem != null)
            {
                var viewItem = view.CurrentItem as SimpleItemVM;
                if (viewItem != null && viewItem.Id != NoFiltering)
                {
                    return values.Contains(viewItem.Text1);
                }
            }

            return true;
        }

        /// <summary>
        /// Passes only when the selected entry's Text1 equals the value.
        /// </summary>
        bool CheckFilterValue(bool enabled, ListCollectionView view, string value)
        {
            if (enabled && view.CurrentItem != null)
            {
                var viewItem = view.CurrentItem as SimpleItemVM;
                if (viewItem != null && viewItem.Id != NoFiltering)
                {
                    return viewItem.Text1.Equals(value);
                }
            }

            return true;
        }

        /// <summary>
        /// Compares the selected entry's Id with a warning id, because warning filter entries were
        /// built with the warning id as Id.
        /// </summary>
        bool CheckFilterValue(bool enabled, ListCollectionView view, long value)
        {
            if (enabled && view.CurrentItem != null)
            {
                var viewItem = view.CurrentItem as SimpleItemVM;
                if (viewItem != null && viewItem.Id != NoFiltering)
                {
                    return viewItem.Id == value;
                }
            }
            return true;
        }

        private bool CanExecuteZoomDeviceCommand(object obj)
        {
            return true;
        }

        /// <summary>
        /// Arguments that are not a WarningElemVM are ignored. Otherwise the element becomes
        /// current and a Zoom refresh message carrying it is sent through Messenger.Default.
        /// </summary>
        private void ExecuteZoomDeviceCommand(object obj)
        {
            if (obj != null)
            {
                var elemVm = obj as WarningElemVM;
                if (elemVm != null)
                {
                    CurrentElement = elemVm;
                    GenericMessage<RevitViewRefreshType> genericMessage = new GenericMessage<RevitViewRefreshType>(elemVm, RevitViewRefreshType.Zoom);
                    Messenger.Default.Send(genericMessage);
                }
            }
        }
    }
}
