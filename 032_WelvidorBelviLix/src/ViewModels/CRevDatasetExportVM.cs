/*
 * Backs the Export page of dataset management with a single editable export path, validated
 * against the file system and completed with a .mrv extension. ValidateContent sets the
 * overwrite-warning and not-accessible flags as a side effect. The path editor calls it on every
 * modification, so the flags follow the text as it changes.
 */
using System;
using System.IO;
using System.Windows.Controls;

namespace Welvidor.BelviLix.ViewModels
{
    public class CRevDatasetExportVM : CRevDatasetManagementContentVM
    {
        private readonly Func<string, bool> fileAccess;

        public CRevDatasetExportVM(
            string btnText,
            Func<string, bool> fileAccess)
            : base(DatasetOperationType.Export)
        {
            this.fileAccess = fileAccess;

            ExportPath = new CRevBrowseEditAndButtonVM(btnText);
            ExportPath.TextFieldReadOnly = false;
            ExportPath.TextFieldModified += (sender, args) =>
            {
                // Completion runs only on a valid path. A new path needs only an existing parent
                // folder, so "C:\out\report" becomes "C:\out\report.mrv". An accessible existing
                // "report.csv" would become "report.csv.mrv".
                if (!this.ValidateContent())
                {
                    return;
                }

                if (!ExportPath.TextField.EndsWith(
                        ".mrv",
                        StringComparison.CurrentCultureIgnoreCase))
                {
                    var attachedStr = ExportPath.TextField.EndsWith(".")
                                          ? "mrv"
                                          : ".mrv";
                    ExportPath.TextField += attachedStr;
                }
            };
        }

        public CRevBrowseEditAndButtonVM ExportPath
        {
            get => PropertyValue(() => ExportPath);
            private set => SetPropertyValue(() => ExportPath, value);
        }

        public bool ShowFileOverWriteWarning
        {
            get => PropertyValue(() => ShowFileOverWriteWarning);
            private set => SetPropertyValue(() => ShowFileOverWriteWarning, value);
        }

        public bool ShowNotAccessibleError
        {
            get => PropertyValue(() => ShowNotAccessibleError);
            private set => SetPropertyValue(() => ShowNotAccessibleError, value);
        }

        public override bool ValidateContent()
        {
            // An existing file passes only when fileAccess accepts it, and the result picks which
            // of the two flags is shown.
            if (File.Exists(ExportPath.TextField))
            {
                var accessible = this.fileAccess(ExportPath.TextField);

                this.ShowFileOverWriteWarning = accessible;
                this.ShowNotAccessibleError = !accessible;
                return accessible;
            }

            // For a new file both flags are cleared, and the path must be non-empty with an
            // existing parent folder.
            this.ShowFileOverWriteWarning = false;
            this.ShowNotAccessibleError = false;
            if (string.IsNullOrEmpty(ExportPath.TextField))
            {
                return false;
            }

            var folderName = Path.GetDirectoryName(ExportPath.TextField);
            if (string.IsNullOrEmpty(folderName) || !Directory.Exists(folderName))
            {
                return false;
            }

            return true;
        }
    }
}
