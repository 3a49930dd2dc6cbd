using System.Windows;
using System.Windows.Input;

namespace BelviLix.Plugins.SH.UI.ViewModels
{
    /// <summary>
    /// The developers' text input dialog: the text typed (Name) is accepted by OK; an empty text
    /// keeps the dialog open.
    /// </summary>
    internal class TestInputVM : CBaseViewModel
    {
        private readonly Window m_myWnd;
        private string m_Name;
        private readonly RelayCommand m_OKCommand;

        public TestInputVM(Window myWnd)
        {
            m_myWnd = myWnd;
            m_OKCommand = new RelayCommand(param => OKBtn_Click());
        }

        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; OnPropertyChanged("Name"); }
        }

        public ICommand OKCommand => m_OKCommand;

        public void OKBtn_Click()
        {
            if (string.IsNullOrEmpty(m_Name))
                return;
            m_myWnd.DialogResult = true;
            m_myWnd.Close();
        }
    }
}
