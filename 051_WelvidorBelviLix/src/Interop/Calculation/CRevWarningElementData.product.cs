// BelviLix element and calculation layer (Welvidor.BelviLix.Interop.Calculation): the part class and level of an element with warnings, for filtering the list.
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Interop.Calculation
{
    public partial class CRevWarningElementData
    {
        public bool hasWarningsOrErrors => warningsAndErrors.Count > 0;

        /// <summary>The part class of the element's product data (0 when it has none).</summary>
        public int partClassId => System.Math.Max(0, new CRevElement(element).PartTypeQpd);

        public string partClassName => CRevUtil.getPartClassName(partClassId);

        /// <summary>The elevation of the element's level; 0 when it has none.</summary>
        public double levelElevation => (element.Document?.GetElement(element.LevelId) as Level ?? (element as MEPCurve)?.ReferenceLevel)?.Elevation ?? 0;
    }
}
