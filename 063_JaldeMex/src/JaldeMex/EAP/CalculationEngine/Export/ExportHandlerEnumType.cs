namespace JaldeMex.EAP.CalculationEngine.Export
{
    /// <summary>
    /// Export handler type.
    /// </summary>
    public enum ExportHandlerEnumType
    {
        /// <summary>
        /// Export handler for Ecodial desktop.
        /// </summary>
        EcodialDesktop = 0,
        /// <summary>
        /// Export handler for EcodialLightViewer.
        /// </summary>
        EcodialLightViewer = 1,
        /// <summary>
        /// Export handler for the world report.
        /// </summary>
        WorldReport = 2
    }
}
