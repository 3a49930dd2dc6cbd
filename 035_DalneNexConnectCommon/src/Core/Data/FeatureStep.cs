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
        // The step a feature reports when it has finished the named stage: the hub runs the next one.
        Executing = PreStep,
        PreOperating = Operation,
        Operating = PostStep,
        PostOperating = PostFinalStep,
    }
}
