/*
 * View model for a dialog that adds a named density. The OK command accepts the input only with a
 * non-empty name, a positive density and a name not already in the existing list; then it sets
 * DialogResult to true and closes the window.
 */
using BrabeRex;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace BelviLix.Plugins.SH.UI.ViewModels
{
    internal class AddDensityVM : CBaseViewModel
    {
        private Window m_myWnd;
        private List<string> m_existValueList;
        private string m_name;
        public double Density
        {
            get
            {
                return m_Density;
            }
            set
            {
                m_Density = value;
                OnPropertyChanged("Density");
            }
        }

        public string Name
        {
            get
            {
                return m_name;
            }
            set
            {
                m_name = value;
                OnPropertyChanged("Name");
            }
        }

        /// <summary>
        /// Starts at 1, so the dialog opens with a value that already passes validation.
        /// </summary>
        private double m_Density = 1;

        public RelayCommand m_OKCommand;

        public AddDensityVM(List<string> existValueList,Window myWnd)
        {
            this.m_existValueList = existValueList;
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
            // Invalid input returns silently with no message; e.g. Density 0 or an empty Name
            // leaves the dialog open.
            if(string.IsNullOrEmpty(Name) || this.Density <=0)
            {
                return;
            }
            // List.Contains compares whole strings exactly, so a name that differs only in case
            // counts as new.
            if (m_existValueList!=null && m_existValueList.Contains(m_name))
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
