namespace MaintenanceCheck.Utils
{
    /// <summary>
    /// The licence core built from 006's sources (FlexnetUtility) calls Utils.* from namespace
    /// MaintenanceCheck.Utils; here those calls reach this program's Utils.
    /// </summary>
    internal class Utils : LicenseManagementUtility.Utils.Utils
    {
    }
}
