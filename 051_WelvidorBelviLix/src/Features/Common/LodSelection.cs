/*
 * Lets the user pick an LOD level and a range in a dialog, then applies that choice to the Revit
 * document in a single transaction. Do runs ShowDialog, which builds the shared view model and its
 * view list before the window opens. Only a confirmed dialog leads to UpdateProject, which gathers
 * electrical, mechanical and plumbing element instances for the chosen range. For each element it
 * writes type parameters through SetTypeParameters, and for each view it toggles subcategory
 * visibility through SetVisibilityGraphics. View failures are gathered into one flag and reported
 * once, after the commit.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.BelviLix.Interop;
using Welvidor.BelviLix.ViewModels;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitAPI.View;
using System;
using System.Collections.Generic;
using System.Windows;

namespace Welvidor.BelviLix.Features.Common
{
	public class LodSelection: GuiFeatureImplementationBase
	{
		/// <summary>
		/// Static, so it is generated once per process and every LodSelection instance reports the
		/// same identifier.
		/// </summary>
		private static string vmId = Guid.NewGuid().ToString();
		public LodSelectionVM Vm { get; set; }

		public override string MainVMIdentifier { get { return vmId; } }

		public LodSelection(Autodesk.Revit.UI.UIApplication uiApp) : base(uiApp) { }

		/// <summary>
		/// A cancelled dialog returns false before any transaction is opened.
		/// </summary>
		public override bool Do()
		{
			bool result = ShowDialog();
			if (!result)
				return false;;

			if (!UpdateProject())
				return false;

			return true;
		}

		private void CreateViewList()
		{
			List<View> viewInstances = ElementIter.ViewInstances(UiDocument.Document);
			List<WPFAPI.ViewModels.SimpleItemVM> viewItems = new List<WPFAPI.ViewModels.SimpleItemVM>();
			foreach (View v in viewInstances)
			{
				// An item is built for every view, but only views for which HasViewDiscipline is
				// true are kept.
				WPFAPI.ViewModels.SimpleItemVM viewItem = new WPFAPI.ViewModels.SimpleItemVM(v.Name, v.Id.GetValue());
				if (v.HasViewDiscipline())
					viewItems.Add(viewItem);
			}

			viewItems.Sort();
			Vm.ViewItems = viewItems;
		}

		private bool ShowDialog()
		{
			LODSelectionWindow view = new LODSelectionWindow();
			Vm = new LodSelectionVM();
			// Must run after Vm is assigned, because it writes Vm.ViewItems, and before
			// InitRangeVm.
			CreateViewList();
			Vm.InitRangeVm();

			var show = WPFAPI.Views.Utils.WindowManager.Instance.ShowWindow(view, CreateDefaultWindowConfiguration(Vm));
			return show;
		}

		/// <summary>
		/// Only Modelbased_3D and oLod3 assign the subcategory names. For Blockwork or Schematic,
		/// the names keep whatever the caller passed in, which is empty on first use, so no
		/// subcategory matches later. For example, choosing oLod3 hides the Modelbased_3D
		/// subcategory name and shows the oLod3 one.
		/// </summary>
		private void SetTypeParameters(CRevElement ee, ref string subCategoryStringHide, ref string subCategoryStringShow)
		{
			if (Vm.LODSelection == RevitCommonUtils.LODLevel.Blockwork)
			{
				ee.TypeParameters.setValue(RevitCommonUtils.CSharedParamId.MCBlockWorkVisible, 1);
			}
			else if (Vm.LODSelection == RevitCommonUtils.LODLevel.Schematic)
			{
				ee.TypeParameters.setValue(RevitCommonUtils.CSharedParamId.MCBlockWorkVisible, 0);
			}
			else if (Vm.LODSelection == RevitCommonUtils.LODLevel.Modelbased_3D)
			{
				ee.TypeParameters.setValue(RevitCommonUtils.CSharedParamId.MCBlockGeometryVisible, 1);
				ee.TypeParameters.setValue(RevitCommonUtils.CSharedParamId.MCBlockWorkVisible, 0);
				subCategoryStringHide = RevitCommonUtils.CMcProductLODDefinitions.SubCategoryNameForLOD(RevitCommonUtils.LODLevel.oLod3);
				subCategoryStringShow = RevitCommonUtils.CMcProductLODDefinitions.SubCategoryNameForLOD(RevitCommonUtils.LODLevel.Modelbased_3D);
			}
			else if (Vm.LODSelection == RevitCommonUtils.LODLevel.oLod3)
			{
				ee.TypeParameters.setValue(RevitCommonUtils.CSharedParamId.MCBlockGeometryVisible, 1);
				ee.TypeParameters.setValue(RevitCommonUtils.CSharedParamId.MCBlockWorkVisible, 0);
				subCategoryStringHide = RevitCommonUtils.CMcProductLODDefinitions.SubCategoryNameForLOD(RevitCommonUtils.LODLevel.Modelbased_3D);
				subCategoryStringShow = RevitCommonUtils.CMcProductLODDefinitions.SubCategoryNameForLOD(RevitCommonUtils.LODLevel.oLod3);
			}
		}

		/// <summary>
		/// Returns true if any subcategory could not be set, and false for a null view. A
		/// template-controlled view flags an error once per subcategory, even where neither name
		/// matches.
		/// </summary>
		private bool SetVisibilityGraphics(View view, List<BuiltInCategory> cats, string subCategoryStringHide, string subCategoryStringShow)
		{
			bool err = false;
			if (view != null)
			{
				foreach (BuiltInCategory bic in cats)
				{
					Category cat = UiDocument.Document.Settings.Categories.get_Item(bic);
					CategoryNameMap subCats = cat.SubCategories;
					foreach (Category subcat in subCats)
					{
						if (view.NotControlledByTemplate())
						{
							try
							{
								if (string.CompareOrdinal(subcat.Name, subCategoryStringHide) == 0)
									view.SetCategoryHidden(subcat.Id, true);
								if (string.CompareOrdinal(subcat.Name, subCategoryStringShow) == 0)
									view.SetCategoryHidden(subcat.Id, false);
							}
							catch (Autodesk.Revit.Exceptions.ArgumentException)
							{
								// Revit rejected the change for this subcategory; the loop goes on
								// with the remaining subcategories.
								err = true;
							}
						}
						else
						{
							err = true;
						}
					}
				}
			}
			return err;
		}

		private bool UpdateProject()
		{
			bool err = false;
			// Parameter writes and visibility changes for the whole range share this one
			// transaction and are committed together.
			using (Transaction tr = new Transaction(this.UiDocument.Document, CRevString.localStr(70710, "LOD Selection")))
			{
				tr.Start();
				List<BuiltInCategory> cats = CRevCategory.supportedCategories(ViewDiscipline.Electrical);
				cats.AddRange(CRevCategory.supportedCategories(ViewDiscipline.Mechanical));
				cats.AddRange(CRevCategory.supportedCategories(ViewDiscipline.Plumbing));
				string subCategoryStringHide = string.Empty;
				string subCategoryStringShow = string.Empty;
				// The subcategory names are filled only while elements are processed, so a range
				// with no typed elements leaves them empty and the visibility pass changes
				// nothing.
				if (Vm.RangeVm.Range == RangeType.Project)
				{
					//Change LOD for the project
					List<Element> els = ElementIter.ElementInstances(UiDocument.Document, cats);
					foreach (Element e in els)
					{
						CRevElement el = new CRevElement(e);
						if (el.TypeElement != null)
						{
							SetTypeParameters(el, ref subCategoryStringHide, ref subCategoryStringShow);
						}
					}
					// Project range applies visibility to every view listed in the dialog, not
					// only the active view.
					foreach (WPFAPI.ViewModels.SimpleItemVM item in Vm.ViewItems)
					{
						View view = UiDocument.Document.GetElement(ElemId.Create(item.Id)) as View;

						err |= SetVisibilityGraphics(view, cats, subCategoryStringHide, subCategoryStringShow);

					}
				}
				else if (Vm.RangeVm.Range == RangeType.CurrentView)
				{
					//Handling of the Current View
					View view = UiDocument.Document.ActiveView;
					List<Element> els = ElementIter.ElementInstances(UiDocument.Document, cats, view.Id);
					foreach (Element e in els)
					{
						CRevElement el = new CRevElement(e);
						if (el.TypeElement != null)
						{
							SetTypeParameters(el, ref subCategoryStringHide, ref subCategoryStringShow);
						}
					}
					// A plain assignment is enough here, because only the active view is touched.
					err = SetVisibilityGraphics(view, cats, subCategoryStringHide, subCategoryStringShow);
				}
				else if (Vm.RangeVm.Range == RangeType.Group)
				{
					//Handling of the Group
					if (Vm.RangeVm.RangeListItems != null)
					{
						// Each selected view gets its own element pass, then its visibility pass.
						// The names set by an earlier view carry over to the next one.
						foreach (WPFAPI.ViewModels.SimpleItemVM item in Vm.RangeVm.RangeListItems)
						{
							View view = UiDocument.Document.GetElement(ElemId.Create(item.Id)) as View;
							List<Element> els = ElementIter.ElementInstances(UiDocument.Document, cats, view.Id);
							foreach (Element e in els)
							{
								CRevElement el = new CRevElement(e);
								if (el.TypeElement != null)
								{
									SetTypeParameters(el, ref subCategoryStringHide, ref subCategoryStringShow);
								}
							}
							err |= SetVisibilityGraphics(view, cats, subCategoryStringHide, subCategoryStringShow);
						}
					}
				}
				tr.Commit();
			}
			// The message comes after the commit, so changes that did succeed stay in the
			// document.
			if (err == true)
			{
				Interop.Utils.CRevUIUtils.errMsg(70712, "Could not change the LOD selection for one or many views. Please check that V/G settings are not locked.");
			}
			// Returns true whenever the transaction completes, even when some views reported
			// errors.
			return true;
		}
	}
}
