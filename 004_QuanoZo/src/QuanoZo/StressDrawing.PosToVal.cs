using System;
using System.Collections.Generic;
using BrabeRex;

namespace QuanoZo
{
    // The values each force diagram draws: per element, position along it (mm) to value, under the
    // drawing's load group. DirectionUy tells per element whether the larger value acts in the
    // element's y direction.
    public partial class BendMomentDrawing
    {
        private Dictionary<int, Dictionary<double, double>> GetPosToVal(ref Dictionary<int, bool> DirectionUy)
            => StressDrawingValues.Of(m_calResult, m_caseGroup, ref DirectionUy, f => f.dMy, f => f.dMz);
    }

    public partial class ShearForceDrawing
    {
        private Dictionary<int, Dictionary<double, double>> GetPosToVal(ref Dictionary<int, bool> DirectionUy)
            => StressDrawingValues.Of(m_calResult, m_caseGroup, ref DirectionUy, f => f.dFz, f => f.dFy);
    }

    public partial class AxisForceDrawing
    {
        private Dictionary<int, Dictionary<double, double>> GetPosToVal(ref Dictionary<int, bool> DirectionUy)
            => StressDrawingValues.Of(m_calResult, m_caseGroup, ref DirectionUy, f => f.dFx, f => 0);
    }

    public partial class DeflectionDrawing
    {
        /// <summary>The deflection of load case 1 across the element's axis.</summary>
        private Dictionary<int, Dictionary<double, double>> GetPosToVal(ref Dictionary<int, bool> DirectionUy)
        {
            var result = new Dictionary<int, Dictionary<double, double>>();
            DirectionUy = new Dictionary<int, bool>();
            if (m_calResult == null)
                return result;
            foreach (var ele in m_calResult.EleCalResults)
            {
                List<Vector3D> offsets;
                if (!ele.Value.LoadCaseToSecOffset.TryGetValue(1, out offsets))
                    continue;
                var posToVal = new Dictionary<double, double>();
                bool uy = false;
                for (int i = 0; i < offsets.Count && i < ele.Value.SecPosList.Count; i++)
                {
                    double v = Math.Sqrt(offsets[i].Y * offsets[i].Y + offsets[i].Z * offsets[i].Z);
                    posToVal[ele.Value.SecPosList[i]] = v;
                    uy |= Math.Abs(offsets[i].Y) > Math.Abs(offsets[i].Z);
                }
                result.Add(ele.Key, posToVal);
                DirectionUy.Add(ele.Key, uy);
            }
            return result;
        }
    }

    static class StressDrawingValues
    {
        /// <summary>Per element, the larger of the two components (by size, sign kept) at every section of the combined forces.</summary>
        public static Dictionary<int, Dictionary<double, double>> Of(CalculationResult calResult, Verification.XMLLoadCase caseGroup, ref Dictionary<int, bool> directionUy,
            Func<SectionForce, double> alongY, Func<SectionForce, double> alongZ)
        {
            var result = new Dictionary<int, Dictionary<double, double>>();
            directionUy = new Dictionary<int, bool>();
            if (calResult == null || caseGroup == null)
                return result;
            foreach (var ele in calResult.EleCalResults)
            {
                List<SectionForce> forces = GenerateLoadGroup.GetLoadGroup(caseGroup, ele.Value.LoadCaseToSecForce);
                var posToVal = new Dictionary<double, double>();
                bool uy = false;
                for (int i = 0; i < forces.Count && i < ele.Value.SecPosList.Count; i++)
                {
                    double y = alongY(forces[i]), z = alongZ(forces[i]);
                    posToVal[ele.Value.SecPosList[i]] = Math.Abs(y) >= Math.Abs(z) ? y : z;
                    uy |= Math.Abs(y) >= Math.Abs(z) && y != 0;
                }
                result.Add(ele.Key, posToVal);
                directionUy.Add(ele.Key, uy);
            }
            return result;
        }
    }
}
