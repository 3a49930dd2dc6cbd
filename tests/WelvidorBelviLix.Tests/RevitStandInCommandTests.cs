using System;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix;
using Welvidor.BelviLix.ViewModels;
using Xunit;

namespace WelvidorBelviLix.Tests
{
    /// <summary>Commands whose features stopped for want of stand-in behaviour or model data, run to their work.</summary>
    public class RevitStandInCommandTests
    {
        public RevitStandInCommandTests() { StartedSession.Start(); }

        /// <summary>
        /// Unhide conduit shows again the conduit between the picked hide union and its neighbour, and asks again until the
        /// user cancels the pick (with no pick left the stand-in ends it as Esc does), which ends the command Succeeded.
        /// </summary>
        [Fact]
        public void UnhideConduitShowsTheConduitOfThePickedUnionUntilCancelled()
        {
            var (document, _) = StartedSession.LoadInFolder("hidden-conduit.txt");
            var conduit = document.GetElement(new ElementId(10L));
            using (var transaction = new Transaction(document, "Hide"))
            {
                transaction.Start();
                document.ActiveView.HideElements(new[] { conduit.Id });
                transaction.Commit();
            }
            CommandUser.Picks(20);

            var (result, message) = AddIn.Run(new CExtUnhideConduit(), document);

            Assert.True(result == Result.Succeeded, message);
            Assert.False(conduit.IsHidden(document.ActiveView));
        }

        /// <summary>
        /// A generic distribution box: the template family in the content folder is loaded under a new name, its type
        /// takes the dialog's size as its name and the command's part class, and the box is placed at the picked point.
        /// </summary>
        [Fact]
        public void DistributionBoxIsPlacedWithItsSizedTypeFromTheTemplate()
        {
            string design = Path.Combine(Welvidor.BelviLix.Interop.Utils.CRevAppUtils.contentFolder(), "Design");
            Directory.CreateDirectory(design);
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Models", "distribution-box-family.txt"), Path.Combine(design, "MC Generic Distribution Box.rfa"), true);
            var (document, _) = StartedSession.LoadInFolder("distribution-box.txt");
            CommandUser.Answer(w =>
            {
                var vm = (GenericDistributionBoxVM)w.DataContext;
                vm.Length.Value = 800;
                w.DialogResult = true;
            });
            CommandUser.Picks(5);

            var (result, message) = AddIn.Run(new CExtCreateGenericDistributionBox(), document);

            Assert.True(result == Result.Succeeded, message);
            var box = new FilteredElementCollector(document).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().Single(f => f.Id.Value != 5);
            Assert.Equal("800x600x400", box.Symbol.Name);
            Assert.StartsWith("DistributionBox_", box.Symbol.Family.Name);
            Assert.Equal(0, box.Symbol.LookupParameter("kPartClass").AsInteger());
            Assert.Equal(800, box.LookupParameter("DISTRIBUTION_BOX_LENGTH").AsDouble() * 304.8, 6);
            var at = ((LocationPoint)box.Location).Point;
            Assert.True(at.X == 10 && at.Y == 5, at.ToString());
        }

        /// <summary>
        /// Updating a generic distribution box gives its family a connector where the duct's free end meets its face, and
        /// joins the duct to it there.
        /// </summary>
        [Fact]
        public void DistributionBoxUpdateJoinsTheDuctMeetingItsFace()
        {
            var document = StartedSession.Load("distribution-box-update.txt");
            CommandUser.Picks(20);

            var (result, message) = AddIn.Run(new CExtUpdateGenericDistributionBox(), document);

            Assert.True(result == Result.Succeeded, message);
            var joined = ((MEPCurve)document.GetElement(new ElementId(10L))).ConnectorManager.Connectors.Cast<Connector>().Single(c => c.IsConnected);
            Assert.Equal(20L, joined.AllRefs.Cast<Connector>().Single().Owner.Id.Value);
            Assert.True(joined.Origin.IsAlmostEqualTo(new XYZ(9.015748, 5, 8.75)), joined.Origin.ToString());
        }

        /// <summary>
        /// Component sizing (ducts): the picked damper of size 200 between 250 mm ducts takes the type of its product
        /// family's 250 size (a type made for that product), and its connectors that size.
        /// </summary>
        [Fact]
        public void ComponentSizingGivesTheDamperItsDuctsSize()
        {
            new MagiQpdSrv.CProductSearch().setUserDb(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Models", "damper-products.txt"));
            var (document, _) = StartedSession.LoadInFolder("damper-sizing.txt");
            CommandUser.Answer(w => w.DialogResult = true);
            CommandUser.Picks(20);

            var (result, message) = AddIn.Run(new CExtComponentSizingVen(), document);

            Assert.True(result == Result.Succeeded, message);
            var damper = (FamilyInstance)document.GetElement(new ElementId(20L));
            Assert.Equal("SIL-250", damper.Symbol.LookupParameter("magiProductId").AsString());
            Assert.All(damper.MEPModel.ConnectorManager.Connectors.Cast<Connector>(), c => Assert.Equal(0.8202099738 / 2, c.Radius, 6));
        }

        /// <summary>A picked pipe of a sanitary system gives its network the sanitary calculation discipline, not fire protection's.</summary>
        [Fact]
        public void PickedSanitaryPipeIsOfTheSanitaryDiscipline()
        {
            var document = StartedSession.Load("sanitary-pipe.txt");
            var selector = new Welvidor.BelviLix.Features.Common.ElementSelector(new UIDocument(document).Application,
                new System.Collections.Generic.List<BuiltInCategory> { BuiltInCategory.OST_PipeCurves }, RangeType.Network, MagiQpdSrv.disciplineId.DTPIPE);
            var discipline = typeof(Welvidor.BelviLix.Features.Common.ElementSelector).GetMethod("GetCalcDiscipline", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(selector, new object[] { new CRevElement(document.GetElement(new ElementId(10L))) });

            Assert.Equal(Welvidor.BelviLix.Interop.Calculation.CalculationDiscipline.SANITARY, discipline);
        }
    }
}
