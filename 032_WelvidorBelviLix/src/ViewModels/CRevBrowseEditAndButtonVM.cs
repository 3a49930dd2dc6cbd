using System;
using System.Windows.Input;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// Contract for a text field with a button beside it; null widths leave sizing to the view.
    /// </summary>
    public interface IRevEditAndButtonVM
    {
        /// <summary>
        /// Gets or sets the text.
        /// </summary>
        String TextField
        { get; set; }

        /// <summary>
        /// Gets or sets the button text.
        /// </summary>
        String ButtonText
        { get; set; }

        /// <summary>
        /// Gets or sets the button command.
        /// </summary>
        ICommand ButtonCommand
        { get; set; }
        
        Int32? TextWidth
        { get; set; }

        Int32? ButtonWidth
        { get; set; }

        Boolean IsTextBoxTransparent
        { get; set; }
        
        /// <summary>
        /// Perform a validation to the text input.
        /// </summary>
        /// <param name="errStr">Error description.</param>
        /// <returns>True if input is valid. False otherwise.</returns>
        Boolean ValidateValue(out String errStr);
    }

    /// <summary>
    /// A view model for an STEdit control with a browse button on its right side.
    /// </summary>
    public class CRevBrowseEditAndButtonVM : VMBase, IRevEditAndButtonVM, ICloneable
    {
        #region Types
        public delegate Boolean ValidationDelegate(String val, out String err);
        #endregion Types

        #region Events
        public event EventHandler BrowseAccepted;
        public event EventHandler TextFieldModified;
        #endregion Events

        #region Properties
        /// <summary>
        /// A null validator accepts every browse result.
        /// </summary>
        Func<string, bool> browseResultValidation;
        public Func<string, bool> BrowseResultValidation
        {
            get { return browseResultValidation ?? (res => true); }
            set { browseResultValidation = value; }
        }

        /// <summary>
        /// Returns a flag whether the dialog was cancelled or not.
        /// </summary>
        public Boolean BrowseCancelled
        {
            get => PropertyValue(() => BrowseCancelled);
            set => SetPropertyValue(() => BrowseCancelled, value);
        }

        public String BrowseResult
        {
            get => PropertyValue(() => BrowseResult);
            set => SetPropertyValue(() => BrowseResult, value);
        }

        public String ButtonText
        {
            get => PropertyValue(() => ButtonText);
            set => SetPropertyValue(() => ButtonText, value);
        }

        public String FileFilter
        {
            get => PropertyValue(() => FileFilter);
            set => SetPropertyValue(() => FileFilter, value);
        }

        public String Title
        {
            get => PropertyValue(() => Title);
            set => SetPropertyValue(() => Title, value);
        }

        public ValidationDelegate ValueValidation
        { get; set; }

        public Int32? ButtonWidth
        {
            get => PropertyValue(() => ButtonWidth);
            set => SetPropertyValue(() => ButtonWidth, value);
        }

        public Int32? TextWidth
        {
            get => PropertyValue(() => TextWidth);
            set => SetPropertyValue(() => TextWidth, value);
        }

        public String TextField
        {
            get => PropertyValue(() => TextField);
            set
            {
                // The old value is read before storing, so TextFieldModified fires only on a real
                // change.
                String old = PropertyValue(() => TextField);
                Boolean changed = (old != value);
                SetPropertyValue(() => TextField, value);
                if (changed && TextFieldModified != null)
                    TextFieldModified(this, new EventArgs());

                // Validate the value.
                if (ValueValidation != null)
                    ForceValidation();
            }
        }

        /// <summary>
        /// Property that tells whether the input is directly editable.
        /// </summary>
        public Boolean TextFieldReadOnly
        {
            get => PropertyValue(() => TextFieldReadOnly);
            set => SetPropertyValue(() => TextFieldReadOnly, value);
        }

        /// <summary>
        /// Set true then false to signal the view to show the browse dialog; the view must handle
        /// it synchronously.
        /// </summary>
        public Boolean OpenDialog
        {
            get => PropertyValue(() => OpenDialog);
            set => SetPropertyValue(() => OpenDialog, value);
        }

        /// <summary>
        /// Updated only in OnValidate; while false, browsing starts from the computer folder.
        /// </summary>
        private Boolean isTextValid;

        public Boolean IsTextBoxTransparent
        {
            get => PropertyValue(() => IsTextBoxTransparent);
            set => SetPropertyValue(() => IsTextBoxTransparent, value);
        }

        public ICommand ButtonCommand
        { get; set; }
        #endregion Properties

        #region Methods
        /// <summary>
        /// costructor.
        /// </summary>
        /// <param name="buttonText">text on button.</param>
        public CRevBrowseEditAndButtonVM(String buttonText)
            : base()
        {
            OpenDialog = false;
            BrowseCancelled = false;
            TextFieldReadOnly = true;
            IsTextBoxTransparent = false;
            isTextValid = false;
            ButtonText = buttonText;
            ButtonCommand = new RelayCommand
                (
                    p => ExecuteButtonCommand(),
                    p => CanExecuteButtonCommand()
                );
        }

        /// <summary>
        /// costructor.
        /// </summary>
        /// <param name="buttonText">text on button.</param>
        /// <param name="validationDelegate">validation for the text input.</param>
        public CRevBrowseEditAndButtonVM(String buttonText, ValidationDelegate validationDelegate)
            : this(buttonText)
        {
            ValueValidation = validationDelegate;
        }

        /// <summary>
        /// costructor.
        /// </summary>
        /// <param name="buttonText">text on button.</param>
        /// <param name="buttonCommand">command to execute when button is pressed.</param>
        public CRevBrowseEditAndButtonVM(String buttonText, RelayCommand buttonCommand)
        {
            OpenDialog = false;
            BrowseCancelled = false;
            TextFieldReadOnly = true;
            IsTextBoxTransparent = false;
            isTextValid = false;
            ButtonText = buttonText;
            ButtonCommand = buttonCommand;
        }

        public virtual Object Clone()
        {
            // ButtonText must be non-null. Events, browse settings, widths and the command are not
            // copied to the clone.
            CRevBrowseEditAndButtonVM ret = new CRevBrowseEditAndButtonVM((String)ButtonText.Clone());
            if (!String.IsNullOrEmpty(TextField))
                ret.TextField = (String)TextField.Clone();
            if (ValueValidation != null)
                ret.ValueValidation = ValueValidation;
            ret.TextFieldReadOnly = TextFieldReadOnly;
            return ret;
        }

        public void ForceOpenBrowseEditWindow()
        {
            ExecuteButtonCommand();
        }

        /// <summary>
        /// Executed when the button is pressed.
        /// 
        /// The method simulates a dialog loop, where to break away from the loop you have to select a valid result or cancel.
        /// </summary>
        protected virtual void ExecuteButtonCommand()
        {
            // Repeats the dialog until the result passes BrowseResultValidation or is cancelled; a
            // validator that never accepts keeps looping until cancel.
            Boolean cnt = true;
            // Saved before the field is replaced with the start folder, so a cancel restores it.
            String oldVal = TextField;
            // No text in field or invalid value will cause the open folder to be the current computer folder.
            if (!isTextValid)
                TextField = Environment.GetFolderPath(Environment.SpecialFolder.MyComputer);
            while (cnt)
            {
                OpenDialog = true;      // Property to be picked by the dialog of the controller
                OpenDialog = false;
                if (BrowseCancelled)
                {
                    TextField = oldVal; // Restore the value to the one prior to the browse
                    return;
                }

                if (BrowseResultValidation(BrowseResult))
                {
                    TextField = BrowseResult;
                    if (BrowseAccepted != null)
                        BrowseAccepted(this, new EventArgs());
                    cnt = false;
                }
            }
        }

        /// <summary>
        /// Returns a flag whether the command can be executed or not.
        /// </summary>
        protected virtual Boolean CanExecuteButtonCommand()
        {
            return true;
        }

        protected override String OnValidate(String propertyName)
        {
            // Only TextField gets custom validation; other properties go to the base class.
            if (!String.Equals(propertyName, "TextField", StringComparison.Ordinal))
                return base.OnValidate(propertyName);
            String ret = null;
            isTextValid = ValidateValue(out ret);
            return ret;
        }

        /// <summary>
        /// Perform a validation to the text input.
        /// </summary>
        /// <param name="errStr">Error description.</param>
        /// <returns>True if input is valid. False otherwise.</returns>
        public virtual bool ValidateValue(out String errStr)
        {
            // Starts from an empty error, so a missing validator means the text is valid.
            errStr = String.Empty;
            Boolean ret = true;

            if (ValueValidation != null && !ValueValidation(TextField, out errStr))
                ret = false;

            return ret;
        }

        /// <summary>
        /// Force validation to happen. Used when some external condition affecting the validation has changed.
        /// </summary>
        public void ForceValidation()
        {
            NotifyPropertyChanged("TextField");
        }
        #endregion Methods
    }
}
