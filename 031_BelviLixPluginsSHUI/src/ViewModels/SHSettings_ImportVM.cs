/*
 * View model for a dialog that picks a .cfg file to import and lets the user choose among five
 * categories, each with a checkbox. Each property setter stores its field and then raises
 * OnPropertyChanged with the property's name, so bound controls refresh. The browse command fills
 * ImportPath from a Windows Forms open-file dialog, and the OK command can run only once
 * ImportPath is non-null. CheckItem is a separate plain holder that pairs a check result type with
 * a display name and an image.
 */
using System.Windows;
using System.Windows.Input;
using System.IO;
using System.Security.Cryptography;
using System.Windows.Media.Imaging;

namespace BelviLix.Plugins.SH.UI.ViewModels
{
    class SHSettings_ImportVM : CBaseViewModel
    {
        public SHSettings_ImportVM()
        {
            // ImportPath starts null, so CanOk returns false and OK stays disabled until a path is
            // set; all five category flags start selected.
            m_importPath = null;
            m_CaptureChecked = true;
            m_ContentChecked = true;
            m_BOMChecked = true;
            m_CalculationChecked = true;
            m_OthersChecked = true;
            // Both commands are built once here, and their lambdas ignore the command parameter
            // and call the public methods below.
            m_BrowserCommand = new RelayCommand(
                (object param) =>
                {
                    BrowserCommandExecute();
                },
                (object param) =>
                {
                    return CanBrowser();
                }
            );
            m_OkCommand = new RelayCommand(
                (object param) =>
                {
                    OkCommandExecute();
                },
                (object param) =>
                {
                    return CanOk();
                }
            );
        }

        public string ImportPath
        {
            get { return m_importPath; }
            set
            {
                m_importPath = value;
                // The string must match the property name exactly, or bindings on ImportPath will
                // not update.
                OnPropertyChanged("ImportPath");
            }
        }

        public bool CaptureChecked
        {
            get { return m_CaptureChecked; }
            set
            {
                m_CaptureChecked = value;
                OnPropertyChanged("CaptureChecked");
            }
        }

        public bool ContentChecked
        {
            get { return m_ContentChecked; }
            set
            {
                m_ContentChecked = value;
                OnPropertyChanged("ContentChecked");
            }
        }

        public bool BOMChecked
        {
            get { return m_BOMChecked; }
            set
            {
                m_BOMChecked = value;
                OnPropertyChanged("BOMChecked");
            }
        }

        public bool CalculationChecked
        {
            get { return m_CalculationChecked; }
            set
            {
                m_CalculationChecked = value;
                OnPropertyChanged("CalculationChecked");
            }
        }

        public bool OthersChecked
        {
            get { return m_OthersChecked; }
            set
            {
                m_OthersChecked = value;
                OnPropertyChanged("OthersChecked");
            }
        }

        /// <summary>
        /// Select cfg file
        /// </summary>
        public ICommand BrowserCommand { get { return m_BrowserCommand; } }
        /// <summary>
        /// ShowDialog blocks until the dialog closes, and ImportPath changes only when the user
        /// confirms and the file exists; cancelling keeps the previous path.
        /// </summary>
        public void BrowserCommandExecute()
        {
            System.Windows.Forms.OpenFileDialog dlg = new System.Windows.Forms.OpenFileDialog();
            dlg.Multiselect = false;
            // The filter pairs the label shown to the user with the pattern, and FilterIndex 1,
            // which is one-based, selects this only entry.
            dlg.Filter = "CFG file|*.cfg";
            dlg.RestoreDirectory = true;
            dlg.FilterIndex = 1;
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string filename = dlg.FileName.ToString();
                // Checking File.Exists keeps ImportPath from being set to a file that is no longer
                // on disk after the dialog closes.
                if (filename != null && File.Exists(filename))
                {
                    ImportPath = filename;
                }
            }
        }

        public bool CanBrowser()
        {
            return true;
        }

        public ICommand OkCommand { get { return m_OkCommand; } }
        public void OkCommandExecute()
        {
        }

        /// <summary>
        /// Only null is tested here, so any path set through the ImportPath binding enables OK,
        /// even if it was not chosen through the dialog.
        /// </summary>
        public bool CanOk()
        {
            return (ImportPath != null);
        }
        string m_importPath;

        private bool m_CaptureChecked;
        private bool m_ContentChecked;
        private bool m_BOMChecked;
        private bool m_CalculationChecked;
        private bool m_OthersChecked;
        RelayCommand m_BrowserCommand;
        RelayCommand m_OkCommand;
    }

    /// <summary>
    /// Check item
    /// </summary>
    public class CheckItem
    {
        /// <summary>
        /// The arguments are stored exactly as given, without any null checks.
        /// </summary>
        public CheckItem(CheckResultType checkType,string name,BitmapImage image)
        {
            this.CheckType = checkType;
            this.CheckItemName = name;
            this.CheckItemImage = image;
        }

        /// <summary>
        /// Check type
        /// </summary>
        public CheckResultType CheckType { get; set; }

        /// <summary>
        /// Stores the check item name.
        /// </summary>
        public string CheckItemName { get; set; }

        /// <summary>
        /// Stores the check item image.
        /// </summary>
        public BitmapImage CheckItemImage { get; set; }
    }
}
