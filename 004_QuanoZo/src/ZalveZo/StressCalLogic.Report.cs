/*
 * Builds the table of placeholder texts for a support's calculation report and hands it to a
 * spreadsheet writer or a Word writer. It takes the factors of the first working condition, the
 * check settings, one summary entry for each element check, an overall OK/NG and the largest
 * combined moment, shear and axial force. Every number is formatted with the invariant culture, so
 * the report reads the same whatever the machine's locale.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using BrabeRex;
using QuanoZo;
using Verification;

namespace ZalveZo
{
    public partial class StressCalLogic
    {
        /// <summary>
        /// Writes the calculation report of a support to path, its placeholders replaced by the
        /// check settings of config, the forces of the calculation and each element's check
        /// results: the spreadsheet (isExportExcel) from the template the config's stress output
        /// names, else the Word report from the current design code's template.
        /// </summary>
        public static bool ExportCalculationExcel(CalculationModel calModel, CalculationResult calResult, Dictionary<int, XMLElemCheckResult> checkResults,
            object config, string elementID, bool bSeismic, string path, IProgressBase progress, bool isExportExcel)
        {
            // The config arrives as object. Any other type turns into null, so the export returns
            // false without writing anything.
            var checkConfig = config as XMLCheckConfig;
            if (calModel == null || calResult == null || checkResults == null || checkConfig == null)
                return false;
            var output = new SHOutPut
            {
                ReplaceStrList = new Dictionary<string, string>(),
            };
            // The invariant culture keeps '.' as the decimal separator: a factor of 1.35 prints as
            // "1.35" even under a locale that writes "1,35".
            CultureInfo c = CultureInfo.InvariantCulture;
            // Only the first working condition supplies the load and seismic factors. With no
            // conditions, the load factor falls back to 1.00 and the seismic factor to 0.00.
            XMLWorkingCondition main = checkConfig.WorkingConditions.FirstOrDefault();
            output.ReplaceStrList.Add("[SH_ID]", elementID ?? "");
            output.ReplaceStrList.Add("[SH_LoadFactor]", (main?.SHloadFactor ?? 1).ToString("F2", c));
            // Without a seismic check the placeholder shows "-" instead of a factor.
            output.ReplaceStrList.Add("[SH_SgSeisFactor]", bSeismic ? (main?.EarthloadFactor ?? 0).ToString("F2", c) : "-");
            output.ReplaceStrList.Add("[SH_NetCoefficient]", checkConfig.NetSectCoeff.ToString("F2", c));
            output.ReplaceStrList.Add("[SH_SlenderValuePull]", checkConfig.SlenderValuePull.ToString(c));
            output.ReplaceStrList.Add("[SH_SlenderValuePush]", checkConfig.SlenderValuePush.ToString(c));
            output.ReplaceStrList.Add("[SH_DeflectionValue]", checkConfig.DeflectionValue.ToString(c));

            var checks = new StringBuilder();
            bool allValid = true;
            // Elements are walked in key order so the results text is stable between runs. Each
            // entry reads key/check type: result / limit OK|NG, for example "3/2: 0.87 / 1.00 OK;
            // ".
            foreach (var ele in checkResults.OrderBy(e => e.Key))
            {
                foreach (XMLCheckResult r in ele.Value.CheckDatas)
                {
                    checks.AppendFormat(c, "{0}/{1}: {2:F2} / {3:F2} {4}; ", ele.Key, r.iCheckType, r.ResultValue, r.LimitValue, r.bValid ? "OK" : "NG");
                    // One failed check anywhere turns the conclusion to NG.
                    allValid &= r.bValid;
                }
                // Progress advances once per element, not once per check.
                progress?.Increment();
            }
            // TrimEnd drops the trailing space left after the last "; ".
            output.ReplaceStrList.Add("[SH_CheckResults]", checks.ToString().TrimEnd());
            // An empty result dictionary gives NG even though allValid stays true, so a report
            // never claims OK with nothing checked.
            output.ReplaceStrList.Add("[SH_CheckConclusion]", allValid && checkResults.Count > 0 ? "OK" : "NG");

            int iEle = 0, iGroup = 0, iSect = 0;
            double maxMoment = 0, maxShear = 0, maxAxis = 0;
            // The three searches pass the same ref index variables, so what one call sets the next
            // may overwrite. Only the three maxima reach the report.
            var combined = GenerateLoadGroup.GenerateCombSectionForceList(calResult, checkConfig.WorkingConditions, bSeismic);
            GenerateLoadGroup.GetMaxMomentComboSectionForce(combined, ref iEle, ref iGroup, ref iSect, ref maxMoment);
            GenerateLoadGroup.GetMaxShearComboSectionForce(combined, ref iEle, ref iGroup, ref iSect, ref maxShear);
            GenerateLoadGroup.GetMaxAxisForceComboSectionForce(combined, ref iEle, ref iGroup, ref iSect, ref maxAxis);
            output.ReplaceStrList.Add("[SH_MaxMoment]", maxMoment.ToString("F1", c));
            output.ReplaceStrList.Add("[SH_MaxShear]", maxShear.ToString("F1", c));
            output.ReplaceStrList.Add("[SH_MaxAxisForce]", maxAxis.ToString("F1", c));

            // The spreadsheet writer gets empty service and element output maps; all the data it
            // writes comes from the placeholder table.
            if (isExportExcel)
                return new SHOutputExcel(output, new Dictionary<int, MEPOutPut>(), new Dictionary<int, ElementOutPut>(), checkConfig.StressOutputConfig,
                    checkConfig.ManufacturerCode, null).SaveAs(path);
            // The Word document is disposed after use. Because && short-circuits, SaveAs is only
            // tried when Fill succeeded.
            using (var doc = new SHOutputDoc((SHCheckStandard)SHCommonSettings.CurrentCheckCode, output))
                return doc.Fill() && doc.SaveAs(path);
        }
    }
}
