using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// The eKlimax export dialog: export or clear the marks, the range of elements (1 visible on
    /// screen, 2 on screen, 3 network limited, 4 network, 5 duct branch, 6 project), the target
    /// file, the position name prefix, and the messages shown after a failed export.
    /// </summary>
    public class EKlimaxExportVM : WindowVM
    {
        public EKlimaxExportVM(string browseButtonText, bool preselection)
        {
            TargetFileBrowser = new CRevBrowseEditAndButtonVM(browseButtonText);
            HasPreselection = preselection;
            Operation = (int)EKlimaxOperation.ExportEklimax;
            Range = 2;
            NamePrefix = string.Empty;
        }

        public bool HasPreselection { get; }

        public int Operation
        {
            get => PropertyValue(() => Operation);
            set => SetPropertyValue(() => Operation, value);
        }

        public int Range
        {
            get => PropertyValue(() => Range);
            set => SetPropertyValue(() => Range, value);
        }

        public CRevBrowseEditAndButtonVM TargetFileBrowser { get; }

        public string NamePrefix
        {
            get => PropertyValue(() => NamePrefix);
            set => SetPropertyValue(() => NamePrefix, value);
        }

        public bool UsePartNumbers
        {
            get => PropertyValue(() => UsePartNumbers);
            set => SetPropertyValue(() => UsePartNumbers, value);
        }

        public string FileErrorText
        {
            get => PropertyValue(() => FileErrorText);
            set => SetPropertyValue(() => FileErrorText, value);
        }

        /// <summary>
        /// Set true to show the file error message, then false again.
        /// </summary>
        public bool ShowFileError
        {
            get => PropertyValue(() => ShowFileError);
            set => SetPropertyValue(() => ShowFileError, value);
        }

        /// <summary>
        /// Set true to show where the DIN data was written, then false again.
        /// </summary>
        public bool ShowDinInfo
        {
            get => PropertyValue(() => ShowDinInfo);
            set => SetPropertyValue(() => ShowDinInfo, value);
        }
    }
}
