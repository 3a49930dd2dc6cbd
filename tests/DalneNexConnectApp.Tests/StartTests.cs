using System;
using System.Linq;
using Autodesk.Revit.UI;
using DalneNex.Connect.App;
using DalneNex.Connect.Common.Data;
using DalneNex.Connect.Revit.SymeRel.Commands;
using Xunit;

namespace DalneNexConnectApp.Tests
{
    public class StartTests
    {
        [Fact]
        public void TheStartLoadsTheModulesBuildsTheirRibbonsAndItsFeatureHubRoutesACommand()
        {
            var document = Model.Load(
                "1 Level name=\"Level 1\" category=OST_Levels elevation=0",
                "2 ViewPlan name=\"Level 1 plan\" level=1 active",
                "20 MechanicalSystem name=\"Kitchen extract\"");
            var application = Model.Controlled(document);
            try
            {
                Assert.Equal(Result.Succeeded, new MCCRevitApp().OnStartup(application));

                var panels = application.GetRibbonPanels("BelviLix Connect").Select(p => p.Name).ToList();
                Assert.Equal(new[] { "BelviLix Connect", "Generic", "Brands", "Dalnebex", "Evsario", "Bratano", "Zalvevel", "Wide", "SymeRel", "ELTEZA", "Caldalix", "ManufacturerTemplate" }, panels);
                var button = (PushButton)application.GetRibbonPanels("BelviLix Connect").Single(p => p.Name == "SymeRel").GetItems().Single();
                Assert.Equal(typeof(SelectHood).FullName, button.ClassName);
                Assert.NotNull(button.LargeImage);
                Assert.NotNull(MCCPlatformAppBase.FeatureHub);

                // The button runs the command; the hub, not the command itself, starts its steps (the catalogue
                // browser that its next step opens is a WPF window, not run here).
                SelectHood.FeatureInfo.IsEnabled = true;
                var command = new SelectHood();
                Assert.False(command.IsStandAlone);
                string message = null;
                command.Execute(Model.CommandData(document), ref message, new Autodesk.Revit.DB.ElementSet());
                var systems = ((DalneNex.Connect.Revit.ProductSelection)command.GetProductSelectionBase()).BelviLixSystems;
                Assert.Equal(new[] { "Kitchen extract" }, systems.Select(s => s.Name));
            }
            finally
            {
                // Revit starts the add-in once: later tests run their features without the hub.
                typeof(ConnectFeatureBase).GetField("OnFeatureCreated", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, null);
            }
        }
    }
}
