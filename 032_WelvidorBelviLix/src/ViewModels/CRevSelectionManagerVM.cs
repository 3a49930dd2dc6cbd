using Welvidor.BelviLix.GUI.Interfaces;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Utils;
using System;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Input;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// View model for selection file manager.
    /// </summary>
    public class CRevSelectionManagerVM : VMBase
    {
        /// <summary>
        /// Backend element that uses the manager.
        /// </summary>
        IRevSelectionApplicableVM host;

        /// <summary>
        /// Localization source.
        /// </summary>
        IRevTextLocalization<SelectionUiTexts> localization;

        /// <summary>
        /// Whether selections have been changed since last save/load operation.
        /// </summary>
        bool selectionsChanged;

        /// <summary>
        /// Raised only when the assigned text differs from the previous value, so setting the same
        /// path again does not notify listeners.
        /// </summary>
        public event EventHandler TextFieldModified;

        #region Properties

        /// <summary>
        /// Property for OpenFIleResult-value (file path to open)
        /// </summary>
        public string OpenFileResult
        {
            get { return PropertyValue(() => OpenFileResult); }
            set { SetPropertyValue(() => OpenFileResult, value); }
        }

        /// <summary>
        /// Property for whether file-open operation was cancelled
        /// </summary>
        public bool OpenFileCancelled
        {
            get { return PropertyValue(() => OpenFileCancelled); }
            set { SetPropertyValue(() => OpenFileCancelled, value); }
        }

        /// <summary>
        /// Property for whether save-button is enabled
        /// </summary>
        public bool SaveEnabled
        {
            get { return PropertyValue(() => SaveEnabled); }
            set { SetPropertyValue(() => SaveEnabled, value); }
        }

        /// <summary>
        /// Property for whether saveAs-operation was cancelled
        /// </summary>
        public bool SaveAsCancelled
        {
            get { return PropertyValue(() => SaveAsCancelled); }
            set { SetPropertyValue(() => SaveAsCancelled, value); }
        }
      
        /// <summary>
        /// Property for saveAs-filepath that came from savefiledialog
        /// </summary>
        public string SaveAsResult
        {
            get { return PropertyValue(() => SaveAsResult); }
            set { SetPropertyValue(() => SaveAsResult, value); }
        }

        /// <summary>
        /// Whether warning should be shown to the user for saving
        /// </summary>
        public bool ShowSaveWarning
        {
            get { return PropertyValue(() => ShowSaveWarning); }
            set { SetPropertyValue(() => ShowSaveWarning, value); }
        }

        /// <summary>
        /// Whether error should be shown to the user for saving
        /// </summary>
        public bool ShowSaveError
        {
            get { return PropertyValue(() => ShowSaveError); }
            set { SetPropertyValue(() => ShowSaveError, value); }
        }

        /// <summary>
        /// Whether error should be shown to the user (shared for all operations)
        /// </summary>
        public bool ShowErrorMessage
        {
            get { return PropertyValue(() => ShowErrorMessage); }
            set { SetPropertyValue(() => ShowErrorMessage, value); }
        }

        /// <summary>
        /// Whether warning should be shown to the user that file already exists
        /// </summary>
        public bool ShowFileExistsWarning
        {
            get { return PropertyValue(() => ShowFileExistsWarning); }
            set { SetPropertyValue(() => ShowFileExistsWarning, value); }
        }

        /// <summary>
        /// User result from warning
        /// </summary>
        public MessageBoxResult WarningResult
        {
            get { return PropertyValue(() => WarningResult); }
            set { SetPropertyValue(() => WarningResult, value); }
        }

        /// <summary>
        /// Error message shown to the user.
        /// </summary>
        public string ErrorMessage
        {
            get { return PropertyValue(() => ErrorMessage); }
            set { SetPropertyValue(() => ErrorMessage, value); }
        }

        /// <summary>
        /// Load and Save button texts.
        /// </summary>
        public string ButtonLoadText
        {
            get { return PropertyValue(() => ButtonLoadText); }
            set { SetPropertyValue(() => ButtonLoadText, value); }
        }

        public string ButtonSaveText
        {
            get { return PropertyValue(() => ButtonSaveText); }
            set { SetPropertyValue(() => ButtonSaveText, value); }
        }

        public string ButtonSaveAsText
        {
            get { return PropertyValue(() => ButtonSaveAsText); }
            set { SetPropertyValue(() => ButtonSaveAsText, value); }
        }

        /// <summary>
        /// Header for the file selection box.
        /// </summary>
        public string HeaderTextField
        {
            get { return PropertyValue(() => HeaderTextField); }
            set { SetPropertyValue(() => HeaderTextField, value); }
        }

        /// <summary>
        /// Description for the file selection box.
        /// </summary>
        public string TextBlockText
        {
            get { return PropertyValue(() => TextBlockText); }
            set { SetPropertyValue(() => TextBlockText, value); }
        }

        /// <summary>
        /// Text view for the file selection.
        /// </summary>
        [RestorableProperty]
        public string TextField
        {
            get { return PropertyValue(() => TextField); }
            set
            {
                // The old value is read before the store so that the comparison reflects the real
                // change.
                string orig = PropertyValue(() => TextField);
                bool changed = (orig != value);
                SetPropertyValue(() => TextField, value);
                // Subscribers are invoked synchronously after the new value is already stored, so
                // handlers see the updated TextField.
                if (changed && TextFieldModified != null)
                    TextFieldModified(this, new System.EventArgs());
            }
        }

        /// <summary>
        /// Whether the text filed is read-only.
        /// </summary>
        public bool TextFieldReadOnly
        {
            get { return PropertyValue(() => TextFieldReadOnly); }
            set { SetPropertyValue(() => TextFieldReadOnly, value); }
        }

        /// <summary>
        /// Open/Close file browse dialog property.
        /// </summary>
        public bool OpenFileDialog
        {
            get { return PropertyValue(() => OpenFileDialog); }
            set { SetPropertyValue(() => OpenFileDialog, value); }
        }

        /// <summary>
        /// Open/Close saveAs browse dialog property.
        /// </summary>
        public bool OpenSaveAsDialog
        {
            get { return PropertyValue(() => OpenSaveAsDialog); }
            set { SetPropertyValue(() => OpenSaveAsDialog, value); }
        }

        public ICommand CommandLoad { get; set; }

        public ICommand CommandSave { get; set; }

        public ICommand CommandSaveAs { get; set; }

        public bool IsFilePathValidForLoad
        {
            get
            {
                string tmp;
                // Evaluated on every read, so the file system is hit each time a binding queries
                // this property.
                return ValidateSelectionFilePath(out tmp, true);
            }
        }

        #endregion
        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="hostVm">Backend element to which operations are applied.
        ///  Note that this has to be set up to notify about selection changes
        ///  by raising SelectionsChanged.</param>
        /// <param name="loc">Localization source.</param>
        public CRevSelectionManagerVM(IRevSelectionApplicableVM hostVm, IRevTextLocalization<SelectionUiTexts> loc)
        {
            host = hostVm;
            localization = loc;
            selectionsChanged = false;           

            // The flag only ever turns true here; it is cleared by a successful save, save-as,
            // load or an explicit reset.
            hostVm.SelectionsChanged += (sender, args) =>
            {
                selectionsChanged = true;
            };

            /// Initialize booleans that are used to communicate with GUI (MVVM pattern)
            OpenFileDialog = false;
            OpenSaveAsDialog = false;
            OpenFileCancelled = false;
            SaveAsCancelled = false;

            // Initialize button/file texts.
            TextFieldReadOnly = true;
            HeaderTextField = localization.GetUiText(SelectionUiTexts.Header);
            TextBlockText = localization.GetUiText(SelectionUiTexts.TextBlock);
            ButtonSaveText = localization.GetUiText(SelectionUiTexts.SaveButton);
            ButtonSaveAsText = localization.GetUiText(SelectionUiTexts.SaveAsButton);
            ButtonLoadText = localization.GetUiText(SelectionUiTexts.LoadButton);

            // Create commands
            CommandLoad = new RelayCommand(
                p => ExecuteLoadButtonCommand(),
                p => CanExecuteLoadButtonCommand());
            // The CanExecute delegates are queried repeatedly by WPF, so they must stay cheap and
            // free of side effects.
            CommandSave = new RelayCommand(
                p => ExecuteSaveButtonCommand(),
                p => CanExecuteSaveButtonCommand());
            CommandSaveAs = new RelayCommand(
                p => ExecuteSaveAsButtonCommand(),
                p => CanExecuteSaveAsButtonCommand());
        }

        #endregion
        #region Public methods

        /// <summary>
        /// Resets pending selections state.
        /// </summary>
        public void ResetPendingSelectionsStatus()
        {
            selectionsChanged = false;
        }

        /// <summary>
        /// Check whether selection file path is valid or not.
        /// </summary>
        /// <param name="errStr">String to store potential error message.</param>
        /// <param name="forLoad">If true, will verify that given filepath is valid for file-load operation (file must exists).</param>
        /// <returns>True if the path is valid.</returns>
        public bool ValidateSelectionFilePath(out string errStr, bool forLoad)
        {
            // Empty error text is the contract for a valid path; callers only show errStr when
            // false is returned.
            errStr = string.Empty;

            /// Both textField and internal variable can be used here.
            if (string.IsNullOrEmpty(TextField))
            {
                errStr = localization.GetUiText(SelectionUiTexts.FilePathError);
                return false;
            }

            string path = TextField;

            // Existence is checked only for loading; a save may target a file that does not exist
            // yet.
            if(forLoad && !File.Exists(path))
            {
                errStr = localization.GetUiText(SelectionUiTexts.FilePathError);
                return false;
            }

            // The extension test is case-sensitive and exact, so "a.XML" is rejected while "a.xml"
            // passes.
            string errorToUser = CheckValidPath(path, ".xml");
            if (!string.IsNullOrEmpty(errorToUser))
            {
                errStr = errorToUser;
                return false;
            }

            return true;
        }

        #endregion
        #region Command methods

        /// <summary>
        /// Actual save operation, to which activation the buttons command is bound to.
        /// </summary>
        public void ExecuteSaveButtonCommand()
        {
            /// Save currect XML
            host.SaveSelection(TextField);
            // Clearing the flag disables the Save command until the host reports another selection
            // change.
            selectionsChanged = false;
        }

        /// <summary>
        ///  Will restrict save operations when xml-filepath is wrongly defined.
        /// </summary>
        /// <returns>True if saving is allowed.</returns>
        public bool CanExecuteSaveButtonCommand()
        {
            // Save is refused while the view model is not in use, whatever the path or pending
            // state.
            if (!InUse)
                return false;

            string errStr;

            // Both conditions are needed: an unchanged selection or an invalid path each disable
            // Save; the error text is discarded here.
            bool HasPropertyChanged = selectionsChanged && ValidateSelectionFilePath(out errStr, false);

            return HasPropertyChanged;
        }

        /// <summary>
        /// Actual save-as operation, to which activation the buttons command is bound to.
        /// </summary>
        public void ExecuteSaveAsButtonCommand()
        {
            /// Open save as dialog and save xml to that path.
            OpenSaveAsDialog = true;

            /// Wait until specified file path is acquired.
            if (!SaveAsCancelled)
            {
                // Relies on the view having set SaveAsResult or SaveAsCancelled synchronously
                // while handling OpenSaveAsDialog = true.
                TextField = this.SaveAsResult;

                /// Save currect XML
                host.SaveSelection(TextField);
                selectionsChanged = false;
            }
            // Resetting to false lets the next true assignment register as a change and reopen the
            // dialog.
            OpenSaveAsDialog = false;
        }

        /// <summary>
        ///  Will always return true, user can always define path again.
        /// </summary>
        /// <returns>Always true.</returns>
        public bool CanExecuteSaveAsButtonCommand()
        {
            return true;
        }

        /// <summary>
        /// Actual load operation, to which activation the buttons command is bound to.
        /// </summary>
        public void ExecuteLoadButtonCommand()
        {
            /// Open file browsing dialog.
            OpenFileDialog = true;

            /// Wait until specified file path is acquired.
            if (!OpenFileCancelled)
            {
                // Relies on the view having filled OpenFileResult or OpenFileCancelled
                // synchronously when OpenFileDialog became true.
                TextField = this.OpenFileResult;

                string errStr;
                if (!ValidateSelectionFilePath(out errStr, true))
                {
                    ErrorMessage = errStr;
                    // Setting true then false raises two change notifications, so the view shows
                    // the message once and the flag is ready for the next error.
                    ShowErrorMessage = true;
                    ShowErrorMessage = false;

                    /// File is not valid, and load operation has to be aborted.
                    TextField = string.Empty;
                    // Returning here skips the final reset, so OpenFileDialog is cleared first to
                    // let the dialog reopen.
                    OpenFileDialog = false;
                    return;
                }

                /// Load XML and store selection data to storage to be used later on.
                bool loadIsSucceeded = host.LoadSelection(TextField);
                // A failed load clears the path so a bad file cannot be saved over by the Save
                // command.
                if (loadIsSucceeded)
                {
                    /// No pending selections anymore.
                    selectionsChanged = false;
                }
                else
                {
                    /// Selection load was not succesful, file is not correct.
                    TextField = string.Empty;
                }
            }
            OpenFileDialog = false;
        }

        /// <summary>
        ///  Load operation is always allowed.
        /// </summary>
        /// <returns>Always true.</returns>
        public bool CanExecuteLoadButtonCommand()
        {
            return true; // Always true in this case.
        }

        /// <summary>
        /// Checks that path is valid.
        /// </summary>
        /// <param name="path">File path.</param>
        /// <param name="extension">Accepted file extension.</param>
        /// <returns>Message describing the error to the user, or an empty string if the path is valid.</returns>
        private string CheckValidPath(string path, string extension)
        {
            try
            {
                // Check that directory exists
                string directoryPath = Path.GetDirectoryName(path);
                // GetDirectoryName returns an empty string or null for a bare file name, so a path
                // without a directory fails here.
                if (!Directory.Exists(directoryPath))
                {
                    return localization.GetUiText(SelectionUiTexts.DirNotExistsError);
                }

                // Check that filename is not empty.
                string filename = Path.GetFileName(path);
                // A path ending in a separator yields an empty file name, e.g. "C:\\data\\" gives
                // "".
                if (string.IsNullOrEmpty(filename))
                {
                    return localization.GetUiText(SelectionUiTexts.EmptyFileNameError);
                }

                // Check for correct file extension.
                string fileSuffix = Path.GetExtension(path);
                if (fileSuffix != extension)
                {
                    return localization.GetUiText(SelectionUiTexts.InvalidExtensionError);
                }
            }
            catch (Exception)
            {
                return localization.GetUiText(SelectionUiTexts.FilePathError);
            }

            return string.Empty;
        }
        #endregion

    }
}
