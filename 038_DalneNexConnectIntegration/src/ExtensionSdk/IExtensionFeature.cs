namespace DalneNex.Connect.Extension.Interfaces
{
    /// <summary>
    /// The work of one extension feature, run by Connect's command in three stages.
    /// </summary>
    public interface IExtensionFeature
    {
        /// <summary>The command running the feature, set before the stages start.</summary>
        IFeatureContext Context { get; set; }

        bool StartPreOperation(object[] parameters);

        bool StartOperation(object[] parameters);

        bool StartPostOperation(object[] parameters);
    }
}
