/*
 * Tests that the ventilation application, started on a model built from text lines, ties its
 * ventilation, space and piping services to the command's document, and that an air-device update
 * the host cannot complete fails. Each test loads its model, builds the application, runs
 * OnStartup through Model.Start, then calls InitCommand, which must return 0 before any service is
 * used.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using BelviLix.Plugins.Models;
using BelviLix.Plugins.Models.Ventilation;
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
            // Family 10, AT-125, is the only duct-terminal family here, so FamilyExists is true
            // for it and false for AT-160.
            var document = Model.Load(
                "1 Level name=\"Level 1\" category=OST_Levels elevation=0",
                "2 ViewPlan name=\"Level 1 plan\" level=1 active",
                "10 Family name=\"AT-125\" category=OST_DuctTerminal",
                "11 FamilySymbol name=\"AT-125-A\" family=10 category=OST_DuctTerminal");

            var application = new VentilationRevitApplication("Ventilation");
            // InitCommand runs only after OnStartup has succeeded inside Model.Start.
            Assert.Equal(0, application.InitCommand(Model.Start(document, application.OnStartup)));

            Assert.IsType<VentilationRevitService>(application.VentilationService);
            Assert.IsType<SpaceRevitService>(application.SpaceService);
            // The piping service is cast to its concrete type to check that its UI document holds
            // the very Document that was loaded.
            Assert.Same(document, ((PipingRevitService)application.PipingService).RevitUiDoc.Document);
            Assert.True(application.VentilationService.FamilyExists("AT-125"));
            Assert.False(application.VentilationService.FamilyExists("AT-160"));
        }

        [Fact]
        public void AnAirDeviceUpdateWhoseParametersFailToBeSetIsNotReportedAsDone()
        {
            // an instance with two duct connectors, where the host offers no pressure-loss method to select
            var document = Model.Load(
                "1 Level name=\"Level 1\" category=OST_Levels elevation=0",
                "2 ViewPlan name=\"Level 1 plan\" level=1 active",
                "10 Family name=\"AT-125\" category=OST_DuctTerminal",
                "11 FamilySymbol name=\"AT-125-A\" family=10 category=OST_DuctTerminal",
                "20 FamilyInstance type=11 category=OST_DuctTerminal level=1 point=5,5,9 connector=DomainHvac@5,5,9;1,0,0 connector=DomainHvac@5,5,9;-1,0,0");
            var application = new VentilationRevitApplication("Ventilation");
            Assert.Equal(0, application.InitCommand(Model.Start(document, application.OnStartup)));
            // The variant AT-125-A is marked selected and matches both the instance's VariantId
            // and the name of FamilySymbol 11.
            var device = new AirDevice { ID = "AT-125", Class = "dSupplyType", Variants = new List<AirDeviceVariant> { new AirDeviceVariant { ID = "AT-125-A", Selected = "1" } } };
            // ElementId takes the element's UniqueId, not its numeric id, so it is read from
            // element 20.
            var instance = new AirDeviceInstance { ElementId = document.GetElement(new ElementId(20L)).UniqueId, VariantId = "AT-125-A", AirFlow = 50 };

            // The cast to object selects the Func overload for UpdateDevice's return value. Any
            // exception type passes, but the update must throw rather than return.
            Assert.ThrowsAny<Exception>(() => (object)application.VentilationService.UpdateDevice(instance, instance, device));
        }
    }
}
