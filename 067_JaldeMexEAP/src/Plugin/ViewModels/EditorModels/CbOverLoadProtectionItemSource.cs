using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;
using JaldeMex.EAP.FunctionalBlockBuilder;

namespace JaldeMex.EAP.Plugin.ViewModels.EditorModels
{
    /// <summary>
    /// Supplies the overload-protection choices from the range values of NetCircuitBreaker.GlobalWantOverloadProtection.
    /// </summary>
    public class CbOverLoadProtectionItemSource : ItemsBaseSource
    {
        public override ItemCollection GetValues()
        {
            return GetItemCollection<NetCircuitBreaker>(x => x.GlobalWantOverloadProtection);
        }
    }
}
