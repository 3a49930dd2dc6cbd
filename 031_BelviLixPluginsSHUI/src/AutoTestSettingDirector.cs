using System.Collections.Generic;
using System.Linq;
using BelviLix.Plugins.SH.UI.ViewModels;
using BelviLix.Plugins.SH.UI.Views;

namespace BelviLix.Plugins.SH.UI
{
    /// <summary>The automatic test's settings: which sample projects to test, and its two options.</summary>
    public class AutoTestSettingDirector
    {
        private AutoTestSettingVM m_viewModel;

        /// <summary>The projects ticked in the dialog, by name, with their paths.</summary>
        public Dictionary<string, string> retDicNameToPath { get; private set; } = new Dictionary<string, string>();

        public bool DeleteRFAChecked => m_viewModel != null && m_viewModel.DeleteRFAChecked;

        public bool SwitchSpecChecked => m_viewModel != null && m_viewModel.SwitchSpecChecked;

        public bool showDialog(Dictionary<string, string> dicNameToPath)
        {
            m_viewModel = new AutoTestSettingVM(dicNameToPath);
            var window = new AutoTestSetting { DataContext = m_viewModel };
            window.Loaded += m_viewModel.Window_Loaded;
            if (window.ShowDialog() != true || m_viewModel.retDicNameToIsTest == null)
                return false;
            retDicNameToPath = dicNameToPath.Where(p => m_viewModel.retDicNameToIsTest.TryGetValue(p.Key, out bool test) && test)
                .ToDictionary(p => p.Key, p => p.Value);
            return true;
        }
    }
}
