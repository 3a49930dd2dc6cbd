/*
 * Runs section selection and checking on a 1 m cantilever. A catalogue of three H sections, a
 * check model in mm, a GB50017-2017 setting and an analysis input in m are handed to
 * AnalysisExchange together. It picks a section, updates the analysis input and returns the
 * selected sections with their check results.
 */
using System.Collections.Generic;
using System.Linq;
using Verification;
using Xunit;

namespace CalculateDataConvert.Tests
{
    public class SelectionTests
    {
        /// <summary>
        /// Builds an H section from its area, inertias and depth: the elastic moduli are 2I/h, the
        /// radii √(I/A), and Sy and Sz are 1.1·I/h; the width is set equal to the depth.
        /// </summary>
        private static XmlSectionData H(string name, double area, double iy, double iz, double h, double tw, double tf)
        {
            return new XmlSectionData
            {
                Name = name,
                sectionData = new XmlSectionProperty
                {
                    Area = area, Iy = iy, Iz = iz, SH = h, SW = h, Tw = tw, Tf = tf, W1y = iy * 2 / h, W2y = iy * 2 / h, W1z = iz * 2 / h, W2z = iz * 2 / h,
                    Ry = System.Math.Sqrt(iy / area), Rz = System.Math.Sqrt(iz / area), Sy = iy / h * 1.1, Sz = iz / h * 1.1,
                },
            };
        }

        /// <summary>
        /// A 1 m cantilever beam with a 30 kN tip load, starting as the smallest of three H sections
        /// (catalogue and check model in mm, analysis input in m).
        /// </summary>
        [Fact]
        public void PicksTheSmallestSectionThatPasses()
        {
            var catalogue = new XmlSectionDataList();
            catalogue.sectDatas.Add(H("H100x100x6x8", 2104, 3.69e6, 1.335e6, 100, 6, 8));
            catalogue.sectDatas.Add(H("H150x150x7x10", 3910, 1.6007e7, 5.63e6, 150, 7, 10));
            catalogue.sectDatas.Add(H("H200x200x8x12", 6208, 4.61e7, 1.60e7, 200, 8, 12));

            // Node 0 is fixed and node 1 sits 1000 mm along X: the cantilever in mm.
            var nodes = new List<XmlCalNode> { new XmlCalNode { iNodeNo = 0, bFix = true }, new XmlCalNode { iNodeNo = 1, dX = 1000 } };
            var model = new XmlCalModel { m_nodeList = nodes };
            model.m_calElements.Add(new XmlCalModelElement
            {
                iElemNo = 0, StartNode = 0, EndNode = 1, StartNodeData = nodes[0], EndNodeData = nodes[1], ux = 1, uy = 1,
                CalSteel = new XMLCalSteel
                {
                    Code = "H", Specification = "H100x100x6x8", SectionData = catalogue.sectDatas[0].sectionData,
                    MechanicalData = new XMLMechanicalProperty { ElasticityModulus = 206000, ShearModulus = 79000, YieldStrength = 235 },
                },
            });
            // Slenderness limits of 300 and 150, deflection value 250 and net-section coefficient
            // 1. The single working condition uses load factor 1.0, so the check sees the 30 kN
            // unfactored.
            var setting = new XmlCodeSetting { CheckCode = (int)VerificationCode.Check_GB50017_2017, SlenderValuePull = 300, SlenderValuePush = 150, DeflectionValue = 250, NetSectCoeff = 1 };
            setting.WorkingConditions.Add(new XMLLoadCase { SHloadFactor = 1.0 });

            // Beam's input shortened to 1 m, with E set to 2.06e11 Pa to match 206000 N/mm², and a
            // 30 kN downward tip load.
            XMLAysInputData analysis = Beam.Input(true, false, 0);
            analysis.AnysNodeDatas[1].dX = 1;
            analysis.AnysMaterialDatas[0].dE = 2.06e11;
            analysis.AnysNodeLoadDatas.Add(new XmlAysLoadNode { iNo = 1, iLoadCaseNo = 1, dFz = -3e4 });
            analysis.AnysNodeDatas[1].AysLoadIndexList = new List<long> { 0 };

            var input = new XMLSelectionInputFile { calModal = model, calSetting = setting, aysInput = analysis };
            input.sectList.Add(catalogue);
            // Maps the element to catalogue 0, the only catalogue given.
            input.sectMapList.Add(0);
            XMLSelectionOutputFile output = null;
            string dir = Beam.TempDir();

            // For H100, W = 3.69e6·2/100 = 7.38e4 mm³, and M = 3e4 N × 1000 mm = 3e7 N·mm gives
            // about 406 N/mm², above 235. For H150, W ≈ 2.13e5 mm³ gives about 141, making it the
            // smallest section that passes.
            Assert.True(AnalysisExchange.ExecuteSelectionCalculateAndCheck(dir, dir, input, ref output));
            Assert.Equal("H150x150x7x10", output.selSects.Single().Name);
            // The chosen section's area is written back into the analysis input, converted from
            // 3910 mm² to m².
            Assert.Equal(3910e-6, analysis.AnysSectionDatas[0].dArea, 12);
            XMLCheckResult strength = output.checkElems.Single().CheckDatas.Single(r => r.iCheckType == 1);
            Assert.True(strength.bValid);
            // The strength value lies near the 141 N/mm² worked out above.
            Assert.InRange(strength.ResultValue, 120, 150);
        }
    }
}

