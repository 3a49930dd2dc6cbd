namespace DalneNex.Connect.Common.Enums
{
    /// <summary>
    /// What a feature's step asks of the feature hub: go on (Start), switch to another feature,
    /// or stop.
    /// </summary>
    public enum FeatureStatus
    {
        Start,
        Switch,
        Cancel,
        Disabled,
        Failed,
    }
}
