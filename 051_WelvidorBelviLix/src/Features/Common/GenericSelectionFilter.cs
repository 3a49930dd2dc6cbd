/*
 * Lets the user pick elements by their properties and sets the Revit selection to the matches.
 * Candidates come from the preselection if there is one, otherwise from the document or the active
 * view, and are narrowed to a category set that depends on schematic mode. Each candidate becomes
 * one or more SelectionFilterItem rows, which are deduplicated and handed to
 * GenericSelectionFilterVM. RunWindow then matches every candidate against the rows the user
 * checked and keeps showing the window until something matches or the dialog is cancelled. One
 * optional progress bar, held in a field, is shared across all of these stages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.UI.Selection;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.BelviLix.ViewModels;
using Welvidor.RevitAPI.Common;
using Welvidor.RevitAPI.Electrical;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;
using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.Features.Common
{
    /// <summary>
    /// Runs the selection filter workflow. Do must be called first because it creates the progress
    /// bar instance that the helper methods step and stop.
    /// </summary>
    public class GenericSelectionFilter : GuiFeatureImplementationBase
    {
        /// <summary>
        /// Chooses between schematic and model behaviour. In schematic mode detail-type categories
        /// are used, and an element's owner view stands in for its level.
        /// </summary>
        private readonly bool isSchematic;
        /// <summary>
        /// Copied from the base class's Document in the constructor; every lookup of types and
        /// levels goes through it.
        /// </summary>
        private readonly Document document;
        /// <summary>
        /// Decides whether candidates come from the whole document or only the active view when
        /// nothing is preselected. It also makes the view name passed to the VM "All".
        /// </summary>
        private readonly bool isAllView;
        /// <summary>
        /// When non-null and non-empty, this list is used as the candidate set in place of
        /// collecting elements from the model.
        /// </summary>
        private readonly List<Element> preselectedElementsCollection;

        #region Progress Bar
        private CProgressBarWithDelay progress;
        /// <summary>
        /// When false, Start and Stop do nothing and Step always reports true, so filtering can
        /// never be cancelled through the bar.
        /// </summary>
        private bool useProgressBar;
        #endregion

        public override string MainVMIdentifier => vmId;
        /// <summary>
        /// Being static, this GUID is generated once per type load, so every instance of this
        /// feature reports the same VM identifier.
        /// </summary>
        private static readonly string vmId = Guid.NewGuid().ToString();

        public GenericSelectionFilter(UIApplication uiApp, List<Element> preselectedElements, bool isSchema, bool useProgress) : base(uiApp)
        {
            isSchematic = isSchema;
            // Caches the base class document so that later calls need not go through the property.
            document = Document;
            useProgressBar = useProgress;
            preselectedElementsCollection = preselectedElements;
        }

        public override bool Do()
        {
            using (new MTraceFunc(MethodBase.GetCurrentMethod()))
            {
                try
                {
                    // Created before any Start call. StartProgressBar and StepProgressBar
                    // dereference this field without a null check whenever useProgressBar is true.
                    progress = new CProgressBarWithDelay();

                    List<Element> allElementsInView;
                    // Source priority: a non-empty preselection first, then the whole document,
                    // then the active view. An empty preselection list falls through to collection
                    // from the model.
                    if (preselectedElementsCollection != null && preselectedElementsCollection.Any())
                    {
                        allElementsInView = preselectedElementsCollection;
                        MTrace.WriteLine(MTrace.Note, $"{allElementsInView.Count} items have been preselected");
                    }
                    else if (isAllView)
                    {
                        allElementsInView = ElementIter.ElementInstances(document);
                        MTrace.WriteLine(MTrace.Note, $"{allElementsInView.Count} items are collected from all the views");
                    }
                    else
                    {
                        allElementsInView = ElementIter.ElementInstances(document, document?.ActiveView.Id);
                        MTrace.WriteLine(MTrace.Note, $"{allElementsInView.Count} items are collected from current view");
                    }

                    if (allElementsInView == null)
                    {
                        MTrace.WriteLine(MTrace.Error, "No item was found");
                        return false;
                    }

                    if (progress != null)
                    {
                        // The maximum is the element count plus 2 as headroom. Only the elements
                        // that produce filter items step the bar here, so it may stop short of
                        // full.
                        StartProgressBar(0, allElementsInView.Count + 2, 1, CRevString.localStr(CRevString.StringId.FilterPickerOne, "Selection filter"), CRevString.localStr(CRevString.StringId.Loading, "Loading..."), false, 3, 90);
                    }

                    var distinctByProduct = new SelectionFilterItem.SelectionEqualityComparer();
                    var allElementsWithCategory = new List<Element>();
                    // Builds filter rows and, through the third argument, fills
                    // allElementsWithCategory with the elements that passed the category check.
                    // Rows that the product comparer treats as equal collapse to one.
                    var allElementssCollector = SelectionFilterItemsInView(document, allElementsInView, allElementsWithCategory).Distinct(distinctByProduct).ToList();
                    MTrace.WriteLine(MTrace.Note, $"{allElementssCollector.Count} selection filter are collected");
                    StepProgressBar();
                    var viewName = isAllView ? "All" : document?.ActiveView.Name;

                    // The bar is stopped before the modal window opens. The call in finally is
                    // harmless after this because StopProgressBar checks isStarted.
                    StopProgressBar();

                    var genericSelectionFilterVM = new GenericSelectionFilterVM(allElementssCollector, viewName, isSchematic, useProgressBar);
                    // Only category-qualified elements are passed on, so filtering later never
                    // considers grouped or out-of-category elements.
                    var result= RunWindow(genericSelectionFilterVM, allElementsWithCategory);
                    return result;
                }
                finally
                {
                    StopProgressBar();
                }
            }
        }

        /// <summary>
        /// Shows the modal filter window and applies the user's choices. Cancelling the dialog
        /// returns false. When filtering yields nothing or is cancelled from the progress bar, the
        /// method calls itself again and reopens the window with the same VM, so it loops until
        /// success or a dialog cancel.
        /// </summary>
        private bool RunWindow(GenericSelectionFilterVM genericSelectionFilterVM, List<Element> allElementsInView)
        {
            var genericSelectionFilterWindow = new GenericSelectionFilterWindow();
            genericSelectionFilterVM.MainWindow = genericSelectionFilterWindow;
            var result = WindowManager.Instance.ShowWindow(genericSelectionFilterWindow, CreateDefaultWindowConfiguration(genericSelectionFilterVM));

            if (!result)
            {
                MTrace.WriteLine(MTrace.Note, $"Operation is cancelled");
                return false;
            }

            // ApplyFilter reads the first checked row without a guard, so an empty selection must
            // be stopped here.
            if (genericSelectionFilterVM.SelectedFilterItems == null || !genericSelectionFilterVM.SelectedFilterItems.Any())
            {
                MTrace.WriteLine(MTrace.Error, $"No items are selected from VM");
                return false;
            }
            MTrace.WriteLine(MTrace.Note, $"{genericSelectionFilterVM.SelectedFilterItems.Count} items are selected from VM");

            // The maximum is the checked row count plus the element count. ApplyFilter steps once
            // per element and once more on each match, so the total can differ from this maximum.
            StartProgressBar(0, genericSelectionFilterVM.SelectedFilterItems.Count + allElementsInView.Count, 1, CRevString.localStr(CRevString.StringId.FilterPickerOne, "Selection filter"), CRevString.localStr(CRevString.StringId.Loading, "Loading..."), true, 3, 90);

            var selectedElements = new List<Element>();
            var res = ApplyFilter(allElementsInView, genericSelectionFilterVM.SelectedFilterItems, selectedElements);

            if (res)
            {
                MTrace.WriteLine(MTrace.Note, $"{selectedElements?.Count} items have passed filtering from selections in VM");
                var sel = new ElementSet();
                selectedElements.ForEach(element => sel.Insert(element));
                // Replaces the current UI selection rather than adding to it.
                UiDocument.Selection.SetElementIds(sel.Cast<Element>().Select(e => e.Id).ToList());
                MTrace.WriteLine(MTrace.Note, $"Items are set to selection");
                StepProgressBar();
                StopProgressBar();
                return true;
            }
            
            StopProgressBar();
            // Reopens the same window, so the user's previous choices in the VM are still shown.
            return RunWindow(genericSelectionFilterVM, allElementsInView);
        }

        /// <summary>
        /// Keeps only ungrouped elements whose category is in Categories(). Each kept element is
        /// recorded in allElementsWithCategory even when it yields no filter rows, and the progress
        /// bar advances only for elements that do yield rows.
        /// </summary>
        private List<SelectionFilterItem> SelectionFilterItemsInView(Document document, List<Element> allElementsInView, List<Element> allElementsWithCategory)
        {
            var filterItemList = new List<SelectionFilterItem>();

            if (allElementsInView != null)
            {
                var validCategories = Categories();

                if (allElementsInView.Any())
                {
                    foreach (var element in allElementsInView)
                    {
                        // grouped elements are ignored
                        if (element.GroupId == ElementId.InvalidElementId && element.Category is { } cat && validCategories.Contains(cat.Id.GetCategoryValue()))
                        {
                            allElementsWithCategory.Add(element);
                            var createFilterItems = CreateFilterItems(element);

                            if (createFilterItems != null)
                            {
                                filterItemList.AddRange(createFilterItems);
                                StepProgressBar();
                            }
                        }
                    }
                }
            }
            return filterItemList;
        }

        /// <summary>
        /// Builds the filter row for one element from its type. Returns null when the type id does
        /// not resolve to an ElementType, so instances without a type are left out of the rows but
        /// are still matched later.
        /// </summary>
        private List<SelectionFilterItem> CreateFilterItems(Element element)
        {
            if (!((document.GetElement(element.GetTypeId())) is ElementType elementType))
            {
                return null;
            }

            var typeId = elementType.Id; 
            if (typeId == null)
            {
                return null;
            }

            var cRevDetailedElement = new CRevDetailedElement(document, elementType.Id);

            var selFilterItemView = new SelectionFilterItem(cRevDetailedElement)
            {
                Family = elementType.FamilyName,
                Level = document.GetElement(isSchematic ? element.OwnerViewId : GetLevelId(element)),
                SystemCode = ParamValueInstance<string>(element, CSharedParamId.bsmSystemcode) ?? string.Empty,
                ProductClass = GetPartTypeQpd(cRevDetailedElement),
                Size = ParamValueInstance<string>(element, BuiltInParameter.RBS_CALCULATED_SIZE) ?? string.Empty
            };

            return CreateSystemItem(element, selFilterItemView);
        }

        /// <summary>
        /// Fans out one row per MEP system, each a clone carrying that system's name. For example,
        /// an element on two systems yields two rows differing only in System. With no systems, the
        /// original row is returned with an empty System.
        /// </summary>
        private static List<SelectionFilterItem> CreateSystemItem(Element element, SelectionFilterItem selFilterItem)
        {
            List<SelectionFilterItem> items = new List<SelectionFilterItem>();
            var systems = GetSystems(element);
            if (systems.Count > 0)
            {
                foreach (var mepSystem in systems)
                {
                    var itemProduct = selFilterItem.Clone();
                    itemProduct.System = mepSystem.Name;
                    items.Add(itemProduct);
                }
                return items;
            }
            else
            {
                selFilterItem.System = string.Empty;
                items.Add(selFilterItem);
                return items;
            }
        }

        /// <summary>
        /// Adds each element that matches any checked row (OR across rows), adding it at most once.
        /// Returns false when the progress bar reports cancel or nothing matched.
        /// </summary>
        private bool ApplyFilter(List<Element> allElements, List<Tuple<SelectionFilterItem, List<GenericSelectionFilterViewData>>> selectionFilterList, List<Element> filteredElements)
        {
            // Options whose Text1 equals this localized "Unknown" text are skipped during
            // matching.
            var unknown = GenericSelectionFilterVM.SelectionOptionToLocalizedText<GenericSelectionFilterVM.SelectionOptionOutliers>((int)GenericSelectionFilterVM.SelectionOptionOutliers.Unknown);
            // Looks only at the first checked row's options to decide whether the product class is
            // needed. Detailed elements are built per element only in that case, because
            // GetPartTypeQpd dereferences them.
            var containsProductClassOption = selectionFilterList.FirstOrDefault().Item2.Any(selection => selection.Id == (long)GenericSelectionFilterVM.SelectionOptions.ProductClass);
            foreach (var element in allElements)
            {
                CRevDetailedElement detailedElement = null;
                if (containsProductClassOption)
                {
                    detailedElement = new CRevDetailedElement(element);
                }

                foreach (var checkedItem in selectionFilterList)
                {
                    if (FilterBy(element, checkedItem, isSchematic, document, detailedElement, unknown))
                    {
                        filteredElements.Add(element);
                        StepProgressBar();
                        break;
                    }
                }

                // Each element steps the bar here, including matched elements, which already
                // stepped once above. A false return is taken as the user cancelling.
                if (!StepProgressBar())
                {
                    MTrace.WriteLine(MTrace.Note, $"Filtering is cancelled");
                    return false;
                }
            }

            if (filteredElements.Any())
            {
                return true;
            }
            
            MTrace.WriteLine(MTrace.Note, $"No items were returned from filtering");
            return false;
        }

        /// <summary>
        /// Tests one element against one checked row. The options are combined with AND, and the
        /// loop stops at the first mismatch. Options marked unknown are skipped, so if every option
        /// is unknown, or there are none, the result stays false.
        /// </summary>
        private static bool FilterBy(Element elementInView, Tuple<SelectionFilterItem, List<GenericSelectionFilterViewData>> checkedItem, bool isSchematic, Document doc, CRevDetailedElement detailedElement, string unknown)
        {

            // The Level option compares ids as strings: the option's Text3 against the element's
            // level id (or its owner view id in schematic mode) converted with ValueToStr.
            var containsLevelOption = checkedItem.Item2.FirstOrDefault(x => x.Id == (long)GenericSelectionFilterVM.SelectionOptions.Level)?.Text3;

            var result = false;
            foreach (var item in checkedItem.Item2)
            {
                if (item.Text1 != unknown)
                {
                    switch (item.Id)
                    {
                        case (long)GenericSelectionFilterVM.SelectionOptions.Level:
                            result = isSchematic ? elementInView.OwnerViewId.ValueToStr() == containsLevelOption : GetLevelId(elementInView).ValueToStr() == containsLevelOption;
                            break;
                        case (long)GenericSelectionFilterVM.SelectionOptions.Category:
                            result = elementInView?.Category?.Id == checkedItem.Item1?.Category?.Id;
                            break;
                        case (long)GenericSelectionFilterVM.SelectionOptions.Family:
                            result = (doc.GetElement(elementInView.GetTypeId()) as ElementType)?.FamilyName == checkedItem.Item1?.Family;
                            break;
                        case (long)GenericSelectionFilterVM.SelectionOptions.Type:
                            result = elementInView?.GetTypeId() == checkedItem.Item1?.Type?.Id;
                            break;
                        case (long)GenericSelectionFilterVM.SelectionOptions.ProductClass:
                            result = (GetPartTypeQpd(detailedElement)) == checkedItem.Item1?.ProductClass;
                            break;
                        case (long)GenericSelectionFilterVM.SelectionOptions.System:
                            var systems = GetSystems(elementInView);
                            // An element with systems matches when any system name equals the
                            // row's System. An element with none matches only when the option's
                            // Text1 is empty.
                            result = systems.Any() ? systems.Select(x => x.Name.ToString()).Contains(checkedItem.Item1?.System) : item.Text1 == string.Empty;
                            break;
                        case (long)GenericSelectionFilterVM.SelectionOptions.UserCode:
                            // User code is read from the element's type, whereas system code and
                            // size are read from the instance.
                            string paramsuserCodeValue = ParamValue(elementInView, CSharedParamId.bsmUsercode, doc)?.ToString() ?? string.Empty;
                            result = paramsuserCodeValue == checkedItem.Item1?.UserCode;
                            break;
                        case (long)GenericSelectionFilterVM.SelectionOptions.SystemCode:
                            var systemCodeValue = ParamValueInstance<string>(elementInView, CSharedParamId.bsmSystemcode)?.ToString() ?? string.Empty;
                            result = systemCodeValue == checkedItem.Item1?.SystemCode;
                            break;
                        case (long)GenericSelectionFilterVM.SelectionOptions.Size:
                            var sizeValue = ParamValueInstance<string>(elementInView, BuiltInParameter.RBS_CALCULATED_SIZE)?.ToString() ?? string.Empty;
                            result = sizeValue == checkedItem.Item1?.Size;
                            break;
                        default:
                            result = false;
                            break;
                    }

                    if (!result)
                    {
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Reads a shared parameter from the element's type. Returns null when the type cannot be
        /// found; otherwise it returns whatever tryGetValue writes out, and its success flag is not
        /// checked.
        /// </summary>
        private static string ParamValue(Element element, CSharedParamId paramId, Document doc)
        {
            var elementType = doc.GetElement(element.GetTypeId());
            if (elementType == null)
            {
                return null;
            }

            var paramValue = string.Empty;
            var param = new CElementParameters(elementType);
            param.tryGetValue(paramId, out paramValue);
            return paramValue;
        }

        /// <summary>
        /// Reads a shared parameter from the instance itself. The result comes from tryGetValue's
        /// out argument.
        /// </summary>
        private static T ParamValueInstance<T>(Element element, CSharedParamId paramId)
        {
            var paramValue = default(T);
            var param = new CElementParameters(element);
            param.tryGetValue(paramId, out paramValue);
            return paramValue;
        }

        /// <summary>
        /// Reads a built-in parameter from the instance itself, for example the calculated size or
        /// the base level used by GetLevelId.
        /// </summary>
        private static T ParamValueInstance<T>(Element element, BuiltInParameter paramId)
        {
            var paramValue = default(T);
            var param = new CElementParameters(element);
            param.tryGetValue(paramId, out paramValue);
            return paramValue;
        }

        /// <summary>
        /// For MEP curves the level comes from the reference level, and for other elements from
        /// LevelId. If that is invalid, the schedule base level parameter is tried, and the invalid
        /// id is kept when that parameter yields null.
        /// </summary>
        private static ElementId GetLevelId(Element element)
        {
            var  levelId = (element is MEPCurve mepCurve) ? mepCurve.ReferenceLevel.Id : element.LevelId;

            if (levelId == ElementId.InvalidElementId)
            {
                levelId = ParamValueInstance<ElementId>(element, BuiltInParameter.SCHEDULE_BASE_LEVEL_PARAM) ?? levelId;
            }
            return levelId;
        }

        /// <summary>
        /// Uses the curve part type, falling back to the fitting part type when the curve value is
        /// 0, and maps the result to a class name.
        /// </summary>
        private static string GetPartTypeQpd(CRevDetailedElement detailedElement)
        {
            var partType = detailedElement.curvePartType;
            if (partType == 0)
            {
                partType = detailedElement.fittingPartType;
            }
            var value = CRevUtil.getPartClassName(partType);
            return value;
        }

        /// <summary>
        /// Builds a new set on each call. Schematic mode admits only the three detail-level
        /// categories; model mode admits the MEP, electrical and device categories plus model
        /// groups, generic models and masses.
        /// </summary>
        private ISet<BuiltInCategory> Categories()
        {
            var categorySet = new HashSet<BuiltInCategory>();
            if (isSchematic)
            {
                categorySet.Add(BuiltInCategory.OST_DetailComponents);
                categorySet.Add((BuiltInCategory)(-2009514));
                categorySet.Add(BuiltInCategory.OST_IOSDetailGroups);
            }
            else
            {
                categorySet.Add(BuiltInCategory.OST_DuctTerminal);
                categorySet.Add(BuiltInCategory.OST_DuctCurves);
                categorySet.Add(BuiltInCategory.OST_FlexDuctCurves);
                categorySet.Add(BuiltInCategory.OST_DuctFitting);
                categorySet.Add(BuiltInCategory.OST_DuctAccessory);
                categorySet.Add(BuiltInCategory.OST_PlumbingFixtures);
                categorySet.Add(BuiltInCategory.OST_PipeCurves);
                categorySet.Add(BuiltInCategory.OST_FlexPipeCurves);
                categorySet.Add(BuiltInCategory.OST_PipeFitting);
                categorySet.Add(BuiltInCategory.OST_PipeAccessory);
                categorySet.Add(BuiltInCategory.OST_Sprinklers);
                categorySet.Add(BuiltInCategory.OST_ElectricalEquipment);
                categorySet.Add(BuiltInCategory.OST_ElectricalFixtures);
                categorySet.Add(BuiltInCategory.OST_FireAlarmDevices);
                categorySet.Add(BuiltInCategory.OST_CableTray);
                categorySet.Add(BuiltInCategory.OST_CableTrayFitting);
                categorySet.Add(BuiltInCategory.OST_DataDevices);
                categorySet.Add(BuiltInCategory.OST_Conduit);
                categorySet.Add(BuiltInCategory.OST_ConduitFitting);
                categorySet.Add(BuiltInCategory.OST_CommunicationDevices);
                categorySet.Add(BuiltInCategory.OST_NurseCallDevices);
                categorySet.Add(BuiltInCategory.OST_LightingFixtures);
                categorySet.Add(BuiltInCategory.OST_LightingDevices);
                categorySet.Add(BuiltInCategory.OST_SecurityDevices);
                categorySet.Add(BuiltInCategory.OST_TelephoneDevices);
                categorySet.Add(BuiltInCategory.OST_Wire);
                categorySet.Add(BuiltInCategory.OST_MechanicalEquipment);
                categorySet.Add(BuiltInCategory.OST_IOSModelGroups);
                categorySet.Add(BuiltInCategory.OST_GenericModel);
                categorySet.Add(BuiltInCategory.OST_Mass);
            }

            return categorySet;
        }

        /// <summary>
        /// Returns an empty list for elements that are neither a family instance with a connector
        /// manager nor an MEP curve with a system.
        /// </summary>
        private static List<MEPSystem> GetSystems(Element element)
        {
            FamilyInstance fi = element as FamilyInstance;
            List<MEPSystem> systems = new List<MEPSystem>();

            CRevElement revElement = new CRevElement(element);

            if (fi?.MEPModel?.ConnectorManager != null)
            {
                try
                {
                    // An InvalidOperationException from the connector systems is swallowed so that
                    // electrical systems are still collected below.
                    systems.AddRange(revElement.connectorSet().mepSystems);
                }
                catch (Autodesk.Revit.Exceptions.InvalidOperationException) {}

                var electricalSystems = fi.MEPModel.GetAllElectricalSystems();
                if (electricalSystems != null)
                {
                    foreach (var electricalSystem in electricalSystems)
                    {
                        systems.Add(electricalSystem);
                    }
                }
            }
            else if (element is MEPCurve mepCurve && mepCurve.MEPSystem != null)
            {
                systems.Add(mepCurve.MEPSystem);
            }

            return systems;
        }

        #region Progress Bar
        private void StartProgressBar(int startVal, int endVal, int step, string title, string message, bool cancel, int delay, int completenessThreshold)
        {
            if (!useProgressBar)
            {
                return;
            }

            // Assumes Do has already created the progress bar; this is reached only when
            // useProgressBar is true.
            progress.start(startVal, endVal, step, title, message, cancel, delay, completenessThreshold);
        }

        private void StopProgressBar()
        {
            if (!useProgressBar)
            {
                return;
            }

            if (progress != null && progress.isStarted())
            {
                progress.stop();
            }
        }

        /// <summary>
        /// The true/false result is read as continue/cancel by ApplyFilter; other callers ignore
        /// it.
        /// </summary>
        private bool StepProgressBar()
        {
            if (!useProgressBar)
            {
                return true;
            }
            return progress.step();
        }
        #endregion
    }
}
