/*
 * Groups a flat list of selection filter items into a checkable tree whose levels follow the
 * grouping options the user turns on and orders, and turns the checked leaves back into matching
 * items. The options list shows localized option texts in a saved order and state. That state
 * lives in two static dictionaries, so it carries over to later instances, and they are swapped
 * when the option set changes size. Each build first walks the hierarchy without building
 * anything, to size a cancellable progress bar, then builds the nodes. A cancelled build falls
 * back to the previous tree. On OK, each checked leaf's path of view data filters the items from
 * the last built tree, and the options state is saved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Interop;
using Welvidor.BelviLix.Features.Common;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// View model for the selection filter window; the constructor builds both trees, and Refresh
    /// and OK later reuse the stored model and options state.
    /// </summary>
    public class GenericSelectionFilterVM : WindowVM
    {
        /// <summary>
        /// The numeric values are the same ids that GenerateSelectionOptionsLocalizedText passes to
        /// CRevString.localStr for the matching texts, and the ids double as node ids in the
        /// selection tree.
        /// </summary>
        public enum SelectionOptions
        {
            Level = 10118,
            Category = 26024,
            Family = 26030,
            Type = 26032,
            ProductClass = 26026,
            System = 26028,
            SystemCode = 27002,
            UserCode = 30004,
            Size = 44714
        }

        /// <summary>
        /// Subset used for schematic views; each member has the same value as its namesake in
        /// SelectionOptions, so one id works with either enum.
        /// </summary>
        public enum SelectionOptionsSchema
        {
            Category = 26024,
            Family = 26030,
            Type = 26032,
            SystemCode = 27002
        }

        /// <summary>
        /// Holds the id of the label used for empty property values; it is not shown in the options
        /// list.
        /// </summary>
        public enum SelectionOptionOutliers
        {
            Unknown = 26020
        }

        /// <summary>
        /// Model used for the latest build, kept so Refresh can rebuild from it.
        /// </summary>
        private List<SelectionFilterItem> m_model;
        private readonly string m_currentViewName;
        /// <summary>
        /// Filled by OkCmdExecute through GetCheckedNodes: each checked leaf with the view data of
        /// its ancestors and itself.
        /// </summary>
        private List<Tuple<TreeItemVM, List<GenericSelectionFilterViewData>>> m_checkedItemVm;
        /// <summary>
        /// Result of OK; stays at its previous value, null at first, when no leaf is checked.
        /// </summary>
        private List<Tuple<SelectionFilterItem, List<GenericSelectionFilterViewData>>> m_selectedFilterItemsAndViewData;
        /// <summary>
        /// Items behind the last tree that finished building; OkCmdExecute filters these, not
        /// m_model.
        /// </summary>
        private List<SelectionFilterItem> m_selectedFilterItems;
        /// <summary>
        /// Last tree that finished building, restored when a later build is cancelled.
        /// </summary>
        private TreeVM m_previousOwner;
        /// <summary>
        /// Option text and active state that produced the tree now shown, in display order.
        /// </summary>
        private readonly Dictionary<string, bool> m_previousOptionsTree;

        /// <summary>
        /// Shared by all instances: option text mapped to active state, in display order;
        /// m_optionsOrderAndStateTemp holds the set for the other option count and is swapped in by
        /// CreateOptionsTree.
        /// </summary>
        private static Dictionary<string, bool> m_optionsOrderAndState;
        private static Dictionary<string, bool> m_optionsOrderAndStateTemp;
        /// <summary>
        /// Localized option text mapped to option id; rebuilt by each constructor and needed by the
        /// static SelectionOptionToLocalizedText.
        /// </summary>
        private static Dictionary<string, int> m_SelectionOptionLocalizedTextId;

        private CProgressBarWithDelay m_progress;
        private readonly bool m_useProgress;
        private GenericSelectionFilterWindow m_mainWindow;

        private bool m_isSchematic;
        /// <summary>
        /// Two flags: whether the first and second active options are ProductClass or Level, used
        /// by DoNodePerformanceCorrection.
        /// </summary>
        private readonly bool[] m_needsNodePerformanceCorrection;

        public GenericSelectionFilterVM(List<SelectionFilterItem> model, string currentViewName, 
            bool isSchematic, bool useProgress)
        {
            
            // The static dictionaries are created only once, so the option order and state chosen
            // in one window carry over to the next.
            if (m_optionsOrderAndState == null)
            {
                m_optionsOrderAndState = new Dictionary<string, bool>();
            }
            if (m_optionsOrderAndStateTemp == null)
            {
                m_optionsOrderAndStateTemp = new Dictionary<string, bool>();
            }
            // Must run before InitViewBinding, since building the options list looks up localized
            // texts in this map.
            m_SelectionOptionLocalizedTextId = GenerateSelectionOptionsLocalizedText();
            m_previousOptionsTree = new Dictionary<string, bool>();
            m_needsNodePerformanceCorrection = new bool[2];

            m_useProgress = useProgress;
            m_model = null;
            m_selectedFilterItems = new List<SelectionFilterItem>();
            m_currentViewName = currentViewName;
            m_isSchematic = isSchematic;
            // The schematic flag picks the enum, which fixes both the options offered and how
            // GetPropertyForOption reads item values.
            if (isSchematic)
            {
                InitViewBinding<SelectionOptionsSchema>(model);
            }
            else
            {
                InitViewBinding<SelectionOptions>(model);
            }
        }

        /// <summary>
        /// Write-only; it is used only to own the progress bar, and the constructor's first build
        /// runs before it can be set.
        /// </summary>
        public GenericSelectionFilterWindow MainWindow
        {
            set { m_mainWindow = value; }
        }

        /// <summary>
        /// Each entry pairs the first matching item, or null, with the path view data of one
        /// checked leaf.
        /// </summary>
        public List<Tuple<SelectionFilterItem, List<GenericSelectionFilterViewData>>> SelectedFilterItems
        {
            get { return m_selectedFilterItemsAndViewData; }
        }

        public CRevFilterListVM OptionsTree
        {
            get { return PropertyValue(() => OptionsTree); }
            set { SetPropertyValue(() => OptionsTree, value); }
        }

        public TreeVM SelectionTree
        {
            get { return PropertyValue(() => SelectionTree); }
            set { SetPropertyValue(() => SelectionTree, value); }
        }

        public RelayCommand OkCommand { get; private set; }

        public RelayCommand MoveUpCommand { get; private set; }

        public RelayCommand MoveDownCommand { get; private set; }

        public RelayCommand RefreshCommand { get; private set; }

        public RelayCommand UnCheckAllCmd { get; private set; }

        public bool hideButtons
        {
            get { return PropertyValue(() => hideButtons); }
            set { SetPropertyValue(() => hideButtons, value); }
        }

        public string Header
        {
            get { return PropertyValue(() => Header); }
            set { SetPropertyValue(() => Header, value); }
        }

        /// <summary>
        /// Does nothing for any type other than the two option enums, so the commands then stay
        /// null.
        /// </summary>
        private void InitViewBinding<TGenericOption>(List<SelectionFilterItem> model)
        {
            if (!(typeof(TGenericOption).IsEnum
                && (typeof(TGenericOption) == typeof(SelectionOptions)
                    || typeof(TGenericOption) == typeof(SelectionOptionsSchema))))
            {
                return;
            }
            hideButtons = true;
            Header = string.Empty;

            // Builds the options list first, because the checked options and the selection tree
            // are derived from it.
            InitSelectionAndOptionsTree<TGenericOption>(model);
            SelectionTree?.ExpandAllCmd.Execute(null);

            OkCommand = new RelayCommand(o => OkCmdExecute<TGenericOption>(), o => true);
            MoveUpCommand = new RelayCommand(o => MoveUp(), o => true);
            MoveDownCommand = new RelayCommand(o => MoveDown(), o => true);
            RefreshCommand = new RelayCommand(o => Refresh<TGenericOption>(), o => true);
            // The lambda reads SelectionTree when it runs, so it unchecks whatever tree is shown
            // after a Refresh.
            UnCheckAllCmd = new RelayCommand(o => UncheckAllCmd(SelectionTree.Items), o => true);
        }

        /// <summary>
        /// OptionsTree must be set before CheckedOptions, since DefaultCheckedOptions writes active
        /// flags into it.
        /// </summary>
        private void InitSelectionAndOptionsTree<TGenericOption>(List<SelectionFilterItem> model)
        {
            OptionsTree = InitOptionsTree<TGenericOption>();
            var optionsIds = CheckedOptions<TGenericOption>();
            SelectionTree = InitSelectionTree<TGenericOption>(model, optionsIds);
        }

        public CRevFilterListVM InitOptionsTree<TGenericOption>()
        {
            var optionsTree = CreateOptionsTree<TGenericOption>();
            return optionsTree;
        }

        /// <summary>
        /// Builds the list items from the enum in declaration order, then reorders and checks them
        /// from the saved state.
        /// </summary>
        public CRevFilterListVM CreateOptionsTree<TGenericOption>()
        {
            // The cast to int[] holds because both option enums have int as their underlying type.
            var options = ((int[]) Enum.GetValues(typeof(TGenericOption))).Cast<int>().ToList();
            var optionsTextsFacadeValues = new List<string>();
            foreach (var enumValue in options)
            {
                optionsTextsFacadeValues.Add(SelectionOptionToLocalizedText<TGenericOption>(enumValue));
            }

            // On the first use the saved state is seeded with every option inactive, in enum
            // order.
            if (!m_optionsOrderAndState.Any())
            {
                optionsTextsFacadeValues.ForEach(option => m_optionsOrderAndState.Add(option, false));
            }

            var optionsTreeVms = CRevFilterListVM.genericFilterList(optionsTextsFacadeValues);

            // A count mismatch means the saved set belongs to the other option enum (nine options
            // versus four), so the two static sets trade places and each mode keeps its own order
            // and state.
            if (m_optionsOrderAndState.Count() != optionsTreeVms.Items.Count())
            {
                Dictionary<string, bool> auxiliaryDictionarySwap = m_optionsOrderAndState;
                m_optionsOrderAndState = m_optionsOrderAndStateTemp;
                m_optionsOrderAndStateTemp = auxiliaryDictionarySwap;
            }

            TreeOrderAndCheck(optionsTreeVms, m_optionsOrderAndState);

            return optionsTreeVms;
        }

        /// <summary>
        /// Applies a saved order and active state to the list; items whose text is not a saved key
        /// get index -1 and move to the front, and with an empty save the order stays as it was.
        /// </summary>
        public void TreeOrderAndCheck(CRevFilterListVM optionsTreeVMs, Dictionary<string, bool> optionsTreeSaved)
        {
            var optionsString = optionsTreeSaved.Keys.ToList();
            // OrderBy is stable, so items with equal positions keep their relative order.
            optionsTreeVMs.Items = optionsTreeVMs.Items?.OrderBy(x => optionsString.IndexOf(x.Text1)).ToList();
            if (!optionsTreeSaved.Any())
            {
                return;
            }

            if (optionsTreeVMs.Items != null)
            {
                foreach (var option in optionsTreeVMs.Items)
                {
                    if (optionsTreeSaved.ContainsKey(option.Text1))
                    {
                        option.IsActive = optionsTreeSaved[option.Text1];
                    }
                }
            }
        }

        /// <summary>
        /// Returns the ids of the active items in display order, which becomes the grouping order
        /// of the tree levels; each text must be a key in the localized map.
        /// </summary>
        public List<int> ActiveSelectionOptions(CRevFilterListVM optionsTreeVm)
        {
            var selectedOptions = new List<int>();
            foreach (var option in optionsTreeVm.Items)
            {
                if (option.IsActive)
                {
                    selectedOptions.Add(m_SelectionOptionLocalizedTextId[option.Text1]);
                }
            }
            return selectedOptions;
        }

        /// <summary>
        /// Saved choices win over defaults as soon as any saved option is active.
        /// </summary>
        public List<int> CheckedOptions<TGenericOption>()
        {
            if (m_optionsOrderAndState.Values.Any(state => state))
            {
                return PreviousCheckedOptions();
            }
            return DefaultCheckedOptions<TGenericOption>();
        }

        /// <summary>
        /// Follows the saved dictionary's order, so the ids come back in the order last shown.
        /// </summary>
        private List<int> PreviousCheckedOptions()
        {
            var checkedNodes = new List<int>();
            foreach (var option in m_optionsOrderAndState)
            {
                if (option.Value)
                {
                    checkedNodes.Add(m_SelectionOptionLocalizedTextId[option.Key]);
                }
            }
            return checkedNodes;
        }

        /// <summary>
        /// Defaults are Level, Category, Family for the full set and Category, Family for the
        /// schematic set.
        /// </summary>
        private List<int> DefaultCheckedOptions<TGenericOption>()
        {
            var selectionDefaultOptionIds = new List<int>();
            IEnumerable<string> defaultOptions = new List<string>();

            if (typeof(TGenericOption) == typeof(SelectionOptions))
            {
                selectionDefaultOptionIds.Add((int) SelectionOptions.Level);
                selectionDefaultOptionIds.Add((int) SelectionOptions.Category);
                selectionDefaultOptionIds.Add((int) SelectionOptions.Family);
                defaultOptions = selectionDefaultOptionIds.ConvertAll(options => ((SelectionOptions) options).ToString());
            }
            if (typeof(TGenericOption) == typeof(SelectionOptionsSchema))
            {
                selectionDefaultOptionIds.Add((int) SelectionOptionsSchema.Category);
                selectionDefaultOptionIds.Add((int) SelectionOptionsSchema.Family);
                defaultOptions =
                    selectionDefaultOptionIds.ConvertAll(options => ((SelectionOptionsSchema) options).ToString());
            }

            // An item is marked active when its text equals the enum member name, for example
            // "Family".
            foreach (var option in OptionsTree.Items)
            {
                option.IsActive = defaultOptions.Contains(option.Text1);
            }

            return selectionDefaultOptionIds;
        }

        /// <summary>
        /// Builds a new selection tree for the given option ids, restoring the previous tree on
        /// cancel and returning an empty tree if there is no model, no option or nothing to
        /// restore.
        /// </summary>
        public TreeVM InitSelectionTree<TGenericOption>(List<SelectionFilterItem> model,
            List<int> optionsOrder)
        {
            if (model == null || optionsOrder.Count <= 0)
            {
                return new TreeVM();
            }

            // With more than two options, each flag records whether that position holds
            // ProductClass or Level; schematic ids never equal those values, so schematic flags
            // stay false.
            if (optionsOrder.Count > 2)
            {
                var first = optionsOrder.FirstOrDefault();
                var second = optionsOrder[1];
                m_needsNodePerformanceCorrection[0] = first == (int) SelectionOptions.ProductClass || first == (int)SelectionOptions.Level;
                m_needsNodePerformanceCorrection[1] = second == (int) SelectionOptions.ProductClass || second == (int)SelectionOptions.Level;
            }
            else
            {
                // With one or two options, both flags are cleared.
                for (int i = 0; i < m_needsNodePerformanceCorrection.Length; i++)
                {
                    m_needsNodePerformanceCorrection[i] = false;
                }
            }

            m_model = model;

            // Blanks the shown tree while the new one is built into a separate TreeVM.
            SelectionTree = new TreeVM();
            TreeVM treeVM = new TreeVM();

            bool selectionTreeCreated = false;

            try
            {
                selectionTreeCreated = CreateSelectionFilterTreeVM<TGenericOption>(treeVM, model, optionsOrder);
            }

            finally
            {
                // The progress bar is stopped even if building throws or is cancelled.
                StopProgressBar();
            }
            

            if (selectionTreeCreated)
            {
                treeVM.ItemsView = new System.Windows.Data.ListCollectionView(treeVM.Items);
                // Reorders the children of the first root item by natural text order, so that
                // "Level 2" comes before "Level 10".
                var items = treeVM.Items.FirstOrDefault()?.Nodes.OrderBy(item => item.Text1, new NaturalStringOrderComparer()).ToList();
                treeVM.Items.FirstOrDefault()?.Nodes.Clear();
                if (items != null)
                {
                    treeVM.Items.FirstOrDefault()?.Nodes.AddRange(items);
                }

                // Records the options that produced this tree so that a cancelled rebuild can put
                // them back.
                UpdateOptionsTree(m_previousOptionsTree);
                return treeVM;
            }
            // On failure the snapshot is reset to all inactive and the list goes back to the saved
            // shared state.
            ClearOptionsTree(m_previousOptionsTree);
            TreeOrderAndCheck(OptionsTree, m_optionsOrderAndState);
            return new TreeVM();
        }

        /// <summary>
        /// Fills owner with one root item named after the current view, returning false only when a
        /// build is cancelled with no earlier tree to fall back on.
        /// </summary>
        private bool CreateSelectionFilterTreeVM<TGenericOption>(TreeVM owner, List<SelectionFilterItem> selectionFilterCollection,
            List<int> optionsOrder)
        {
            // Empty or null property values are grouped under this localized label.
            string unknownText = SelectionOptionToLocalizedText<SelectionOptionOutliers>((int)SelectionOptionOutliers.Unknown);
            var allNodesCount = 1;
            var nodeIterations = 0;

            // A dry run that counts the nodes with children, so the progress bar's range matches
            // the number of RecursiveCreateTree calls that step it.
            RecursiveCheckTreeNodes<TGenericOption>(null, selectionFilterCollection, optionsOrder, 0, ref nodeIterations,
                m_isSchematic, unknownText);

            m_progress = new CProgressBarWithDelay();
            StartProgressBar(0, nodeIterations, allNodesCount,
                CRevString.localStr(21368, "Selection filter"), CRevString.localStr(57004, "Loading..."),
                true, 3,
                90);

            var comparer = new NaturalStringOrderComparer();
            TreeVM ownerCopy = new TreeVM();

            // The root item is created with a null parent, which is how RecursiveCreateTree knows
            // the first level needs no ancestor match.
            var parentVm = new TreeItemVM(owner, null, this.m_currentViewName, "View");
            
            try
            {
                RecursiveCreateTree<TGenericOption>(owner, parentVm, parentVm.Nodes, selectionFilterCollection, optionsOrder, 0, comparer, unknownText);
            }
            catch (OperationCanceledException)
            {
                // The earlier tree's items and the options that built it are restored, and the
                // call counts as success.
                if (m_previousOwner != null && m_previousOwner.Items.Any())
                {
                    TreeOrderAndCheck(OptionsTree, m_previousOptionsTree);
                    owner.Items = m_previousOwner.Items;
                    return true;
                }
                return false;
            }

            // The root is attached only after a full build, so a cancelled build leaves owner
            // empty.
            owner.Items.Add(parentVm);

            m_previousOwner = owner;
            m_selectedFilterItems = selectionFilterCollection;
            return true;
        }

        /// <summary>
        /// Adds one child under parentVm for each distinct value of options[index] among the items
        /// that match parentVm's item on all earlier options, recursing for the next option. Each
        /// call scans the whole collection.
        /// </summary>
        private void RecursiveCreateTree<TGenericOption>(TreeVM owner, TreeItemVM parentVm, TreeItemCollection treeItemCollection,
            List<SelectionFilterItem> selectionFilterCollection, List<int> options, int index, NaturalStringOrderComparer comparer, string unknownText)
        {
            var addedNodes = new HashSet<string>();
            var addedSelectionOptions = new HashSet<int>();

            // A false step means the user cancelled; the exception unwinds the whole recursion to
            // CreateSelectionFilterTreeVM.
            if (!StepProgressBar())
            {
                throw new OperationCanceledException();
            }

            // Example with options [Level, Category] and items A(L1, Walls), B(L1, Doors), C(L2,
            // Walls): A makes L1, whose level gets Walls from A and Doors from B, and skips C
            // because Walls is already added. B then repeats L1 and is skipped. C makes L2, which
            // gets only Walls.
            foreach (SelectionFilterItem selectionFilterItem in selectionFilterCollection)
            {
                string optionProperty = GetPropertyForOption<TGenericOption>(options[index], selectionFilterItem, m_isSchematic);
                string optionNode = string.IsNullOrEmpty(optionProperty) ? unknownText : optionProperty;

                bool existingNode = true;
                // Within one call options[index] never changes, so this is false only when a node
                // with the same text was already added at this level.
                existingNode &= !addedNodes.Contains(optionNode) || !addedSelectionOptions.Contains(options[index]);

                // The item that created the parent is its representative; a candidate joins only
                // if its values for all earlier options equal that item's.
                if (existingNode && parentVm.Parent != null)
                {
                    existingNode &= MatchingProperties<TGenericOption>(options.Take(index), parentVm?.Tag as SelectionFilterItem, selectionFilterItem, m_isSchematic);
                }

                if (!existingNode)
                {
                    continue;
                }
                // The child keeps this item as its representative for the next level, and Text3
                // carries the item's level id.
                var childVm = new TreeItemVM(owner, parentVm, optionNode, selectionFilterItem);
                childVm.Id = options[index];
                childVm.Text3 = selectionFilterItem.LevelId.ToString();

                if (options.Count() > index + 1)
                {
                    // Passes the next depth and then restores index, so the lines below still
                    // refer to this level's option.
                    RecursiveCreateTree<TGenericOption>(owner, childVm, childVm.Nodes, selectionFilterCollection, options, ++index, comparer, unknownText);
                    --index;
                }
                addedSelectionOptions.Add(options[index]);
                addedNodes.Add(optionNode);
                treeItemCollection.Add(childVm);
            }

            // Siblings are sorted by natural text order once the level is complete.
            var orderedVmCollection = treeItemCollection.OrderBy(item => item.Text1, comparer).ToList();
            treeItemCollection.Clear();
            treeItemCollection.AddRange(orderedVmCollection);
        }

        /// <summary>
        /// Mirrors RecursiveCreateTree's traversal without creating nodes, passing the item itself
        /// as the parent's representative and adding one to nodeIterations for each descent.
        /// </summary>
        private static void RecursiveCheckTreeNodes<TGenericOption>(SelectionFilterItem parentSelectionFilter,
            List<SelectionFilterItem> selectionFilterCollection,
            List<int> options, int index, ref int nodeIterations, bool isSchematic, string unknownText)
        {
            var addedNodes = new HashSet<string>();
            var addedSelectionOptions = new HashSet<int>();

            foreach (var selectionFilterItem in selectionFilterCollection)
            {
                string optionProperty = GetPropertyForOption<TGenericOption>(options[index], selectionFilterItem, isSchematic);
                string optionNode = string.IsNullOrEmpty(optionProperty) ? unknownText : optionProperty;

                bool existingNode = true;
                existingNode &= !addedNodes.Contains(optionNode) || !addedSelectionOptions.Contains(options[index]);

                if (existingNode && parentSelectionFilter != null)
                {
                    existingNode &= MatchingProperties<TGenericOption>(options.Take(index), parentSelectionFilter, selectionFilterItem, isSchematic);
                }

                if (!existingNode)
                {
                    continue;
                }

                if (options.Count() > index + 1)
                {
                    ++nodeIterations;
                    RecursiveCheckTreeNodes<TGenericOption>(selectionFilterItem, selectionFilterCollection, options, ++index, ref nodeIterations, isSchematic, unknownText);
                    --index;
                }
                addedSelectionOptions.Add(options[index]);
                addedNodes.Add(optionNode);
            }
        }

        /// <summary>
        /// True when both items give the same value for every option id listed; an empty list
        /// matches, and a null item counts as an empty string.
        /// </summary>
        private static bool MatchingProperties<TGenericOption>(IEnumerable<int> optionsList, SelectionFilterItem comparerSelectionFilter,
            SelectionFilterItem selectionFilter, bool isSchematic)
        {
            foreach (int i in optionsList)
            {
                string optionParentProperty = selectionFilter != null
                    ? GetPropertyForOption<TGenericOption>(i, selectionFilter, isSchematic)
                    : string.Empty;
                string optionProperty = comparerSelectionFilter != null
                    ? GetPropertyForOption<TGenericOption>(i, comparerSelectionFilter, isSchematic)
                    : string.Empty;
                if (!optionParentProperty.Equals(optionProperty))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns the localized text for an option id, falling back to a sentence-cased enum name,
        /// for example SystemCode becomes "System Code" and then "System code".
        /// </summary>
        public static string SelectionOptionToLocalizedText<TGenericOption>(int enumValue)
        {
            // Reverse lookup by value; the static map must already have been filled by a
            // constructor.
            string enumKey = m_SelectionOptionLocalizedTextId.FirstOrDefault(x => x.Value == enumValue).Key;

            if (string.IsNullOrEmpty(enumKey))
            {
                if (!typeof(TGenericOption).IsEnum)
                {
                    return null;
                }
                string enumToString = string.Empty;
                if (typeof(TGenericOption) == typeof(SelectionOptions))
                {
                    enumToString = ((SelectionOptions)enumValue).ToString();
                }

                if (typeof(TGenericOption) == typeof(SelectionOptionsSchema))
                {
                    enumToString = ((SelectionOptionsSchema)enumValue).ToString();
                }
                if (typeof(TGenericOption) == typeof(SelectionOptionOutliers))
                {
                    enumToString = ((SelectionOptionOutliers) enumValue).ToString();
                }

                if (string.IsNullOrEmpty(enumToString))
                {
                    return null;
                }

                // Puts a space before each capital letter and trims, then lowercases everything
                // after the first character.
                string capitalizedWords =
                    System.Text.RegularExpressions.Regex.Replace(enumToString, @"[A-Z]", @" $0").Trim();
                enumKey = capitalizedWords.Substring(0, 1) + capitalizedWords.Substring(1).ToLower();
            }
            return enumKey;
        }

        /// <summary>
        /// Reads the item property that an option id groups by; the schematic flag, not the type
        /// argument, picks the table, and an id outside it throws ArgumentException.
        /// </summary>
        private static string GetPropertyForOption<TGenericOption>(int options, SelectionFilterItem selectionFilter,
            bool isSchematic)
        {
            if (isSchematic)
            {
                switch (options)
                {
                    case (int)SelectionOptionsSchema.Category:
                        return selectionFilter?.CategoryName;

                    case (int)SelectionOptionsSchema.Family:
                        return selectionFilter?.Family;

                    case (int)SelectionOptionsSchema.Type:
                        return selectionFilter?.TypeName;

                    case (int)SelectionOptionsSchema.SystemCode:
                        return selectionFilter?.SystemCode;

                    default:
                        throw new ArgumentException("Option given does not exist");
                }
            }
            switch (options)
            {
                case (int)SelectionOptions.Level:
                    return selectionFilter?.LevelName;

                case (int)SelectionOptions.Category:
                    return selectionFilter?.CategoryName;

                case (int)SelectionOptions.Family:
                    return selectionFilter?.Family;

                case (int)SelectionOptions.Type:
                    return selectionFilter?.TypeName;

                case (int)SelectionOptions.ProductClass:
                    return selectionFilter?.ProductClass;

                case (int)SelectionOptions.System:
                    return selectionFilter?.System;

                case (int)SelectionOptions.SystemCode:
                    return selectionFilter?.SystemCode;
                    
                case (int)SelectionOptions.UserCode:
                    return selectionFilter?.UserCode;

                case (int)SelectionOptions.Size:
                    return selectionFilter?.Size;

                default:
                    throw new ArgumentException("Option given does not exist");
            }
        }

        /// <summary>
        /// Swaps the first selected option with the one above it and keeps it selected; the
        /// selection tree changes only when Refresh runs.
        /// </summary>
        private void MoveUp()
        {
            var copyOfOptions = OptionsTree;
            var selectedItem = copyOfOptions.Items.FirstOrDefault(x => x.IsSelected);

            if (selectedItem != null)
            {
                var currentIndex = copyOfOptions.Items.IndexOf(selectedItem);

                if (currentIndex > 0)
                {
                    selectedItem.IsSelected = false;
                    copyOfOptions.Items[currentIndex] = copyOfOptions.Items[currentIndex - 1];
                    copyOfOptions.Items[currentIndex - 1] = selectedItem;
                    copyOfOptions.Items[currentIndex - 1].IsSelected = true;
                }

                // Setting null and then the same object again raises change notifications so the
                // view rebinds to the new order.
                OptionsTree = null;
                OptionsTree = copyOfOptions;
                OptionsTree.refresh();
            }
        }

        /// <summary>
        /// Mirror of MoveUp toward the end of the list; at the last position only the rebind
        /// happens.
        /// </summary>
        private void MoveDown()
        {
            var copyOfOptions = OptionsTree;
            var selectedItem = copyOfOptions.Items.FirstOrDefault(x => x.IsSelected);

            if (selectedItem != null)
            {
                var currentIndex = copyOfOptions.Items.IndexOf(selectedItem);

                if (currentIndex < copyOfOptions.Items.Count - 1)
                {
                    selectedItem.IsSelected = false;
                    copyOfOptions.Items[currentIndex] = copyOfOptions.Items[currentIndex + 1];
                    copyOfOptions.Items[currentIndex + 1] = selectedItem;
                    copyOfOptions.Items[currentIndex + 1].IsSelected = true;
                }
                OptionsTree = null;
                OptionsTree = copyOfOptions;
                OptionsTree.refresh();
            }
        }

        /// <summary>
        /// Rebuilds the selection tree from the stored model using the active options in their
        /// displayed order, and does nothing when none are active.
        /// </summary>
        private void Refresh<TGenericOption>()
        {
            var selectedOptions = ActiveSelectionOptions(OptionsTree);
            if (selectedOptions.Count > 0)
            {
                SelectionTree = InitSelectionTree<TGenericOption>(m_model, selectedOptions);
                SelectionTree?.ExpandAllCmd.Execute(null);
            }
        }

        /// <summary>
        /// Builds SelectedFilterItems from the checked leaves and saves the options state; with no
        /// checked leaf it returns before either happens.
        /// </summary>
        private void OkCmdExecute<TGenericOption>()
        {
            m_checkedItemVm = new List<Tuple<TreeItemVM, List<GenericSelectionFilterViewData>>>();
            var tempParentViewData = new List<GenericSelectionFilterViewData>();
            var treeVm = SelectionTree.Items.FirstOrDefault()?.Nodes ?? new TreeItemCollection();
            
            // Starts below the view root, so the root itself never forms part of a path.
            GetCheckedNodes(treeVm, tempParentViewData);

            if (!m_checkedItemVm.Any())
            {
                return;
            }

            m_selectedFilterItemsAndViewData = new List<Tuple<SelectionFilterItem, List<GenericSelectionFilterViewData>>>();
            var modelFilteredList = new List<SelectionFilterItem>();
            
            var selectedFilterItems = new List<SelectionFilterItem>();

            // Each leaf starts again from the full item set of the last finished build and is
            // narrowed by every entry on its path.
            foreach (var itemAndNodes in m_checkedItemVm)
            {
                selectedFilterItems.Clear();
                selectedFilterItems.AddRange(m_selectedFilterItems);

                foreach (GenericSelectionFilterViewData checkedItemOptions in itemAndNodes.Item2)
                {
                    // Level entries do not narrow the match.
                    if (checkedItemOptions.Id == (long) SelectionOptions.Level)
                    {
                        continue;
                    }
                    // The Unknown label turns back into an empty string in the view data itself,
                    // so the path returned also carries the empty string.
                    if (checkedItemOptions.Id != (long) SelectionOptions.Level
                        && checkedItemOptions.Text1 == SelectionOptionToLocalizedText<SelectionOptionOutliers>((int)SelectionOptionOutliers.Unknown))
                    {
                        checkedItemOptions.Text1 = string.Empty;
                    }

                    if (typeof(TGenericOption) == typeof(SelectionOptions))
                    {
                        // A null property counts as an empty string here, which matches the
                        // Unknown entries cleared above.
                        selectedFilterItems = (selectedFilterItems.Where(x => (GetPropertyForOption<SelectionOptions>((int) checkedItemOptions.Id, x, m_isSchematic) ?? string.Empty) == checkedItemOptions.Text1)).ToList();
                    }
                    if (typeof(TGenericOption) == typeof(SelectionOptionsSchema))
                    {
                        selectedFilterItems = (selectedFilterItems.Where(x => (GetPropertyForOption<SelectionOptionsSchema>((int) checkedItemOptions.Id, x, m_isSchematic) ?? string.Empty) == checkedItemOptions.Text1)).ToList();
                    }
                    
                }
                // Where preserves the original order, so the first match is the earliest matching
                // item of the last build.
                m_selectedFilterItemsAndViewData.Add(new Tuple<SelectionFilterItem, List<GenericSelectionFilterViewData>>(
                    selectedFilterItems.FirstOrDefault(), itemAndNodes.Item2));
            }
            UpdateOptionsTree(m_optionsOrderAndState);
        }

        /// <summary>
        /// Overwrites a dictionary with the list's current texts and active states in display
        /// order; a duplicate text makes Add throw.
        /// </summary>
        private void UpdateOptionsTree(Dictionary<string, bool> optionsTreeSaved)
        {
            if (optionsTreeSaved == null)
            {
                optionsTreeSaved = new Dictionary<string, bool>();
            }
            optionsTreeSaved.Clear();

            OptionsTree.Items.ForEach(optionsItem => optionsTreeSaved.Add(optionsItem.Text1, optionsItem.IsActive));
        }

        /// <summary>
        /// Same as UpdateOptionsTree but saves every option as inactive, keeping the order.
        /// </summary>
        private void ClearOptionsTree(Dictionary<string, bool> optionsTreeSaved)
        {
            if (optionsTreeSaved == null)
            {
                optionsTreeSaved = new Dictionary<string, bool>();
            }
            optionsTreeSaved.Clear();

            OptionsTree.Items.ForEach(optionsItem => optionsTreeSaved.Add(optionsItem.Text1, false));
        }

        /// <summary>
        /// Depth-first walk with parentNodes used as a stack of ancestor view data; only checked
        /// nodes are entered, so a checked leaf under an unchecked parent is not collected.
        /// </summary>
        public void GetCheckedNodes(TreeItemCollection nodes, List<GenericSelectionFilterViewData> parentNodes)
        {
            foreach (var node in nodes)
            {
                if (node.IsChecked)
                {
                    if (node.Nodes.Count > 0)
                    {
                        parentNodes.Add(new GenericSelectionFilterViewData(node));
                        GetCheckedNodes(node.Nodes, parentNodes);
                        // Pops this node again so its siblings see only their own ancestors.
                        parentNodes.RemoveAt(parentNodes.Count - 1);
                    }

                    var temporaryNewNode = new Tuple<TreeItemVM, List<GenericSelectionFilterViewData>>(node, parentNodes);
                    if (!m_checkedItemVm.Contains(temporaryNewNode))
                    {
                        // Only leaves are recorded, each with its own copy of the path ending in
                        // the leaf.
                        if (node.Nodes.Count <= 0)
                        {
                            var temporaryNodes = new List<GenericSelectionFilterViewData>(parentNodes)
                            {
                                new GenericSelectionFilterViewData(node)
                            };
                            DoNodePerformanceCorrection(temporaryNodes);
                            m_checkedItemVm.Add(new Tuple<TreeItemVM, List<GenericSelectionFilterViewData>>(node, temporaryNodes));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Moves the first ProductClass or Level entry to the end of the path, and does it again
        /// for the second flag. For example, [Level, ProductClass, Category] with both flags
        /// becomes [ProductClass, Category, Level], then [Category, Level, ProductClass].
        /// </summary>
        public void DoNodePerformanceCorrection(List<GenericSelectionFilterViewData> nodes)
        {
            if (!m_needsNodePerformanceCorrection.Any(x => x))
            {
                return;
            }
            var changeElementToFront = nodes.FirstOrDefault(x =>
                x.Id == (int)SelectionOptions.ProductClass || x.Id == (int)SelectionOptions.Level);
            if (changeElementToFront != null)
            {
                nodes.Remove(changeElementToFront);
                nodes.Add(changeElementToFront);
            }
            if (m_needsNodePerformanceCorrection[1])
            {
                var changeSecondElement = nodes.FirstOrDefault(x =>
                    x.Id == (int)SelectionOptions.ProductClass || x.Id == (int)SelectionOptions.Level);
                if (changeSecondElement != null)
                {
                    nodes.Remove(changeSecondElement);
                    nodes.Add(changeSecondElement);
                }
            }
        }

        public void UncheckAllCmd(TreeItemCollection nodes)
        {
            foreach (var node in nodes)
            {
                if (node.Nodes.Count > 0)
                {
                    UncheckAllCmd(node.Nodes);
                }
                node.IsChecked = false;
            }
        }

        /// <summary>
        /// The options state is saved whatever the dialog result, so it persists even without OK.
        /// </summary>
        public override void OnWindowClosed(bool result)
        {
            base.OnWindowClosed(result);
            UpdateOptionsTree(m_optionsOrderAndState);
        }

        /// <summary>
        /// Expands again once the window is loaded, in addition to the expansion done in
        /// InitViewBinding.
        /// </summary>
        public override void OnWindowLoaded()
        {
            base.OnWindowLoaded();
            SelectionTree?.ExpandAllCmd.Execute(null);
        }

        /// <summary>
        /// Keys are the localized texts; two options with the same text would make the initializer
        /// throw.
        /// </summary>
        private static Dictionary<string, int> GenerateSelectionOptionsLocalizedText()
        {
            var selectionOptionLocalizedTextId = new Dictionary<string, int>
            {
                { CRevString.localStr(10118, "Level"), (int)SelectionOptions.Level },
                { CRevString.localStr(26024, "Category") , (int)SelectionOptions.Category },
                { CRevString.localStr(26030, "Family"), (int)SelectionOptions.Family },
                { CRevString.localStr(26032, "Type"), (int)SelectionOptions.Type },
                { CRevString.localStr(26026, "Product class"), (int)SelectionOptions.ProductClass },
                { CRevString.localStr(26028, "System"), (int)SelectionOptions.System },
                { CRevString.localStr(27002, "System code"), (int)SelectionOptions.SystemCode },
                { CRevString.localStr(30004, "User code"), (int)SelectionOptions.UserCode },
                { CRevString.localStr(44714, "Size"), (int)SelectionOptions.Size },
                { CRevString.localStr(26020, "Unknown"), (int)SelectionOptionOutliers.Unknown }
            };
            return selectionOptionLocalizedTextId;
        }

        /// <summary>
        /// Does nothing when progress is off; otherwise the bar is owned by the main window if one
        /// has been set.
        /// </summary>
        private void StartProgressBar(int startVal, int endVal, int step, string title, string message, bool cancel, int delay, int completenessThreshold)
        {
            if (!m_useProgress)
            {
                return;
            }
            
            if (m_mainWindow != null)
            {
                var windowInterop = new WindowInteropHelper(m_mainWindow);
                m_progress.setOwner(new WindowWrapper(windowInterop.Handle));
            }

            m_progress.start(startVal, endVal, step, title, message, cancel, delay, completenessThreshold);
        }

        private void StopProgressBar()
        {
            if (!m_useProgress)
            {
                return;
            }
            

            // Stops only a bar that was started.
            if (m_progress.isStarted())
            {
                m_progress.stop();
            }
        }

        /// <summary>
        /// Always true when progress is off, so those builds cannot be cancelled.
        /// </summary>
        private bool StepProgressBar()
        {
            return !m_useProgress || m_progress.step();
        }
    }
}
