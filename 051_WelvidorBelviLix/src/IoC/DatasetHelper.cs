using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Project;
using Welvidor.BelviLix.Features.Common;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.WPFAPI.Message;
using System;

namespace Welvidor.BelviLix.IoC
{
    /// <summary>
    /// Part 7/9!
    /// 
    /// Helper class to facilitate purging and initialization of dataset in situations where Revit interface has become invisible / unavailable.
    /// </summary>
    internal sealed class DatasetHelper	
	{

		/// <summary>
		/// Static ctor.
		/// Creates a singleton of this class..
		/// </summary>
		static DatasetHelper()
		{
			// The static constructor runs on first use of the type. The field keeps the single
			// instance alive as the message recipient.
			instance = new DatasetHelper();
		}


		/// <summary>
		/// Ctor.
		/// </summary>
		private DatasetHelper()
		{
			using (new MTraceFunc("DatasetHelper.ctor")) {
				EventHandler eh = (o, ea) => {

					// Subscribing is deferred until the add-in is active, because handling a
					// message uses MCREVInteropModule.activeAddIn.UIApp.
					Messenger.Default.Register<GenericMessage<DatasetOperation>>(this, OnDatasetOperation);

				};

				// If the add-in is already active, this registers at once. Otherwise it waits for
				// the initialization event, so registration happens exactly once either way.
				if (MCREVInteropModule.activeAddIn == null) {
					MTrace.WriteLine(MTrace.Note, "Subscribe to event MCREVInteropModule.applicationInitialized");
					MCREVInteropModule.applicationInitialized += eh;
				}
				else {
					MTrace.WriteLine(MTrace.Note, "Directly initialize");
					eh(MCREVInteropModule.activeAddIn, EventArgs.Empty);
				}
			}
		}


		/// <summary>
		/// Handles purging & initializing the datasets.
		/// Similar to the commands but without handling UI and thus, we must take care of transactions.
		/// </summary>
		/// <param name="doc"></param>
		private void ManageDataset(Document doc)
		{
			// The transaction is handed to Do, which owns its use. The using block disposes it
			// however Do returns or throws.
			using (Transaction t = new Transaction(doc)) {
				ManageDataset mcmd = new ManageDataset(MCREVInteropModule.activeAddIn.UIApp);
				if (mcmd == null) {
					return;
				}

				mcmd.Do(t);
			}
		}


		/// <summary>
		/// Receives dataset digest signals and dispatches the action.
		/// 
		/// Note. We ignore application/ current document argument on purpose, clients are expected to use MCREVInteropModule.activeAddIn.UIApp - and everything should be ok.
		/// </summary>
		/// <param name="msg">Message.</param>
		private void OnDatasetOperation(GenericMessage<DatasetOperation> msg)
		{
			if (msg != null) {
				// Only ManageDataset operations are acted on. Other operation IDs are ignored.
				if (msg.Content.Id == DatasetOperationId.ManageDataset) {
					ManageDataset(msg.Content.Document);
				}
			}
		}
		/// <summary>
		/// Sole singleton instance.
		/// </summary>
		private static DatasetHelper instance;
	}
}
