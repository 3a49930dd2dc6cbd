/*
 * Builds bill-of-materials tables for supports from report templates kept in an XML config file.
 * Templates are read, narrowed to the current language and keyed by report type and then
 * manufacturer code, and each becomes an SHBOMConfig. GetOutBOMData looks up each manufacturer of
 * factoryToSHs in bomConfig and turns that manufacturer's supports into row inputs: one row per
 * support for a General report, otherwise one per visible part. It runs SHBOMEngine on those
 * inputs and copies the engine's cells into numbered rows and column headers under the same
 * manufacturer key.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using BrabeRex;

namespace SytaRa
{
    public partial class SHBOMConfig
    {
        /// <summary>All templates of the BOM config file, those made for the current language included; empty when the file is missing.</summary>
        public static List<XMLTemplate> GetAllBomTemplates(string configFile)
        {
            // A missing file gives a null config, which the next line turns into an empty list; so
            // does a null from Deserialize.
            XMLConfig config = File.Exists(configFile) ? XMLConfig.Deserialize(configFile) : null;
            return config != null ? config.Templates : new List<XMLTemplate>();
        }

        public static bool SaveBomTemplates(List<XMLTemplate> templates, string configFile)
        {
            // The file is written with only the given templates; the result is whatever Serialize
            // reports.
            return XMLConfig.Serialize(new XMLConfig { Templates = templates }, configFile);
        }

        /// <summary>The current language's templates, by report type, then by manufacturer code.</summary>
        public static Dictionary<string, Dictionary<string, XMLTemplate>> GetCurlangBomTemplates(List<XMLTemplate> templates)
        {
            var result = new Dictionary<string, Dictionary<string, XMLTemplate>>();
            // Empty or unknown Language text converts to Language.None, so such templates are kept
            // only when the current language is None.
            foreach (XMLTemplate t in templates.Where(t => XMLTemplate.ConvertToEnum(t.Language) == SHCommonSettings.CurrentLanguage))
            {
                Dictionary<string, XMLTemplate> byManu;
                if (!result.TryGetValue(t.ReportType, out byManu))
                    result.Add(t.ReportType, byManu = new Dictionary<string, XMLTemplate>());
                // A null manufacturer code is stored under "". When two templates share a report
                // type and code, the later one replaces the earlier.
                byManu[t.ManufacturerCode ?? ""] = t;
            }
            return result;
        }

        /// <summary>A report config for each of the current language's templates in the file, by report type, then by manufacturer code.</summary>
        public static Dictionary<string, Dictionary<string, SHBOMConfig>> GetCurLangBomConfigList(string configFile)
        {
            // Both levels of keys are kept, and every template gets a new config of its own.
            return GetCurlangBomTemplates(GetAllBomTemplates(configFile))
                .ToDictionary(t => t.Key, t => t.Value.ToDictionary(m => m.Key, m => new SHBOMConfig(m.Value)));
        }
    }

    public partial class SHGenBOMLogic
    {
        /// <summary>
        /// The BOM of each manufacturer's supports by that manufacturer's report config: its rows
        /// and its columns. hasGLic tells whether a licence for the generic supports' data is
        /// held; none is checked here, so it is false.
        /// </summary>
        public static void GetOutBOMData(Dictionary<string, List<List<SHInstance>>> factoryToSHs, Dictionary<string, SHBOMConfig> bomConfig,
            ref Dictionary<string, ObservableCollection<OutRowData>> allBomData, ref Dictionary<string, ObservableCollection<ColumnHeaderDef>> allColumnHeaders, ref bool hasGLic)
        {
            // The outputs are replaced, not merged, so whatever the caller passed in is dropped.
            allBomData = new Dictionary<string, ObservableCollection<OutRowData>>();
            allColumnHeaders = new Dictionary<string, ObservableCollection<ColumnHeaderDef>>();
            hasGLic = false;
            foreach (var factory in factoryToSHs)
            {
                SHBOMConfig config;
                // A manufacturer without a config is skipped and gets no entry in either output.
                if (!bomConfig.TryGetValue(factory.Key, out config))
                    continue;
                XMLTemplate template = config.Template;
                var shInstances = new Dictionary<string, SHInstance>();
                var inputs = new List<SHBOMRowParameters>();
                // Groups are flattened. A repeated InstanceID keeps the last instance in the map,
                // but each occurrence still adds its rows.
                foreach (SHInstance sh in factory.Value.SelectMany(group => group))
                {
                    shInstances[sh.InstanceID] = sh;
                    // With General, every support gives exactly one row; with other types, a
                    // support that lists no parts adds nothing.
                    inputs.AddRange(template.ReportType == XMLTemplate.GeneralType ? new List<SHBOMRowParameters> { SHRow(sh) } : PartRows(sh));
                }
                var engine = new SHBOMEngine(inputs, config, shInstances);
                List<BOMCellDataList> report = engine.GenReport();
                // ids is read by the same index as report below, so it needs at least as many
                // entries as report.
                List<List<string>> ids = engine.RowInstanceIDs;
                var rows = new ObservableCollection<OutRowData>();
                for (int i = 0; i < report.Count; i++)
                {
                    // RowNum starts at 1, so report[0] becomes row "1". Each row holds one id
                    // list, the one the engine gave for that row.
                    var row = new OutRowData { RowNum = (i + 1).ToString(), RowParas = new Dictionary<string, OutCellData>(), groupSHIDList = new List<List<string>> { ids[i] } };
                    // Cells are keyed by column index as text ("0", "1", …), so every report row
                    // needs at least Headers.Count cells.
                    for (int c = 0; c < template.Headers.Count; c++)
                        row.RowParas[c.ToString()] = new OutCellData { SingleData = report[i][c].StrValue, ImageData = report[i][c].BinValue };
                    rows.Add(row);
                }
                allBomData[factory.Key] = rows;
                // Only TypeDesc "Image", in any letter case, makes an image column; any other
                // text, null included, gives a text column.
                allColumnHeaders[factory.Key] = new ObservableCollection<ColumnHeaderDef>(template.Headers.Select(h => new ColumnHeaderDef
                {
                    Name = h.Name, Description = h.Description,
                    TypeDesc = string.Equals(h.TypeDesc, "Image", StringComparison.OrdinalIgnoreCase) ? ColumnHeaderType.Image : ColumnHeaderType.SingleText,
                }));
            }
        }

        /// <summary>The generic supports' BOM is shown only with the generic licence; other manufacturers' always.</summary>
        public static bool IsBomDataVisible(bool hasGLic, string reportType, SHSourceType sourceType)
        {
            // For example, without the licence (false) a generic-factory source gives false; any
            // other source type gives true.
            return hasGLic || sourceType != SHSourceType.SH_GENERIC_FACTORY;
        }

        /// <summary>The support's own row of a general report.</summary>
        private static SHBOMRowParameters SHRow(SHInstance sh)
        {
            var row = new SHBOMRowParameters { RowType = BomRowType.SH };
            row.InstanceIDList.Add(sh.InstanceID);
            Add(row, new SHBOMParameter(SHBOMPredefinedParam.SHID, sh.InstanceID));
            Add(row, new SHBOMParameter(SHBOMPredefinedParam.SHCode, sh.FamilyData.Code));
            Add(row, new SHBOMParameter(SHBOMPredefinedParam.SHName, sh.GetFamilyName()));
            Add(row, new SHBOMParameter(SHBOMPredefinedParam.SHFactory, sh.FamilyData.ManufacturerCode ?? ""));
            Add(row, new SHBOMParameter(SHBOMPredefinedParam.SHSymbolCode, sh.GetFamilySymbolName()));
            // The support's own row counts as one piece.
            Add(row, new SHBOMParameter(SHBOMPredefinedParam.PartNum, 1));
            return row;
        }

        /// <summary>One row per part of the support: name and unit from the family, specification, number and weights from the instance.</summary>
        private static List<SHBOMRowParameters> PartRows(SHInstance sh)
        {
            var rows = new List<SHBOMRowParameters>();
            foreach (var spec in sh.InstanceData.SubPartSpecList)
            {
                SHSubPartProperty part;
                // A part that the family does not list leaves part null; its row is still made,
                // with empty name and unit.
                sh.FamilyData.SubPartList.TryGetValue(spec.Key, out part);
                // Only parts that are found and marked hidden are skipped.
                if (part != null && !part.IsVisibleInBOM)
                    continue;
                // Part rows start as a copy of the support row, so they carry its parameters. Add
                // below overwrites PartNum 1 with the part's count.
                SHBOMRowParameters row = SHRow(sh);
                row.RowType = BomRowType.Part;
                Add(row, new SHBOMParameter(SHBOMPredefinedParam.PartID, spec.Key));
                Add(row, new SHBOMParameter(SHBOMPredefinedParam.PartName, ResText(part?.NameResID)));
                Add(row, new SHBOMParameter(SHBOMPredefinedParam.PartUnit, ResText(part?.UnitResID)));
                Add(row, new SHBOMParameter(SHBOMPredefinedParam.PartSpec, spec.Value.Specification ?? ""));
                Add(row, new SHBOMParameter(SHBOMPredefinedParam.PartNum, spec.Value.Count));
                Add(row, new SHBOMParameter(SHBOMPredefinedParam.PartUnitWeight, spec.Value.UnitWeight));
                // For example, a unit weight of 2.5 and a count of 4 give a weight of 10. The
                // price on the second line below is worked out the same way.
                Add(row, new SHBOMParameter(SHBOMPredefinedParam.PartWeight, spec.Value.UnitWeight * spec.Value.Count));
                Add(row, new SHBOMParameter(SHBOMPredefinedParam.PartUnitPrice, spec.Value.UnitPrice));
                Add(row, new SHBOMParameter(SHBOMPredefinedParam.PartPrice, spec.Value.UnitPrice * spec.Value.Count));
                rows.Add(row);
            }
            return rows;
        }

        /// <summary>
        /// Parameters are keyed by name, so adding one with an existing name replaces the old one.
        /// </summary>
        private static void Add(SHBOMRowParameters row, SHBOMParameter p) => row.RowParameters[p.Name] = p;

        /// <summary>The text of a resource id from SHCommonSettings.SHResourceManager; the id itself when it has no text.</summary>
        private static string ResText(string id)
        {
            // A null or empty id gives "" without touching the resource manager.
            if (string.IsNullOrEmpty(id))
                return "";
            // With no resource manager, or no text for the id, the id itself is returned.
            return SHCommonSettings.SHResourceManager?.GetString(id) ?? id;
        }
    }
}
