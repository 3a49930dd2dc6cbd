using System.Linq;
using Xunit;

namespace Verification.Tests
{
    public class JointCheckTests
    {
        /// <summary>
        /// The beam's start (node 1), pulled by 5 kN and bent by beamMy, bolted to the column with
        /// four M12 grade 4.8 bolts in two rows and columns 100 mm apart.
        /// </summary>
        private static XMLNodeSingleCheckResult BoltedNode(double beamMy)
        {
            XmlCalModel model = SmallFrame.Model();
            var joint = new XMLGroupNodeInfo { nodeNo = 1 };
            var info = new XMLSingleNodeInfo { itemNo = 0, mainElemNo = 1, strMainElemSpec = "H200x200x8x12", connectionType = 1 };
            info.relateElemNos.Add(0);
            info.Bolt = new NodeBolt
            {
                BoltSpec = "M12", dD = 12, BoltType = (int)EnBoltType.BOLT_TYPE_PLAIN, BoltGrade = (int)EnBoltGrade.BOLT_GRADE_48,
                BoltLayout = new NodeLayout { LayoutType = 2, iBlotNum = 4, LayoutRows = 2, LayoutCols = 2, ColDisA = 100, LeftDisB = 50, RowDisC = 100, DownDisD = 50 },
            };
            joint.nodeInfos.Add(info);
            model.m_calJointDatas.Add(joint);

            XMLCalModelResult result = SmallFrame.Result(-1e5, beamMy);
            var beamForces = result.EleCalResults[1].CalLoadCaseResults[0].CalSectForceResults;
            beamForces[0] = new XMLSectionForce { dFx = 5000, dFz = 1000, dMy = beamMy };
            var manager = new verfiSHCheckManager(model, result, SmallFrame.Setting());
            manager.PreInitCheck(false);
            var nodes = manager.CheckNodeByConfig();
            Assert.NotNull(nodes);
            XMLNodeGroupCheckResult group = nodes[1].GenerateNodeCheckResult();
            Assert.Equal(1, group.iNodeNo);
            return group.CheckResults.Single();
        }

        [Fact]
        public void BoltedNodeReportsPullAndShearOfItsBolts()
        {
            XMLNodeSingleCheckResult small = BoltedNode(1e5);
            Assert.Equal("H200x200x8x12", small.sectSpec);
            Assert.Equal(4, small.BoltCheckDatas.chkParameters.BoltLayout.iBlotNum);
            Assert.Contains(small.GetCheckDatas(), r => r.iCheckType == 21 && r.bValid);
            XMLCheckResult pull = small.GetCheckDatas().Single(r => r.iCheckType == 20);
            Assert.True(pull.bValid);

            XMLCheckResult bigPull = BoltedNode(1e8).GetCheckDatas().Single(r => r.iCheckType == 20);
            Assert.False(bigPull.bValid);
            Assert.True(bigPull.ResultValue > pull.ResultValue);
        }
    }
}
