using Welvidor.BelviLix.Common.Element;
using Welvidor.BelviLix.Utils;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// Base of the element link windows: the error message they show (ShowErrorMessage set true,
    /// then false, shows ErrorMessage once), link errors turned into texts, and whether the window
    /// takes input (not while Revit runs a pick).
    /// </summary>
    internal abstract class ElementLinkVM : WindowVM
    {
        private readonly ILinkErrorTextTranslator translator;

        protected ElementLinkVM(ILinkErrorTextTranslator translator)
        {
            this.translator = translator;
            IsWindowEnabled = true;
        }

        public bool IsWindowEnabled
        {
            get => PropertyValue(() => IsWindowEnabled);
            set => SetPropertyValue(() => IsWindowEnabled, value);
        }

        public string ErrorMessage
        {
            get => PropertyValue(() => ErrorMessage);
            set => SetPropertyValue(() => ErrorMessage, value);
        }

        public bool ShowErrorMessage
        {
            get => PropertyValue(() => ShowErrorMessage);
            set => SetPropertyValue(() => ShowErrorMessage, value);
        }

        /// <summary>
        /// Shows the text of a link error.
        /// </summary>
        protected void HandleLinkError(LinkErrorCodes errorCode)
        {
            ErrorMessage = translator?.GetErrorText(errorCode) ?? errorCode.ToString();
            ShowErrorMessage = true;
            ShowErrorMessage = false;
        }
    }
}
