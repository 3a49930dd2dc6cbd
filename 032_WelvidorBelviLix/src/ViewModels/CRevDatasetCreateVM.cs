/*
 * Backs the Create page of dataset management, holding a target dataset path, an optional import
 * source path, and flags for using an external file and for importing. ValidateContent runs three
 * checks in order: target path, import path when Import is on, then a same-file conflict. Each
 * check also sets the warning and error flags the view shows. The target path editor re-validates
 * on every modification and appends a .mrv extension once the path passes.
 */
using System;
using System.IO;
using System.Windows.Controls;

namespace Welvidor.BelviLix.ViewModels
{
    public class CRevDatasetCreateVM : CRevDatasetManagementContentVM
    {
        /// <summary>
        /// Given an existing file's path, returns whether it is accessible; the result chooses
        /// between ShowFileOverWriteWarning and ShowNotAccessibleError.
        /// </summary>
        private readonly Func<string, bool> fileAccess;

        public CRevDatasetCreateVM(
            string btnText,
            string defPath,
            Func<string, bool> fileAccess)
            : base(DatasetOperationType.Create)
        {
            this.fileAccess = fileAccess;
            DatasetPath = new CRevBrowseEditAndButtonVM(btnText)
            {
                TextField = defPath ?? string.Empty,
            };
            // The target path is editable, while ImportPath below has read-only text.
            DatasetPath.TextFieldReadOnly = false;
            DatasetPath.TextFieldModified += (sender, args) =>
            {
                // Extension completion applies only to external files and only once the path
                // validates, so an invalid partial path is left as typed.
                if (!this.ExternalFile)
                {
                    return;
                }

                if (!this.ValidateExFilePath())
                {
                    return;
                }

                // True when TextField does not end in .mrv, ignoring case; a null TextField gives
                // a null result, which is not true, so nothing is appended. If this assignment
                // raises TextFieldModified again, the new text already ends in .mrv and the
                // handler stops there.
                if (!DatasetPath.TextField?.EndsWith(
                        ".mrv",
                        StringComparison.CurrentCultureIgnoreCase) == true)
                {
                    // Example: "set." becomes "set.mrv", "set" becomes "set.mrv", and "set.txt"
                    // becomes "set.txt.mrv".
                    var attachedStr = DatasetPath.TextField.EndsWith(".")
                                          ? "mrv"
                                          : ".mrv";

                    DatasetPath.TextField += attachedStr;
                }
            };
            ImportPath = new CRevBrowseEditAndButtonVM(btnText)
            {
                TextField = defPath ?? string.Empty,
            };

            ImportPath.TextFieldReadOnly = true;
            ExternalFile = true;
            Import = false;
        }

        public CRevBrowseEditAndButtonVM DatasetPath
        {
            get => PropertyValue(() => DatasetPath);
            private set => SetPropertyValue(() => DatasetPath, value);
        }

        public CRevBrowseEditAndButtonVM ImportPath
        {
            get => PropertyValue(() => ImportPath);
            private set => SetPropertyValue(() => ImportPath, value);
        }

        public bool ExternalFile
        {
            get => PropertyValue(() => ExternalFile);
            set => SetPropertyValue(() => ExternalFile, value);
        }

        public bool Import
        {
            get => PropertyValue(() => Import);
            set => SetPropertyValue(() => Import, value);
        }

        /// <summary>
        /// Set by ValidateExFilePath: true when no external file is used, or when the target exists
        /// and fileAccess accepts it. ValidatePathConflict clears it on a conflict.
        /// </summary>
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

        public bool ShowFileConflictError
        {
            get => PropertyValue(() => ShowFileConflictError);
            private set => SetPropertyValue(() => ShowFileConflictError, value);
        }

        public override bool ValidateContent()
        {
            // Cleared first because only ValidatePathConflict sets it; otherwise an earlier
            // failing check would leave an old conflict error showing.
            this.ShowFileConflictError = false;

            if (!this.ValidateExFilePath())
            {
                return false;
            }

            if (this.Import && !this.ValidateImportFilePath())
            {
                return false;
            }

            if (!this.ValidatePathConflict())
            {
                return false;
            }

            return true;
        }

        private bool ValidatePathConflict()
        {
            // A conflict can arise only when importing into an external file, so both other cases
            // pass.
            if (!this.Import)
            {
                return true;
            }

            if (!this.ExternalFile)
            {
                return true;
            }

            try
            {
                // GetFullPath resolves relative segments, so two spellings of the same location
                // compare equal, and the ordinal compare ignores letter case. If either call
                // throws, the catch fails validation without changing any flag.
                string createPath = Path.GetFullPath(DatasetPath.TextField);
                string importPath = Path.GetFullPath(ImportPath.TextField);

                if (string.Equals(createPath, importPath, StringComparison.OrdinalIgnoreCase))
                {
                    this.ShowFileOverWriteWarning = false;
                    this.ShowFileConflictError = true;
                    return false;
                }
            }
            catch (Exception)
            {
                // Ignore
                return false;
            }

            return true;
        }

        private bool ValidateImportFilePath()
        {
            // The Import test repeats the caller's guard; when importing, the path must be
            // non-empty, end in .mrv and name an existing file.
            if (this.Import)
            {
                if (string.IsNullOrEmpty(ImportPath.TextField))
                {
                    return false;
                }

                if (!ImportPath.TextField.EndsWith(
                        ".mrv",
                        StringComparison.CurrentCultureIgnoreCase))
                {
                    return false;
                }

                if (!File.Exists(ImportPath.TextField))
                {
                    return false;
                }
            }

            return true;
        }

        private bool ValidateExFilePath()
        {
            // With no external file there is no target path to check, so the overwrite warning is
            // shown and validation passes.
            if (!this.ExternalFile)
            {
                this.ShowFileOverWriteWarning = true;
                this.ShowNotAccessibleError = false;
                return true;
            }

            // Paths longer than 0xF8 (248) characters fail before any file-system call, leaving
            // the flags as they were.
            if (this.DatasetPath.TextField.Length > 0xF8)
            {
                return false;
            }

            // An existing target passes only if fileAccess accepts it. The checks below apply only
            // to a file that does not exist yet.
            if (File.Exists(DatasetPath.TextField))
            {
                bool accessible = this.fileAccess(DatasetPath.TextField);

                this.ShowFileOverWriteWarning = accessible;
                this.ShowNotAccessibleError = !accessible;
                return accessible;
            }

            this.ShowFileOverWriteWarning = false;
            this.ShowNotAccessibleError = false;

            if (string.IsNullOrEmpty(DatasetPath.TextField))
            {
                return false;
            }

            if (DatasetPath.TextField.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
            {
                return false;
            }

            string fileName = Path.GetFileName(DatasetPath.TextField);
            if (string.IsNullOrEmpty(fileName))
            {
                return false;
            }

            string extName = Path.GetExtension(DatasetPath.TextField);
            // A path without an extension that names an existing folder is rejected, e.g.
            // "C:\data" when that folder exists.
            if (string.IsNullOrEmpty(extName) && Directory.Exists(DatasetPath.TextField))
            {
                return false;
            }

            string folderName = Path.GetDirectoryName(DatasetPath.TextField);
            // The parent folder must already exist; a bare name such as "set.mrv" has an empty
            // directory name and fails.
            if (string.IsNullOrEmpty(folderName) || !Directory.Exists(folderName))
            {
                return false;
            }

            return true;
        }
    }
}
