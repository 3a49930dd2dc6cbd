using System.Collections.Generic;
using BrabeRex;
using Qdraw;
using Verification;

namespace QuanoZo
{
    // What the stress check view (031, through StressCalLogic) hands each force diagram, and what
    // it reads back: the legend and the values along each element.
    public partial class BendMomentDrawing
    {
        internal BendMomentDrawing(List<SHInstance> shList, CalculationModel model, CalculationResult result, XMLLoadCase caseGroup)
        { m_shList = shList; m_drawCalModel = model; m_calResult = result; m_caseGroup = caseGroup; m_bUseForUI = true; }
        internal Dictionary<int, Dictionary<double, double>> Values(ref Dictionary<int, bool> uy) => GetPosToVal(ref uy);
    }

    public partial class ShearForceDrawing
    {
        internal ShearForceDrawing(List<SHInstance> shList, CalculationModel model, CalculationResult result, XMLLoadCase caseGroup)
        { m_shList = shList; m_drawCalModel = model; m_calResult = result; m_caseGroup = caseGroup; m_bUseForUI = true; }
        internal Dictionary<int, Dictionary<double, double>> Values(ref Dictionary<int, bool> uy) => GetPosToVal(ref uy);
    }

    public partial class AxisForceDrawing
    {
        internal AxisForceDrawing(List<SHInstance> shList, CalculationModel model, CalculationResult result, XMLLoadCase caseGroup)
        { m_shList = shList; m_drawCalModel = model; m_calResult = result; m_caseGroup = caseGroup; m_bUseForUI = true; }
        internal Dictionary<int, Dictionary<double, double>> Values(ref Dictionary<int, bool> uy) => GetPosToVal(ref uy);
    }

    public partial class DeflectionDrawing
    {
        internal DeflectionDrawing(List<SHInstance> shList, CalculationModel model, CalculationResult result)
        { m_shList = shList; m_drawCalModel = model; m_calResult = result; m_bUseForUI = true; }
        internal Dictionary<int, Dictionary<double, double>> Values(ref Dictionary<int, bool> uy) => GetPosToVal(ref uy);
    }
}
