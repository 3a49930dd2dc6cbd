namespace BelviLix.Plugins.SH.UI
{
    /// <summary>A family condition: the MEP system a clamp serves.</summary>
    public enum SHSystemType
    {
        SUPPLY_SYSTEM = 1, RETURN_SYSTEM = 2
    }
}
