// BelviLix element and calculation layer (Welvidor.BelviLix.Interop.Calculation): pressure drop of the ducts, for air at 20 °C.
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Interop.Calculation
{
    public class CRevDuctWorkPressureDropCalculation : CRevPressureDropCalculation
    {
        public override Domain domain => Domain.DomainHvac;

        protected override double density => 1.2;

        protected override double viscosity => 1.5e-5;
    }
}
