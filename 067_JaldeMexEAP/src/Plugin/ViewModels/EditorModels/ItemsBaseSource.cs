using System;
using System.Linq;
using System.Linq.Expressions;
using JaldeMex.EAP.FunctionalBlockBuilder;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace JaldeMex.EAP.Plugin.ViewModels.EditorModels
{
    /// <summary>
    /// Base for every property grid dropdown source; subclasses only pick the property whose
    /// regional values are listed.
    /// </summary>
    public abstract class ItemsBaseSource : IItemsSource
    {
        /// <summary>
        /// USE for all ComboBoxes used for xml properties (Editor property)
        /// Get All local values for the specified lambda from config and generate a value for the property grid ItemsSource
        /// E.g:
        /// [ItemsSource(typeof(xxxSource))] public string Xxx
        /// public class xSource : ItemsBaseSource
        /// {
        ///     public override ItemCollection GetValues()
        ///     {
        ///         return GetItemCollection&lt;NetXxx&gt;(x => x.Xxx);
        ///     }
        /// }
        /// </summary>
        /// <typeparam name="TNetComponent">Current net component</typeparam>
        /// <param name="expr">Expression for the targetted property</param>
        protected ItemCollection GetItemCollection<TNetComponent>(Expression<Func<TNetComponent, string>> expr)
        {
            var retVal = new ItemCollection();

            // The config comes from the global set by the last editor helper, because the grid
            // creates this class by type.
            var config = PluginManager.Instance.CompConfig;
            // With no config or no attribute list the dropdown is empty rather than throwing.
            if (config == null)
                return retVal;
            if (config.ElectricalPropertyAttributeList == null)
            {
                return retVal;
            }
            var regionalDico = config.GetRangeValues(expr);
            foreach (var kp in regionalDico.RegionalKeyValueList)
            {
                // Inactive regional entries are left out, so a stored value that has been
                // deactivated will not appear among the choices.
                if (kp.IsActive)
                {
                    retVal.Add(kp.Local);
                }
            }

            return retVal;
        }

        #region IItemsSource Members

        public abstract ItemCollection GetValues();

        #endregion
    }
}
