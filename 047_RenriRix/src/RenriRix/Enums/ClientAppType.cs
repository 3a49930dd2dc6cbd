namespace RenriRix.Enums
{
    /// <summary>
    /// Values start at 1, so a default 0 is not a valid member.
    /// </summary>
    public enum ClientAppType
    {
        MCACA = 1, // DalneNex Controller for AutoCAD
        MCREV = 2, // DalneNex Controller for Revit
        MCC = 3, // DalneNex Controller (standalone)
        MCBRX = 4 // DalneNex Controller for BricsCAD

    }

}
