/*
 * Runs the ventilation and shunt applications' commands on small in-memory Revit models, each
 * described line by line with its ids, categories, geometry and parameters. Model coordinates and
 * sizes are in feet, so 16.4042 and 9.8425 are 5000 and 3000 mm, and the tests check that the code
 * turns them into millimetres and litres per second. Start sets the customer data and runs the
 * application's startup and InitCommand before any service is used. Picks queued with Model.Pick
 * and a preset RoomSelectionElements list take the place of what the user would select.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Media3D;
using Autodesk.Revit.DB;
using BelviLix.Plugins.Models;
using BelviLix.Plugins.Models.CustomerData;
using BelviLix.Plugins.Models.Spaces;
using BelviLix.Plugins.Models.Ventilation;
using BelviLix.Plugins.Revit;
using BelviLix.Plugins.Revit.Ventilation;
using Xunit;

namespace BelviLixPluginsRevit.Tests
{
    /// <summary>The applications' commands, started as the hosting add-in starts them, on models made here.</summary>
    public class ApplicationCommandTests
    {
        // A level, its plan, a 5 m x 3 m office space 3 m high and a supply duct system.
        private static readonly string[] Office =
        {
            "1 Level name=\"Level 1\" category=OST_Levels elevation=0",
            "2 ViewPlan name=\"Level 1 plan\" level=1 active",
            "30 Space name=\"Office\" category=OST_MEPSpaces level=1 outline=0,0,0;16.4042,0,0;16.4042,9.8425,0;0,9.8425,0 box=0,0,0;16.4042,9.8425,9.8425 p:ROOM_HEIGHT=9.8425 p:ROOM_DESIGN_SUPPLY_AIRFLOW_PARAM=1.76573",
            "40 MechanicalSystem name=\"Supply 1\" category=OST_DuctSystem",
        };

        private static VentilationRevitApplication Start(Autodesk.Revit.DB.Document document)
        {
            // The XRecordVariableName ProductXml is the same name the room-editing test uses to
            // store product XML on a family.
            CustomerSpecificData.Current = new CustomerData { ApplicationName = "BelviLixTests", XRecordVariableName = "ProductXml" };
            var application = new VentilationRevitApplication("Ventilation");
            // InitCommand returns 0 when the startup handed over by Model.Start has succeeded.
            Assert.Equal(0, application.InitCommand(Model.Start(document, application.OnStartup)));
            return application;
        }

        private static AirDevice Terminal()
        {
            // The variant's own figures, 40 l/s and 25 Pa, differ from the instance's, so the
            // placement test can tell which ones are written.
            var variant = new AirDeviceVariant { ID = "AT-125-A", Selected = "1", AirFlow = 40, PressureDrop = 25 };
            variant.ProductCodes.Add(new ProductCode { Area = "ALL", Value = "AT-125-A" });
            return new AirDevice { ID = "AT-125", Class = "dSupplyType", Variants = new List<AirDeviceVariant> { variant } };
        }

        [Fact]
        public void SpacesAreReadWithTheirOutlinesAndHeightsByFloor()
        {
            // The unbounded space has no outline or box and is left out, so only one space is
            // read.
            var application = Start(Model.Load(Office.Concat(new[] { "31 Space name=\"Unbounded\" category=OST_MEPSpaces level=1" }).ToArray()));

            var project = application.SpaceService.ReadSpacesFromActiveProject();

            var floor = Assert.Single(project.Floors);
            Assert.Equal((1L, "Level 1"), (floor.Id, floor.Name));
            var office = Assert.Single(floor.SpaceList);
            // Both heights read 3000 mm, from 9.8425 ft x 304.8.
            Assert.Equal(("Office", 3000.0, 3000.0), (office.Name, System.Math.Round(office.Height, 1), System.Math.Round(office.CeilingHeight, 1)));
            // The design supply airflow is held in cubic feet per second: 1.76573 x 28.3168 l = 50
            // l/s.
            Assert.Equal(50.0, office.SupplyAirFlow, 1);
            // The outline's corners, in order and converted to millimetres, trace the 5000 by 3000
            // mm rectangle.
            Assert.Equal(new[] { (0.0, 0.0), (5000.0, 0.0), (5000.0, 3000.0), (0.0, 3000.0) },
                office.Curves.Select(c => (System.Math.Round(c.StartPoint.X, 1), System.Math.Round(c.StartPoint.Y, 1))));
        }

        [Fact]
        public void AnAirDeviceInsertedIntoASpaceIsBuiltPlacedAndGetsItsParameters()
        {
            var document = Model.Load(Office);
            var application = Start(document);
            var space = application.SpaceService.ReadSpacesFromActiveProject().Floors[0].SpaceList[0];
            var instance = new AirDeviceInstance
            {
                VariantId = "AT-125-A", Position = new Point3D(2000, 1500, 2700), Direction = new Vector3D(1, 0, 0), Normal = new Vector3D(0, 1, 0),
                AirFlow = 50, PressureDrop = 30, Operation = ProductInstance.OperationType.Insert,
            };

            // PlaceAirDevice returns the variant id of the instance it placed.
            Assert.Equal("AT-125-A", application.SpaceService.PlaceAirDevice(space, Terminal(), instance, application.VentilationService));

            var placed = Assert.Single(new FilteredElementCollector(document).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>());
            Assert.Equal(("AT-125", "AT-125-A"), (placed.Symbol.Family.Name, placed.Symbol.Name));
            // The position in mm is placed in feet: 2000/304.8 = 6.5617, 1500/304.8 = 4.9213 and
            // 2700/304.8 = 8.8583.
            Assert.True(((LocationPoint)placed.Location).Point.IsAlmostEqualTo(new XYZ(6.5617, 4.9213, 8.8583), 1e-3));
            // The placed instance belongs to the space it was placed into, id 30.
            Assert.Equal(30L, placed.Space.Id.Value);
            // the flow and pressure drop of the product instance, not of its variant (40 l/s, 25 Pa)
            Assert.Equal(50.0, UnitUtils.ConvertFromInternalUnits(placed.LookupParameter("Flow").AsDouble(), UnitTypeId.LitersPerSecond), 3);
            Assert.Equal(30.0, UnitUtils.ConvertFromInternalUnits(placed.LookupParameter("Ventilation Pressure Drop").AsDouble(), UnitTypeId.Pascals), 3);
            // The 2700 mm height also ends up in the offset parameter.
            Assert.Equal(2700.0, UnitUtils.ConvertFromInternalUnits(placed.get_Parameter(BuiltInParameter.RBS_OFFSET_PARAM).AsDouble(), UnitTypeId.Millimeters), 3);
        }

        [Fact]
        public void EditingARoomReadsTheSpacePickedWithTheProductsPlacedInIt()
        {
            // a placed terminal of the plug-in's own family (its product kept on the family) inside the office, one outside
            var document = Model.Load(Office.Concat(new[]
            {
                "10 Family name=\"AT-125\" category=OST_DuctTerminal",
                "11 FamilySymbol name=\"AT-125-A\" family=10 category=OST_DuctTerminal",
                "20 FamilyInstance name=\"In\" category=OST_DuctTerminal type=11 level=1 point=6.5617,4.9213,8.8583",
                "21 FamilyInstance name=\"Out\" category=OST_DuctTerminal type=11 level=1 point=30,4,8.8583",
            }).ToArray());
            var application = Start(document);
            using (var t = new Transaction(document, "product"))
            {
                t.Start();
                // Writing metadata changes the model, so it runs in a transaction; the key matches
                // the XRecordVariableName set in Start.
                BelviLix.Plugins.Revit.RevitUtils.SetElementMetaData(document.GetElement(new ElementId(10L)), "ProductXml", BelviLix.Plugins.Utils.SerializeProductToXml(Terminal()));
                t.Commit();
            }
            // The space is handed over as already selected, so SpaceSelection reads it without a
            // pick.
            application.RoomSelectionElements = new List<Element> { document.GetElement(new ElementId(30L)) };

            // EditRoom's selection; its insert dialog (WPF) then shows this project
            var project = application.SpaceService.SpaceSelection("Select room", true, RoomSelectionType.RoomSelectionCommand, 0,
                BelviLix.Plugins.Services.SupportedRoomShapes.RectangleOnly, false);

            var office = Assert.Single(project.SpaceList);
            Assert.Equal(("Office", 4), (office.Name, office.Curves.Count));
            // Instance 21 at x = 30 ft (9144 mm) lies outside the 5000 mm office, so only instance
            // 20 is read.
            var instance = Assert.IsType<AirDeviceInstance>(Assert.Single(office.ProductInstances));
            // The instance is identified by its element's UniqueId, and its variant by the symbol
            // name.
            Assert.Equal((document.GetElement(new ElementId(20L)).UniqueId, "AT-125-A"), (instance.ElementId, instance.VariantId));
            // The point 6.5617, 4.9213, 8.8583 ft reads back, after rounding, as 2000, 1500, 2700
            // mm.
            Assert.Equal((2000.0, 1500.0, 2700.0), (System.Math.Round(instance.Position.X), System.Math.Round(instance.Position.Y), System.Math.Round(instance.Position.Z)));
            // The device stored on the family is listed once in the project.
            Assert.Equal("AT-125", Assert.Single(project.AirDevices).ID);
        }

        [Fact]
        public void EditingRoomsPickedWithAnUnboundedSpaceReadsTheOthers()
        {
            var application = Start(Model.Load(Office.Concat(new[] { "31 Space name=\"Unbounded\" category=OST_MEPSpaces level=1" }).ToArray()));
            // The picks are queued with the unbounded space first.
            Model.Pick(31);
            Model.Pick(30);

            var project = application.SpaceService.SpaceSelection("Select room", false, RoomSelectionType.RoomSelection, 0,
                BelviLix.Plugins.Services.SupportedRoomShapes.RoomSpace, false);

            // The unbounded space is skipped rather than failing the whole selection.
            Assert.Equal("Office", Assert.Single(project.SpaceList).Name);
        }

        [Fact]
        public void EditingARoomOnAnOutlineThatDoesNotCloseRefusesItAndDeletesItsLines()
        {
            // Three lines run from (0,0) to (10,0), (10,8) and (0,8) ft, with none back to (0,0),
            // so the outline stays open.
            var document = Model.Load(Office.Concat(new[]
            {
                "50 DetailLine category=OST_Lines curve=0,0,0;10,0,0",
                "51 DetailLine category=OST_Lines curve=10,0,0;10,8,0",
                "52 DetailLine category=OST_Lines curve=10,8,0;0,8,0",
            }).ToArray());
            var application = Start(document);
            application.RoomSelectionElements = new[] { 50L, 51L, 52L }.Select(id => document.GetElement(new ElementId(id))).ToList();

            application.EditRoom(new System.Version(1, 0), RoomSelectionType.PolygonArea);

            // The lines of the refused outline are removed from the model.
            Assert.Empty(new FilteredElementCollector(document).OfClass(typeof(DetailLine)));
            // The office space is left in place.
            Assert.NotNull(document.GetElement(new ElementId(30L)));
        }

        [Fact]
        public void EditingARoomOnASelectionOfNoDrawnLinesRefusesItAndKeepsTheSelection()
        {
            var document = Model.Load(Office);
            var application = Start(document);
            // The selection holds a space and no detail lines, so the polygon-area edit has
            // nothing to build from.
            application.RoomSelectionElements = new List<Element> { document.GetElement(new ElementId(30L)) };

            application.EditRoom(new System.Version(1, 0), RoomSelectionType.PolygonArea);

            // The selected space survives the refusal.
            Assert.NotNull(document.GetElement(new ElementId(30L)));
        }

        private class ShuntApplication : BelviLix.Plugins.Revit.Shunt.ShuntRevitApplication
        {
            /// <summary>
            /// Picked gives the test a way to call ShuntSelections with the recalculation prompt.
            /// </summary>
            public ShuntApplication() : base("Shunt") { }

            /// <summary>The shunts the recalculation hands to the shunt web application (not in the tree).</summary>
            public BelviLix.Plugins.Models.Shunt.Shunts Picked() => ShuntSelections("Select the shunt unit(s) for recalculation");
        }

        [Fact]
        public void ShuntsPickedForRecalculationAreReadFromTheirStoredDimensioningAndParameters()
        {
            // Symbol 11 carries this shunt-station class id in its key-in descriptor and symbol 12
            // carries 1, so only instances of 11 count as shunts.
            var shuntClass = BelviLix.Plugins.QPD.QPDManager.MagiQpdSrvClassId("hShuntStationType");
            var document = Model.Load(
                "1 Level name=\"Level 1\" category=OST_Levels elevation=0",
                "2 ViewPlan name=\"Level 1 plan\" level=1 active",
                "10 Family name=\"Shunt\" category=OST_MechanicalEquipment",
                "11 FamilySymbol name=\"SH-20\" family=10 category=OST_MechanicalEquipment p:PCMCQpdPartTypesCommon_PCMCQpdPartType_KeyInDescriptor_Int=i:" + shuntClass,
                "12 FamilySymbol name=\"Pump\" family=10 category=OST_MechanicalEquipment p:PCMCQpdPartTypesCommon_PCMCQpdPartType_KeyInDescriptor_Int=i:1",
                "20 FamilyInstance name=\"Shunt 1\" category=OST_MechanicalEquipment type=11 level=1 point=3,3,0 connector=DomainPiping" +
                    " p:MC_VALVE_PRIMARY_FLOW=0.0105944 p:MC_VALVE_SECONDARY_FLOW=0.0176573 p:MC_VALVE_CONFIGURATION=i:0 p:MC_CONTROL_VALVE_KV=2.5",
                "21 FamilyInstance name=\"Pump 1\" category=OST_MechanicalEquipment type=12 level=1 point=6,3,0 connector=DomainPiping");
            // Dimensioning stored as XML in the shunt element's settings, holding a
            // balancing-valve KV of 1.6 that none of the parameters gives.
            using (var t = new Transaction(document, "stored dimensioning"))
            {
                t.Start();
                var settings = new Welvidor.RevitAPI.ExtStorage.ElementSettings(document.GetElement(new ElementId(20L)),
                    Welvidor.RevitCommonUtils.CSchemaFactory.GetSchema(Welvidor.RevitCommonUtils.CSchemaFactory.SchemaId_ElementSettings));
                var stored = new BelviLix.Plugins.Models.Shunt.Shunt();
                stored.BValve.KV = 1.6;
                settings.SetValue("ShuntDimensioningXml", BelviLix.Plugins.Revit.XmlSerializeUtils.SerializeObject(stored));
                settings.SaveSettings();
                t.Commit();
            }
            var application = new ShuntApplication();
            Assert.Equal(0, application.InitCommand(Model.Start(document, application.OnStartup)));
            // The pump is picked before the shunt and is left out.
            Model.Pick(21);
            Model.Pick(20);

            var shunt = Assert.Single(application.Picked());
            Assert.Equal(document.GetElement(new ElementId(20L)).UniqueId, shunt.Handle);
            // Flows are stored in cubic feet per second: 0.0105944 x 28.3168 = 0.3 l/s and
            // 0.0176573 x 28.3168 = 0.5 l/s.
            Assert.Equal((0.3, 0.5), (System.Math.Round(shunt.PrimCircuit.Flow_ls, 3), System.Math.Round(shunt.SecCircuit.Flow_ls, 3)));
            // Valve configuration 0 is read as the independent control and balancing valve, and
            // MC_CONTROL_VALVE_KV becomes the control valve's KVS.
            Assert.Equal(((int)MagiDefines.VALVE_TYPE.INDEPENDENT_CONTROL_AND_BALANCING_VALVE, 2.5), (shunt.CValve.Type, shunt.CValve.KVS));
            // The balancing-valve KV comes from the stored XML.
            Assert.Equal(1.6, shunt.BValve.KV);
        }

        [Fact]
        public void AShuntWhosePrimarySupplyIsNotYetPipedIsPickedForRecalculation()
        {
            var shuntClass = BelviLix.Plugins.QPD.QPDManager.MagiQpdSrvClassId("hShuntStationType");
            var document = Model.Load(
                "1 Level name=\"Level 1\" category=OST_Levels elevation=0",
                "2 ViewPlan name=\"Level 1 plan\" level=1 active",
                "10 Family name=\"Shunt\" category=OST_MechanicalEquipment",
                "11 FamilySymbol name=\"SH-20\" family=10 category=OST_MechanicalEquipment p:PCMCQpdPartTypesCommon_PCMCQpdPartType_KeyInDescriptor_Int=i:" + shuntClass,
                "20 FamilyInstance name=\"Shunt 1\" category=OST_MechanicalEquipment type=11 level=1 point=3,3,0 connector=DomainPiping p:MC_VALVE_PRIMARY_FLOW=0.0105944");
            // the family's primary supply connector, hydronic supply, joined to no pipe yet
            var connector = ((FamilyInstance)document.GetElement(new ElementId(20L))).MEPModel.ConnectorManager.Connectors.Cast<Connector>().Single();
            // The description and the hydronic supply type mark this connector as the primary
            // supply.
            typeof(Connector).GetProperty(nameof(Connector.Description)).SetValue(connector, "Primary supply");
            typeof(Connector).GetProperty(nameof(Connector.PipeSystemType)).SetValue(connector, Autodesk.Revit.DB.Plumbing.PipeSystemType.SupplyHydronic);
            var application = new ShuntApplication();
            Assert.Equal(0, application.InitCommand(Model.Start(document, application.OnStartup)));
            Model.Pick(20);

            var shunt = Assert.Single(application.Picked());
            // With no pipe attached, the primary circuit has no system id, yet the shunt is still
            // picked.
            Assert.Null(shunt.PrimCircuit.SystemId1);
            // The flow is still read: 0.0105944 ft³/s is 0.3 l/s.
            Assert.Equal(0.3, System.Math.Round(shunt.PrimCircuit.Flow_ls, 3));
        }

        [Fact]
        public void AShuntsGivenTemperatureDifferenceReadsAsADifferenceInDegrees()
        {
            // The parameter name is used exactly as written here, with a value of 10.
            var document = Model.Load("20 FamilyInstance name=\"Shunt 1\" category=OST_MechanicalEquipment p:MC_GIVEN_TEMPERATURE_DIFFERENCEe=10");

            // As a difference, 10 reads back as 10; the out value is not checked.
            Assert.Equal(10, document.GetElement(new ElementId(20L)).GetGivenTemperatureDifference(out _), 6);
        }

        [Fact]
        public void AFamilyLengthTakesANegativeTextValueAndKeepsItsValueForTextThatIsNoNumber()
        {
            var application = (Autodesk.Revit.ApplicationServices.Application)System.Activator.CreateInstance(typeof(Autodesk.Revit.ApplicationServices.Application), true);
            // A new family document made from the Damper template holds the one family parameter
            // under test.
            var family = application.NewFamilyDocument("Damper.rft");
            // a length the family shows in millimetres
            var offset = family.FamilyManager.AddParameter("Offset", new ForgeTypeId(), UnitTypeId.Millimeters, true);

            // The text -50 is read as -50 mm and stored in feet.
            ParameterExtensions.SetFamilyParameterValue(offset, "-50", family);
            // Text that is not a number leaves the stored value as it was.
            ParameterExtensions.SetFamilyParameterValue(offset, "n/a", family);

            // -50 / 304.8 is about -0.164042 ft, checked to nine places.
            Assert.Equal(-50 / 304.8, family.FamilyManager.CurrentType.AsDouble(offset).Value, 9);
        }
    }
}
