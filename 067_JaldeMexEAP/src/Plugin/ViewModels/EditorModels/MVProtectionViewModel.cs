/*
 * Editor view model for a NetMVProtection component. It only passes the config and component type
 * to the base class and adds no properties.
 */
using System.Linq.Expressions;
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.Plugin.Resources;

namespace JaldeMex.EAP.Plugin.ViewModels.EditorModels
{
    internal class MVProtectionViewModel : EditorBaseViewModel
    {
        public MVProtectionViewModel(NetComponentConfig config)
            : base(config, typeof(NetMVProtection))
        {
            
        }



        #region Public Properties
        #endregion



    }
}
