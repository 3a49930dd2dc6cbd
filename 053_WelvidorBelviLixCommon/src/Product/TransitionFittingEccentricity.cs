/*
 * Abstract base for fitting eccentricity values. The constructor stores the MEP part and then
 * calls Calculate, so an override runs before the subclass constructor body, with Part already
 * set. Its returned bool is ignored.
 */
using Autodesk.Revit.DB.Mechanical;

namespace Welvidor.BelviLix.Common.Product
{
    public abstract class TransitionFittingEccentricity
    {
        protected abstract bool Calculate();

        public TransitionFittingEccentricity(MEPPart mepPartIn)
        {
            Part = mepPartIn;
            Calculate();
        }
        public int Alternative { get; protected set; }
        public int OffsetEMM { get; protected set; }
        public int OffsetHMM { get; protected set; }
        protected MEPPart Part { get; private set; }
    }
}
