/*
 * Converts property value strings of one component type between a bare value and a decorated
 * display form ("prefix:value suffix"), and moves values between regional formats. The string-name
 * overloads do the work: they look up the property's metadata through GetProperty and
 * GetAttribute, then call the private Strip to remove any existing decoration before adding
 * decoration again or migrating. The generic overloads first check that TSource is the component
 * type. They then take the property name from the lambda and hand off to the string-name
 * overloads. The dictionary helpers apply Migrate, and optionally Concat, to every attribute entry
 * whose key names a property of the component type.
 */
#region Using Region

using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.Plugin.Helpers;
using JaldeMex.EAP.Plugin.Resources;
using JaldeMex.EAP.Plugin.SingleLineDiagram.Model.Property.UnitValueMigrator;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;
using JaldeMex.EAP.Common;

#endregion

namespace JaldeMex.EAP.SingleLineDiagram
{
    public class PropertyDecorationImplementor : DecorationImplementor
    {
        /// <summary>
        /// Joins the prefix to the value; Concat writes it and Strip looks for it, so a decorated
        /// value can be taken apart again.
        /// </summary>
        private static readonly string Seperator = ":";

        public PropertyDecorationImplementor(Type compType, IComponentPropertyManager propManager)
            : base(compType, propManager)
        {
        }

        public PropertyDecorationImplementor(Type compType)
            : base(compType)
        {
        }

        /// <summary>
        /// Returns an empty string for empty input. Returns the input unchanged when the attribute
        /// sets AbstrainConcat or the property has no metadata. Otherwise it strips first and then
        /// decorates, so the result is the same whether the input was bare or already decorated.
        /// With a prefix P and a suffix A, both "10" and "P:10 A" become "P:10 A".
        /// </summary>
        public override string Concat(string propName, string unitValue, RegionalTypeEnumeration region = RegionalTypeEnumeration.Local, bool AddPrefix = false)
        {
            if (string.IsNullOrEmpty(unitValue))
            {
                return string.Empty;
            }

            var epa = GetAttribute(propName);
            if (epa != null && epa.AbstrainConcat)
            {
                return unitValue;
            }

            var prop = GetProperty(propName);
            if (prop == null)
            {
                return unitValue;
            }

            // Stripping before decorating keeps repeated calls from giving "P:P:10 A A".
            var strippedDownValue = Strip(prop, unitValue, epa, AddPrefix);
            //e.g.: for 10A, the stripped down is 10 these prefix like shortcircuit current [Unsuppressed Values]
            var sb = new StringBuilder(strippedDownValue);

            var prefix = GetPrefix(prop, epa, AddPrefix);
            var suffix = GetSuffix(prop);
            if (!string.IsNullOrEmpty(prefix))
            {
                sb = new StringBuilder(
                    string.Format("{0}{1}{2}", prefix, Seperator, sb.ToString())
                    );
            }

            if (!string.IsNullOrEmpty(suffix))
            {
                sb = new StringBuilder(string.Format("{0} {1}", sb.ToString(), suffix));
            }

            return sb.ToString();
        }

        /// <summary>
        /// Uses an exact type comparison, so a derived or base type of the component class is also
        /// rejected with a GenericException.
        /// </summary>
        private void ValidateComponentType<TSource>()
        {
            if (typeof(TSource) != NetComponentClassType)
            {
                var msg = string.Format(CompositeApplicationResource.res0IsNotTypeOf1, typeof(TSource).Name, NetComponentClassType.Name);
                throw new JaldeMex.EAP.Common.GenericException(msg);
            }
        }

        public override string Concat<TSource>(TSource comp, Expression<Func<TSource, string>> expr, RegionalTypeEnumeration region)
        {
            ValidateComponentType<TSource>();
            // The expression is compiled on every call to read the current value from comp;
            // GetPropName then takes the property name from the same expression.
            var unitValue = expr.Compile().Invoke(comp);
            return Concat(GetPropName(expr), unitValue, region, false);
        }

        public override string Concat<TSource>(Expression<Func<TSource, string>> expr, string unitValue, RegionalTypeEnumeration region)
        {
            ValidateComponentType<TSource>();
            return Concat(GetPropName(expr), unitValue, region, false);
        }

        public override string Concat<TSource>(Expression<Func<TSource, string>> expr, string unitValue, RegionalTypeEnumeration region = RegionalTypeEnumeration.Local, bool AddPrefix = false)
        {
            ValidateComponentType<TSource>();
            return Concat(GetPropName(expr), unitValue, region, AddPrefix);
        }

        /// <summary>
        /// Builds a column-style label "ShortLabel (Unit)". If the short label already ends with
        /// the unit in brackets, that part is cut off first, so the unit is not shown twice. For
        /// example, ShortLabel "Sr (kVA)" with UnitLabel "kVA" becomes "Sr", then "Sr (kVA)". A
        /// blank unit leaves the short label as it is.
        /// </summary>
        public override string Concat(ElectricalPropertyAttribute prop)
        {
            if (prop == null)
            {
                return string.Empty;
            }

            string unitLabel = string.Empty;
            if (!string.IsNullOrWhiteSpace(prop.UnitLabel))
            {
                unitLabel = prop.UnitLabel;
            }

            string shortLabel = prop.ShortLabel;
            // Only removes the bracketed unit when it is at the very end of the label.
            if ((!string.IsNullOrEmpty(unitLabel)) && shortLabel.EndsWith("(" + unitLabel + ")"))
            {
                shortLabel = shortLabel.Before("(" + unitLabel + ")").TrimEnd();
            }

            if (!string.IsNullOrEmpty(unitLabel))
            {
                shortLabel = string.Format("{0} ({1})", shortLabel, unitLabel);
            }

            return shortLabel;
        }

        /// <summary>
        /// Both checks test the original unitValue, not the partly stripped one. For example, with
        /// prefix P and suffix A, "P:10 A" loses "P:" to give "10 A", then loses "A" to give "10".
        /// A value without either piece of decoration is returned unchanged.
        /// </summary>
        private string Strip(ElectricalPropertyAttribute prop, string unitValue, EcodialPropertyAttribute epa, bool AddPrefix = false)
        {
            //Test case:
            //  unitValue = 10A
            //  14-10A
            //  10

            string strippedDownValue = string.Empty;
            // The prefix depends on AddPrefix, so callers that pass different flags may strip
            // different prefixes from the same value.
            var prefix = GetPrefix(prop, epa, AddPrefix);
            var suffix = GetSuffix(prop);
            strippedDownValue = unitValue;
            if (!string.IsNullOrEmpty(prefix) && unitValue.StartsWith(prefix + Seperator))
            {
                strippedDownValue = strippedDownValue.After(prefix + Seperator).TrimStart();
            }

            if (!string.IsNullOrEmpty(suffix) && unitValue.EndsWith(suffix))
            {
                strippedDownValue = strippedDownValue.Before(suffix).TrimEnd();
            }

            return strippedDownValue;
        }

        /// <summary>
        /// Same guards as Concat: empty input gives an empty string, and a property without
        /// metadata gives the input back. Stripping here uses the default AddPrefix of false.
        /// </summary>
        public override string Strip(string propName, string unitValue, RegionalTypeEnumeration region)
        {
            if (string.IsNullOrEmpty(unitValue))
            {
                return string.Empty;
            }

            ElectricalPropertyAttribute prop = GetProperty(propName);
            if ((prop == null))
            {
                return unitValue;
            }

            var epa = GetAttribute(propName);
            string strippedDownValue = Strip(prop, unitValue, epa);
            return strippedDownValue;
        }

        public override string Strip<TSource>(TSource comp, Expression<Func<TSource, string>> expr, RegionalTypeEnumeration region)
        {
            ValidateComponentType<TSource>();
            var unitValue = expr.Compile().Invoke(comp);
            return Strip(GetPropName(expr), unitValue, region);
        }

        public override string Strip<TSource>(Expression<Func<TSource, string>> expr, string unitValue, RegionalTypeEnumeration region)
        {
            ValidateComponentType<TSource>();
            return Strip(GetPropName(expr), unitValue, region);
        }

        /// <summary>
        /// Strips with AddPrefix true, so a prefixed value is reduced to its bare value before the
        /// conversion. RegionMigratorFactory picks the strategy for the target region, and that
        /// strategy converts the bare value using the property metadata. The result is not
        /// decorated again.
        /// </summary>
        public override string Migrate(string propName, string unitValue, RegionalTypeEnumeration region = RegionalTypeEnumeration.Local)
        {
            if (string.IsNullOrEmpty(unitValue))
            {
                return string.Empty;
            }

            var prop = GetProperty(propName);
            if ((prop == null))
            {
                return unitValue;
            }

            var epa = GetAttribute(propName);

            string strippedDownValue = Strip(prop, unitValue, epa, true);
            IUnitValueMigrator strategy = RegionMigratorFactory.Create(region);
            string migratedValue = strategy.Migrate(prop, strippedDownValue);
            return migratedValue;
        }

        public override string Migrate<TSource>(TSource comp, Expression<Func<TSource, string>> expr, RegionalTypeEnumeration region)
        {
            ValidateComponentType<TSource>();
            var unitValue = expr.Compile().Invoke(comp);
            return Migrate(GetPropName(expr), unitValue, region);
        }

        public override string Migrate<TSource>(Expression<Func<TSource, string>> expr, string unitValue, RegionalTypeEnumeration region = RegionalTypeEnumeration.Local)
        {
            ValidateComponentType<TSource>();
            return Migrate(GetPropName(expr), unitValue, region);
        }

        /// <summary>
        /// Returns the displayed default when either the property's Value or its RangeValues has a
        /// default, and an empty string when neither has one. The result is undecorated, so callers
        /// pass it through Concat.
        /// </summary>
        public override string GetDefaultValue<TSource>(Expression<Func<TSource, string>> expr, RegionalTypeEnumeration region = RegionalTypeEnumeration.Local)
        {
            ValidateComponentType<TSource>();
            var prop = GetProperty(expr);
            var unitValue = string.Empty;
            if (prop.Value != null && prop.Value.DefaultValue != null)
            {
                unitValue = prop.DisplayedDefaultValue;
            }
            else if (prop.RangeValues.Value != null && prop.RangeValues.DefaultValue != null)
            {
                unitValue = prop.DisplayedDefaultValue;
            }

            return unitValue;
        }

        private bool IsPropertyExist(string propName)
        {
            // Matches public instance properties by name without regard to case, so attribute keys
            // in a different case still count.
            var res = NetComponentClassType.GetProperty(propName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase) != null;
            return res;
        }

        /// <summary>
        /// Converts each matching entry to EN regional format and then decorates it again for
        /// display. Keys that are not properties of the component type are left alone.
        /// </summary>
        public void MigrateToLocal(ref Dictionary<string, string> attDict)
        {
            // The loop uses an index with ElementAt because assigning to a Dictionary inside a
            // foreach over it would break the enumerator. Replacing the value of an existing key
            // does not change Count.
            for (int i = 0; i < attDict.Count; i++)
            {
                KeyValuePair<string, string> item = attDict.ElementAt(i);
                if (IsPropertyExist(item.Key))
                {
                    var tmp = Migrate(item.Key, item.Value, RegionalTypeEnumeration.ENUM_RegionalType_EN);
                    attDict[item.Key] = Concat(item.Key, tmp, RegionalTypeEnumeration.ENUM_RegionalType_EN, false);
                }
            }
        }
        /// <summary>
        /// Same as MigrateToLocal, but it stores the migrated bare value without decoration.
        /// </summary>
        public void MigrateToLocalWithoutConcat(ref Dictionary<string, string> attDict)
        {
            for (int i = 0; i < attDict.Count; i++)
            {
                KeyValuePair<string, string> item = attDict.ElementAt(i);
                if (IsPropertyExist(item.Key))
                {
                    attDict[item.Key] = Migrate(item.Key, item.Value, RegionalTypeEnumeration.ENUM_RegionalType_EN);
                }
            }
        }

        /// <summary>
        /// Converts matching entries to UK regional format, the form the component's properties are
        /// read from.
        /// </summary>
        public void MigrateToEngine(ref Dictionary<string, string> attDict)
        {
            for (int i = 0; i < attDict.Count; i++)
            {
                KeyValuePair<string, string> item = attDict.ElementAt(i);
                if (IsPropertyExist(item.Key))
                {
                    attDict[item.Key] = Migrate(item.Key, item.Value, RegionalTypeEnumeration.ENUM_RegionalType_UK);
                }
            }
        }



    }
}
