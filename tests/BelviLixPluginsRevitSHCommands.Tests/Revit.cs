using System;
using System.IO;
using Microsoft.Win32;

// Revit runs its add-ins on one thread, and the support-hanger settings are process-wide: one test at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace BelviLixPluginsRevitSHCommands.Tests
{
    /// <summary>
    /// The machine as the installer leaves it (Mono keeps the registry in files), the user's
    /// preferences as the user sets them, and the host runner started on a model file.
    /// </summary>
    internal sealed class Revit : IDisposable
    {
        private readonly string userKey;
        public readonly string Root = Path.Combine(Path.GetTempPath(), "SHPanelTest" + Guid.NewGuid().ToString("N"));

        public Revit(int userPreferences)
        {
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Root, "machine"));
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Root, "config"));
            string refPath = Path.GetFileName(Root), data = Path.Combine(Root, "Data") + "/";
            using (RegistryKey sh = Registry.LocalMachine.CreateSubKey(@"Software\Welvidor Oy\SHREV\R2020"))
            {
                sh.SetValue("MCLanguageRefRegPath", refPath);
                sh.SetValue("ContentsFolder", data + "Products/");
                sh.SetValue("TemplatesFolder", data + "Templates/");
                sh.SetValue("ConfigurationsFolder", data + "Configurations/");
                sh.SetValue("Rfa3dFolder", data + "Rfa3d/");
            }
            using (RegistryKey machine = Registry.LocalMachine.CreateSubKey(@"Software\Welvidor Oy\BelviLix-RS\" + refPath))
                machine.SetValue("LocalDataFolder", Path.Combine(Root, "Local"));
            userKey = @"Software\Welvidor Oy\BelviLix-RS\" + refPath;
            Preferences(userPreferences);
        }

        public void Preferences(int userPreferences)
        {
            using (RegistryKey user = Registry.CurrentUser.CreateSubKey(userKey))
            {
                user.SetValue("InterfaceLng", "1033");
                user.SetValue("userPreferences", userPreferences);
            }
        }

        /// <summary>The runner's command line: the add-in, a command of it, the model file, the picks and the dialogs' answers; what it prints comes back.</summary>
        public string Run(string command, string model, string picks = null, string dialogs = null)
        {
            Directory.CreateDirectory(Root);
            string file = Path.Combine(Root, "model.txt");
            File.WriteAllText(file, model);
            var args = new System.Collections.Generic.List<string> { typeof(BelviLix.Plugins.Revit.SH.Commands.SHPanel).Assembly.Location, "--command", "BelviLix.Plugins.Revit.SH.Commands." + command, "--model", file };
            if (picks != null) args.AddRange(new[] { "--pick", picks });
            if (dialogs != null) args.AddRange(new[] { "--dialog", dialogs });
            var output = new StringWriter();
            var console = Console.Out;
            Console.SetOut(output);
            try { RevitHost.Program.Main(args.ToArray()); }
            finally { Console.SetOut(console); }
            return output.ToString();
        }

        public void Dispose() => Registry.CurrentUser.DeleteSubKeyTree(userKey, false);
    }
}
