/*
 * Base for commands that work on project products. Subclasses provide categories, an item factory,
 * a transaction name and a dialog, and they may override partTypes and how dataset products are
 * applied. datasetProductsCreation turns a list of product ids into a product tree through
 * m_itemFactory. datasetProductsCreationPostAction then passes a finished task's result to
 * applyDatasetProducts.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.UI;
using Welvidor.BelviLix;
using Welvidor.BelviLix.Command;
using Welvidor.BelviLix.Interfaces;
using Welvidor.BelviLix.Services;
using Welvidor.BelviLix.ViewModels;

namespace Welvidor.BelviLix
{
	public abstract partial class CExtProjectProductBase : CExtBaseCommand
	{
		private protected List<CRevProjectItem> m_products;

		private protected List<CRevProjectItem> m_datasetProducts;

		private CRevProjectProductItemFactory m_itemFactory;

		private protected abstract List<BuiltInCategory> prductCategories { get; }

		private protected abstract CRevProjectProductItemFactory projectProductItemFactory { get; }

		private protected abstract string transactionName { get; }

		/// <summary>
		/// Null unless a subclass overrides it.
		/// </summary>
		private protected virtual List<int> partTypes => null;

		private protected virtual void applyDatasetProducts(List<CRevProjectItem> products)
		{
			m_datasetProducts = products;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private protected abstract bool showDialog();

		private List<CRevProjectItem> datasetProductsCreation(object data)
		{
			List<int> productIds = null;
			productIds = data as List<int>;
			// Any other argument type, including null, throws ArgumentException before
			// m_itemFactory is touched. m_itemFactory must already be set.
			if (productIds == null)
			{
				throw new ArgumentException("data must be type of List<int>");
			}
			List<CRevProjectItem> productTree = m_itemFactory.createProductTree(productIds);
			GC.KeepAlive(this);
			return productTree;
		}

		private void datasetProductsCreationPostAction(Task<List<CRevProjectItem>> task)
		{
			// task.Result waits for the task and, if the task failed, rethrows the failure as an
			// AggregateException.
			applyDatasetProducts(task.Result);
			GC.KeepAlive(this);
		}
	}
}
