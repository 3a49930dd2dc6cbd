/*
 * Deletes height-difference symbols, found as detail lines that carry a non-empty
 * SegmentHeightDiff element setting, from views. With a UI it shows a window whose range choice
 * (floor plans holding symbols, the active view, or views picked in a list) gives the views.
 * Without a UI it uses the view unique ids stored in symbolSettings, limited to floor plans that
 * hold symbols. In both paths the deletion runs in a single transaction through
 * HeightDifferenceSymbolManager.DeleteSymbols.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.BelviLix.GUI.ViewModels;
using Welvidor.BelviLix.Features.Common;
using Welvidor.BelviLix.Utils;
using Welvidor.BelviLix.ViewModels;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.RevitAPI.Element;
using Welvidor.WPFAPI.Views.Utils;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System;

namespace Welvidor.BelviLix.Features.Piping
{
    public class RemoveBendSymbols : BendSymbolBase
    {
        /// <summary>
        /// Static readonly, so every instance shares one identifier, which ShowWindow uses to
        /// register the window.
        /// </summary>
        private static readonly string VmId = System.Guid.NewGuid().ToString();

        RemoveBendSymbolsVM vm;

        public RemoveBendSymbols(UIApplication uiApp, bool showUi) : base(uiApp, showUi) { }


        public override string MainVMIdentifier
        {   
            get { return VmId; }
        }

        ///	@brief	Launches the feature.
        ///	@return	Returns true if launch ended successfully.
        public override bool Do()
        {
            using (var helper = new MTraceFunc(MethodInfo.GetCurrentMethod()))
            {
                MTrace.WriteLine(MTrace.Note, "Show options window");

                if (showUi)
                {
                    if (!ShowWindow())
                    {
                        MTrace.WriteLine(MTrace.Note, "Rolling back...");
                        return false;
                    }
                }
                else
                {
                    // Only floor plans that hold symbols can match the stored ids; if none match,
                    // nothing is deleted and Do returns false.
                    List<View> views = FetchFloors().Where(v => symbolSettings.ViewUIds.Contains(v.UniqueId)).ToList();
                    if (!views.Any())
                    {
                        MTrace.WriteLine(MTrace.Note, "Rolling back...");
                        return false;
                    }
                    // The deletion is wrapped in a transaction because Revit allows model changes
                    // only inside one.
                    using (Transaction t = new Transaction(Document, "Delete"))
                    {
                        t.Start();
                        HeightDifferenceSymbolManager.DeleteSymbols(views);
                        t.Commit();
                    }
                }

                MTrace.WriteLine(MTrace.Note, "End");
            }
            return true;
        }

        /// <summary>
        /// Modeless window launching and registering to windowManager.
        /// </summary>
        /// <returns>True/False &lt;=&gt; Ok/Cancel</returns>
        private bool ShowWindow()
        {
            using (var helper = new MTraceFunc(MethodInfo.GetCurrentMethod()))
            {
                RemoveBendSymbolsWindow view = new RemoveBendSymbolsWindow();
                vm = new RemoveBendSymbolsVM(FetchFloorsList());

                var viewResult = WindowManager.Instance.ShowWindow(view, vm, MainVMIdentifier);
                // A false result from the window means cancel, and nothing is deleted.
                if (viewResult)
                {

                    using (Transaction t = new Transaction(Document, "Delete"))
                    {
                        t.Start();
                        MTrace.WriteLine(MTrace.Note, "Delete start");
                        HeightDifferenceSymbolManager.DeleteSymbols(GetViews(vm));
                        MTrace.WriteLine(MTrace.Note, "Delete done");
                        t.Commit();
                    }

                    return viewResult;
                } 
            }
            return false;
        }

        /// <summary>
        /// Collects each floor plan that owns at least one symbol line; other view types, and ids
        /// that no longer resolve to an element, are skipped.
        /// </summary>
        protected override IList<View> FetchFloors()
        {
            using (var helper = new MTraceFunc(MethodInfo.GetCurrentMethod()))
            {
                IList<View> viewList = new List<View>();

                HashSet<ElementId> views = getSymbolsViews();

                foreach (ElementId id in views)
                {
                    Element viewElement = Document.GetElement(id);
                    if (null != viewElement)
                    {
                        if (viewElement is View view && view.ViewType == ViewType.FloorPlan)
                        {
                            viewList.Add(view);
                        }
                    }

                }
                return viewList;
            }
        }

        /// <summary>
        /// Returns the views chosen by the range selected in the dialog
        /// </summary>
        /// <returns></returns>
        private List<Autodesk.Revit.DB.View> GetViews(RemoveBendSymbolsVM vm)
        {
            List<Autodesk.Revit.DB.View> list = new List<Autodesk.Revit.DB.View>();

            if(vm.RangeInt == (int)RemovingRange.AllFloorPlans)
            {
                // FloorPlans
                list = FetchFloors().ToList();
            }else if(vm.RangeInt == (int)RemovingRange.ActiveView)
            {
                // Current
                list = new List<Autodesk.Revit.DB.View>() { Document.ActiveView };

            }else if (vm.RangeInt == (int)RemovingRange.SelectedViews)
            {
                // Selected

                List<ViewDataVM> views = vm.ViewList.GetSelectedViews().ToList();

                foreach (var item in views)
                {
                    var elType = Document.GetElement(item.UId);
                    if (null != elType)
                    {
                        var view = elType as Autodesk.Revit.DB.View;
                        if(null != view)
                            list.Add(view);
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Scans the Lines category for detail curves with a non-empty SegmentHeightDiff setting
        /// and returns the distinct owner view ids. The HashSet drops duplicates when a view holds
        /// several symbols, and lines with no valid owner view are skipped.
        /// </summary>
        private HashSet<ElementId> getSymbolsViews()
        {
            HashSet<ElementId> result = new HashSet<ElementId>();
            var filterList = new List<BuiltInCategory> { BuiltInCategory.OST_Lines };
            var symbols = ElementIter.ElementInstances(Document, filterList);
            foreach (var element in symbols)
            {
                if (element is DetailCurve ln && element != null)
                {
                    CRevElementSettings settings = new CRevElementSettings(ln);
                    var value = settings.value(CRevSettingNames.SegmentHeightDiff);

                    if (!string.IsNullOrEmpty(value))
                    {
                        ElementId vId = ln.OwnerViewId;
                        if (vId != null && vId != ElementId.InvalidElementId)
                            result.Add(vId);
                    }
                }
            }

            return result;
        }
    }
}
