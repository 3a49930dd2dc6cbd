/*
 * Base for the editor view models. It reads component property values and numeric bounds from a
 * NetComponentConfig and passes each one through a PropertyDecorationImplementor, keyed by the
 * property name taken from a lambda. Its constructor also stores the config on
 * PluginManager.Instance, where the grid's item sources look for it, so a view model must be built
 * before its drop-downs are filled.
 */
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.SingleLineDiagram;
using System;
using System.Linq.Expressions;
using JaldeMex.EAP.Plugin.Ribbon.Edit;
using System.Globalization;

namespace JaldeMex.EAP.Plugin.ViewModels.EditorModels
{
    internal class EditorBaseViewModelHelper : BaseViewModel
    {
        public PropertyDecorationImplementor Decorator
        {
            get { return decorator; }
        }
        public NetComponentConfig _config = null;
        readonly PropertyDecorationImplementor decorator = null;


        public EditorBaseViewModelHelper(NetComponentConfig config, Type compType) : base()
        {
            _config = config;
            PluginManager.Instance.CompConfig = config;
            decorator = new PropertyDecorationImplementor(compType);
        }

        /// <summary>
        /// The name of the component property the expression reads.
        /// </summary>
        protected string GetPropName<TNetComponent>(Expression<Func<TNetComponent, string>> expr)
        {
            // Works only for a plain member-access lambda such as x => x.Length; any other body
            // fails the cast with InvalidCastException.
            return ((MemberExpression)expr.Body).Member.Name;
        }

        protected  string GetPropertyLocalValue<TNetComponent>(Expression<Func<TNetComponent, string>> expr)
        {
            var internalValue = _config.GetPropertyLocalValue(expr);
            string propName = GetPropName(expr);
            var localValue = Decorator.Migrate(propName, internalValue);
            return localValue;
        }

        internal void GetMaxMinpropertyvalue<TNetComponent>(Expression<Func<TNetComponent, string>> expr, out double Maxvalue, out double Minvalue)
        {
            _config.GetMaxMinValue(expr, out Maxvalue, out Minvalue);
            string propName = GetPropName(expr);
            string localvalue = Decorator.Migrate(propName, Maxvalue.ToString());
            Maxvalue = Convert.ToDouble(localvalue);
            string localvalue1 = Decorator.Migrate(propName, Minvalue.ToString());
            Minvalue = Convert.ToDouble(localvalue1);
        }

        internal string GetHelpTextpropertyvalue<TNetComponent>(Expression<Func<TNetComponent, string>> expr)
        {
            var HelpTextvalue = _config.GetHelpTextValue(expr);
            return HelpTextvalue;
        }

        internal bool ValidatingDouble(string name, string value)
        {
            CultureInfo culture = PluginManager.Instance.GetApplicationCulture();
            double val;
            // The parse and the round trip check below both use the application culture.
            bool isDouble = Double.TryParse(value, System.Globalization.NumberStyles.Number, culture, out val);
            // Also refuses text that parses but is not in canonical form: "12.50" parses to 12.5,
            // whose text "12.5" differs, so it fails.
            if (value != val.ToString(culture))
            {
                isDouble = false;
            }
            return isDouble;
        }



    }
}
