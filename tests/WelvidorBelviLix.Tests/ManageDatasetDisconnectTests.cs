/*
 * Runs the manage-dataset command on a project that starts connected, and checks that it ends
 * disconnected. The dialog is answered ahead of time through two static queues on the window type,
 * reached by reflection. A queued user action presses Disconnect through the dialog's view model,
 * and a queued answer of true closes it.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.UI;
using Welvidor.BelviLix;
using Welvidor.BelviLix.Common.Project;
using Welvidor.BelviLix.ViewModels;
using Welvidor.RevitCommonUtils;
using Xunit;

namespace WelvidorBelviLix.Tests
{
    public class ManageDatasetDisconnectTests
    {
        public ManageDatasetDisconnectTests() { StartedSession.Start(); }

        /// <summary>
        /// Manage dataset: the user presses Disconnect in the dialog and closes it; the project is
        /// then no longer connected to its dataset.
        /// </summary>
        [Fact]
        public void ManageDatasetDisconnectsTheProject()
        {
            var (document, dir) = StartedSession.LoadInFolder("file-dataset.txt");
            // The starting state is checked so that the final assertion shows a change made by the
            // command.
            Assert.True(new DatasetDocumentReference(document).IsConnected);

            var window = typeof(System.Windows.Window);
            ((Queue<Action<System.Windows.Window>>)window.GetField("UserActions").GetValue(null)).Enqueue(
                w => ((DatasetManagementVM)w.DataContext).ToolCommand.Execute((int)DatasetManageCommand.Disconnect));
            ((Queue<bool?>)window.GetField("Answers").GetValue(null)).Enqueue(true);
            var (result, message) = AddIn.Run(new CExtManageDataset(), document);

            Assert.Equal(Result.Succeeded, result);
            Assert.Equal(DatasetReferenceState.Disconnected, new DatasetDocumentReference(document).State);
        }
    }
}
