/*
 * Runs the dataset dialog as a small state machine: Content holds the current page, and every
 * command either swaps in a new page or sends an operation and returns to the status page. The
 * connection state shown comes from datasetRefFunc, which is read again on each return to status.
 * Operations leave only through the shared messenger; this class never changes the dataset itself.
 */
using System;
using System.IO;
using Welvidor.BelviLix.Common.Project;
using Welvidor.BelviLix.Features.Common.Utils;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.WPFAPI.Message;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// The dataset dialog: its page (status, create, select, export) chosen with the tool commands,
    /// and the operations it asks the dataset feature to run (a GenericMessage of
    /// DatasetManageOperation, whose Result the feature sets).
    /// </summary>
    public class DatasetManagementVM : WindowVM
    {
        /// <summary>
        /// May return null, which is shown as not connected with an empty name.
        /// </summary>
        private readonly Func<DatasetDocumentReference> datasetRefFunc;

        public DatasetManagementVM(Func<DatasetDocumentReference> datasetRefFunc)
        {
            this.datasetRefFunc = datasetRefFunc;
            // The parameter goes through Convert.ToInt32, so a view can pass the command as a
            // number or as a numeric string.
            ToolCommand = new RelayCommand(param => ExecuteToolCommand((DatasetManageCommand)Convert.ToInt32(param)));
            ShowStatus();
        }

        public CRevDatasetManagementContentVM Content
        {
            get => PropertyValue(() => Content);
            private set => SetPropertyValue(() => Content, value);
        }

        public RelayCommand ToolCommand { get; }

        public string Message
        {
            get => PropertyValue(() => Message);
            private set => SetPropertyValue(() => Message, value);
        }

        public bool ShowMessage
        {
            get => PropertyValue(() => ShowMessage);
            // The public setter lets the view hide the message again.
            set => SetPropertyValue(() => ShowMessage, value);
        }

        /// <summary>
        /// Shows a text (already localized) to the user.
        /// </summary>
        public void ShowLocalizedMessage(string message)
        {
            Message = message;
            ShowMessage = true;
        }

        private void ShowStatus()
        {
            DatasetDocumentReference dsref = datasetRefFunc();
            Content = new CRevDatasetStatusVM(dsref != null && dsref.IsConnected, dsref?.Reference?.Name ?? string.Empty);
        }

        private void ExecuteToolCommand(DatasetManageCommand command)
        {
            string browse = CRevString.localStr(66442, "Browse");
            switch (command)
            {
                // The Create and Export pages get CanOpen to test whether a chosen file can be
                // written.
                case DatasetManageCommand.Create:
                    Content = new CRevDatasetCreateVM(browse, string.Empty, CanOpen);
                    break;
                case DatasetManageCommand.Select:
                    Content = new CRevDatasetSelectVM(browse, string.Empty);
                    break;
                case DatasetManageCommand.Export:
                    Content = new CRevDatasetExportVM(browse, CanOpen);
                    break;
                // Disconnect needs no page: it is sent at once and the status page is rebuilt.
                case DatasetManageCommand.Disconnect:
                    Send(this, new DatasetManageOperation(DatasetOperationType.Disconnect));
                    ShowStatus();
                    break;
                case DatasetManageCommand.Apply:
                    // Nothing is sent, and the page stays, when there is no page or the page fails
                    // its own validation.
                    if (Content != null && Content.ValidateContent())
                    {
                        var create = Content as CRevDatasetCreateVM;
                        // The path is the select page's path, or the create page's path only when
                        // that page uses an external file; otherwise it is null.
                        string path = (Content as CRevDatasetSelectVM)?.DatasetPath.TextField ?? (create?.ExternalFile == true ? create.DatasetPath.TextField : null);
                        // the create page: an import makes the file's dataset the project's own; with no file the new dataset is the project's own
                        Send(this, create?.Import == true ? new DatasetManageOperation(DatasetOperationType.Import)
                            : create != null || !string.IsNullOrEmpty(path) ? new DatasetManageOperation(new DatasetReference(create == null || create.ExternalFile, path ?? string.Empty))
                            : new DatasetManageOperation(Content.Type));
                        ShowStatus();
                    }
                    break;
                case DatasetManageCommand.Cancel:
                    ShowStatus();
                    break;
            }
        }

        private static void Send(object sender, DatasetManageOperation operation)
        {
            Messenger.Default.Send(new GenericMessage<DatasetManageOperation>(sender, operation));
        }

        /// <summary>
        /// Whether an existing file can be opened for writing.
        /// </summary>
        private static bool CanOpen(string path)
        {
            try
            {
                // The file is opened for reading and writing and closed at once; a missing, locked
                // or read-only file throws, which gives false.
                using (File.Open(path, FileMode.Open, FileAccess.ReadWrite))
                    return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
