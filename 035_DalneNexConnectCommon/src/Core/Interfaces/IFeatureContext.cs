namespace DalneNex.Connect.Common.Interfaces
{
    /// <summary>
    /// Marks a feature that carries its own context (settings and feature info of its module).
    /// </summary>
    public interface IFeatureContext
    {
    }
}
