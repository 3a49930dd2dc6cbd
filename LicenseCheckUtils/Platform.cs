namespace LicenseCheckUtils
{
    /// <summary>
    /// The CAD/BIM platform a licence is for. The parts spell the same platform two ways
    /// (UNKNOWN/NoPlatform, AutoCAD/ACA, BRICSCAD/Brx, COMBO/Mixed); both spellings are the same value.
    /// </summary>
    public enum Platform
    {
        UNKNOWN = 0,
        NoPlatform = UNKNOWN,
        AutoCAD = 1,
        ACA = AutoCAD,
        Revit = 2,
        BRICSCAD = 3,
        Brx = BRICSCAD,
        /// <summary>
        /// A suite, or products for more than one platform.
        /// </summary>
        COMBO = 4,
        Mixed = COMBO
    }
}
