namespace BelviLix.Plugins.SH.UI
{
    /// <summary>The settings dialog's tab shown first (its index).</summary>
    public enum AvailableTabs
    {
        General = 0, Code, Material, Spacing, Insulation, Clamp, BOMTemplate
    }
}
