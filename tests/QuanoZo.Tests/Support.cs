using System.Collections.Generic;
using BrabeRex;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace QuanoZo.Tests
{
    /// <summary>
    /// A support as 029's data model holds it: one H100x50x5x7 beam (Q235), 1000 mm along X,
    /// fixed at both ends (its root points), carrying one pipe at mid-span. Units mm, N, kg.
    /// </summary>
    internal static class Support
    {
        public static SHSteel Steel()
        {
            var section = new SectionProperty("H100", 1160, 1.87e6, 1.48e5, 1.87e6, 1.48e5, 50, 100, 25, 50, 2.1e4, 3.0e3, 5, 7);
            return new SHSteel
            {
                FamilyData = new SHSteelFamilyProperty { Code = "H" },
                SymbolData = new SHSteelSymbolProperty
                {
                    Specification = "H100x50x5x7",
                    SectionData = section,
                    MechanicalData = Q235(),
                },
            };
        }

        public static MechanicalProperty Q235() => new MechanicalProperty(235, 370, 125, 206000, 79000, 140, 140, 85, true);

        public static SHInstance Hanger()
        {
            var sh = new SHInstance { InstanceID = "SH-1" };
            sh.FamilyData.Code = "h1";
            return sh;
        }

        public static List<ElementData> Members(SHInstance sh)
        {
            var beam = new ElementData
            {
                StartNode = new NodeData(new Point3D(0, 0, 3000), true, null),
                EndNode = new NodeData(new Point3D(1000, 0, 3000), true, null),
                SteelData = Steel(),
                HostSH = sh,
            };
            return new List<ElementData> { beam };
        }

        /// <summary>A pipe of the given mass (kg) resting on the beam at mid-span.</summary>
        public static List<MEPLoad> Pipe(double massKg)
        {
            var load = new MEPLoad { LoadPos = new Point3D(500, 0, 3000) };
            load.m_loadList[(int)MepLoadType.MepLoadType_SL] = new MEPBasicLoad { LoadMass = massKg };
            return new List<MEPLoad> { load };
        }

        public static XMLCheckConfig CheckConfig()
        {
            return new XMLCheckConfig
            {
                RigidValue = 0, SlenderValuePull = 300, SlenderValuePush = 150, DeflectionValue = 250,
                StrengthValueCoeff = 1, StrengthLimitCoeff = 1, NetSectCoeff = 1,
                WorkingConditions = new List<XMLWorkingCondition> { new XMLWorkingCondition { SHloadFactor = 1.35 } },
            };
        }
    }
}
