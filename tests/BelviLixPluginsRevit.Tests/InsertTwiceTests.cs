/*
 * Checks that placing the same air device twice in a space loads its family once and places two
 * instances of it. The setup repeats the start order of the other application tests: static
 * customer data first, then the application, then InitCommand over a model started with OnStartup.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Media3D;
using Autodesk.Revit.DB;
using BelviLix.Plugins.Models;
using BelviLix.Plugins.Models.CustomerData;
using BelviLix.Plugins.Models.Ventilation;
using BelviLix.Plugins.Revit.Ventilation;
using Xunit;

namespace BelviLixPluginsRevit.Tests
{
    public class InsertTwiceTests
    {
        [Fact]
        public void AnAirDeviceInsertedTwiceKeepsOneFamily()
        {
            var document = Model.Load(
                "1 Level name=\"Level 1\" category=OST_Levels elevation=0",
                "2 ViewPlan name=\"Level 1 plan\" level=1 active",
                "30 Space name=\"Office\" category=OST_MEPSpaces level=1 outline=0,0,0;16.4042,0,0;16.4042,9.8425,0;0,9.8425,0 box=0,0,0;16.4042,9.8425,9.8425 p:ROOM_HEIGHT=9.8425",
                "40 MechanicalSystem name=\"Supply 1\" category=OST_DuctSystem");
            CustomerSpecificData.Current = new CustomerData { ApplicationName = "BelviLixTests", XRecordVariableName = "ProductXml" };
            var application = new VentilationRevitApplication("Ventilation");
            Assert.Equal(0, application.InitCommand(Model.Start(document, application.OnStartup)));
            var space = application.SpaceService.ReadSpacesFromActiveProject().Floors[0].SpaceList[0];
            var variant = new AirDeviceVariant { ID = "AT-125-A", Selected = "1", AirFlow = 40, PressureDrop = 25 };
            variant.ProductCodes.Add(new ProductCode { Area = "ALL", Value = "AT-125-A" });
            var device = new AirDevice { ID = "AT-125", Class = "dSupplyType", Variants = new List<AirDeviceVariant> { variant } };

            // Both terminals are placed at the same height, 2000 mm apart along X, inside the 5000
            // mm wide office.
            foreach (var x in new[] { 2000, 4000 })
            {
                var instance = new AirDeviceInstance
                {
                    VariantId = "AT-125-A", Position = new Point3D(x, 1500, 2700), Direction = new Vector3D(1, 0, 0), Normal = new Vector3D(0, 1, 0),
                    AirFlow = 50, PressureDrop = 30, Operation = ProductInstance.OperationType.Insert,
                };
                // Each call returns the placed variant's id.
                Assert.Equal("AT-125-A", application.SpaceService.PlaceAirDevice(space, device, instance, application.VentilationService));
            }

            Assert.Equal(2, new FilteredElementCollector(document).OfClass(typeof(FamilyInstance)).GetElementCount());
            // A single family named after the device ID means the second placement reused the
            // family built by the first.
            Assert.Equal(new[] { "AT-125" }, new FilteredElementCollector(document).OfClass(typeof(Family)).Select(f => f.Name));
        }
    }
}
