// BelviLix element and calculation layer (Welvidor.BelviLix): the options dialog's view model: the data folder, the contextual tab configuration file browsed and read, and the warning about a data folder that lacks its subfolders.
using System.Windows;
using Welvidor.BelviLix.ViewModels;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix
{
    public class CRevOptionsVM : WindowVM
    {
        public CRevOptionsVM()
        {
            tabConfBrowse = new CRevBrowseEditAndButtonVM(CRevString.localStr(21461, "Browse..."));
            dataFolderBrowse = new CRevDataFolderEditBrowse(this, CRevString.localStr(21461, "Browse..."));
        }

        /// <summary>The data folder's field and browse button.</summary>
        public CRevBrowseEditAndButtonVM dataFolderBrowse { get; }

        /// <summary>The contextual tab configuration file's field and browse button.</summary>
        public CRevBrowseEditAndButtonVM tabConfBrowse { get; }

        /// <summary>The contextual tab configuration the dialog shows.</summary>
        public CRevContextualTabConfig tabConfig { get; private set; }

        public void setTabConfigOptions(CRevContextualTabConfig config)
        {
            tabConfig = config;
        }

        /// <summary>Set while the view asks whether to keep a data folder without its subfolders; the view answers in warningResult.</summary>
        public bool showDataFolderWarning
        {
            get => PropertyValue(() => showDataFolderWarning);
            set => SetPropertyValue(() => showDataFolderWarning, value);
        }

        public MessageBoxResult warningResult { get; set; }
    }
}
