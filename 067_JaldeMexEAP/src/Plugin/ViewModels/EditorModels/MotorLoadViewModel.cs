/*
 * Declares an empty motor load view model: it has only a parameterless constructor that does
 * nothing.
 */
#region Using Directives

using JaldeMex.EAP.FunctionalBlockBuilder;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

#endregion

namespace JaldeMex.EAP.Plugin.ViewModels.EditorModels
{
    class MotorLoadViewModel
    {
        public MotorLoadViewModel()
        {
        }
    }
}
