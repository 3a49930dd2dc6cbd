using System;
using System.IO;
using Autodesk.Revit.UI;
using Welvidor.BelviLix;
using Welvidor.BelviLix.Interop.Utils;
using Xunit;

namespace WelvidorBelviLix.Tests
{
    /// <summary>The options and the log: the settings saved by the options command and read back; the log written where its settings say.</summary>
    public class OptionsAndLogTests
    {
        /// <summary>Runs the options command, the user's answer given; the settings file is put back as it was after.</summary>
        private static (Result result, string shown) Options(Action<CRevOptionsVM> user, Action check)
        {
            string file = CRevAppSettings.filePath();
            byte[] before = File.Exists(file) ? File.ReadAllBytes(file) : null;
            string shown = null;
            try
            {
                CommandUser.Answer(w => { var vm = (CRevOptionsVM)w.DataContext; shown = vm.dataFolderBrowse.TextField; user(vm); });
                var result = AddIn.Run(new CExtBelviLixOptions(), AddIn.Load("options.txt")).result;
                check();
                return (result, shown);
            }
            finally
            {
                if (before != null) File.WriteAllBytes(file, before); else File.Delete(file);
            }
        }

        /// <summary>OK with another data folder saves it: the add-in's content comes from there, and the dialog shows it next time.</summary>
        [Fact]
        public void OkSavesTheDataFolderAndTheAddInReadsItBack()
        {
            string folder = Path.Combine(Path.GetTempPath(), "options-data-" + Guid.NewGuid().ToString("N"));
            string content = null, shownNext = null;
            var (result, _) = Options(vm => { vm.dataFolderBrowse.TextField = folder; vm.OKCloseCommand.Execute(null); }, () =>
            {
                content = CRevAppUtils.contentFolder();
                CommandUser.Answer(w => { shownNext = ((CRevOptionsVM)w.DataContext).dataFolderBrowse.TextField; ((CRevOptionsVM)w.DataContext).CloseCommand.Execute(null); });
                AddIn.Run(new CExtBelviLixOptions(), AddIn.Load("options.txt"));
            });

            Assert.Equal(Result.Succeeded, result);
            Assert.Equal(folder, content);
            Assert.Equal(folder, shownNext);
        }

        /// <summary>Cancel after changing the data folder saves nothing.</summary>
        [Fact]
        public void CancelSavesNothing()
        {
            string before = CRevAppUtils.contentFolder(), after = null;
            var (result, shown) = Options(vm => { vm.dataFolderBrowse.TextField = "/elsewhere"; vm.CloseCommand.Execute(null); }, () => after = CRevAppUtils.contentFolder());

            Assert.Equal(Result.Cancelled, result);
            Assert.Equal(before, shown);
            Assert.Equal(before, after);
        }

        /// <summary>A browsed tab configuration file that does not read leaves the dialog's tab options as they were.</summary>
        [Fact]
        public void UnreadableTabConfigurationKeepsTheTabOptions()
        {
            string bad = Path.GetTempFileName();
            File.WriteAllText(bad, "not a tab configuration");
            object kept = "unset";
            var (result, _) = Options(vm =>
            {
                vm.tabConfBrowse.PropertyChanged += (s, e) => { if (e.PropertyName == "OpenDialog" && vm.tabConfBrowse.OpenDialog) vm.tabConfBrowse.BrowseResult = bad; };
                vm.tabConfBrowse.ButtonCommand.Execute(null);
                kept = vm.tabConfig;
                vm.CloseCommand.Execute(null);
            }, () => { });
            File.Delete(bad);

            Assert.Equal(Result.Cancelled, result);
            Assert.Null(kept);
        }

        /// <summary>A command's notes go to the log file that the log's settings (log4net.config beside the log library) name.</summary>
        [Fact]
        public void CommandLogsWhereTheLogSettingsSay()
        {
            string config = Path.Combine(Path.GetDirectoryName(typeof(BelviLix.Log.LogHelper).Assembly.Location), "log4net.config");
            string named = (string)System.Xml.Linq.XDocument.Load(config).Root.Element("appender").Element("file").Attribute("value");
            string log = new log4net.Util.PatternString(named).Format();
            long start = File.Exists(log) ? new FileInfo(log).Length : 0;

            Options(vm => vm.CloseCommand.Execute(null), () => { });

            using (var stream = new FileStream(log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                stream.Seek(start, SeekOrigin.Begin);
                Assert.Contains("Command with id", new StreamReader(stream).ReadToEnd());
            }
        }
    }
}
