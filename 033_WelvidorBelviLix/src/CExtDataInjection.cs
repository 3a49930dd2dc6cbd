/*
 * Runs an injectable supplied by a subclass against a target element inside one Revit transaction.
 * performCommandTasks fetches the injectable, starts a transaction named by transactionText, calls
 * injectTo on targetElement and commits. It returns the injection result, or false when nothing is
 * fetched or the commit fails.
 */
using System;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Command;
using Welvidor.BelviLix.Interfaces;

namespace Welvidor.BelviLix
{
	[ARevDatasetDemandAttribute(false)]
	[TransactionAttribute(TransactionMode.Manual)]
	[JournalingAttribute(JournalingMode.NoCommandData)]
	public abstract class CExtDataInjection : CExtBaseCommand
	{
		private Element target;

		private protected abstract IRevMCInjectable fetchInjectable();

		private protected abstract string transactionText { get; }

		private protected override bool performCommandTasks()
		{
			Transaction trans = null;
			IRevMCInjectable injectable = fetchInjectable();
			bool result;
			// With no injectable, returns false without opening a transaction.
			if (injectable == null)
			{
				result = false;
			}
			else
			{
				try
				{
					trans = new Transaction(m_document);
					trans.Start(transactionText);
					bool injected = injectable.injectTo(targetElement);
					// If the commit does not report Committed, the method returns false even when
					// injectTo succeeded, and the injectable is not disposed.
					if (trans.Commit() != TransactionStatus.Committed)
					{
						GC.KeepAlive(this);
						result = false;
					}
					else
					{
						try
						{
							IDisposable disposable = injectable as IDisposable;
							disposable?.Dispose();
						}
						finally
						{
							GC.KeepAlive(this);
						}
						result = injected;
					}
				}
				finally
				{
					trans?.Dispose();
				}
			}
			return result;
		}

		private protected override void finishCommand()
		{
		}

		/// <summary>
		/// Backed by the private field, which stays null unless something sets it.
		/// </summary>
		private protected virtual Element targetElement
		{
			get
			{
				return target;
			}
			set
			{
				target = value;
			}
		}
	}
}
