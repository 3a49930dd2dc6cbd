namespace QProductBrowse.QProductBrowserForm
{
    /// <summary>
    /// The product properties the browser can filter by.
    /// </summary>
    public enum ePropertyTypes
    {
        None = 0,
        Code,
        Description,
        Manufacturer,
        AirFlow,
        AirDpRange,
        AirMaxSoundLevel,
        LiquidFlow,
        LiquidDpRange,
        AdjustableDp,
        ConnectionSize,
        Dimensions,
        InstallationPosition,
        IpClass,
    }
}
