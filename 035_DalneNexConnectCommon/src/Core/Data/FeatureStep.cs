namespace DalneNex.Connect.Common.Data
{
    /// <summary>
    /// The stage a Connect feature's command is in.
    /// </summary>
    public enum FeatureStep
    {
        None = 0,
        PreStep = 1,
        Operation = 2,
        PostStep = 3,
        PostFinalStep = 4,
    }
}
