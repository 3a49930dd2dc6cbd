using System.Linq;
using System.Reflection;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix;
using Welvidor.BelviLix.ViewModels;
using Xunit;

namespace WelvidorBelviLix.Tests
{
    /// <summary>The connection commands whose work the managed code carries, run as commands.</summary>
    public class ManagedConnectionCommandTests
    {
        private static Connector End(Document document, long id, XYZ at)
            => ((MEPCurve)document.GetElement(new ElementId(id))).ConnectorManager.Connectors.Cast<Connector>().OrderBy(c => c.Origin.DistanceTo(at)).First();

        /// <summary>
        /// The standard connection of two picked ducts that lie square to each other draws both to the corner
        /// where their lines meet and joins them there with an elbow: each duct's near connector is joined to one of
        /// the elbow's.
        /// </summary>
        [Fact]
        public void StandardConnectionJoinsTwoPickedDuctsWithAnElbowAtTheirCorner()
        {
            var document = AddIn.Load("corner-ducts.txt");
            CommandUser.Picks(10, 11);

            var (result, message) = AddIn.Run(new CExtSpecialConnections(), document);

            Assert.True(result == Result.Succeeded, message);
            var corner = new XYZ(10, 0, 9);
            Connector east = End(document, 10, corner), north = End(document, 11, corner);
            Assert.True(east.Origin.IsAlmostEqualTo(corner), east.Origin.ToString());
            Assert.True(north.Origin.IsAlmostEqualTo(corner), north.Origin.ToString());
            var elbow = east.AllRefs.Cast<Connector>().Single().Owner;
            Assert.Equal(elbow.Id, north.AllRefs.Cast<Connector>().Single().Owner.Id);
            Assert.Equal(BuiltInCategory.OST_DuctFitting, (BuiltInCategory)elbow.Category.Id.Value);
        }
    
        /// <summary>Two ducts of one size in line are joined end to end by their connectors, with no fitting between.</summary>
        [Fact]
        public void StandardConnectionJoinsDuctsOfOneSizeInLineDirectly()
        {
            var document = AddIn.Load("inline-ducts.txt");
            CommandUser.Picks(10, 11);

            var (result, message) = AddIn.Run(new CExtSpecialConnections(), document);

            Assert.True(result == Result.Succeeded, message);
            var joint = new XYZ(4, 0, 9);
            Assert.Equal(11L, End(document, 10, joint).AllRefs.Cast<Connector>().Single().Owner.Id.Value);
            Assert.Empty(new FilteredElementCollector(document).OfCategory(BuiltInCategory.OST_DuctFitting));
        }

        /// <summary>ESC at the standard connection's pick ends the command, cancelled.</summary>
        [Fact]
        public void StandardConnectionEndsCancelledOnEsc()
        {
            var document = AddIn.Load("corner-ducts.txt");
            CommandUser.Picks();

            var (result, message) = AddIn.Run(new CExtSpecialConnections(), document);

            Assert.True(result == Result.Cancelled, message);
        }

        /// <summary>
        /// The device connection derives from the standard connection, but its route to the device is the native
        /// wizard's: it refuses, and the picked ducts stay apart.
        /// </summary>
        [Fact]
        public void DeviceConnectionIsNotAStandardConnection()
        {
            var document = AddIn.Load("corner-ducts.txt");
            CommandUser.Picks(10, 11);

            var (result, message) = AddIn.Run(new CExtDuctConnection(), document);

            Assert.Equal(Result.Failed, result);
            Assert.Contains("not available", message);
            Assert.False(End(document, 10, new XYZ(10, 0, 9)).IsConnected);
        }

        /// <summary>The device connection's system type look-up hands back the type of the system that the device's connector belongs to.</summary>
        [Fact]
        public void DeviceSystemTypeIsHandedBackFromTheConnectorsSystem()
        {
            var document = AddIn.Load("damper-sizing.txt");
            var connectors = ((FamilyInstance)document.GetElement(new ElementId(20L))).MEPModel.ConnectorManager.Connectors.Cast<Connector>().Select(c => new CRevConnector(c)).ToList();
            var arguments = new object[] { connectors, null };

            typeof(CExtDuctConnection).GetMethod("getDeviceSystemType", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(new CExtDuctConnection(), arguments);

            Assert.Equal(7L, ((ElementId)arguments[1])?.Value);
        }

        /// <summary>A parameter that the stand-in's model format (no blanks in a name) or its new instances lack.</summary>
        private static void Give(Element element, string name, StorageType type, object value)
            => typeof(Element).GetMethod("AddParameter", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(element, new[] { name, BuiltInParameter.INVALID, type, value });

        /// <summary>
        /// The schematic duct line drawing opens the schematic panel on its Ducts tab with the project's duct line types;
        /// choosing one posts Revit's placement of that type, and the line the user draws with it takes, once Revit is
        /// idle, the values of the line of that type drawn before (its system).
        /// </summary>
        [Fact]
        public void SchematicDuctLineDrawingPlacesTheChosenLineTypeAndGivesTheLineTheSystemOfTheLastOne()
        {
            var (document, _) = StartedSession.LoadInFolder("schematic-duct-lines.txt");
            var symbol = (FamilySymbol)document.GetElement(new ElementId(6L));
            Give(symbol, "Duct Line Type", StorageType.Double, 1.0);

            var user = new UIDocument(document);

            var (result, message) = CommandUser.Run(new CExtSchematicDuctDrawing(), user);

            Assert.True(result == Result.Succeeded, message);
            var manager = Welvidor.BelviLix.Utils.DockableWindowManager.Instance;
            var page = (CRevDockablePageVM)manager.GetType().GetProperty("DockVM", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(manager);
            var tab = ((CRevDockableSchematicView)page.SelectedView).SelectedTab;
            Assert.Equal("Ducts", tab.Header);
            var item = tab.Groups.Cast<CRevCommandItemExpanderVM>().Single().Items.Cast<CRevCommandItemVM>().Single();
            Assert.Equal("Supply air", item.Text1);

            item.Command.Execute(null);
            var events = typeof(UIApplication).Assembly.GetType("Autodesk.Revit.UI.ExternalEvent");
            events.GetField("application", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, user.Application);
            events.GetMethod("RunPending", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            Assert.Equal(symbol.Id, user.PostedPlacementType.Id);

            FamilyInstance line;
            using (var t = new Transaction(document, "Line drawn by the user"))
            {
                t.Start();
                line = document.Create.NewFamilyInstance(Line.CreateBound(new XYZ(0, 5, 0), new XYZ(10, 5, 0)), symbol, document.ActiveView);
                Give(line, "System", StorageType.String, "");
                t.Commit();
            }
            typeof(UIApplication).GetMethod("RaiseIdling", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(user.Application, null);
            Assert.Equal("SA-1", line.LookupParameter("System").AsString());
            Assert.Equal(new[] { line.Id }, user.Selection.GetElementIds());
        }
    }
}
