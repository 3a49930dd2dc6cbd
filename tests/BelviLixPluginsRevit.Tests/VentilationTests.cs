/*
 * Starts the ventilation application on a one-level model that holds one duct terminal family. It
 * checks which service types are created, that the piping service works on the loaded document,
 * and that family lookups by name answer from that model.
 */
using Autodesk.Revit.DB;
using BelviLix.Plugins.Revit.Piping;
using BelviLix.Plugins.Revit.Spaces;
using BelviLix.Plugins.Revit.Ventilation;
using Xunit;

namespace BelviLixPluginsRevit.Tests
{
    public class VentilationTests
    {
        [Fact]
        public void TheVentilationApplicationStartsItsRevitServicesOnTheCommandsDocument()
        {
            var document = Model.Load(
                "1 Level name=\"Level 1\" category=OST_Levels elevation=0",
                "2 ViewPlan name=\"Level 1 plan\" level=1 active",
                "10 Family name=\"AT-125\" category=OST_DuctTerminal",
                "11 FamilySymbol name=\"AT-125-A\" family=10 category=OST_DuctTerminal");

            var application = new VentilationRevitApplication("Ventilation");
            Assert.Equal(0, application.InitCommand(Model.Start(document, application.OnStartup)));

            Assert.IsType<VentilationRevitService>(application.VentilationService);
            Assert.IsType<SpaceRevitService>(application.SpaceService);
            // The piping service is cast to its concrete type to reach the document it was bound
            // to.
            Assert.Same(document, ((PipingRevitService)application.PipingService).RevitUiDoc.Document);
            Assert.True(application.VentilationService.FamilyExists("AT-125"));
            // A family name that is absent from the model gives false.
            Assert.False(application.VentilationService.FamilyExists("AT-160"));
        }
    }
}
