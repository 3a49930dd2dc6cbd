using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace SytaRa
{
    public partial class SHBOMConfig
    {
        public XMLTemplate Template => m_xmlTemplate;
    }

    /// <summary>
    /// The report of a template: the input rows that pass its filters, merged where the merge
    /// columns hold equal values (numbers, weights and prices summed, supports counted), sorted by
    /// the merge columns, and written out column by column from the headers' expressions.
    /// </summary>
    public partial class SHBOMEngine
    {
        private static readonly string[] SummedParams =
        {
            SHBOMPredefinedParam.PartNum, SHBOMPredefinedParam.PartWeight, SHBOMPredefinedParam.PartPrice, SHBOMPredefinedParam.PartValueNum,
        };

        /// <summary>The report's rows, one cell per header; the rows' support ids are in RowInstanceIDs.</summary>
        public List<BOMCellDataList> GenReport()
        {
            XMLTemplate template = m_bomConfig.Template;
            m_dealDatas = m_inputDatas.Where(row => template.Filters.All(f => PassFilter(row, f.Condition))).ToList();
            if (template.MergeAndSorts.Count > 0)
                m_dealDatas = Merge(m_dealDatas, template.MergeAndSorts.Select(m => Unbracket(m.Name)).ToList());
            foreach (XMLMergeAndSort sort in Enumerable.Reverse(template.MergeAndSorts))
            {
                string name = Unbracket(sort.Name);
                var op = sort.SortOp == 1 ? SortOP.Up : SortOP.Down;
                var byNumber = new DoubleSortComparer(op);
                var byText = new StrSortComparer(op);
                m_dealDatas = m_dealDatas.OrderBy(r => r, Comparer<SHBOMRowParameters>.Create((a, b) =>
                {
                    SHBOMParameter x = Param(a, name), y = Param(b, name);
                    if (x != null && y != null && x.Type == ValueType.DoubleType && y.Type == ValueType.DoubleType)
                        return byNumber.Compare(x.GetDoubleValue(), y.GetDoubleValue());
                    return byText.Compare(Text(x), Text(y));
                })).ToList();
            }
            var rows = new List<BOMCellDataList>();
            foreach (SHBOMRowParameters row in m_dealDatas)
            {
                var cells = new BOMCellDataList();
                foreach (XMLHeader header in template.Headers)
                {
                    SHBOMParameter single = Param(row, Unbracket(header.Value));
                    if (single != null && single.Type == ValueType.BinType)
                        cells.Add(new BOMCellData { BinValue = single.GetBinaryValue() });
                    else
                        cells.Add(new BOMCellData { StrValue = Regex.Replace(header.Value ?? "", @"\[([^\]]+)\]", m => Text(Param(row, m.Groups[1].Value))) });
                }
                rows.Add(cells);
            }
            m_reportData = new Dictionary<string, List<BOMCellDataList>> { { template.ReportType ?? "", rows } };
            return rows;
        }

        /// <summary>The supports of each report row, in row order.</summary>
        public List<List<string>> RowInstanceIDs => m_dealDatas.Select(r => r.InstanceIDList).ToList();

        private static List<SHBOMRowParameters> Merge(List<SHBOMRowParameters> rows, List<string> keys)
        {
            var merged = new List<SHBOMRowParameters>();
            foreach (SHBOMRowParameters row in rows)
            {
                SHBOMRowParameters same = merged.FirstOrDefault(m => keys.All(k => SameValue(Param(m, k), Param(row, k))));
                if (same == null)
                {
                    var copy = new SHBOMRowParameters { RowType = row.RowType, InstanceIDList = new List<string>(row.InstanceIDList) };
                    foreach (var p in row.RowParameters)
                        copy.RowParameters[p.Key] = p.Value;
                    copy.RowParameters[SHBOMPredefinedParam.NumberOfSimilar] = new SHBOMParameter(SHBOMPredefinedParam.NumberOfSimilar, 1);
                    merged.Add(copy);
                    continue;
                }
                foreach (string name in SummedParams)
                {
                    SHBOMParameter a = Param(same, name), b = Param(row, name);
                    if (a != null && b != null && a.Type == b.Type && a.Type == ValueType.DoubleType)
                        same.RowParameters[name] = new SHBOMParameter(name, a.GetDoubleValue() + b.GetDoubleValue());
                    else if (a != null && b != null && a.Type == b.Type && a.Type == ValueType.IntType)
                        same.RowParameters[name] = new SHBOMParameter(name, a.GetIntValue() + b.GetIntValue());
                }
                same.RowParameters[SHBOMPredefinedParam.NumberOfSimilar] = new SHBOMParameter(SHBOMPredefinedParam.NumberOfSimilar, same.RowParameters[SHBOMPredefinedParam.NumberOfSimilar].GetIntValue() + 1);
                same.InstanceIDList.AddRange(row.InstanceIDList.Where(id => !same.InstanceIDList.Contains(id)));
            }
            return merged;
        }

        /// <summary>A condition "[Name]!=value" or "[Name]==value" on the row's text of Name; any other form passes.</summary>
        private static bool PassFilter(SHBOMRowParameters row, string condition)
        {
            Match m = Regex.Match(condition ?? "", @"^\s*\[([^\]]+)\]\s*(==|!=)\s*(.*?)\s*$");
            if (!m.Success)
                return true;
            bool equal = string.Equals(Text(Param(row, m.Groups[1].Value)), m.Groups[3].Value, StringComparison.OrdinalIgnoreCase);
            return m.Groups[2].Value == "==" ? equal : !equal;
        }

        private static bool SameValue(SHBOMParameter a, SHBOMParameter b)
        {
            if (a == null || b == null)
                return a == b;
            return a.Type == b.Type ? Converting.IsEqualValue(a, b, BrabeRex.SHCommonSettings.MMPrecInBom) : Text(a) == Text(b);
        }

        private static SHBOMParameter Param(SHBOMRowParameters row, string name)
        {
            SHBOMParameter p;
            return name != null && row.RowParameters.TryGetValue(name, out p) ? p : null;
        }

        private static string Unbracket(string name) => name?.Trim().TrimStart('[').TrimEnd(']');

        private static string Text(SHBOMParameter p)
        {
            if (p == null)
                return "";
            switch (p.Type)
            {
                case ValueType.IntType: return p.GetIntValue().ToString(CultureInfo.InvariantCulture);
                case ValueType.BoolType: return p.GetBoolValue().ToString();
                case ValueType.DoubleType: return SHBOMParameter.Round(p.GetDoubleValue(), BrabeRex.SHCommonSettings.OtherPrecInBom);
                case ValueType.StringType: return p.GetStringValue() ?? "";
                default: return "";
            }
        }
    }
}
