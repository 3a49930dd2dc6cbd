namespace RenriRix.Enums
{
    /// <summary>
    /// Represents what application the controller is used by.
    /// </summary>
    public enum AppType
    {
        /// <summary>
        /// The application is unknown.
        /// </summary>
        Unknown = 0,
        NotSpecified = Unknown,

        /// <summary>
        /// For test purposes only. Mimics that the app is the default.
        /// </summary>
        TestApplication = 1,

        /// <summary>
        /// BelviLix for AutoCAD.
        /// </summary>
        AutoCAD = 2,

        /// <summary>
        /// BelviLix for Revit.
        /// </summary>
        Revit = 3,

        /// <summary>
        /// BelviLix for BricsCAD.
        /// </summary>
        BricsCAD = 4,

        /// <summary>
        /// Values 5 to 10 are distinct from 2 to 4, so matches on the older values do not cover
        /// them.
        /// </summary>
        BelviLixForAutoCAD = 5,

        BelviLixForRevit = 6,

        ConnectForAutoCAD = 7,

        ConnectForRevit = 8,

        BelviLixForBricsCAD = 9,

        ConnectForBricsCAD = 10,

        AutodeskRevit = Revit,

        BelvilixConnectForRevit = ConnectForRevit,

    }
}
