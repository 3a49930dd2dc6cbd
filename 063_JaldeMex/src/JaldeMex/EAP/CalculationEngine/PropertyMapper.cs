/*
 * Copies metadata from a calculation-model electrical property onto an
 * ElectricalPropertyAttribute, one named field at a time. The constructor registers one handler
 * per field name, and Map looks up the handler for the requested name and runs it. Unknown names
 * are skipped silently. Several handlers read the source value by reflection on the property's
 * runtime type, so the name they pass must match a public property on that type.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using JaldeMex.EAP.FunctionalBlockBuilder;
using CalcModel = JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment.ElectricalProperties;

namespace JaldeMex.EAP.CalculationEngine
{
    class PropertyMapper
    {
        /// <summary>
        /// Keys are the field names Map accepts. Entries are added only in the constructor, where
        /// Dictionary.Add would throw on a repeated name.
        /// </summary>
        Dictionary<string, Func<ElectricalPropertyAttribute, CalcModel.ElectricalProperty, bool>> _map =
                    new Dictionary<string, Func<ElectricalPropertyAttribute, CalcModel.ElectricalProperty, bool>>();

        public PropertyMapper()
        {
            _map.Add("Key", MapKey);
            _map.Add("ValueList", MapValueList);
            _map.Add("ShortLabel", MapShortLabel);
            _map.Add("DisplayedValue", MapDisplayedValue);
            _map.Add("Maximum", MapMaximum);
            _map.Add("Minimum", MapMinimum);
            _map.Add("UnitLabel", MapUnitLabel);
            _map.Add("Power10Ratio", MapPower10Ratio);
            _map.Add("HelpText", MapHelpText);
            _map.Add("MKSAUnit", MapMKSAUnit);
            _map.Add("AllowedDisplayedValues", MapAllowedDisplayedValues);
        }

        private bool MapAllowedDisplayedValues(ElectricalPropertyAttribute epa, CalcModel.ElectricalProperty ep)
        {
            epa.AllowedDisplayedValues = new RangeValues();
            epa.AllowedDisplayedValues.Value = GetAllowedDisplayedValueList(ep, "AllowedDisplayedValues");
            return true;
        }

        /// <summary>
        /// Returns null for flags-enum properties, and when the reflected list is null or empty. In
        /// those cases the caller still creates a RangeValues, but its Value stays null.
        /// </summary>
        private RegionalDictionary GetAllowedDisplayedValueList(CalcModel.ElectricalProperty ep, string field)
        {
            RegionalDictionary rd = new RegionalDictionary(); ;
            if (ep is CalcModel.FlagsEnumElectricalProperty)
                return null;

            IList al = ep.GetType().GetProperty(field).GetValue(ep) as IList;
            if (al == null || al.Count <= 0)
                return null;

            // For a boolean property, only the first two entries are used, as "True" then "False".
            // For example, ["Yes","No"] gives True→Yes and False→No, and any further entries are
            // ignored. A boolean property with fewer than two entries falls through to the generic
            // branch.
            if (ep is CalcModel.BooleanElectricalProperty && al.Count >= 2)
            {
                rd.Add("True", al[0].ToString(), true);
                rd.Add("False", al[1].ToString(), true);
            }
            else {
                // Each non-null item's text serves as both the key and the display value. Null
                // items are skipped.
                foreach (object o in al)
                {
                    if (o != null)
                    {
                        rd.Add(o.ToString(), o.ToString(), true);
                    }
                }            
                }
            return rd;
        }

        private bool MapMKSAUnit(ElectricalPropertyAttribute epa, CalcModel.ElectricalProperty ep)
        {
            epa.MKSAUnit = ep.MksaUnit.ToString();
            return true;
        }

        private bool MapHelpText(ElectricalPropertyAttribute epa, CalcModel.ElectricalProperty ep)
        {
            epa.HelpText = ep.HelpText;
            return true;
        }

        private bool MapPower10Ratio(ElectricalPropertyAttribute epa, CalcModel.ElectricalProperty ep)
        {
            epa.Power10Ratio = ep.Power10Ratio.ToString();
            return true;
        }

        private bool MapUnitLabel(ElectricalPropertyAttribute epa, CalcModel.ElectricalProperty ep)
        {
            // Surrounding whitespace is removed from the unit label before it is stored.
            epa.UnitLabel = ep.UnitLabel.Trim(); 
            return true;
        }

        private bool MapMinimum(ElectricalPropertyAttribute epa, CalcModel.ElectricalProperty ep)
        {
            epa.Min = new Min();
            epa.Min.Text = GetPropertyValue(ep, "Minimum");
            return true;
        }

        /// <summary>
        /// Reads the named property by reflection and returns its text. A null value throws at
        /// ToString rather than producing an empty string.
        /// </summary>
        private string GetPropertyValue(CalcModel.ElectricalProperty ep, string field)
        {
            Object o = ep.GetType().GetProperty(field).GetValue(ep);
            return o.ToString();
        }

        private bool MapMaximum(ElectricalPropertyAttribute epa, CalcModel.ElectricalProperty ep)
        {
            epa.Max = new Max();
            epa.Max.Text = GetPropertyValue(ep, "Maximum");
            return true;
        }

        private bool MapDisplayedValue(ElectricalPropertyAttribute epa, CalcModel.ElectricalProperty ep)
        {
            // The displayed value feeds both the attribute's default value and its displayed
            // default, so the two start out identical.
            epa.Value = new Value();
            epa.Value.DefaultValue = ep.DisplayedValue;
            epa.DisplayedDefaultValue = ep.DisplayedValue;
            return true;
        }

        private bool MapShortLabel(ElectricalPropertyAttribute epa, CalcModel.ElectricalProperty ep)
        {
            epa.ShortLabel = ep.ShortLabel;
            return true;
        }

        /// <summary>
        /// Always returns true, whether or not a handler exists for the field. Each handler's own
        /// result is discarded.
        /// </summary>
        internal bool Map(ElectricalPropertyAttribute epa, CalcModel.ElectricalProperty ep, string field)
        {
            if (_map.ContainsKey(field))
                _map[field](epa, ep);
            return true;
        }

        /// <summary>
        /// Each dictionary entry becomes a regional entry, with the key's text as the key and the
        /// value's text as the display value. The entries are added in the source dictionary's
        /// enumeration order.
        /// </summary>
        private RegionalDictionary GetValueList(CalcModel.ElectricalProperty ep, string field)
        {
            IDictionary dic = ep.GetType().GetProperty(field).GetValue(ep) as IDictionary;
            RegionalDictionary rd = new RegionalDictionary();
            foreach (Object o in dic.Keys)
            {
                rd.Add(o.ToString(), dic[o].ToString(), true);
            }
            return rd;
        }

        private bool MapValueList(ElectricalPropertyAttribute epa, CalcModel.ElectricalProperty ep)
        {
            epa.RangeValues = new RangeValues();
            epa.RangeValues.Value = GetValueList(ep, "ValueList");
            return true;
        }

        private bool MapKey(ElectricalPropertyAttribute epa, CalcModel.ElectricalProperty ep)
        {
            // The calculation model's Key becomes the attribute's Id.
            epa.Id = ep.Key;
            
            return true;
        }

    }
}
