using System.Windows;
using System.Windows.Controls;

namespace JaldeMex.EAP.Plugin.Views
{
    public partial class SaveProjectWindow : Window
    {
        public SaveProjectWindow()
        {
            InitializeComponent();
        }
    }
}
