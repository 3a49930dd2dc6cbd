using System;

namespace LicenseManagementUtility
{
    /// <summary>
    /// The maintenance members of 006's copy of Product (Models/Product.cs, left out of the build for
    /// 015's fuller one), which LicenseCheck fills from the line item and reads.
    /// </summary>
    public partial class Product
    {
        public bool HasMaintenance { get; set; }

        public DateTime MaintenanceExpirationDate { get; set; }
    }
}
