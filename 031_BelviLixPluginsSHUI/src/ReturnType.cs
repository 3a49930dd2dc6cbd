namespace BelviLix.Plugins.SH.UI
{
    /// <summary>What the numbering dialog asks for.</summary>
    public enum ReturnType
    {
        ShowNumber, AddNumber, ClearNumber
    }
}
