/*
 * Description tool command built on CExtProjectProductBase. It supplies the product categories, a
 * description-specific item factory and a localized transaction name. It opens the description
 * manager window over the singleton CRevDescriptionsManageVM and calls finish on that view model
 * when the command finishes.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Command;
using Welvidor.BelviLix.Services;
using Welvidor.BelviLix.ViewModels;
using Element = Autodesk.Revit.DB.Element;

namespace Welvidor.BelviLix
{
	[JournalingAttribute(JournalingMode.NoCommandData)]
	[TransactionAttribute(TransactionMode.Manual)]
	[ARevIgnoreViewCheckingAttribute(true)]
	[ARevDatasetDemandAttribute(false)]
	[CommandIdAttribute(CommandId.DescriptionTool)]
	public class CExtDescriptionTool : CExtProjectProductBase
	{
		private protected CRevDescription m_descriptions;

		/// <summary>
		/// Set once per type in the static constructor and passed to ShowWindow as the window's
		/// view-model id.
		/// </summary>
		private protected static string m_VmId;

		private protected override CRevProjectProductItemFactory projectProductItemFactory
		{
			get
			{
				// Returns a new factory on every read. That factory's constructor resets the
				// shared CRevDescriptionValueProvider, so each read clears the provider.
				return new CRevDscProjectProductItemFactory(m_document);
			}
		}

		private protected override List<BuiltInCategory> prductCategories => CExtProjectProductCategories.products();

		/// <summary>Shows the description manager over the shared descriptions view model.</summary>
		private protected override bool showDialog()
		{
			return Welvidor.WPFAPI.Views.Utils.WindowManager.Instance.ShowWindow(new GUI.Views.DescriptionManageWindow(), CRevDescriptionsManageVM.instance, m_VmId, true);
		}

		private protected override string transactionName
		{
			get
			{
				string result = CRevString.localStr(32002, "Description tool");
				GC.KeepAlive(this);
				return result;
			}
		}

		private protected IList<CRevProjectItem> products
		{
			get
			{
				// Exposes the base class's m_products list itself, not a copy.
				return m_products;
			}
		}

		private protected CRevDescription descriptions
		{
			get
			{
				return m_descriptions;
			}
		}

		private protected override void finishCommand()
		{
			CRevDescriptionsManageVM.instance.finish();
			GC.KeepAlive(this);
		}

		static CExtDescriptionTool()
		{
			Guid guid = Guid.NewGuid();
			m_VmId = guid.ToString();
		}
	}
}
