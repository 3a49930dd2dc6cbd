/*
 * Two one-way WPF value converters turn a unique-ID string into display data by looking it up in
 * static dictionaries held on SHMaterialSettingVM. MaterialNameConverter returns the stored
 * material entry unchanged. InsulationRuleConverter reads a system entry's default data and builds
 * a text summary of the insulation thickness ranges for round and rectangular shapes. Both return
 * null for an empty or unknown ID, and neither writes back to the source.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Data;
using ZalveZo;
using System.Resources;
using BrabeRex;
using QuanoZo;

namespace BelviLix.Plugins.SH.UI.ViewModels
{
    public class MaterialNameConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string uniqueID = value as string;
            if (string.IsNullOrEmpty(uniqueID))
            {
                return null;
            }
            // The dictionary is static, so the result depends on what SHMaterialSettingVM holds
            // when the binding updates. An ID missing from it gives null rather than an exception.
            if (SHMaterialSettingVM.m_dicUniqueIDToMaterial.ContainsKey(uniqueID))
            {
                return SHMaterialSettingVM.m_dicUniqueIDToMaterial[uniqueID];
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Binding.DoNothing leaves the source untouched, so edits in the target never flow
            // back; the insulation converter behaves the same way.
            return Binding.DoNothing;
        }
    } 
    
    public class InsulationRuleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string uniqueID = value as string;
            if (string.IsNullOrEmpty(uniqueID))
            {
                return null;
            }
            if (SHMaterialSettingVM.m_dicUniqueIDToSystem.ContainsKey(uniqueID) == false)
            {
                return null;
            }

            var systemNameItem = SHMaterialSettingVM.m_dicUniqueIDToSystem[uniqueID];
            // A system with no default data produces no summary, so the bound element shows
            // nothing.
            if (systemNameItem.DefaultDatas == null || systemNameItem.DefaultDatas.Count() == 0)
            {
                return null;
            }
            bool isExistRoundInsulation = false;
            bool isExistRectangleInsulation = false;

            // Thicknesses from every default-data entry of the same shape are pooled, so several
            // round entries collapse into one overall [min,max] range.
            List<double> insulationThicknesses = new List<double>();
            List<double> rectangleInsulationThicknesses = new List<double>();
            foreach (var defaultData in systemNameItem.DefaultDatas)
            {
                // A round entry sets the flag only when it has specification rows. The flag later
                // guarantees the list is non-empty before Min and Max are called, since both throw
                // on an empty list.
                if (defaultData.Shape == (int)SH_ENUM_SHAPE.SH_CIRCLE)
                {
                    if (defaultData.SpecificationPropertys != null && defaultData.SpecificationPropertys.Count() > 0)
                    {
                        isExistRoundInsulation = true;
                        foreach (var pro in defaultData.SpecificationPropertys)
                        {
                            insulationThicknesses.Add(pro.OutPara1);
                        }
                    }
                    insulationThicknesses.Sort();
                }
                //矩风管保温
                else if (defaultData.Shape == (int)SH_ENUM_SHAPE.SH_RECTANGLE && defaultData.SpecificationPropertys != null && defaultData.SpecificationPropertys.Count() > 0)
                {
                    isExistRectangleInsulation = true;
                    foreach (var pro in defaultData.SpecificationPropertys)
                    {
                        rectangleInsulationThicknesses.Add(pro.OutPara1);
                    }
                    rectangleInsulationThicknesses.Sort();
                }
            }
            // Shapes other than round and rectangle are skipped, so data holding only such shapes
            // also returns null.
            if (!isExistRoundInsulation && !isExistRectangleInsulation)
            {
                return null;
            }
            ResourceManager resourceManager = SHCommonSettings.SHResourceManager;
            string enableInsulationResourceStr = "";
            if (isExistRoundInsulation)
            {
                // Each part is the localized label followed by the range to one decimal place. For
                // example, round rows 25, 40 and 32 plus one rectangular row of 30 give
                // label[25.0,40.0];label[30.0,30.0]. The semicolon is added only when both parts
                // exist.
                enableInsulationResourceStr = resourceManager.GetString("UI_Insulation_Circle") + "[" + insulationThicknesses.Min().ToString("F1") + "," + insulationThicknesses.Max().ToString("F1") + "]";
                if (isExistRectangleInsulation)
                {
                     enableInsulationResourceStr += ";";
                }
            }
            
            if (isExistRectangleInsulation)
            {
                enableInsulationResourceStr += resourceManager.GetString("UI_Insulation_Rectangle") + "[" + rectangleInsulationThicknesses.Min().ToString("F1") + "," + rectangleInsulationThicknesses.Max().ToString("F1") + "]";
            }
            return enableInsulationResourceStr;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
