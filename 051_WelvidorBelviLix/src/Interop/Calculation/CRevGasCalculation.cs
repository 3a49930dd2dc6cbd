// BelviLix element and calculation layer (Welvidor.BelviLix.Interop.Calculation): gas pipework: pressure drop of the pipes for natural gas (0.8 kg/m³).
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Interop.Calculation
{
    public class CRevGasCalculation : CRevPressureDropCalculation
    {
        public override Domain domain => Domain.DomainPiping;

        protected override double density => 0.8;

        protected override double viscosity => 1.4e-5;
    }
}
