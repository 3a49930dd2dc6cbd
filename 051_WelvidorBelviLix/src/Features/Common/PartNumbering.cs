/*
 * Numbers or clears part numbers on duct or pipe elements of the active Revit document, driven by
 * an options window. Do opens a transaction group and shows the window; only on confirm does it
 * copy the checked categories into the subclass flags (InitSetting), build an element provider for
 * the chosen range, collect the ids the subclass accepts, and then either clear numbers or build
 * networks and number them in an inner transaction. The subclasses supply the option lists,
 * category lists and the rule for which elements count, while the base maps the view model's mode,
 * method and series onto calls of a part-number strategy. Order matters: FetchCategories reads
 * flags that InitSetting sets after the window closes, and AllowedElement reads ids that
 * RunNumbering fills just before numbering.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.ViewModels;
using Welvidor.RevitAPI.Common;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitAPI.Element.Providers;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.BelviLix.Interop.Calculation;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.Views.Utils;

using PartNumberingWindow = Welvidor.BelviLix.GUI.Views.PartNumberingWindow;

namespace Welvidor.BelviLix.Features.Common
{
    /// <summary>
    /// Subclasses fill in the discipline-specific parts; the base owns the window, range selection,
    /// transactions and dispatch to the numbering strategy.
    /// </summary>
    public abstract class PartNumbering : GuiFeatureImplementationBase
    {
        /// <summary>
        /// Set in Do from the selection before the window opens and handed to the view model.
        /// </summary>
        protected bool preSelection = false;
        /// <summary>
        /// Created in ShowWindow; subclasses read the checked category options from it in
        /// InitSetting.
        /// </summary>
        protected PartNumberingVM partNumberingVM;
        /// <summary>
        /// Stays null until RunNumbering fills it, so AllowedElement may only be called after that.
        /// </summary>
        protected ISet<long> allElementIds;

        /// <summary>
        /// Returns the ids of the provided elements that may receive a number; RunNumbering stores
        /// them in allElementIds.
        /// </summary>
        protected abstract ISet<long> GetElementIds(IElementProvider elementProvider);

        protected abstract List<SimpleItemVM> Options();
        protected abstract List<SimpleItemVM> CategoryOptions();
        /// <summary>
        /// Subclasses build their networks from the provider's elements and pass them to the
        /// protected network overload below.
        /// </summary>
        protected abstract bool CreateNumbering(IElementProvider elementProvider, FormatSetting partNumberSettings, PartNumberingVM.NumberMode numberMode, PartNumberingVM.NumberMethod numberMethod, PartNumberingVM.NumberSeries numberSeries, int startindex, Predicate<Element> allowedElm);
        protected abstract List<BuiltInCategory> FetchCategories();
        protected abstract void InitSetting();

        /// <summary>
        /// Static, so one GUID per class for the life of the process; each subclass declares its
        /// own so their windows get separate identifiers.
        /// </summary>
        private static readonly string VmId = Guid.NewGuid().ToString();

        public override string MainVMIdentifier => VmId;

        public PartNumbering(UIApplication uiApp) : base(uiApp)
        {

        }

        public override bool Do()
        {
            using (new MTraceFunc(System.Reflection.MethodBase.GetCurrentMethod()))
            {
                MTrace.WriteLine(MTrace.Note, "Show options window");
                using (TransactionGroup tg = new TransactionGroup(Document, CRevString.localStr(70602, "Part Numbering")))
                {
                    // Read before the group starts so the window knows whether a preselection
                    // exists.
                    preSelection = UiDocument.Selection.Count() > 0;
                    tg.Start();                 

                    // On cancel the group is never assimilated, so disposing it rolls back
                    // anything started inside it.
                    if (!ShowWindow())
                    {
                        return false;
                    }

                    // Merges the inner transactions into a single undoable "Part Numbering" entry.
                    tg.Assimilate();
                    MTrace.WriteLine(MTrace.Note, "Actions done");
                }
                MTrace.WriteLine(MTrace.Note, "End");
                return true;
            }
        }

        protected bool AllowedElement(Element element)
        {
            // ElemId.GetValue turns the ElementId into the long key used in the set.
            return allElementIds.Contains(ElemId.GetValue(element.Id));
        }

        private bool ShowWindow()
        {
            using (new MTraceFunc(System.Reflection.MethodBase.GetCurrentMethod()))
            {
                PartNumberingWindow window = new PartNumberingWindow();
                // Levels, option lists and category choices are gathered from the document and the
                // subclass before the window is shown.
                partNumberingVM = new PartNumberingVM(FetchLevels(), Options(), CategoryOptions(), preSelection);
                bool result = WindowManager.Instance.ShowWindow(window, CreateDefaultWindowConfiguration(partNumberingVM));

                if (result)
                {
                    // InitSetting must come first: RunNumbering builds the category filter from
                    // the flags it sets, so without it every subclass flag would still be false.
                    InitSetting();
                    RunNumbering(partNumberingVM);
                }

                return result;
            }
        }

        private void RunNumbering(PartNumberingVM vm)
        {
            var elementFilter = GetElementFilter();
            // The provider narrows by range and category; GetElementIds then narrows further, and
            // only those ids pass the predicate given to the numbering.
            var elementProvider = FetchElemens(vm.RangeVm.Range, elementFilter, vm.RangeVm.RangeListItems.SelectedItems);
            allElementIds = GetElementIds(elementProvider);
            var allowedElm = new Predicate<Element>(AllowedElement);

            // SelNumberMode is held as an int, so it is compared against the enum cast to int.
            if (vm.SelNumberMode == (int)PartNumberingVM.NumberMode.Clear)
            {
                ClearNumbering(elementProvider, allowedElm);
            }
            else
            {
                // Prefix, the three chosen options and the suffix go to the part-number strategy
                // that formats each number.
                FormatSetting partNumberSettings = new FormatSetting
                {
                    Prefix = vm.PartNumberPrefix,
                    Option1 = vm.SelectedOption1,
                    Option2 = vm.SelectedOption2,
                    Option3 = vm.SelectedOption3,
                    Suffix = vm.PartNumberSuffix
                };

                // The int selections from the view model are cast back to their enums here.
                CreateNumbering(elementProvider, partNumberSettings, (PartNumberingVM.NumberMode)vm.SelNumberMode, (PartNumberingVM.NumberMethod)vm.SelNumberMethod, (PartNumberingVM.NumberSeries)vm.SelNumberSeries, vm.StartNumber, allowedElm);
            }
        }

        private List<SimpleItemVM> FetchLevels()
        {
            using (new MTraceFunc(System.Reflection.MethodBase.GetCurrentMethod()))
            {
                var levels = ElementIter.ElementInstances(Document, BuiltInCategory.OST_Levels);
                // Only valid Level objects are kept; each item carries name, UniqueId and the id
                // as a long, which FetchElemens reads back for the AllLevels range.
                return levels.OfType<Level>().Where(l => l.IsValidObject).Select(l => new SimpleItemVM(l.Name, l.UniqueId, ElemId.GetValue(l.Id))).ToList();
            }
        }

        protected CRevElementFilter GetElementFilter()
        {
            var elementFilter = ConfigFilter(FetchCategories());
            return elementFilter;
        }

        /// <summary>
        /// Returns a provider for the chosen range with ef attached; a RangeType value not listed
        /// in the switch returns null.
        /// </summary>
        protected IElementProvider FetchElemens(RangeType range, CRevElementFilter ef, IList<SimpleItemVM> levels)
        {
            using (new MTraceFunc(System.Reflection.MethodBase.GetCurrentMethod()))
            {
                FilteredElementProvider elementProvider = null;

                switch(range)
                {
                    case RangeType.Document:
                        var documentProvider = new DocumentElementsProvider(Document);
                        // The document-wide provider is first limited to the categories, then
                        // wrapped so ef applies as well.
                        documentProvider.WherePasses(new ElementMulticategoryFilter(FetchCategories()));

                        elementProvider = new FilteredElementProvider(documentProvider)
                        {
                            ElementFilter = ef
                        };
                        break;
                    // Selected, PreselectionOrView and Preselection all read the current selection
                    // through the same filter.
                    case RangeType.Selected:
                        elementProvider = new SelectionProvider(UiDocument)
                        {
                            ElementFilter = ef
                        };
                        break;
                    case RangeType.ActiveView:
                        // With no active view the null id sends the next line to the
                        // whole-document provider.
                        var activeViewId = UiDocument.ActiveView?.Id;
                        var activeViewElementProvider = range == RangeType.ActiveView && activeViewId != null
                                    ? new DocumentElementsProvider(Document, activeViewId)
                                    : new DocumentElementsProvider(Document);
                        elementProvider = new FilteredElementProvider(activeViewElementProvider)
                        {
                            ElementFilter = ef
                        };
                        break;
                    case RangeType.PreselectionOrView:
                        elementProvider = new SelectionProvider(UiDocument)
                        {
                            ElementFilter = ef
                        };
                        break;
                    case RangeType.Preselection:
                        elementProvider = new SelectionProvider(UiDocument)
                        {
                            ElementFilter = ef
                        };
                        break;
                    case RangeType.AllLevels:
                        var levelProvider = new DocumentElementsProvider(Document);
                        levelProvider.WherePasses(new ElementMulticategoryFilter(FetchCategories()));
                        // Level ids come from the Id of each level item the user picked in the
                        // window.
                        var levelIds = new List<long>();
                        foreach(var level in levels)
                        {
                            levelIds.Add(level.Id);
                        }
                        // With no level picked no level rule is added, so elements on every level
                        // pass.
                        if(levelIds.Count > 0)
                        {
                            // The rule is added to the ef instance passed in, so the caller's
                            // filter object changes too.
                            ef.addRule(new CRevLevelFilterRule(levelIds));
                        }
                        elementProvider = new FilteredElementProvider(levelProvider)
                        {
                            ElementFilter = ef
                        };
                        break;
                }

                return elementProvider;
            }
        }

        /// <summary>
        /// Picks the strategy by mode, then the traversal by method and series, and runs it in its
        /// own transaction inside the caller's group.
        /// </summary>
        protected bool CreateNumbering(List<CRevNetworkNew> allNetWorks, FormatSetting partNumberSetting, PartNumberingVM.NumberMode numberMode, PartNumberingVM.NumberMethod numberMethod, PartNumberingVM.NumberSeries numberSeries, int startindex, Predicate<Element> allowedElm)
        {
            using (new MTraceFunc(System.Reflection.MethodBase.GetCurrentMethod()))
            {
                PartNumberBase partMethod = null;

                // RunNumbering sends Clear to ClearNumbering, so only Overwrite and Add arrive
                // here.
                switch (numberMode)
                {
                    case PartNumberingVM.NumberMode.Overwrite:
                        partMethod = new AddWithOveritePartNumber(partNumberSetting);
                        break;
                    case PartNumberingVM.NumberMode.Add:
                        partMethod = new AddPartNumber(partNumberSetting);
                        break;
                }

                // Elements are changed only while this transaction is open; committing it adds it
                // to the group started in Do.
                Transaction trs = new Transaction(Document, "tr1");
                trs.Start();

                switch (numberMethod)
                {
                    // Same number for the same product: one grouping across all networks, or a
                    // separate grouping per network.
                    case PartNumberingVM.NumberMethod.SameNumberToSameProduct:
                        switch (numberSeries)
                        {
                            case PartNumberingVM.NumberSeries.SameNumberSeriesForAllSystems:
                                partMethod.ElementGroupWithAllNetworks(allNetWorks, startindex, allowedElm);
                                break;
                            case PartNumberingVM.NumberSeries.OneNumberSeriesForEachSystem:
                                partMethod.ElementGroupWithNetwork(allNetWorks, startindex, allowedElm);
                                break;
                        }
                        break;
                    // Unique number per part: the bool passed to ElementByNetworks is true when
                    // each system gets its own series, false for one series across all.
                    case PartNumberingVM.NumberMethod.UniqueNumberToEveryPart:
                        switch (numberSeries)
                        {
                            case PartNumberingVM.NumberSeries.SameNumberSeriesForAllSystems:
                                partMethod.ElementByNetworks(allNetWorks, startindex, false, allowedElm);
                                break;
                            case PartNumberingVM.NumberSeries.OneNumberSeriesForEachSystem:
                                partMethod.ElementByNetworks(allNetWorks, startindex, true, allowedElm);
                                break;
                        }
                        break;
                }
                trs.Commit();
                return true;
            }
        }

        /// <summary>
        /// Removes part numbers from the provided elements that pass allowedElm, inside its own
        /// transaction.
        /// </summary>
        protected bool ClearNumbering(IElementProvider elementProvider, Predicate<Element> allowedElm)
        {
            using (new MTraceFunc(System.Reflection.MethodBase.GetCurrentMethod()))
            {
                ClearPartNumber clearMethod = new ClearPartNumber();

                Transaction trs = new Transaction(Document, "tr1");
                trs.Start();
                clearMethod.ClearElements(elementProvider, allowedElm);
                trs.Commit();
                return true;
            }
        }
        
        /// <summary>
        /// Builds a filter from a category rule for catList plus an instance rule; FetchElemens
        /// then attaches it to the provider.
        /// </summary>
        protected CRevElementFilter ConfigFilter(List<BuiltInCategory> catList)
        {
            CRevElementFilter allowedElements = new CRevElementFilter();
            CRevCategoryFilterRule catFilter = new CRevCategoryFilterRule(catList);
            allowedElements.addRule(catFilter);

            CRevInstanceFilterRule instFilter = new CRevInstanceFilterRule();
            allowedElements.addRule(instFilter);
            return allowedElements;
        }
    }

    //Ventilation
    public class VentilationPartNumbering : PartNumbering
    {
        /// <summary>
        /// Separate static identifier so this window's view model is kept apart from the piping
        /// one.
        /// </summary>
        private static readonly string VmId = Guid.NewGuid().ToString();
        public override string MainVMIdentifier => VmId;

        /// <summary>
        /// These flags are false until InitSetting copies the checked categories from the view
        /// model.
        /// </summary>
        private bool isRectAllowed = false;
        private bool isRoundAllowed = false;
        private bool isAirDeviceAllowed = false;

        public VentilationPartNumbering(UIApplication uiApp) : base(uiApp)
        {

        }

        /// <summary>
        /// All provided elements feed the network calculation, while allowedElm decides which of
        /// them actually get a number.
        /// </summary>
        protected override bool CreateNumbering(IElementProvider elementProvider, FormatSetting partNumberSettings, PartNumberingVM.NumberMode numberMode, PartNumberingVM.NumberMethod numberMethod, PartNumberingVM.NumberSeries numberSeries, int startindex, Predicate<Element> allowedElm)
        {
            using (new MTraceFunc(System.Reflection.MethodBase.GetCurrentMethod()))
            {
                CRevVentilationPartNumbering calculation = new CRevVentilationPartNumbering(elementProvider.Elements.ToList());
                List<CRevNetworkNew> allNetWorks = calculation.Networks();
                return base.CreateNumbering(allNetWorks, partNumberSettings, numberMode, numberMethod, numberSeries, startindex, allowedElm);
            }
        }

        /// <summary>
        /// The first, empty item is the blank choice; "Part Number" has id 0 and the Text role, and
        /// each remaining item shows the label of the cast BuiltInParameter value and keeps that
        /// value as its id with the Number role.
        /// </summary>
        protected override List<SimpleItemVM> Options()
        {
            List<SimpleItemVM> options = new List<SimpleItemVM>()
            {
                new SimpleItemVM(string.Empty),
                new SimpleItemVM(CRevString.localStr(70606, "Part Number"), 0L){Role = PartNumberingVM.Elements.Text},
                new SimpleItemVM(LabelUtils.GetLabelFor((BuiltInParameter)(-1140333)), -1140333L){Role = PartNumberingVM.Elements.Number},
                new SimpleItemVM(LabelUtils.GetLabelFor((BuiltInParameter)(-1150468)), -1150468L){Role = PartNumberingVM.Elements.Number},
                new SimpleItemVM(LabelUtils.GetLabelFor((BuiltInParameter)(-1114000)), -1114000L){Role = PartNumberingVM.Elements.Number}
            };

            return options;
        }

        /// <summary>
        /// Each item's id is a CategoryOption value; InitSetting reads the same values back through
        /// IsCheked.
        /// </summary>
        protected override List<SimpleItemVM> CategoryOptions()
        {
            List<SimpleItemVM> categoryOptions = new List<SimpleItemVM>()
            {
                new SimpleItemVM(CRevString.localStr(70610, "Rectangular Ducts"), (long)PartNumberingVM.CategoryOption.RectangularDucts),
                new SimpleItemVM(CRevString.localStr(70612, "Round Ducts"), (long)PartNumberingVM.CategoryOption.RoundDucts),
                new SimpleItemVM(CRevString.localStr(70614, "Air Devices"), (long)PartNumberingVM.CategoryOption.AirDevices)
            };

            return categoryOptions;
        }

        /// <summary>
        /// Skips non-instances, elements with no end connectors and elements with no main dimension
        /// data; duct terminals are then accepted regardless of shape, ducts and fittings by the
        /// checked shape.
        /// </summary>
        protected override ISet<long> GetElementIds(IElementProvider elementProvider)
        {
            HashSet<long> allowedElementIds = new HashSet<long>();

            foreach (var element in elementProvider.Elements)
            {
                if (element.IsInstance())
                {
                    CRevDetailedElement rElement = CRevElementFactory.instance.createDetailedElement(element);

                    if (rElement.endConnectors.size == 0)
                    {
                        continue;
                    }

                    var data = (DimensionData)null;

                    if ((data = rElement.MainDimension.Dimensions) != null)
                    {
                        // Terminals only reach this point when Air Devices is checked, since
                        // FetchCategories adds their category only then.
                        if (rElement.Category64 == (long)BuiltInCategory.OST_DuctTerminal)
                        {
                            allowedElementIds.Add(ElemId.GetValue(element.Id));
                        }
                        else if (isRectAllowed && data.IsRectangle)
                        {
                            allowedElementIds.Add(ElemId.GetValue(element.Id));
                        }
                        else if (isRoundAllowed && data.IsRound())
                        {
                            allowedElementIds.Add(ElemId.GetValue(element.Id));
                        }
                    }
                }
            }

            return allowedElementIds;
        }
        /// <summary>
        /// Runs after the window is confirmed and before the filter is built.
        /// </summary>
        protected override void InitSetting()
        {
            isRectAllowed = partNumberingVM.IsCheked(PartNumberingVM.CategoryOption.RectangularDucts);
            isRoundAllowed = partNumberingVM.IsCheked(PartNumberingVM.CategoryOption.RoundDucts);
            isAirDeviceAllowed = partNumberingVM.IsCheked(PartNumberingVM.CategoryOption.AirDevices);
        }
        /// <summary>
        /// Either duct shape adds both duct and fitting categories; the shape itself is told apart
        /// later in GetElementIds.
        /// </summary>
        protected override List<BuiltInCategory> FetchCategories()
        {
            List<BuiltInCategory> catList = new List<BuiltInCategory>();

            if (isAirDeviceAllowed)
            {
                catList.Add(BuiltInCategory.OST_DuctTerminal);
            }
            if (isRectAllowed || isRoundAllowed)
            {
                catList.Add(BuiltInCategory.OST_DuctCurves);
                catList.Add(BuiltInCategory.OST_DuctFitting);
            }

            return catList;
        }
    }

    //Piping
    public class PipingPartNumbering : PartNumbering
    {
        /// <summary>
        /// Own static identifier, distinct from the ventilation class.
        /// </summary>
        private static readonly string VmId = Guid.NewGuid().ToString();
        public override string MainVMIdentifier => VmId;

        /// <summary>
        /// Set from the view model in InitSetting; they only shape the category list, not
        /// GetElementIds.
        /// </summary>
        private bool isPipeAllowed = false;
        private bool isAccessoriesAllowed = false;
        private bool isDevicesAllowed = false;

        public PipingPartNumbering(UIApplication uiApp) : base(uiApp)
        {

        }

        /// <summary>
        /// Same flow as ventilation, using the piping network calculation.
        /// </summary>
        protected override bool CreateNumbering(IElementProvider elementProvider, FormatSetting partNumberSettings, PartNumberingVM.NumberMode numberMode, PartNumberingVM.NumberMethod numberMethod, PartNumberingVM.NumberSeries numberSeries, int startindex, Predicate<Element> allowedElm)
        {
            using (new MTraceFunc(System.Reflection.MethodBase.GetCurrentMethod()))
            {
                CRevPipingPartNumbering calculation = new CRevPipingPartNumbering(elementProvider.Elements.ToList());
                List<CRevNetworkNew> allNetWorks = calculation.Networks();
                return base.CreateNumbering(allNetWorks, partNumberSettings, numberMode, numberMethod, numberSeries, startindex, allowedElm);
            }
        }
        /// <summary>
        /// Same layout as the ventilation list, without its first numeric parameter.
        /// </summary>
        protected override List<SimpleItemVM> Options()
        {
            List<SimpleItemVM> options = new List<SimpleItemVM>()
            {
                new SimpleItemVM(string.Empty),
                new SimpleItemVM(CRevString.localStr(70606, "Part Number"), 0L){Role = PartNumberingVM.Elements.Text},
                new SimpleItemVM(LabelUtils.GetLabelFor((BuiltInParameter)(-1150468)), -1150468L){Role = PartNumberingVM.Elements.Number},
                new SimpleItemVM(LabelUtils.GetLabelFor((BuiltInParameter)(-1114000)), -1114000L){Role = PartNumberingVM.Elements.Number}
            };

            return options;
        }

        /// <summary>
        /// Ids are CategoryOption values matched in InitSetting; note that Devices maps to
        /// PipeDevices and Accessories to PipeAccessories.
        /// </summary>
        protected override List<SimpleItemVM> CategoryOptions()
        {
            List<SimpleItemVM> categoryOptions = new List<SimpleItemVM>()
            {
                new SimpleItemVM(CRevString.localStr(70616, "Piping"), (long)PartNumberingVM.CategoryOption.Piping),
                new SimpleItemVM(CRevString.localStr(70618, "Devices"), (long)PartNumberingVM.CategoryOption.PipeDevices),
                new SimpleItemVM(CRevString.localStr(70620, "Accessories"), (long)PartNumberingVM.CategoryOption.PipeAccessories)
            };

            return categoryOptions;
        }

        /// <summary>
        /// Accepts every instance that has end connectors and main dimension data; category choice
        /// is already applied by the filter from FetchCategories.
        /// </summary>
        protected override ISet<long> GetElementIds(IElementProvider elementProvider)
        {
            HashSet<long> allowedElementIds = new HashSet<long>();

            foreach (var element in elementProvider.Elements)
            {
                if (element.IsInstance())
                {
                    CRevDetailedElement rElement = CRevElementFactory.instance.createDetailedElement(element);

                    if (rElement.endConnectors.size == 0)
                    {
                        continue;
                    }

                    var data = (DimensionData)null;

                    if ((data = rElement.MainDimension.Dimensions) != null)
                    {
                        allowedElementIds.Add(ElemId.GetValue(element.Id));
                    }
                }
            }

            return allowedElementIds;
        }

        /// <summary>
        /// Runs after the window is confirmed, before FetchCategories reads these flags.
        /// </summary>
        protected override void InitSetting()
        {
            isPipeAllowed = partNumberingVM.IsCheked(PartNumberingVM.CategoryOption.Piping);
            isAccessoriesAllowed = partNumberingVM.IsCheked(PartNumberingVM.CategoryOption.PipeAccessories);
            isDevicesAllowed = partNumberingVM.IsCheked(PartNumberingVM.CategoryOption.PipeDevices);
        }

        /// <summary>
        /// Piping adds pipes, flexible pipes and fittings; devices adds mechanical equipment,
        /// plumbing fixtures and sprinklers; accessories adds pipe accessories.
        /// </summary>
        protected override List<BuiltInCategory> FetchCategories()
        {
            List<BuiltInCategory> catList = new List<BuiltInCategory>();

            if (isPipeAllowed)
            {
                catList.Add(BuiltInCategory.OST_PipeCurves);
                catList.Add(BuiltInCategory.OST_FlexPipeCurves);
                catList.Add(BuiltInCategory.OST_PipeFitting);
            }
            if (isDevicesAllowed)
            {
                catList.Add(BuiltInCategory.OST_MechanicalEquipment);
                catList.Add(BuiltInCategory.OST_PlumbingFixtures);
                catList.Add(BuiltInCategory.OST_Sprinklers);
            }
            if (isAccessoriesAllowed)
            {
                catList.Add(BuiltInCategory.OST_PipeAccessory);
            }

            return catList;
        }
    }

    /// <summary>
    /// Holds the formatting choices that RunNumbering copies from the view model and passes to the
    /// part-number strategy; the options are items taken from the Options lists.
    /// </summary>
    public class FormatSetting
    {
        public string Prefix { get; set; }
        public SimpleItemVM Option1 { get; set; }
        public SimpleItemVM Option2 { get; set; }
        public SimpleItemVM Option3 { get; set; }
        public string Suffix { get; set; }
    }
}
