/*
 * Runs steel joint checks on SmallFrame's model and results, through verfiSHCheckManager and, for
 * anchor bolts, through ElementCheckDef directly. Each joint test adds joint data to the model and
 * overrides the beam's first section force with known values. It then calls PreInitCheck before
 * CheckNodeByConfig and reads a node's checks by node number through GenerateNodeCheckResult. The
 * tests cover bolt results growing with moment, a node without a main member, load groups that
 * must not affect one another, and the weld check's choice of section modulus.
 */
using System;
using System.Collections.Generic;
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
            // mainElemNo 1 is the member checked at node 1, and relateElemNos lists element 0 with
            // it.
            var info = new XMLSingleNodeInfo { itemNo = 0, mainElemNo = 1, strMainElemSpec = "H200x200x8x12", connectionType = 1 };
            info.relateElemNos.Add(0);
            // Two rows by two columns: ColDisA and RowDisC are both 100, with 50 to the edges in
            // LeftDisB and DownDisD, giving iBlotNum = 4.
            info.Bolt = new NodeBolt
            {
                BoltSpec = "M12", dD = 12, BoltType = (int)EnBoltType.BOLT_TYPE_PLAIN, BoltGrade = (int)EnBoltGrade.BOLT_GRADE_48,
                BoltLayout = new NodeLayout { LayoutType = 2, iBlotNum = 4, LayoutRows = 2, LayoutCols = 2, ColDisA = 100, LeftDisB = 50, RowDisC = 100, DownDisD = 50 },
            };
            joint.nodeInfos.Add(info);
            model.m_calJointDatas.Add(joint);

            // The second argument sets the beam moment in the base results; the next lines then
            // replace element 1's first section force in load case 0, so the joint sees exactly
            // these values.
            XMLCalModelResult result = SmallFrame.Result(-1e5, beamMy);
            var beamForces = result.EleCalResults[1].CalLoadCaseResults[0].CalSectForceResults;
            beamForces[0] = new XMLSectionForce { dFx = 5000, dFz = 1000, dMy = beamMy };
            var manager = new verfiSHCheckManager(model, result, SmallFrame.Setting());
            // The manager is initialised before nodes are checked; the returned collection is
            // indexed by node number.
            manager.PreInitCheck(false);
            var nodes = manager.CheckNodeByConfig();
            Assert.NotNull(nodes);
            XMLNodeGroupCheckResult group = nodes[1].GenerateNodeCheckResult();
            Assert.Equal(1, group.iNodeNo);
            // With one nodeInfo in the joint there is exactly one check result.
            return group.CheckResults.Single();
        }

        [Fact]
        public void BoltedNodeReportsPullAndShearOfItsBolts()
        {
            XMLNodeSingleCheckResult small = BoltedNode(1e5);
            Assert.Equal("H200x200x8x12", small.sectSpec);
            Assert.Equal(4, small.BoltCheckDatas.chkParameters.BoltLayout.iBlotNum);
            // Check type 21 must also be present and pass.
            Assert.Contains(small.GetCheckDatas(), r => r.iCheckType == 21 && r.bValid);
            XMLCheckResult pull = small.GetCheckDatas().Single(r => r.iCheckType == 20);
            Assert.True(pull.bValid);

            // A thousand times the moment makes the type 20 result fail, with a larger value than
            // before.
            XMLCheckResult bigPull = BoltedNode(1e8).GetCheckDatas().Single(r => r.iCheckType == 20);
            Assert.False(bigPull.bValid);
            Assert.True(bigPull.ResultValue > pull.ResultValue);
        }

        [Fact]
        public void NodeWithoutMainMemberDoesNotLoseTheJointResults()
        {
            // Node 2 has bolt data but no main member (-1); node 1 is an ordinary bolted joint.
            XmlCalModel model = SmallFrame.Model();
            var bolt = new NodeBolt
            {
                BoltSpec = "M12", dD = 12, BoltType = (int)EnBoltType.BOLT_TYPE_PLAIN, BoltGrade = (int)EnBoltGrade.BOLT_GRADE_48,
                BoltLayout = new NodeLayout { LayoutType = 2, iBlotNum = 4, LayoutRows = 2, LayoutCols = 2, ColDisA = 100, LeftDisB = 50, RowDisC = 100, DownDisD = 50 },
            };
            var joint1 = new XMLGroupNodeInfo { nodeNo = 1 };
            // Both nodeInfos share the same bolt object; they differ only in their main member.
            var info1 = new XMLSingleNodeInfo { itemNo = 0, mainElemNo = 1, strMainElemSpec = "H200x200x8x12", connectionType = 1, Bolt = bolt };
            info1.relateElemNos.Add(0);
            joint1.nodeInfos.Add(info1);
            var joint2 = new XMLGroupNodeInfo { nodeNo = 2 };
            joint2.nodeInfos.Add(new XMLSingleNodeInfo { itemNo = 0, mainElemNo = -1, connectionType = 1, Bolt = bolt });
            model.m_calJointDatas.Add(joint1);
            model.m_calJointDatas.Add(joint2);

            XMLCalModelResult result = SmallFrame.Result(-1e5, 1e5);
            result.EleCalResults[1].CalLoadCaseResults[0].CalSectForceResults[0] = new XMLSectionForce { dFx = 5000, dFz = 1000, dMy = 1e5 };
            var manager = new verfiSHCheckManager(model, result, SmallFrame.Setting());
            manager.PreInitCheck(false);
            var nodes = manager.CheckNodeByConfig();

            Assert.NotNull(nodes);
            // Node 2's empty result must not stop node 1 from keeping its type 20 check.
            Assert.Contains(nodes[1].GenerateNodeCheckResult().CheckResults.Single().GetCheckDatas(), r => r.iCheckType == 20);
            // Node 2 still yields one result entry, but with no checks in it.
            Assert.Empty(nodes[2].GenerateNodeCheckResult().CheckResults.Single().GetCheckDatas());
        }

        /// <summary>
        /// Anchor bolts in three rows 100 mm apart and two columns, pulled straight (90°).
        /// </summary>
        private static XMLBoltCheckParameters AnchorBolts()
        {
            // dConnectAngle is π/2, the 90° pull. Rows sit at -100, 0 and +100 from the middle
            // with two bolts each, so Σy² = 2·(100² + 0 + 100²) = 40000 and the outer row's y is
            // 100.
            return new XMLBoltCheckParameters
            {
                dGama0 = 1, dConnectAngle = Math.PI / 2, bPullStatus = true,
                BoltLayout = new NodeLayout { LayoutType = 2, iBlotNum = 6, LayoutRows = 3, LayoutCols = 2, ColDisA = 100, LeftDisB = 50, RowDisC = 100, DownDisD = 50 },
            };
        }

        [Fact]
        public void EarlierLargeEccentricityGroupDoesNotChangeALaterGroupsBoltTension()
        {
            // Two load cases with factor 1 give the combination groups whose indexes key the force
            // dictionaries below.
            var groups = LoadCaseUtil.GenerateLoadComboGroup(new List<XMLLoadCase> { new XMLLoadCase { SHloadFactor = 1 }, new XMLLoadCase { SHloadFactor = 1 } });
            // Group 0: e = M/N = 95 mm, large eccentricity. Group 1: e ≈ 21 mm, small eccentricity,
            // and it governs: N/n + M·y/Σy² = 101000/6 + 2.08e6·100/40000 ≈ 22033.
            var large = new XMLSectionForce { dFx = 1000, dMy = 95000 };
            var small = new XMLSectionForce { dFx = 101000, dMy = 2.08e6 };
            var both = new Dictionary<int, XMLSectionForce> { { 0, large }, { 1, small } };
            var smallOnly = new Dictionary<int, XMLSectionForce> { { 1, small } };

            var pullBoth = new XMLCheckResult();
            var pullSmall = new XMLCheckResult();
            // Passing both groups must give the same value as the small group alone. Nothing
            // worked out for group 0's large eccentricity may carry into group 1.
            Assert.True(ElementCheckDef.CheckPullStress_JGJ145_2013_5_2_2(groups, both, AnchorBolts(), 1e5, ref pullBoth, VerificationCode.Check_GB50981_2014));
            Assert.True(ElementCheckDef.CheckPullStress_JGJ145_2013_5_2_2(groups, smallOnly, AnchorBolts(), 1e5, ref pullSmall, VerificationCode.Check_GB50981_2014));
            // 16833.3 from N/n plus 5200 from M·y/Σy² gives 22033.3.
            Assert.Equal(22033.3, pullSmall.ResultValue, 1);
            Assert.Equal(pullSmall.ResultValue, pullBoth.ResultValue, 6);

            var combinedBoth = new XMLCheckResult();
            var combinedSmall = new XMLCheckResult();
            // The combined check must likewise give the same value with or without group 0.
            Assert.True(ElementCheckDef.CheckDiscountStress_SDL_2004_4_30_ExpandBlot(groups, both, AnchorBolts(), 1e5, 1e5, ref combinedBoth, VerificationCode.Check_GB50981_2014));
            Assert.True(ElementCheckDef.CheckDiscountStress_SDL_2004_4_30_ExpandBlot(groups, smallOnly, AnchorBolts(), 1e5, 1e5, ref combinedSmall, VerificationCode.Check_GB50981_2014));
            Assert.Equal(combinedSmall.ResultValue, combinedBoth.ResultValue, 6);
        }

        [Fact]
        public void WeldOnAnUnlistedSectionUsesItsSmallerSectionModulus()
        {
            // The beam's start is butt-welded to the column; the beam's section code is not one the
            // weld check knows, and its two moduli about y are 4.61e5 and 9.22e5 mm³.
            XmlCalModel model = SmallFrame.Model();
            XMLCalSteel steel = model.m_calElements[1].CalSteel;
            // A section code the weld check does not list sends it to the section's own moduli.
            steel.Code = "X";
            // W2y is twice the other modulus, so taking the larger would halve the stress.
            steel.SectionData.W2y = 9.22e5;
            var joint = new XMLGroupNodeInfo { nodeNo = 1 };
            var info = new XMLSingleNodeInfo { itemNo = 0, mainElemNo = 1, strMainElemSpec = "X200", connectionType = 1, Weld = new NodeWeld { WeldConstructType = 0 } };
            info.relateElemNos.Add(0);
            joint.nodeInfos.Add(info);
            model.m_calJointDatas.Add(joint);

            XMLCalModelResult result = SmallFrame.Result(-1e5, 4.61e7);
            // Only the moment is set, so the normal stress comes from bending alone.
            result.EleCalResults[1].CalLoadCaseResults[0].CalSectForceResults[0] = new XMLSectionForce { dMy = 4.61e7 };
            var manager = new verfiSHCheckManager(model, result, SmallFrame.Setting());
            manager.PreInitCheck(false);
            var nodes = manager.CheckNodeByConfig();
            Assert.NotNull(nodes);

            // σ = M / Wmin = 4.61e7 / 4.61e5 = 100 N/mm², not M / Wmax = 50.
            XMLCheckResult normal = nodes[1].GenerateNodeCheckResult().CheckResults.Single().GetCheckDatas().Single(r => r.iCheckType == 17);
            // Three decimals around 100 rule out the 50 that Wmax would give.
            Assert.Equal(100, normal.ResultValue, 3);
        }
    }
}
