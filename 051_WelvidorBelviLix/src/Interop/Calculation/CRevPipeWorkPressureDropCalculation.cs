// BelviLix element and calculation layer (Welvidor.BelviLix.Interop.Calculation): pressure drop of the pipes, for water at 20 °C.
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Interop.Calculation
{
    public class CRevPipeWorkPressureDropCalculation : CRevPressureDropCalculation
    {
        public override Domain domain => Domain.DomainPiping;

        protected override double density => 998;

        protected override double viscosity => 1.0e-6;
    }
}
