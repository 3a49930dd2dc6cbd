/*
 * Shows while an update check runs; it has no logic beyond its markup.
 */
using System.Windows;

namespace BelviLix.PluginManager.PluginManagerWPF.Views
{
    /// <summary>
    /// Interaction logic for UpdateCheckInProgressWPF.xaml
    /// </summary>
    public partial class UpdateCheckInProgressWPF : Window
    {
        public UpdateCheckInProgressWPF()
        {
            InitializeComponent();
        }
    }
}
