/*
 * Turns a steel section record into a list of editable, validated properties and writes edits back
 * into that record. ConvertToProperties builds seven section entries from SectionData under one
 * localized category and a unit weight entry under a mechanical category. Each entry carries
 * ConvertToInstallInfo as its change reaction. That method routes the new value to the matching
 * field by testing the property name against the same static strings used to build the entry. The
 * shared resource manager must be available before any conversion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BelviLix.Plugins.SH.UI.ViewModels;
using BrabeRex;

namespace BelviLix.Plugins.SH.UI
{
    /// <summary>
    /// Stateless helper whose members are all static, so the name strings below act as shared keys
    /// for both building and writing back properties.
    /// </summary>
    class CSteelPropertys
    {
        /// <summary>
        /// Each string is both a property name and, with a unit suffix, its display label, and
        /// ConvertToInstallInfo matches on these same values, so changing one string changes both
        /// sides at once.
        /// </summary>
        public static string SectionAreaName = "Area";
        public static string SectionSyName = "Sy";
        public static string SectionSzName = "Sz";
        public static string SectionIyName = "Iy";
        public static string SectionIzName = "Iz";
        public static string UnitWeightName = "UnitWeight";
        public static string SectionTwName = "Tw";
        public static string SectionTfName = "Tf";

        /// <summary>
        /// Returns null rather than an empty list when the steel data or the resource manager is
        /// null; otherwise the list holds eight entries, or only the unit weight entry when
        /// SectionData is null.
        /// </summary>
        public static List<Property> ConvertToProperties(SHSteelSymbolProperty steelData)
        {
            List<Property> propList = new List<Property>();
            if( !ConvertToProperty(steelData, ref propList) )
            {
                return null;
            }

            return propList;
        }

        private static bool ConvertToProperty(SHSteelSymbolProperty steelData, ref List<Property> properties)
        {
            System.Resources.ResourceManager resManager = SHCommonSettings.SHResourceManager;
            if (steelData == null || resManager == null)
            {
                return false;
            }

            // Category captions come from resources, and GetString yields null for a missing key.
            string sSectionCategory = resManager.GetString("UI_Steel_Section_Properties");
            string sMCategory = resManager.GetString("UI_Steel_Mechanical_Properties");

            // The section object, not steelData, is passed as owner of the seven section entries;
            // when it is null the block is skipped and only the unit weight is offered.
            SectionProperty xData = steelData.SectionData;
            if (xData != null)
            {
                // Values are rounded to two decimals for display, e.g. 1234.5678 becomes 1234.57;
                // the record itself changes only when an edit writes the new value back.
                double dArea = Math.Round(xData.Area, 2);
                Property areaProp = new Property(SectionAreaName, dArea, false, true, xData);
                areaProp.Category = sSectionCategory;
                areaProp.DisplayName = SectionAreaName + "(mm2)";
                areaProp.PropertyChangedReaction = new ValueChanged(ConvertToInstallInfo);
                areaProp.ReadOnly = false;
                // Accepts only values strictly above zero, so 0 and negatives fail; every entry
                // below repeats this rule with the same text.
                areaProp.Condition = new DoubleConditionMatch(Operator.GreaterThan, 0);
                areaProp.ConditionStr = "> 0";
                properties.Add(areaProp);

                double dSy = Math.Round(xData.Sy, 2);
                Property syProp = new Property(SectionSyName, dSy, false, true, xData);
                syProp.Category = sSectionCategory;
                syProp.DisplayName = SectionSyName + "(mm3)";
                syProp.PropertyChangedReaction = new ValueChanged(ConvertToInstallInfo);
                syProp.ReadOnly = false;
                syProp.Condition = new DoubleConditionMatch(Operator.GreaterThan, 0);
                syProp.ConditionStr = "> 0";
                properties.Add(syProp);

                double dSz = Math.Round(xData.Sz, 2);
                Property szProp = new Property(SectionSzName, dSz, false, true, xData);
                szProp.Category = sSectionCategory;
                szProp.DisplayName = SectionSzName + "(mm3)";
                szProp.PropertyChangedReaction = new ValueChanged(ConvertToInstallInfo);
                szProp.ReadOnly = false;
                szProp.Condition = new DoubleConditionMatch(Operator.GreaterThan, 0);
                szProp.ConditionStr = "> 0";
                properties.Add(szProp);

                double dIy = Math.Round(xData.Iy, 2);
                Property iyProp = new Property(SectionIyName, dIy, false, true, xData);
                iyProp.Category = sSectionCategory;
                iyProp.DisplayName = SectionIyName + "(mm4)";
                iyProp.PropertyChangedReaction = new ValueChanged(ConvertToInstallInfo);
                iyProp.ReadOnly = false;
                iyProp.Condition = new DoubleConditionMatch(Operator.GreaterThan, 0);
                iyProp.ConditionStr = "> 0";
                properties.Add(iyProp);

                double dIz = Math.Round(xData.Iz, 2);
                Property izProp = new Property(SectionIzName, dIz, false, true, xData);
                izProp.Category = sSectionCategory;
                izProp.DisplayName = SectionIzName + "(mm4)";
                izProp.PropertyChangedReaction = new ValueChanged(ConvertToInstallInfo);
                izProp.ReadOnly = false;
                izProp.Condition = new DoubleConditionMatch(Operator.GreaterThan, 0);
                izProp.ConditionStr = "> 0";
                properties.Add(izProp);

                double dTw = Math.Round(xData.Tw, 2);
                Property twProp = new Property(SectionTwName, dTw, false, true, xData);
                twProp.Category = sSectionCategory;
                twProp.DisplayName = SectionTwName + "(mm)";
                twProp.PropertyChangedReaction = new ValueChanged(ConvertToInstallInfo);
                twProp.ReadOnly = false;
                twProp.Condition = new DoubleConditionMatch(Operator.GreaterThan, 0);
                twProp.ConditionStr = "> 0";
                properties.Add(twProp);

                double dTf = Math.Round(xData.Tf, 2);
                Property tfProp = new Property(SectionTfName, dTf, false, true, xData);
                tfProp.Category = sSectionCategory;
                tfProp.DisplayName = SectionTfName + "(mm)";
                tfProp.PropertyChangedReaction = new ValueChanged(ConvertToInstallInfo);
                tfProp.ReadOnly = false;
                tfProp.Condition = new DoubleConditionMatch(Operator.GreaterThan, 0);
                tfProp.ConditionStr = "> 0";
                properties.Add(tfProp);

            }

            // Unit weight belongs to the symbol rather than its section, so steelData is the
            // owner, and its label comes from resources with a kg/m suffix instead of from the
            // name field.
            double dUintWeight = Math.Round(steelData.UnitWeight, 2);
            Property uintWeightProp = new Property(UnitWeightName, dUintWeight, false, true, steelData);
            uintWeightProp.Category = sMCategory;
            uintWeightProp.DisplayName = resManager.GetString("UI_Steel_UnitWeight") + " (kg/m)";
            uintWeightProp.PropertyChangedReaction = new ValueChanged(ConvertToInstallInfo);
            uintWeightProp.ReadOnly = false;
            uintWeightProp.Condition = new DoubleConditionMatch(Operator.GreaterThan, 0);
            uintWeightProp.ConditionStr = "> 0";
            properties.Add(uintWeightProp);

            return true;
        }

        /// <summary>
        /// Change callback for every entry built above: it dispatches on the runtime type of obj
        /// and, for a section, tests the name against each of the seven keys in turn.
        /// property.Value must be a boxed double, since unboxing any other type throws
        /// InvalidCastException.
        /// </summary>
        private static void ConvertToInstallInfo(Object obj, Property property)
        {
            if (obj is SectionProperty)
            {
                SectionProperty data = obj as SectionProperty;
                // Contains is a substring test, not equality; with the current keys none contains
                // another, so exactly one field is set per edit.
                if (property.Name.Contains(SectionAreaName))
                {
                    data.Area = (double)property.Value;
                }
                if (property.Name.Contains(SectionSyName))
                {
                    data.Sy = (double)property.Value;
                }
                if (property.Name.Contains(SectionSzName))
                {
                    data.Sz = (double)property.Value;
                }
                if (property.Name.Contains(SectionIyName))
                {
                    data.Iy = (double)property.Value;
                }
                if (property.Name.Contains(SectionIzName))
                {
                    data.Iz = (double)property.Value;
                }
                if (property.Name.Contains(SectionTwName))
                {
                    data.Tw = (double)property.Value;
                }
                if (property.Name.Contains(SectionTfName))
                {
                    data.Tf = (double)property.Value;
                }
            }

            // Tested separately from the section case so each owner type reaches its own branch;
            // only the unit weight key is handled here.
            if (obj is SHSteelSymbolProperty)
            {
                SHSteelSymbolProperty data = obj as SHSteelSymbolProperty;

                if (property.Name.Contains(UnitWeightName))
                {
                    data.UnitWeight = (double)property.Value;
                }
            }
        }
    }
}
