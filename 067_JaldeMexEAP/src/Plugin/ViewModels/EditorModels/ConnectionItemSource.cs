/*
 * Supplies the choice lists for transformer properties shown in an Xceed property grid. Each
 * source overrides GetValues and hands the inherited GetItemCollection a selector for one
 * NetPowerTransformer member, so another list needs only one more small subclass like these.
 */
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;
using JaldeMex.EAP.FunctionalBlockBuilder;

namespace JaldeMex.EAP.Plugin.ViewModels.EditorModels
{
	/// <summary>
	/// Provide values for "ConnectionInput" of the transformer
	/// </summary>
	public class ConnectionInputItemSource : ItemsBaseSource
	{
        public override ItemCollection GetValues()
        {
            return this.GetItemCollection<NetPowerTransformer>(x => x.ConnectionInput);
        }
    }

    /// <summary>
	/// Provide values for "ConnectionOutput" of the transformer
	/// </summary>
	public class ConnectionOutputItemSource : ItemsBaseSource
	{
        public override ItemCollection GetValues()
        {
            return this.GetItemCollection<NetPowerTransformer>(x => x.ConnectionOutput);
        }
    }
    /// <summary>
    /// Lists the values for the Vr member.
    /// </summary>
    public class TransVoltsItemSource : ItemsBaseSource
    {
        public override ItemCollection GetValues()
        {
            return this.GetItemCollection<NetPowerTransformer>(x => x.Vr);
        }
    }
    /// <summary>
    /// Lists the values for the Sea member.
    /// </summary>
    public class SysEarthingItemSource : ItemsBaseSource
    {
        public override ItemCollection GetValues()
        {
            return this.GetItemCollection<NetPowerTransformer>(x => x.Sea);
        }
    }
}
