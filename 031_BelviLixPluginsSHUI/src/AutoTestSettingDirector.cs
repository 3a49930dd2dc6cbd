/*
 * Shows the test-setting dialog over a name-to-path table and, when the user confirms, keeps only
 * the entries ticked for testing plus the two option flags; read the properties only after
 * showDialog returns true.
 */
using System.Collections.Generic;
using System.Linq;
using BelviLix.Plugins.SH.UI.ViewModels;
using BelviLix.Plugins.SH.UI.Views;

namespace BelviLix.Plugins.SH.UI
{
    /// <summary>
    /// The developers' test setting: which projects (name → path) to run, and whether to delete
    /// the families made and to switch specs.
    /// </summary>
    public class AutoTestSettingDirector
    {
        public Dictionary<string, string> retDicNameToPath { get; private set; } = new Dictionary<string, string>();

        public bool DeleteRFAChecked { get; private set; }

        public bool SwitchSpecChecked { get; private set; }

        public bool showDialog(Dictionary<string, string> dicNameToPath)
        {
            var viewModel = new AutoTestSettingVM(dicNameToPath);
            var view = new AutoTestSetting { DataContext = viewModel };
            // Cancel or a null result returns false and leaves the properties as they were.
            if (view.ShowDialog() != true || viewModel.retDicNameToIsTest == null)
                return false;
            // Unlisted names count as untested: ticks {A:true, B:false} over A, B, C keep only A.
            retDicNameToPath = dicNameToPath.Where(p => viewModel.retDicNameToIsTest.TryGetValue(p.Key, out bool test) && test)
                .ToDictionary(p => p.Key, p => p.Value);
            DeleteRFAChecked = viewModel.DeleteRFAChecked;
            SwitchSpecChecked = viewModel.SwitchSpecChecked;
            return true;
        }
    }
}
