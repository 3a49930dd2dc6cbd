namespace DalneNex.Connect.Common.Interfaces
{
    /// <summary>
    /// Marks a command that is not a feature, so the feature lists leave it out.
    /// </summary>
    public interface IIgnoreFeature
    {
    }
}
