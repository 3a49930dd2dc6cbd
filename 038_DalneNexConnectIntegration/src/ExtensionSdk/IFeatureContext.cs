namespace DalneNex.Connect.Extension.Interfaces
{
    /// <summary>
    /// The Connect command an extension feature runs in.
    /// </summary>
    public interface IFeatureContext
    {
    }
}
