using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// Window view model holding the view model whose content is printed.
    /// </summary>
    public class CRevReportWindowVM : WindowVM
    {
        /// <summary>
        /// Gets or sets the view model for printing.
        /// </summary>
        public VMBase ReportVM
        {
            get => PropertyValue(() => ReportVM);
            set => SetPropertyValue(() => ReportVM, value);
        }
    }
}
