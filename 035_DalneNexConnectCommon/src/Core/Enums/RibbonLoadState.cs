namespace DalneNex.Connect.Common.Enums
{
    /// <summary>
    /// Whether the ribbon has been built.
    /// </summary>
    public enum RibbonLoadState
    {
        NotLoaded,
        Loaded,
    }
}
