using JaldeMex.EAP.FunctionalBlockBuilder;

namespace JaldeMex.EAP.Plugin.ViewModels.EditorModels
{
    /// <summary>
    /// Busbar has no editable properties of its own; the base class handles the component.
    /// </summary>
    internal class BusbarViewModel : EditorBaseViewModel
    {
        public BusbarViewModel(NetComponentConfig config)
            : base(config, typeof(NetBusbar))
        {
        }
    }
}
