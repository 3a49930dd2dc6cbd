/*
 * View model for a dialog that collects a solution name and a material name, and closes with
 * DialogResult true only when both are filled in.
 */
using BrabeRex;
using System.Resources;
using System.Windows;
using System.Windows.Input;

namespace BelviLix.Plugins.SH.UI.ViewModels
{
    internal class AddSHSpacingVM : CBaseViewModel
    {
        private Window m_myWnd;

        public RelayCommand m_OKCommand;

        /// <summary>
        /// Both start as null, so OK does nothing until both fields have text.
        /// </summary>
        private string m_solutionName;
        private string m_materialName;
        public string SolutionName
        {
            get
            {
                return m_solutionName;
            }
            set
            {
                m_solutionName = value;
                OnPropertyChanged("SolutionName");
            }
        }
        public string MaterialName
        {
            get
            {
                return m_materialName;
            }
            set
            {
                m_materialName = value;
                OnPropertyChanged("MaterialName");
            }
        }
        public AddSHSpacingVM(Window myWnd)
        {
            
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
            // A whitespace-only name counts as filled, because only null or empty is rejected;
            // nothing is checked against existing names.
            if(string.IsNullOrEmpty(SolutionName) || string.IsNullOrEmpty(MaterialName))
            {
                return;
            }
            m_myWnd.DialogResult = true;
            m_myWnd.Close();
        }

    }    
}
