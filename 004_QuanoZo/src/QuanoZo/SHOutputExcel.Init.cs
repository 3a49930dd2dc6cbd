using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using libxl;
using BrabeRex;

namespace QuanoZo
{
    partial class SHOutputExcel
    {
        private Dictionary<IntPtr, Format> m_formatList;

        /// <summary>
        /// Opens the report template that the output config names (FileConfig, in the
        /// manufacturer's folder of the stress configurations) as the source book, and starts an
        /// empty destination book.
        /// </summary>
        private void Init(string manufacturerCode)
        {
            m_srcBook = new BinBook();
            string template = Path.Combine(SHCommonSettings.SHConfigurationsPath, "Stress", manufacturerCode ?? "", m_stressOutputConfig?.FileConfig ?? "");
            if (File.Exists(template))
                m_srcBook.load(template);
            m_dstBook = new BinBook();
            m_dstSheets = new Dictionary<int, Sheet>();
            m_currentRows = new Dictionary<int, int>();
        }

        /// <summary>
        /// Writes the filled report to path: every sheet of the template is copied to the
        /// destination book, rows, columns and merged cells as they are, each text cell with its
        /// placeholders replaced by the support's, services' and elements' texts (the support's
        /// win), each cell in a copy of its template format. False when there is no template.
        /// </summary>
        public bool SaveAs(string path)
        {
            if (m_srcBook.sheetCount() == 0)
                return false;
            var texts = new Dictionary<string, string>(m_shOutputData.ReplaceStrList ?? new Dictionary<string, string>());
            IEnumerable<Dictionary<string, string>> others = m_mepOutputDatas.Values.Select(m => m.ReplaceStrList)
                .Concat(m_eleOutputDatas.Values.SelectMany(e => new[] { e.ReplaceStrList, e.ReplaceForceList }));
            foreach (var pair in others.Where(d => d != null).SelectMany(d => d))
                if (!texts.ContainsKey(pair.Key))
                    texts.Add(pair.Key, pair.Value);
            for (int i = 0; i < m_srcBook.sheetCount(); i++)
            {
                Sheet src = m_srcBook.getSheet(i);
                Sheet dst = m_dstBook.addSheet(src.name);
                m_dstSheets[i] = dst;
                for (int c = src.firstCol(); c < src.lastCol(); c++)
                {
                    m_dstColWidths[c] = src.colWidth(c);
                    dst.setCol(c, m_dstColWidths[c]);
                }
                for (int r = src.firstRow(); r < src.lastRow(); r++)
                {
                    dst.setRow(r, src.rowHeight(r));
                    for (int c = src.firstCol(); c < src.lastCol(); c++)
                    {
                        Format format = DstFormat(src.cellFormat(r, c));
                        switch (src.cellType(r, c))
                        {
                            case CellType.String:
                                dst.writeStr(r, c, Regex.Replace(src.readStr(r, c), @"\[[^\]]+\]", m => texts.TryGetValue(m.Value, out string v) ? v : m.Value), format);
                                break;
                            case CellType.Number: dst.writeNum(r, c, src.readNum(r, c), format); break;
                            case CellType.Boolean: dst.writeBool(r, c, src.readBool(r, c), format); break;
                            case CellType.Blank: dst.writeBlank(r, c, format); break;
                        }
                    }
                    m_currentRows[i] = r + 1;
                }
                for (int k = 0; k < src.mergeSize(); k++)
                {
                    int r0, r1, c0, c1;
                    if (src.merge(k, out r0, out r1, out c0, out c1))
                        dst.setMerge(r0, r1, c0, c1);
                }
                m_progresspf?.Increment();
            }
            return m_dstBook.save(path);
        }

        /// <summary>The destination book's copy of a template format, made once per template format.</summary>
        private Format DstFormat(Format srcFormat)
        {
            if (srcFormat == null)
                return null;
            Format format;
            if (!m_formatList.TryGetValue(srcFormat.handle, out format))
                m_formatList.Add(srcFormat.handle, format = m_dstBook.addFormat(srcFormat));
            return format;
        }
    }
}
