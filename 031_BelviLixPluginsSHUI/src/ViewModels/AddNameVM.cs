/*
 * View model for a dialog that asks for a new name, starting from a given default. OK rejects
 * blank names and names already in the list, warning about duplicates, and otherwise closes the
 * window with DialogResult true.
 */
using BrabeRex;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace BelviLix.Plugins.SH.UI.ViewModels
{
    internal class AddNameVM : CBaseViewModel
    {
        private Window m_myWnd;
        private List<string> m_existNames;
        private string m_Name;

        public string Name
        {
            get
            {
                return m_Name;
            }
            set
            {
                m_Name = value;
                OnPropertyChanged("Name");
            }
        }

        public RelayCommand m_OKCommand;

        public AddNameVM(string defaultName, List<string> existNames, Window myWnd)
        {
            // The field is set directly, so no change notification is raised for the default name.
            this.m_Name = defaultName;
            this.m_existNames = existNames;
            m_myWnd = myWnd;

            m_OKCommand = new RelayCommand((param) => this.OKBtn_Click());
        }

        public ICommand OKCommand
        {
            get
            {
                return m_OKCommand;
            }
        }

        public void OKBtn_Click()
        {
            // Whitespace-only names are rejected as well as null or empty ones.
            if(string.IsNullOrWhiteSpace(this.m_Name))
            {
                return;
            }
            // The name is not trimmed, so "A " and "A" are compared as different names.
            if (m_existNames!=null && m_existNames.Contains(this.m_Name))
            {
                System.Resources.ResourceManager appMgr = SHCommonSettings.SHResourceManager;
                System.Windows.Forms.MessageBox.Show(appMgr.GetString("UINameDuplicated"), appMgr.GetString("UI_WaringTitle"));
                return;
            }
            m_myWnd.DialogResult = true;
            m_myWnd.Close();
        }

    }    
}
