using System.Windows;
using System.Windows.Controls;

namespace JaldeMex.EAP.Plugin.Views
{
    public partial class SaveToPLMWindow : Window
    {
        public SaveToPLMWindow()
        {
            InitializeComponent();
        }
    }
}
