/*
 * Holds the bindable state of one symbol selection entry: an id, a header, a labelled text field,
 * an optional checkbox, a button command and a preview image. Header, PreviewImage, TextFieldValue
 * and IsCheckedOption are marked with RestorableProperty. The other properties are set by the
 * constructor or by callers.
 */
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Utils;
using System.Drawing;
using System.Windows.Input;

namespace Welvidor.BelviLix.ViewModels
{
    public class CRevSymbolSelectionVM : VMBase
    {
        public CRevSymbolSelectionVM(int id, string header, string textFieldName)
        {
            Id = id;
            Header = header;
            TextFieldName = textFieldName;
            // By default the option checkbox is hidden and unchecked, while the button and the
            // text field are enabled.
            OptionName = string.Empty;
            ShowOption = false;
            IsCheckedOption = false;
            EnableButton = true;
            EnableTextField = true;
            TextFieldValue = string.Empty;
            // The preview starts as a new 1024 by 1024 bitmap, so PreviewImage is not null right
            // after construction.
            PreviewImage = new Bitmap(1024, 1024);
        }

        [RestorableProperty]
        public string Header
        {
            get { return PropertyValue(() => Header); }
            set { SetPropertyValue(() => Header, value); }
        }

        [RestorableProperty]
        public Image PreviewImage
        {
            get { return PropertyValue(() => PreviewImage); }
            set { SetPropertyValue(() => PreviewImage, value); }
        }

        public string TextFieldName
        {
            get { return PropertyValue(() => TextFieldName); }
            set { SetPropertyValue(() => TextFieldName, value); }
        }

        [RestorableProperty]
        public string TextFieldValue
        {
            get { return PropertyValue(() => TextFieldValue); }
            set { SetPropertyValue(() => TextFieldValue, value); }
        }

        public string OptionName
        {
            get { return PropertyValue(() => OptionName); }
            set { SetPropertyValue(() => OptionName, value); }
        }

        [RestorableProperty]
        public bool IsCheckedOption
        {
            get { return PropertyValue(() => IsCheckedOption); }
            set { SetPropertyValue(() => IsCheckedOption, value); }
        }

        public bool ShowOption
        {
            get { return PropertyValue(() => ShowOption); }
            set { SetPropertyValue(() => ShowOption, value); }
        }

        public bool EnableButton
        {
            get { return PropertyValue(() => EnableButton); }
            set { SetPropertyValue(() => EnableButton, value); }
        }

        /// <summary>
        /// Id is only stored and notified here; nothing else in this class reads it.
        /// </summary>
        public int Id
        {
            get { return PropertyValue(() => Id); }
            set { SetPropertyValue(() => Id, value); }
        }

        public bool EnableTextField
        {
            get { return PropertyValue(() => EnableTextField); }
            set { SetPropertyValue(() => EnableTextField, value); }
        }

        /// <summary>
        /// A plain auto-property with no change notification, so a binding sees the command only if
        /// it is assigned before the binding reads it.
        /// </summary>
        public ICommand ButtonCommand { get; set; }
    }
}
