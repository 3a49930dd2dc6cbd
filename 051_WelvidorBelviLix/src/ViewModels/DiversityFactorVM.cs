using Welvidor.BelviLix.Interop.Utils;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// The diversity factor written to the picked ducts: a number from 0 to 1, 1 at first.
    /// </summary>
    public class DiversityFactorVM : WindowVM
    {
        public DiversityFactorVM()
        {
            DiversityFactor = InputFieldVM<double>.CreateForDouble(CRevString.localStr(60554, "Invalid format"), 0.0, 1.0, 1.0);
        }

        public InputFieldVM<double> DiversityFactor { get; }
    }
}
