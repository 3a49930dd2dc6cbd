namespace BelviLix.Plugins.SH.UI
{
    /// <summary>Whether an integrated support hangs from above or stands on a floor.</summary>
    public enum EnumSupportHanger
    {
        Hanger, Support
    }
}
