using System.Collections.Generic;
using System.Linq;
using System.Text;
using BrabeRex;
using Xunit;

namespace QuanoZo.Tests
{
    public class ModelTests
    {
        [Fact]
        public void BusinessModelTakesOneElementPerMemberOfTheFamilyModel()
        {
            var sh = Support.Hanger();
            // The family's 3D model in the kernel stand-in's text form: a column and a beam.
            sh.FamilyData.QmodelBufferfor3D = Encoding.ASCII.GetBytes("member 0 0 0 0 0 1000 1\nmember 0 0 1000 800 0 1000 2\n").ToList();
            var elements = new List<ElementData>();
            Assert.True(new CalBusinessModel(new List<SHInstance> { sh }).GetBusinessModel(ref elements));

            Assert.Equal(2, elements.Count);
            Assert.Equal(new[] { 1, 2 }, elements.Select(e => e.PartNoList.Single()));
            Assert.Equal(1000, elements[1].StartNode.NodePos.Z);
            Assert.Equal(800, elements[1].EndNode.NodePos.X);
            Assert.All(elements, e => Assert.Same(sh, e.HostSH));

            // A support with no family model gives no element.
            var none = new List<ElementData>();
            Assert.True(new CalBusinessModel(new List<SHInstance> { Support.Hanger() }).GetBusinessModel(ref none));
            Assert.Empty(none);
        }

        [Fact]
        public void MembersMeetingMidSpanSplitTheBeamAndNearEndsAreOneNode()
        {
            SHInstance sh = Support.Hanger();
            List<ElementData> members = Support.Members(sh);
            // A hanger rod from above that ends 3 mm off the beam's mid-point.
            members.Add(new ElementData
            {
                StartNode = new NodeData(new Point3D(500, 0, 4000), true, null),
                EndNode = new NodeData(new Point3D(500, 0, 3003), false, null),
                SteelData = Support.Steel(), HostSH = sh,
            });
            CalculationModel model = new SHGenCalModel(new List<SHInstance> { sh }, members, Support.Pipe(100)).GetCalculationModel();

            Assert.Equal(4, model.m_nodeList.Count);
            // The rod (vertical) sorts first; the beam is cut at the rod's foot into two stretches.
            Assert.Equal(3, model.m_calElements.Count);
            var beamStretches = model.m_calElements.Values.Where(e => e.BusiEle == members[0]).ToList();
            Assert.Equal(2, beamStretches.Count);
            Assert.Equal(new[] { 0, 3 }, new[] { beamStretches[0].StartNode, beamStretches[0].EndNode });
            // The pipe at mid-span lies on the node between the stretches: only the first takes it.
            Assert.Equal(1, model.m_calElements.Values.Sum(e => e.LoadIndexs.Count));
            Assert.Equal(new List<int> { 0 }, beamStretches[0].LoadIndexs);

            Assert.Equal(ElementDiretion.HoriEle, ZalveZo.StressCalLogic.GetElementDirType(new Point3D(0, 0, 0), new Point3D(100, 50, 0.05)));
            Assert.Equal(ElementDiretion.VertiEle, ZalveZo.StressCalLogic.GetElementDirType(new Point3D(0, 0, 0), new Point3D(0.05, 0, 100)));
            Assert.Equal(ElementDiretion.ObliqueEle, ZalveZo.StressCalLogic.GetElementDirType(new Point3D(0, 0, 0), new Point3D(0, 100, 100)));
            Assert.Equal(ElementDiretion.SpaceEle, ZalveZo.StressCalLogic.GetElementDirType(new Point3D(0, 0, 0), new Point3D(50, 100, 100)));
        }
    }
}
