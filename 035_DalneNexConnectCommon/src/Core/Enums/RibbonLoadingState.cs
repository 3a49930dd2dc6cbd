namespace DalneNex.Connect.Common.Enums
{
    /// <summary>
    /// The stage of building or updating the ribbon.
    /// </summary>
    public enum RibbonLoadingState
    {
        Initial,
        Loading,
        LoadingStage2,
        LoadingStage3,
        Complete,
    }
}
