using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix;
using Xunit;

namespace WelvidorBelviLix.Tests
{
    /// <summary>The spaces' link, the standard connection and the connector swap, run as commands as a new user meets them.</summary>
    public class SpaceLinkAndConnectionCommandTests
    {
        private static Connector End(Element element, XYZ at)
            => (element is MEPCurve curve ? curve.ConnectorManager : ((FamilyInstance)element).MEPModel.ConnectorManager).Connectors.Cast<Connector>().OrderBy(c => c.Origin.DistanceTo(at)).First();

        private static Element Get(Document document, long id) => document.GetElement(new ElementId(id));

        private static Element Joined(Connector connector) => connector.AllRefs.Cast<Connector>().Single().Owner;

        /// <summary>
        /// With no shared parameter file set in Revit, linking binds the add-in's own MC Panel Code and MC Phases to the
        /// spaces and writes the switchboard the dialog offers (OK, as the runner's --dialog ok answers it) to the picked space.
        /// </summary>
        [Fact]
        public void LinkSpacesWithoutASharedParameterFileWritesTheSwitchboardChosenWithOk()
        {
            var document = AddIn.Load("spaces-without-shared-parameters.txt");
            RevitHost.Program.AnswerDialogs("ok");
            CommandUser.Picks(40);

            var (result, message) = AddIn.Run(new CExtLinkSpacesToSwitchboards(), document);

            Assert.True(result == Result.Succeeded, message);
            string Value(long id, string name) => Get(document, id).LookupParameter(name).AsString();
            Assert.Equal("PK3", Value(40, "MCPanelCode"));
            Assert.Equal("L1L2L3", Value(40, "MCPhases"));
            Assert.True(string.IsNullOrEmpty(Value(41, "MCPanelCode")));
            var spaces = new List<string>();
            var it = document.ParameterBindings.ForwardIterator();
            while (it.MoveNext())
                if (((ElementBinding)it.Current).Categories.Cast<Category>().Any(c => c.Id.Value == (long)BuiltInCategory.OST_MEPSpaces))
                    spaces.Add(it.Key.Name);
            Assert.Equal(new[] { "MCPanelCode", "MCPhases" }, spaces.OrderBy(n => n));
        }

        /// <summary>
        /// Two ducts in line with a gap are joined with the gap closed (the first drawn onto the second); two parallel ducts
        /// set aside are joined by a link leaving the first at the first elbow angle (15 degrees), the second drawn to it.
        /// </summary>
        [Fact]
        public void StandardConnectionClosesAGapInLineAndLinksParallelDuctsAtTheElbowAngle()
        {
            var inLine = AddIn.Load("duct-gap.txt");
            CommandUser.Picks(10, 11);
            var (result, message) = AddIn.Run(new CExtSpecialConnections(), inLine);
            Assert.True(result == Result.Succeeded, message);
            var joint = new XYZ(5.5, 0, 9);
            Connector first = End(Get(inLine, 10), joint);
            Assert.True(first.Origin.IsAlmostEqualTo(joint), first.Origin.ToString());
            Assert.True(((LocationCurve)Get(inLine, 10).Location).Curve.GetEndPoint(1).IsAlmostEqualTo(joint));
            Assert.Equal(11L, Joined(first).Id.Value);

            var parallel = AddIn.Load("parallel-ducts.txt");
            CommandUser.Picks(10, 11);
            (result, message) = AddIn.Run(new CExtSpecialConnections(), parallel);
            Assert.True(result == Result.Succeeded, message);
            var far = new XYZ(4 + 2 / Math.Tan(15 * Math.PI / 180), 2, 9);
            Connector start = End(Get(parallel, 10), new XYZ(4, 0, 9)), end = End(Get(parallel, 11), far);
            Assert.True(end.Origin.IsAlmostEqualTo(far), end.Origin.ToString());
            Assert.Equal(BuiltInCategory.OST_DuctFitting, (BuiltInCategory)Joined(start).Category.Id.Value);
            Assert.Equal(BuiltInCategory.OST_DuctFitting, (BuiltInCategory)Joined(end).Category.Id.Value);
        }

        /// <summary>Three ducts, a run in two pieces and a branch short of it, are joined by one tee (the tools' own tee family is not in the project).</summary>
        [Fact]
        public void StandardConnectionJoinsThreeDuctsWithATee()
        {
            var document = AddIn.Load("short-branch.txt");
            CommandUser.Picks(10, 11, 12);

            var (result, message) = AddIn.Run(new CExtSpecialConnections(), document);

            Assert.True(result == Result.Succeeded, message);
            var meet = new XYZ(5, 0, 9);
            var tees = new[] { 10L, 11L, 12L }.Select(id => Joined(End(Get(document, id), meet))).ToList();
            Assert.Equal(BuiltInCategory.OST_DuctFitting, (BuiltInCategory)tees[0].Category.Id.Value);
            Assert.All(tees, tee => Assert.Equal(tees[0].Id, tee.Id));
            Assert.True(End(Get(document, 12), meet).Origin.IsAlmostEqualTo(meet));
        }

        /// <summary>A reducer joined to a duct at each end is turned end for end, each end joined to the duct the other end had.</summary>
        [Fact]
        public void SwapConnectorsTurnsAReducerJoinedToDucts()
        {
            var document = AddIn.Load("joined-reducer.txt");
            CommandUser.Picks(30);

            var (result, message) = AddIn.Run(new CExtSwapConnectors(), document);

            Assert.True(result == Result.Succeeded, message);
            var ends = ((FamilyInstance)Get(document, 30)).MEPModel.ConnectorManager.Connectors.Cast<Connector>().ToList();
            Assert.True(ends[0].Origin.IsAlmostEqualTo(new XYZ(1, 0, 9)), ends[0].Origin.ToString());
            Assert.Equal(11L, Joined(ends[0]).Id.Value);
            Assert.Equal(10L, Joined(ends[1]).Id.Value);
        }
    }
}
