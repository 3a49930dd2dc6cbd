/*
 * Runs the structural analysis end to end on the one-element beam from Beam. One case is a
 * cantilever with a tip load, the other a simply supported span with a central load; both are
 * checked against the standard shear, moment and deflection formulas. A third test checks that a
 * missing or empty input file is refused.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace CalculateDataConvert.Tests
{
    public class AnalysisTests
    {
        [Fact]
        public void CantileverTipLoadGivesPLAtRootAndPL3Over3EIAtTip()
        {
            // Node 1 is fixed, node 2 is free and the element ends are rigid (joint value 0): a
            // cantilever.
            XMLAysInputData data = Beam.Input(true, false, 0);
            data.AnysNodeLoadDatas.Add(new XmlAysLoadNode { iNo = 1, iLoadCaseNo = 1, dFz = -1000 });
            // The node's load index list points at entry 0, the only node load.
            data.AnysNodeDatas[1].AysLoadIndexList = new List<long> { 0 };

            XMLAysLoadCaseResult result = Beam.Run(data, Beam.TempDir()).ElementDatas.Single().AysLoadCaseResults.Single();

            // Root: shear P = 1000 N, moment P·L = 2000 N·m; tip: deflection P·L³/(3EI) = 1.333 mm
            // down. The output is in N and mm.
            Assert.Equal(1000, Math.Abs(result.AysSectForceResults[0].dFz), 6);
            // P·L in the output's N·mm: 1000 × 2000 = 2e6.
            Assert.Equal(2e6, Math.Abs(result.AysSectForceResults[0].dMy), 6);
            // The moment vanishes at the free tip.
            Assert.Equal(0, result.AysSectForceResults.Last().dMy, 6);
            // In metres, 1000·8 / (3 · 2e11 · 1e-5) = 8000 / 6e6 ≈ 1.333e-3, and × 1000 gives mm;
            // the value is negative because the load acts downward.
            Assert.Equal(-1000 * 8 / (3 * Beam.E * Beam.I) * 1000, result.AysDispResults.Last().dUz, 9);
            // The fixed node does not move.
            Assert.Equal(0, result.AysDispResults[0].dUz, 12);
        }

        [Fact]
        public void HingedBeamWithCentralLoadGivesHalfAtEndsPLOver4AndPL3Over48EI()
        {
            // P = 1000 N at mid span of L = 2 m: end shear 500 N, mid moment 500 N·m, mid deflection
            // 0.1667 mm.
            // Both ends supported, element ends hinged (joint value 1): a simply supported span.
            XMLAysInputData data = Beam.Input(true, true, 1);
            // dStartPos 1 is in metres along the 2 m element, so the load sits at its middle;
            // dDirLoadZ -1 points the 1000 N downward.
            data.AnysElementLoadDatas.Add(new XmlAysLoadElement { iNo = 1, iLoadCaseNo = 1, bConcentrate = true, dForce = 1000, dStartPos = 1, dDirLoadZ = -1 });
            data.AnysElementDatas[0].AysLoadIndexList.Add(0);

            XMLAysElementResult element = Beam.Run(data, Beam.TempDir()).ElementDatas.Single();
            XMLAysLoadCaseResult result = element.AysLoadCaseResults.Single();
            // Section positions are in mm, so mid span is the position at 1000.
            int mid = element.AysSecPositions.IndexOf(1000.0);

            Assert.Equal(1, element.iElemNo);
            Assert.Equal(element.AysSecPositions.Count, element.iSectNum);
            Assert.Equal(500, Math.Abs(result.AysSectForceResults[0].dFz), 6);
            Assert.Equal(0, result.AysSectForceResults[0].dMy, 6);
            // 500 N·m written in N·mm.
            Assert.Equal(5e5, Math.Abs(result.AysSectForceResults[mid].dMy), 6);
            // The same formula with 48 in place of 3, evaluated in metres and scaled by 1000 to
            // mm.
            Assert.Equal(-1000 * 8 / (48 * Beam.E * Beam.I) * 1000, result.AysDispResults[mid].dUz, 9);
        }

        [Fact]
        public void MissingOrEmptyInputIsRefused()
        {
            string dir = Beam.TempDir();
            Directory.CreateDirectory(dir);
            // With no input file in the folder, both calls return false.
            Assert.False(AnalysisExchange.Execute(dir, dir));
            Assert.False(AnalysisExchange.ExecuteCheck(dir));
            File.WriteAllText(dir + XMLAysInputFile.FileName(), "");
            Assert.False(AnalysisExchange.Execute(dir, dir));
            // The empty input leaves no output file behind.
            Assert.False(File.Exists(dir + XMLAysOutputFile.FileName()));
        }
    }
}
