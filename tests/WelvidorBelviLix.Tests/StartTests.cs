using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Autodesk.Revit.DB;
using Welvidor.BelviLix;
using Xunit;

namespace WelvidorBelviLix.Tests
{
    public class StartTests
    {
        /// <summary>
        /// OnStartup (run once for the test process, as Revit runs it, with the WPF run-time stand-ins)
        /// builds the BelviLix tab: the factory's 22 panels, each with its buttons, and registers the
        /// tag tool's updater.
        /// </summary>
        [Fact]
        public void OnStartupBuildsTheRibbon()
        {
            var controlled = StartedSession.Start();

            var panels = controlled.GetRibbonPanels(BelviLixforRevit.TabName);
            Assert.Equal(22, panels.Count);
            Assert.Equal("Project Management", panels[0].Name);
            Assert.All(panels, p => Assert.NotEmpty(p.GetItems()));
            Assert.NotNull(BelviLixforRevit.instance);

            // The tag tool's updater is registered for the session (its id made from its name, as CRevUpdater makes it).
            var tagUpdater = new UpdaterId(controlled.ControlledApplication.ActiveAddInId,
                new Guid(MD5.Create().ComputeHash(Encoding.UTF8.GetBytes("BelviLix for Revit tag tool updater"))));
            Assert.True(UpdaterRegistry.IsUpdaterRegistered(tagUpdater));
        }
    }
}
