using JaldeMex.EAP.FunctionalBlockBuilder;

namespace JaldeMex.EAP.Plugin.ViewModels.EditorModels
{
    /// <summary>
    /// DirectLink has no editable properties of its own; the base class handles the component.
    /// </summary>
    internal class DirectLinkViewModel : EditorBaseViewModel
    {
        public DirectLinkViewModel(NetComponentConfig config)
            : base(config, typeof(NetDirectLink))
        {
        }
    }
}
