using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SytaRa
{
    public partial class SHBOMConfig
    {
        /// <summary>The report type of the config's template (General, Summary, Detailed).</summary>
        public string GetReportType() => m_xmlTemplate?.ReportType;

        /// <summary>The manufacturer the config's template is for.</summary>
        public string GetManufacturerCode() => m_xmlTemplate?.ManufacturerCode;

        /// <summary>
        /// The document's shared parameters (by the host, grouped by category) offered to the
        /// report templates as "[name]" with their group; the token's parameter GUID is kept for the
        /// report. Tokens already described keep their description.
        /// </summary>
        public static void GetSharePara(Dictionary<string, KeyValuePair<string, string>> shareToDescs)
        {
            var groups = new Dictionary<string, Dictionary<string, string>>();
            var host = AlveVia.SHInteractionManager.GetInstance().SHInteraction;
            if (host == null || !host.GetMechEquitParameters(ref groups) || groups == null)
                return;
            if (m_sharePara == null)
                m_sharePara = new Dictionary<string, string>();
            foreach (var group in groups)
                foreach (var param in group.Value)
                {
                    string token = "[" + param.Value + "]";
                    m_sharePara[token] = param.Key;
                    if (!shareToDescs.ContainsKey(token))
                        shareToDescs.Add(token, new KeyValuePair<string, string>(param.Value, group.Key));
                }
        }
    }

    public partial class SHGenBOMLogic
    {
        /// <summary>
        /// The BOM of groups of supports (a support, or an assembly's supports), one drawing's rows
        /// each, by its manufacturer's (the first support's) config, under its first support's id:
        /// a row a support, the first naming the group's supports, the rows numbered on from the
        /// group before; the columns by manufacturer. False when no group has rows.
        /// </summary>
        public static bool GetOutBOMData(List<List<BrabeRex.SHInstance>> groups, Dictionary<string, SHBOMConfig> bomConfig,
            ref Dictionary<string, System.Collections.ObjectModel.ObservableCollection<BrabeRex.OutRowData>> allBomData,
            ref Dictionary<string, System.Collections.ObjectModel.ObservableCollection<BrabeRex.ColumnHeaderDef>> allColumnHeaders, ref bool hasGLic)
        {
            allBomData = new Dictionary<string, System.Collections.ObjectModel.ObservableCollection<BrabeRex.OutRowData>>();
            allColumnHeaders = new Dictionary<string, System.Collections.ObjectModel.ObservableCollection<BrabeRex.ColumnHeaderDef>>();
            int rowNum = 0;
            foreach (var group in groups)
            {
                if (group.Count == 0 || allBomData.ContainsKey(group[0].InstanceID))
                    continue;
                string code = group[0].FamilyData.ManufacturerCode ?? "";
                // a row a support, under its id as the drawing keys them: its parts' rows the lines of its cells
                var support = new System.Collections.ObjectModel.ObservableCollection<BrabeRex.OutRowData>();
                foreach (BrabeRex.SHInstance sh in group)
                {
                    Dictionary<string, System.Collections.ObjectModel.ObservableCollection<BrabeRex.OutRowData>> rows = null;
                    Dictionary<string, System.Collections.ObjectModel.ObservableCollection<BrabeRex.ColumnHeaderDef>> headers = null;
                    GetOutBOMData(new Dictionary<string, List<List<BrabeRex.SHInstance>>> { [code] = new List<List<BrabeRex.SHInstance>> { new List<BrabeRex.SHInstance> { sh } } }, bomConfig, ref rows, ref headers, ref hasGLic);
                    System.Collections.ObjectModel.ObservableCollection<BrabeRex.OutRowData> parts;
                    if (!rows.TryGetValue(code, out parts) || parts.Count == 0)
                        continue;
                    BrabeRex.OutRowData row = parts.Count == 1 ? parts[0] : new BrabeRex.OutRowData
                    {
                        RowParas = parts[0].RowParas.Keys.ToDictionary(k => k, k => new BrabeRex.OutCellData { MultiRowData = parts.Select(p => p.RowParas[k].SingleData ?? "").ToList() }),
                    };
                    row.RowNum = (++rowNum).ToString();
                    row.groupSHIDList = new List<List<string>> { new List<string> { sh.InstanceID } };
                    support.Add(row);
                    allColumnHeaders[code] = headers[code];
                }
                if (support.Count == 0)
                    continue;
                support[0].groupSHIDList = new List<List<string>> { group.Select(sh => sh.InstanceID).ToList() };
                allBomData[group[0].InstanceID] = support;
            }
            return allBomData.Count > 0;
        }

        /// <summary>
        /// The manufacturers' BOM files (the zip made of them) written as the .BOM file sent with
        /// the product data. The product database's own container and its encryption can't be had:
        /// the .BOM holds the zip as it is.
        /// </summary>
        public static bool writeEncryptedBOMToQPD(string zipFile, string bomFile)
        {
            if (!File.Exists(zipFile))
                return false;
            File.Copy(zipFile, bomFile, true);
            return true;
        }
    }
}
