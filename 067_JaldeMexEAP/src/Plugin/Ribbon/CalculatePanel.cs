/*
 * Holds the owning ribbon and builds the Calculate, Validator and CBCurve helpers, passing this
 * panel to each so they can reach it. It also offers helpers that advance and then stop an AutoCAD
 * progress meter.
 */
using JaldeMex.EAP.Plugin.Ribbon.Calculate;
using Autodesk.AutoCAD.Runtime;

namespace JaldeMex.EAP.Plugin.Ribbon
{
    class CalculatePanel
    {
        internal SERibbon Ribbon { get; private set; }
        internal Calculate.Calculate Calculate { get; private set; }
        internal Calculate.Validator Validator { get; private set; }

		internal Calculate.CBCurve CBCurve { get; private set; }

        public CalculatePanel(SERibbon ribbon)
        {
            Ribbon = ribbon;
            Calculate = new Calculate.Calculate(this);
            Validator = new Calculate.Validator(this);
			CBCurve = new Ribbon.Calculate.CBCurve(this);
        }

        internal void ProgressMeterIncrement(ProgressMeter meter, int number)
        {
            // The loop runs number + 1 times because of <=, so number 3 advances the meter four
            // steps. DoEvents lets the UI repaint between steps.
            for (int i = 0; i <= number ; i++)
            {
                meter.MeterProgress();
                System.Windows.Forms.Application.DoEvents();
            }
        }

        internal void ProgressMeterStop(ProgressMeter meter)
        {
            // The meter is stopped before it is disposed, and it cannot be used again afterwards.
            meter.Stop();
            meter.Dispose();
        }
    }
}
