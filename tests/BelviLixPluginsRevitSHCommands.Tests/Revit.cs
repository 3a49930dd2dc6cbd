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
        private bool started;
        // one machine for the whole run: the start-up keeps the language path it read first
        public static readonly string Root = Path.Combine(Path.GetTempPath(), "SHPanelTest" + Guid.NewGuid().ToString("N"));

        public Revit(int userPreferences)
        {
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Root, "machine"));
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Root, "config"));
            string refPath = Path.GetFileName(Root), data = Path.Combine(Root, "Data") + "/";
            using (RegistryKey sh = Registry.LocalMachine.CreateSubKey(@"Software\Welvidor Oy\SHREV\R2024"))
            {
                sh.SetValue("MCLanguageRefRegPath", refPath);
                sh.SetValue("ContentsFolder", data + "Products/");
                sh.SetValue("TemplatesFolder", data + "Templates/");
                sh.SetValue("ConfigurationsFolder", data + "Configurations/");
                sh.SetValue("Rfa3dFolder", data + "Rfa3d/");
            }
            using (RegistryKey machine = Registry.LocalMachine.CreateSubKey(@"Software\Welvidor Oy\BelviLix-RS\" + refPath))
                machine.SetValue("LocalDataFolder", Path.Combine(Root, "Local"));
            // the installer's data as 026 ships it (SHData beside the add-in), afresh for each session
            string shipped = Path.Combine(Path.GetDirectoryName(typeof(Revit).Assembly.Location), "SHData");
            foreach (string file in Directory.GetFiles(shipped, "*", SearchOption.AllDirectories))
            {
                string relative = file.Substring(shipped.Length + 1), to = relative.StartsWith("Local") ? Path.Combine(Root, relative) : data + relative;
                Directory.CreateDirectory(Path.GetDirectoryName(to));
                File.Copy(file, to, true);
            }
            userKey = @"Software\Welvidor Oy\BelviLix-RS\" + refPath;
            Preferences(userPreferences);
            // a new Revit session: the support-hanger libraries start afresh
            typeof(AlveVia.SHInitilize).GetField("m_isInit", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, false);
            BrabeRex.SHCommonSettings.ManuCodeToManufacturerData = null;
            BrabeRex.SHCommonSettings.SteelManuCodeToQSTLName = BrabeRex.SHCommonSettings.SteelManuCodeToName = null;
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

        /// <summary>
        /// The runner's steps on a document already open (one a test has put a support in): the
        /// add-in's start (once a session, as Revit starts it), then the command's Execute with the
        /// picks and the dialogs' answers, then Revit going idle. Returns the command's result.
        /// </summary>
        public Autodesk.Revit.UI.Result Execute(string command, Autodesk.Revit.DB.Document document, string picks = null, string dialogs = null)
        {
            const System.Reflection.BindingFlags hidden = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
            var uiApplication = new Autodesk.Revit.UI.UIDocument(document).Application;
            if (!started)
            {
                var controlled = (Autodesk.Revit.UI.UIControlledApplication)Activator.CreateInstance(typeof(Autodesk.Revit.UI.UIControlledApplication), hidden, null, new object[] { uiApplication }, null);
                Xunit.Assert.Equal(Autodesk.Revit.UI.Result.Succeeded, new BelviLix.Plugins.Revit.SH.Commands.SHPanel().OnStartup(controlled));
                started = true;
            }
            var queue = (System.Collections.Generic.Queue<Autodesk.Revit.DB.ElementId>)typeof(Autodesk.Revit.UI.Selection.Selection)
                .GetField("Picks", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null);
            queue.Clear();
            foreach (var id in (picks ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                queue.Enqueue(new Autodesk.Revit.DB.ElementId(long.Parse(id)));
            RevitHost.Program.AnswerDialogs(dialogs);
            var data = (Autodesk.Revit.UI.ExternalCommandData)Activator.CreateInstance(typeof(Autodesk.Revit.UI.ExternalCommandData), hidden, null, new object[] { uiApplication }, null);
            var cmd = (Autodesk.Revit.UI.IExternalCommand)Activator.CreateInstance(typeof(BelviLix.Plugins.Revit.SH.Commands.SHPanel).Assembly.GetType("BelviLix.Plugins.Revit.SH.Commands." + command));
            string message = "";
            var result = cmd.Execute(data, ref message, new Autodesk.Revit.DB.ElementSet());
            if (message != "") Console.WriteLine("Message: " + message);
            typeof(Autodesk.Revit.UI.UIApplication).GetMethod("RaiseIdling", hidden).Invoke(uiApplication, null);
            return result;
        }

        public void Dispose() => Registry.CurrentUser.DeleteSubKeyTree(userKey, false);
    }
}
