namespace RenriRix.Enums
{
    /// <summary>
    /// Represents the different types of product packages which have different handling requirements.
    /// </summary>
    public enum ProductPackageType
    {
        /// <summary>
        /// Product package is a roof or wall cowl.
        /// </summary>
        RoofCowl = 1,
        /// <summary>
        /// Product package is a ventilation device.
        /// </summary>
        VentilationDevice = 2
    }
}
