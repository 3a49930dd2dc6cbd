namespace BelviLix.Plugins.SH.UI
{
    /// <summary>A family condition: the least support function a clamp has.</summary>
    public enum SHSupportFlags
    {
        CLAMP_EFFECT = 1
    }
}
