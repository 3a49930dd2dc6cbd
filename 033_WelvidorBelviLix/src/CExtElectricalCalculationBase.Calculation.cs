using Welvidor.BelviLix.Electrical.Ecodial;

namespace Welvidor.BelviLix
{
    public abstract partial class CExtElectricalCalculationBase
    {
        /// <summary>Runs the electrical calculation with the command's method.</summary>
        private protected override bool performCommandTasks()
        {
            return new Features.Electrical.ElectricalCalculation(m_uiApplication, calculationMethod).Do();
        }
    }

    public partial class CExtElectricalDistributionCalculation
    {
        /// <summary>The distribution calculation works from the estimated loads.</summary>
        protected override CalculationMethod calculationMethod => CalculationMethod.EstimatedLoads;
    }

    public partial class CExtElectricalCalculationWithCircuits
    {
        protected override CalculationMethod calculationMethod => CalculationMethod.Circuits;
    }
}
