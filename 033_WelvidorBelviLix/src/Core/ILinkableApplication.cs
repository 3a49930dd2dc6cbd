namespace Welvidor.BelviLix
{
    /// <summary>
    /// An application whose models can be linked to one another (CRevLinkingRvt for Revit). No
    /// caller uses a member of it.
    /// </summary>
    public interface ILinkableApplication
    {
    }
}
