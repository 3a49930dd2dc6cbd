/*
 * Holds one selectable configuration entry with an id, header text, a main configuration folder
 * browser and a project override browser. OverrideStatusText shows the project browser's path
 * while IsProjectOverride is on, and DisabledText while it is off. It is recomputed when the flag
 * changes and whenever the project browser's text is modified. Only the two longer constructors
 * create the browsers and subscribe to the project browser's changes.
 */
using System;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    public class CRevSelectConfigurationFolderVM : VMBase
    {
        public CRevSelectConfigurationFolderVM(int id, string headerText, string disabledText)
        {
            Id = id;
            ConfFileHeaderText = headerText;

            // DisabledText must be assigned before IsProjectOverride below, because that setter
            // may copy it into OverrideStatusText.
            DisabledText = disabledText;
            IsSelected = false;
            IsProjectOverride = false;
            // If OverrideStatusText is still empty here, this assignment sets it to DisabledText
            // even though the flag stays false.
            IsProjectOverrideUIEnabled = false;
        }

        public CRevSelectConfigurationFolderVM(int id, string headerText, string buttonText, string disabledText)
            : this(id, headerText, disabledText)
        {
            ConfFileBrowser = new CRevBrowseEditAndButtonVM(buttonText);
            ProjectConfFileBrowser = new CRevBrowseEditAndButtonVM(buttonText);
            ProjectConfFileBrowser.TextFieldModified += this.OnProjectFolderModified;
        }

        public CRevSelectConfigurationFolderVM(int id, string headerText, string buttonText, CRevBrowseEditAndButtonVM.ValidationDelegate validationDelegate, string disabledText)
            : this(id, headerText, disabledText)
        {
            // Both browsers use the same validation delegate.
            ConfFileBrowser = new CRevBrowseEditAndButtonVM(buttonText, validationDelegate);
            ProjectConfFileBrowser = new CRevBrowseEditAndButtonVM(buttonText, validationDelegate);
            ProjectConfFileBrowser.TextFieldModified += this.OnProjectFolderModified;
        }

        public int Id { get; set; }

        public bool IsSelected
        {
            get => PropertyValue(() => IsSelected);
            set => SetPropertyValue(() => IsSelected, value);
        }

        public bool IsProjectOverrideUIEnabled
        {
            get => PropertyValue(() => IsProjectOverrideUIEnabled);
            set => SetPropertyValue(() => IsProjectOverrideUIEnabled, value);
        }

        public CRevBrowseEditAndButtonVM ConfFileBrowser { get; set; }

        public CRevBrowseEditAndButtonVM ProjectConfFileBrowser { get; set; }

        public string ConfFileHeaderText { get; set; }

        public string OverrideStatusText
        {
            get => PropertyValue(() => OverrideStatusText);
            set => SetPropertyValue(() => OverrideStatusText, value);
        }

        public string DisabledText { get; set; }

        public bool IsProjectOverride
        {
            get => PropertyValue(() => IsProjectOverride);

            set
            {
                var prevVal = IsProjectOverride;
                SetPropertyValue(() => IsProjectOverride, value);

                // The status is rewritten on a real change, or when it is still empty so the first
                // assignment fills it in. Repeating the same value otherwise leaves it alone.
                if (prevVal != value || string.IsNullOrEmpty(OverrideStatusText))
                {
                    if (IsProjectOverride)
                    {
                        // Needs ProjectConfFileBrowser, which only the browser-creating
                        // constructors set.
                        OverrideStatusText = ProjectConfFileBrowser.TextField;
                    }
                    else
                    {
                        OverrideStatusText = DisabledText;
                    }
                }
            }
        }

        /// <summary>
        /// Keeps the status in step with edits to the project folder path; both longer constructors
        /// subscribe it to TextFieldModified.
        /// </summary>
        protected virtual void OnProjectFolderModified(object sender, EventArgs e)
        {
            if (IsProjectOverride)
            {
                OverrideStatusText = ProjectConfFileBrowser.TextField;
            }
            else
            {
                OverrideStatusText = DisabledText;
            }
        }
    }
}
