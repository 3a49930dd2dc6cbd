/*
 * Saves a view model's marked properties to a user config file through UserConfigManager and
 * restores them into a new view model. Only properties with RestorableProperty are stored, and
 * IsNested makes the manager go into RangeVM and store its own marked properties.
 */
using System.IO;
using Welvidor.BelviLix.Common.Application;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Interfaces;
using Welvidor.WPFAPI.ViewModels.Utils;
using Xunit;

namespace WelvidorBelviLixCommon.Tests
{
    public class UserConfigTests
    {
        public class RangeVM : VMBase
        {
            [RestorableProperty]
            public int Steps { get; set; }
        }

        public class OptionsVM : VMBase, IRestorableVM
        {
            /// <summary>
            /// Comes back as the version out value of GetRestorableState.
            /// </summary>
            public string RestorableUserConfigVersion => "211";

            [RestorableProperty]
            public double Offset { get; set; }

            [RestorableProperty(IsNested = true)]
            public RangeVM Range { get; set; } = new RangeVM();

            public string NotStored { get; set; }
        }

        [Fact]
        public void Dialog_state_is_saved_to_the_user_config_file_and_restored_from_it()
        {
            var path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xml");
            // Instance is shared, so the file read here stays active for other users of the
            // manager in the process.
            var manager = UserConfigManager.Instance;
            // The random path has no file yet, and ReadFile still returns true.
            Assert.True(manager.ReadFile(path));
            var vm = new OptionsVM { Offset = 2.5, NotStored = "x" };
            vm.Range.Steps = 7;

            Assert.True(manager.SaveState(vm, "OptionsDialog", new VMState()));

            // Reading the file again shows the state comes from disk and not only from memory.
            Assert.True(manager.ReadFile(path));
            Assert.True(manager.HasStateForVm("OptionsDialog"));
            var restored = new OptionsVM();
            Assert.True(manager.GetRestorableState(restored, "OptionsDialog", out var version, out _));
            Assert.Equal("211", version);
            Assert.Equal(2.5, restored.Offset);
            Assert.Equal(7, restored.Range.Steps);
            // NotStored has no attribute, so its "x" was never saved.
            Assert.Null(restored.NotStored);
        }
    }
}
