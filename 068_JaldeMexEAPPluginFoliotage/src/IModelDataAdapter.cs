using JaldeMex.EAP.FunctionalBlockBuilder;

namespace JaldeMex.EAP.Plugin.Foliotage
{
    /// <summary>
    /// IModelDataAdapter Interface
    /// </summary>
    public interface IModelDataAdapter
    {
        /// <summary> Convert neutral file string to an internal object iModelData.</summary>
        /// <param name="neutralFileXml">String to analyze.</param>
        ModelDataInfo Convert(string neutralFileXml);
    }
}
