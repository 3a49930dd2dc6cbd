namespace LicenseCheckUtils
{
    /// <summary>
    /// How a line item relates to the one that follows it.
    /// </summary>
    public enum UpdateRelations
    {
        UNKNOW,
        REPLACED,
        UPDATE,
        UPGRADE,
        CROSSUPGRADE
    }
}
