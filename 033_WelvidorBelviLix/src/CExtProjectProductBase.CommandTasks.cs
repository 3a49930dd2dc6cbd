using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
	public abstract partial class CExtProjectProductBase
	{
		/// <summary>
		/// Builds the product tree of the command's categories, starts building the dataset products of
		/// its part types (where it has any) beside it, and shows the dialog in one transaction named
		/// after the command: kept when the dialog is accepted, rolled back otherwise.
		/// </summary>
		private protected override bool performCommandTasks()
		{
			m_itemFactory = projectProductItemFactory;
			m_products = m_itemFactory.createProductTree(prductCategories.Select(c => (int)c).ToList());
			List<int> types = partTypes;
			if (types != null)
			{
				TaskScheduler scheduler = SynchronizationContext.Current != null ? TaskScheduler.FromCurrentSynchronizationContext() : TaskScheduler.Default;
				Task<List<CRevProjectItem>>.Factory.StartNew(datasetProductsCreation, types)
					.ContinueWith(datasetProductsCreationPostAction, scheduler);
			}
			using (Transaction transaction = new Transaction(m_document, transactionName))
			{
				transaction.Start();
				if (!showDialog())
				{
					transaction.RollBack();
					return false;
				}
				transaction.Commit();
				return true;
			}
		}
	}
}
