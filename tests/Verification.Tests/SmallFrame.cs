/*
 * Builds a two-member steel frame, its results for one load case and the code settings as plain
 * objects, so verification tests can run a check without a structural solver. Model creates the
 * three nodes once and hands the same node objects to both the node list and the elements. Element
 * calls Steel anew for each member, so no two elements share a section object. Result fills both
 * elements through ElementResult, which always produces two sections, at 0 and 1000 mm, with one
 * load case numbered 1.
 */
using System.Collections.Generic;
using Verification;

namespace Verification.Tests
{
    /// <summary>
    /// A column (node 0 fixed at the base to node 1, 1000 mm up) and a beam (node 1 to node 2,
    /// 1000 mm along X), both H200x200x8x12 of Q235, with one dead-load case; units N and mm.
    /// </summary>
    internal static class SmallFrame
    {
        /// <summary>
        /// Section values are given directly rather than derived, but they stay consistent: each
        /// elastic modulus equals the second moment divided by half the 200 mm depth or width, for
        /// example 4.61e7 / 100 = 4.61e5.
        /// </summary>
        public static XMLCalSteel Steel()
        {
            return new XMLCalSteel
            {
                Code = "H",
                Specification = "H200x200x8x12",
                MechanicalData = new XMLMechanicalProperty { ElasticityModulus = 206000, ShearModulus = 79000, YieldStrength = 235, TensionStrength = 370, ShearStrength = 125, AllowableAxisStress = 140, AllowableShearStress = 85 },
                SectionData = new XmlSectionProperty
                {
                    Area = 6208, Iy = 4.61e7, Iz = 1.60e7, SH = 200, SW = 200, Tw = 8, Tf = 12, R = 13,
                    W1y = 4.61e5, W2y = 4.61e5, W1z = 1.60e5, W2z = 1.60e5, Ry = 86.2, Rz = 50.8, Sy = 2.55e5, Sz = 1.21e5,
                },
            };
        }

        public static XmlCalModel Model()
        {
            var nodes = new List<XmlCalNode>
            {
                new XmlCalNode { iNodeNo = 0, dX = 0, dY = 0, dZ = 0, bFix = true },
                new XmlCalNode { iNodeNo = 1, dX = 0, dY = 0, dZ = 1000 },
                new XmlCalNode { iNodeNo = 2, dX = 1000, dY = 0, dZ = 1000 },
            };
            var model = new XmlCalModel();
            model.m_nodeList = nodes;
            model.m_calElements.Add(Element(0, nodes[0], nodes[1]));
            model.m_calElements.Add(Element(1, nodes[1], nodes[2]));
            return model;
        }

        private static XmlCalModelElement Element(int no, XmlCalNode start, XmlCalNode end)
        {
            // StartNode and EndNode hold the node numbers, while StartNodeData and EndNodeData
            // hold the very node objects kept in the model's node list, so a change to a node is
            // seen through both.
            return new XmlCalModelElement
            {
                iElemNo = no, StartNode = (int)start.iNodeNo, EndNode = (int)end.iNodeNo, StartNodeData = start, EndNodeData = end,
                ux = 1, uy = 1, StartRigidValue = 0, EndRigidValue = 0, CalSteel = Steel(),
            };
        }

        /// <summary>Results of load case 1: the column carries axial force columnN, the beam end moment beamMy.</summary>
        public static XMLCalModelResult Result(double columnN, double beamMy)
        {
            var result = new XMLCalModelResult();
            // The column's start section carries columnN as dFx together with beamMy, while only
            // the beam gets the shear dFz = 1000 besides the same beamMy.
            result.EleCalResults.Add(ElementResult(0, new XMLSectionForce { dFx = columnN, dMy = beamMy }));
            result.EleCalResults.Add(ElementResult(1, new XMLSectionForce { dFz = 1000, dMy = beamMy }));
            return result;
        }

        private static XMLCalElementResult ElementResult(int no, XMLSectionForce atStart)
        {
            var element = new XMLCalElementResult { iElemNo = no, iSectNum = 2 };
            // The two positions match iSectNum = 2, and each force and displacement list below is
            // filled in the same order, one entry per position.
            element.CalSecPositions.AddRange(new[] { 0.0, 1000.0 });
            var loadCase = new XMLCalLoadCaseResult { iLoadCaseNo = 1 };
            loadCase.CalSectForceResults.Add(atStart);
            // The end section repeats only the axial force, so moments and shears are zero at 1000
            // mm; the end displacement is dUz = -1 while the start stays at zero.
            loadCase.CalSectForceResults.Add(new XMLSectionForce { dFx = atStart.dFx });
            loadCase.CalDispResults.Add(new XMLSectionDisp());
            loadCase.CalDispResults.Add(new XMLSectionDisp { dUz = -1 });
            element.CalLoadCaseResults.Add(loadCase);
            return element;
        }

        public static XmlCodeSetting Setting()
        {
            var setting = new XmlCodeSetting
            {
                CheckCode = (int)VerificationCode.Check_GB50017_2017, RigidValue = 0, SlenderValuePull = 300, SlenderValuePush = 150,
                DeflectionValue = 250, StrengthValueCoeff = 1, StrengthLimitCoeff = 1, NetSectCoeff = 1,
            };
            setting.WorkingConditions.Add(new XMLLoadCase { SHloadFactor = 1.0 });
            return setting;
        }
    }
}
