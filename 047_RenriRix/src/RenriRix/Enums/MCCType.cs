namespace RenriRix.Enums
{
    /// <summary>
    /// Represents what app the DalneNex Controller is connected to.
    /// </summary>
    public enum MCCType
    {
        /// <summary>
        /// Values 6 to 8 are connect variants, distinct from the pure controller values.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Testapplication to test the controler in a standalone mode.
        /// </summary>
        PureControllerTestApp = 1,

        /// <summary>
        /// Pure Controller, which aren't connected to an App like AutoCad of Revit
        /// </summary>
        PureController = 2,

        /// <summary>
        /// Pure Controller, which is connected to AutoCad
        /// </summary>
        PureControllerMCACA = 3,

        /// <summary>
        /// Pure Controller, which is connected to Revit
        /// </summary>
        PureControllerMCREV = 4,

        /// <summary>
        /// Pure Controller, which is connected to BricsCAD
        /// </summary>
        PureControllerMCBRX = 5,

        /// <summary>
        /// BelviLix Controller Connected to BelviLix CAD
        /// </summary>
        ConnectForAutoCAD = 6,

        ConnectForRevit = 7,

        ConnectForBricsCAD = 8,
    }
}
