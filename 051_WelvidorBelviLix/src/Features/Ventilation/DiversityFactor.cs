/*
 * Lets the user enter a diversity factor in a dialog, then pick ducts and flex ducts, and writes
 * that value into the diversity factor shared parameter of each picked element inside one Revit
 * transaction. Do runs the steps in this order: dialog, then selection, then writes. Subclasses
 * can change the categories, prompt, transaction name, selection and write by overriding the
 * virtual members.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Features.Common;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.BelviLix.ViewModels;
using Welvidor.RevitCommonUtils;
using Welvidor.WPFAPI.Views.Utils;
using System;
using System.Collections.Generic;
using System.Windows;

namespace Welvidor.BelviLix.Features.Ventilation
{
	public class DiversityFactor : GuiFeatureImplementationBase
	{
		/// <summary>
		/// Created once per process and shared by all instances, so every DiversityFactor reports
		/// the same main view-model identifier.
		/// </summary>
		private static string vmId = Guid.NewGuid().ToString();

		public override string MainVMIdentifier
		{
			get
			{
				return DiversityFactor.vmId;
			}
		}

		/// <summary>
		/// A new list is built on each read, so a caller can change it without affecting later
		/// reads.
		/// </summary>
		protected virtual List<BuiltInCategory> Categories
		{
			get
			{
				List<BuiltInCategory> categories = new List<BuiltInCategory>();
				categories.Add(BuiltInCategory.OST_DuctCurves);
				categories.Add(BuiltInCategory.OST_FlexDuctCurves);
				return categories;
			}
		}

		protected virtual string SelectionText
		{
			get
			{
				return CRevString.localStr(67504, "Select a duct/ducts");
			}
		}

		protected virtual string TransactionText
		{
			get
			{
				return CRevString.localStr(67502, "Diversity");
			}
		}

		public DiversityFactor(UIApplication uiApp)
			: base(uiApp)
		{
		}

		public override bool Do()
		{
			DiversityFactorVM vm = new DiversityFactorVM();
			DiversityFactorWindow w = new DiversityFactorWindow();
			// If the dialog is not confirmed, the method returns false before any selection or
			// transaction happens.
			if (WindowManager.Instance.ShowWindow(w, base.CreateDefaultWindowConfiguration(vm)))
			{
				List<Element> list = null;
				List<CRevDetailedElement> list2 = null;
				list = SelectElements();
				if (list != null && list.Count > 0)
				{
					list2 = CRevElementFactory.convertToRevDetailElements(list, false);
				}
				using (Transaction transaction = new Transaction(base.UiDocument.Document, TransactionText))
				{
					transaction.Start();
					// A null or empty selection leaves list2 null, so the started transaction is
					// disposed without a commit and the method returns false.
					if (list2 == null)
					{
						return false;
					}
					foreach (CRevDetailedElement current in list2)
					{
						// Every selected element gets the same value entered in the dialog.
						SaveValue(current, vm.DiversityFactor.Value);
					}
					transaction.Commit();
				}
			}
			else
			{
				return false;
			}
			return true;
		}

		protected virtual List<Element> SelectElements()
		{
			CRevSelection cRevSelection = new CRevSelection(base.UiDocument);
			List<BuiltInCategory> categories = Categories;
			// The pick is limited to the categories from Categories, so overriding that list
			// changes what can be picked.
			cRevSelection.filter.addRule(new CRevCategoryFilterRule(categories));
			return cRevSelection.selectElements(default(PreSelectionMode), SelectionText);
		}

		protected virtual bool SaveValue(CRevDetailedElement elem, double val)
		{
			// The value is written through the shared parameter id, and the returned bool comes
			// from setValue.
			return ((Welvidor.BelviLix.Common.Element.ElementBase)elem).Parameters.setValue<double>(CSharedParamId.DiversityFactor, val);
		}
	}
}
