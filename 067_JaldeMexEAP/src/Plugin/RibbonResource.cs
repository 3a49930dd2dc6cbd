namespace JaldeMex.EAP.Plugin
{
    /// <summary>
    /// The ids of the ribbon's items that change with the project's state, and that state: panels listen to
    /// OnRibbonStateChanged.
    /// </summary>
    public class RibbonResource
    {
        public delegate void RibbonStateChangedDelegegate(RibbonStateEnum ribbonState);

        public event RibbonStateChangedDelegegate OnRibbonStateChanged;

        public string TabId { get { return "ID_ECODIAL_TAB"; } }

        public string CalculateButtonId { get { return "ID_ECODIALCALCULATION"; } }

        public string CalculationDataButtonId { get { return "ID_ECODIALDATA"; } }

        public string CalculationSolutionButtonId { get { return "ID_ECODIALSOLUTIONS"; } }

        public string CalculationResultButtonId { get { return "ID_ECODIALCALCRESULTS"; } }

        public RibbonStateEnum State { get; private set; }

        /// <summary>
        /// The id of the view button (data, solutions, results) that is on.
        /// </summary>
        public string ViewState { get; private set; }

        public void SetViewState(string buttonId)
        {
            ViewState = buttonId;
        }

        public void SetProjectOpenState()
        {
            SetState(RibbonStateEnum.ProjectOpenState);
        }

        public void SetImportState()
        {
            SetState(RibbonStateEnum.ImportState);
        }

        public void SetMigratedState()
        {
            SetState(RibbonStateEnum.MigratedState);
        }

        public void SetCalculationDoneState()
        {
            SetState(RibbonStateEnum.CalculationDoneState);
        }

        private void SetState(RibbonStateEnum state)
        {
            State = state;
            OnRibbonStateChanged?.Invoke(state);
        }
    }
}
