namespace BelviLix.Plugins.SH.UI
{
    /// <summary>The side of the pipes a support's root points lie on.</summary>
    public enum SHRootPointDirection
    {
        eRootPointsDirectionTop,
        eRootPointsDirectionBottom,
        eRootPointsDirectionLeft,
        eRootPointsDirectionRight,
        eRootPointsDirectionVertical
    }
}
