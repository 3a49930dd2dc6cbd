/*
 * Checks that the support-hanger ribbon is built only when the preferences allow it. Under a
 * runner started with 31, SHPanel's startup fails and adds no panels. After the preferences are
 * switched to 33, startup succeeds and builds five panels with fixed buttons.
 */
using System;
using System.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.UI;
using BelviLix.Plugins.Revit.SH.Commands;
using BrabeRex;
using Xunit;

namespace BelviLixPluginsRevitSHCommands.Tests
{
    public class StartUpTests
    {
        /// <summary>
        /// Builds an Application and a UIControlledApplication through their non-public
        /// constructors; each startup gets a fresh pair, so the two ribbons stay apart.
        /// </summary>
        private static UIControlledApplication Revit2024()
        {
            var application = (Application)Activator.CreateInstance(typeof(Application), true);
            return (UIControlledApplication)Activator.CreateInstance(typeof(UIControlledApplication), System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, new object[] { new UIApplication(application) }, null);
        }

        [Fact]
        public void TheSupportHangerTabIsBuiltOnlyWhenTheUserPreferencesAllowIt()
        {
            using (var revit = new Revit(31))
            {
                var refused = Revit2024();
                Assert.Equal(Result.Failed, new SHPanel().OnStartup(refused));

                // Preferences are changed on the same runner before the second startup.
                revit.Preferences(33);
                var started = Revit2024();
                Assert.Equal(Result.Succeeded, new SHPanel().OnStartup(started));

                string tab = SHCommonSettings.SHResourceManager.GetString("SHRibbonTabName");
                Assert.Empty(refused.GetRibbonPanels(tab));
                // Maps each panel's name to its item names, in panel order.
                var panels = started.GetRibbonPanels(tab).ToDictionary(p => p.Name, p => p.GetItems().Select(i => i.Name).ToList());
                // Panel names come from resource strings, so the checks hold in any UI language.
                string Panel(string key) => SHCommonSettings.SHResourceManager.GetString(key);
                Assert.Equal(new[] { Panel("InstallationPanelName"), Panel("EditPanelName"), Panel("CalculationPaneName"), Panel("ExportImportPanelName"), Panel("CommonPanelName") }, panels.Keys);
                Assert.Equal(15, panels[Panel("InstallationPanelName")].Count);
                Assert.Equal(new[] { "cmdModifySH", "cmdCopySH", "cmdDeleteSH", "cmdArraySH", "cmdBatchArrangementSH", "cmdRefreshSH", "cmdNumberingSH", "cmdDetailedSH" }, panels[Panel("EditPanelName")]);
                Assert.Equal(new[] { "cmdBOM", "cmdExportDxf", "cmdExchangeIfc", "cmdExportInstallationPoint" }, panels[Panel("ExportImportPanelName")]);
                Assert.Equal(new[] { "cmdSHSettings" }, panels[Panel("CommonPanelName")]);
            }
        }
    }
}
