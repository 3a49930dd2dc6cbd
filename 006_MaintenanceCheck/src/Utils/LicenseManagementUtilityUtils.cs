namespace LicenseManagementUtility.Utils
{
    /// <summary>
    /// 015's models built here (NetworkProduct) call Utils.* from namespace LicenseManagementUtility;
    /// here those calls reach this library's Utils.
    /// </summary>
    internal class Utils : MaintenanceCheck.Utils.Utils
    {
    }
}
