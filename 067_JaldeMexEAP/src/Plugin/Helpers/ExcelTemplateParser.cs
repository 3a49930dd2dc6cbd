/*
 * Reads an Excel template into a CalculationRequest holding a source dictionary and functional
 * blocks grouped under incomer names. LoadDataset opens the workbook, keeps the EcodialLoad and
 * EcodialSource sheets and trims the load sheet. PopulateSourceDictionary pairs the source sheet's
 * header and value rows. PopulateFunctionalBlockDictionary checks the incomer and
 * distribution-circuit counts before CreateTreeView walks the load rows. Each incomer row opens a
 * group that takes every following row up to the next incomer, and a distribution-circuit row
 * recursively hands the walk to the next unused incomer. The dictionaries, the name list and the
 * block counter live on the instance and are never reset.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DataTable = System.Data.DataTable;
using Excel;
using System.IO;
using JaldeMex.EAP.Common;
using JaldeMex.EAP.Adapter;
using JaldeMex.EAP.Plugin.Resources;

namespace JaldeMex.EAP.Plugin.Helpers
{
    public class ExcelTemplateParser : ITemplateParser
    {
        /// <summary>
        /// The load sheet needs more than this many rows and at least this many columns, counted
        /// after LoadDataset's trimming, before any block is built.
        /// </summary>
        private const int LOAD_SHEET_ROW_COUNT = 6;
        private const int LOAD_SHEET_COLUMN_COUNT = 24;

        /// <summary>
        /// Incomer names handed out in order to distribution-circuit rows; CreateTreeView fills it
        /// and GetFunctionalBlockInfo consumes it from the front.
        /// </summary>
        private readonly List<string> _distributionList;
        private readonly Dictionary<string, string> _sourceDictionary;

        private readonly Dictionary<string, List<FunctionalBlockInfo>> _functionalBlockDictionary;
             
        private DataTable _sourceDataTable;
        private DataTable _loadDataTable ;
        /// <summary>
        /// Running suffix for block names; since it is never reset, numbering continues across
        /// templates read by one parser.
        /// </summary>
        private int _functionalBlockId=0;
        public ExcelTemplateParser()
        {
            _distributionList = new List<string>();
            _sourceDictionary = new Dictionary<string, string>();
            _functionalBlockDictionary = new Dictionary<string, List<FunctionalBlockInfo>>();
        }

        /// <summary>
        /// Any exception while loading, such as a missing sheet or a locked file, means the
        /// template is invalid, and so does a file that loads nothing (missing, or not a workbook).
        /// </summary>
        public bool ValidateTemplate(string pathToTemplateFile)
        {
            try
            {
                LoadDataset(pathToTemplateFile);
            }
            catch (Exception)
            {
               return false;
            }
            return _loadDataTable != null;
        }

        public CalculationRequest ReadTemplateFile(string pathToTemplateFile)
        {
            // Both populate steps read the tables this call sets. The dictionaries go into the
            // request by reference and are never cleared, so a second read on the same parser adds
            // to them, and a repeated source header makes Add throw.
            LoadDataset(pathToTemplateFile);
            PopulateSourceDictionary();
            PopulateFunctionalBlockDictionary();
            var cr = new CalculationRequest();
            cr.SourceDictionary = _sourceDictionary;
            cr.FunctionalBlockDictionary = _functionalBlockDictionary;
            return cr; 
        }

        private void PopulateFunctionalBlockDictionary()
        {
            var incomerCount = 0;
            var distributionCount = 1;
            // If the sheet is too small, the block dictionary stays empty and no error is raised.
            if (_loadDataTable.Rows.Count > 0 && _loadDataTable.Rows.Count > LOAD_SHEET_ROW_COUNT)
            {
                if (_loadDataTable.Columns.Count >= LOAD_SHEET_COLUMN_COUNT)
                {
                    foreach (DataRow row in _loadDataTable.Rows)
                    {
                        if (row[0].ToString() != "0" || row[0] != null)
                        {
                            if (row[0].ToString().Equals(CompositeApplicationResource.Incomer))
                            {
                                incomerCount = incomerCount + 1;
                            }
                            if (row[4].ToString().Equals(CompositeApplicationResource.Distribution_Circuit))
                            {
                                distributionCount = distributionCount + 1;
                            }
                        }
                        else
                        {
                            break;
                        }
                    }
                    // distributionCount starts at 1, so the tree is built only when incomers equal
                    // distribution circuits plus one. For example, 3 incomers with 2 circuits
                    // pass, but 3 with 3 do not, and then nothing is added.
                    if (incomerCount == distributionCount)
                    {
                        CreateTreeView();
                    }
                }
            }
        }

        private void PopulateSourceDictionary()
        {
            // Row 2 holds the headers and row 3 the values. With fewer than four rows, or a first
            // header not containing "Un", nothing is added; only the first six columns are read.
            var index = 2;
            var columnCount = 6;
            if (_sourceDataTable.Rows.Count >= 4)
            {
                var headerRow = _sourceDataTable.Rows[index];
                var dataRow = _sourceDataTable.Rows[index + 1];
                if (headerRow[0].ToString().Contains("Un"))
                {
                    for (var col = 0; col < columnCount; col++)
                    {
                        var value = dataRow[col].ToString();
                        _sourceDictionary.Add(headerRow[col].ToString(), value);
                    }
                }
            }
        }

        private void LoadDataset(string pathToExcelFile)
        {
            PluginManager.Instance.ChangeThreadCulture();
            // A blank path or a missing file loads nothing and leaves both tables as they were,
            // which is null on a fresh parser.
            if (!String.IsNullOrEmpty(pathToExcelFile) && File.Exists(pathToExcelFile))
            {
                IExcelDataReader excelReader = GetExcelReader(pathToExcelFile);
                if (excelReader == null) return;
                var result = excelReader.AsDataSet();
                _loadDataTable = result.Tables["EcodialLoad"];
                // The first column and first row are dropped. The later RemoveAt(4) counts after
                // that removal, so it drops the sixth row of the sheet; fewer rows make it throw,
                // which ValidateTemplate reports as invalid.
                _loadDataTable.Columns.RemoveAt(0);
                _loadDataTable.Rows.RemoveAt(0);
                _loadDataTable.Rows.RemoveAt(4);
                _sourceDataTable  = result.Tables["EcodialSource"];
            }
        }

        private void CreateTreeView()
        {
            var i = 0;
            var j = 0;
            var columnCount = 0;
            var sbDictionary = new Dictionary<int, string>();
            var visitedNodes = new List<int>();
            foreach (DataRow row in _loadDataTable.Rows)
            {
                if (row[0].ToString().Equals(CompositeApplicationResource.Incomer))

                {
                    // The first incomer keeps its plain name and later ones get their running
                    // count appended, so incomers A, A and B become keys A, A2 and B3.
                    if (columnCount == 0)
                    {
                        sbDictionary.Add(j, row[1].ToString());
                        _distributionList.Add(row[1].ToString());
                        columnCount++;
                    }
                    else
                    {
                        sbDictionary.Add(j, row[1].ToString()+ ++columnCount);
                        _distributionList.Add(row[1].ToString()+ columnCount);
                    }

                }
                j++;
            }
            // The first incomer is the root and no circuit feeds it, so its name leaves the list;
            // the remaining names line up with distribution circuits in order.
            if (_distributionList.Count > 0) _distributionList.RemoveAt(0);
            foreach (DataRow row in _loadDataTable.Rows)
            {
                // Each unvisited incomer row starts a walk under the next unused key; incomers
                // already reached through recursion are in visitedNodes and are skipped.
                if (row[0].ToString().Equals(CompositeApplicationResource.Incomer) && !visitedNodes.Contains(i))
                {
                    int sbIndex = sbDictionary.First().Key;
                    string parent = sbDictionary.First().Value;
                    sbDictionary.Remove(sbIndex);
                    AddChildNode(ref sbDictionary, sbIndex, ref visitedNodes, parent);
                } 
                i++;
            }
        }

        /// <summary>
        /// Rows 0 incomer M, 1 load, 2 distribution circuit, 3 incomer S and 4 load give M holding
        /// rows 0 to 2, with row 2 linked to S2, and S2 holding rows 3 and 4.
        /// </summary>
        private void AddChildNode(ref Dictionary<int, string> sbDictionary, int index,ref List<int> visitedNodes, string parent)
        {
            for (var i = index; i < _loadDataTable.Rows.Count; i++)
            {
                var dataRow = _loadDataTable.Rows[i];
                if (dataRow[0].ToString().Equals(CompositeApplicationResource.Incomer))
                {
                    // The starting row is this group's own incomer and is kept; any later incomer
                    // row ends the group.
                    if (index != i)
                    {
                        return;
                    }
                }
                if (!visitedNodes.Contains(i))
                {
                    AddToFbDictionary(parent, dataRow);
                    // Ordinary rows are marked visited. A circuit row is not; instead it passes
                    // the walk to the next unused incomer, whose rows are all added before this
                    // loop resumes.
                    if (!dataRow[4].ToString().Equals(CompositeApplicationResource.Distribution_Circuit))
                    {
                        visitedNodes.Add(i);
                    }
                    else
                    {
                        var sbIndex = sbDictionary.First().Key;
                        var tempParent = sbDictionary.First().Value;
                        sbDictionary.Remove(sbIndex);
                        AddChildNode(ref sbDictionary, sbIndex, ref visitedNodes, tempParent);
                    }
                }
            }
        }

        private void AddToFbDictionary(string tempParent, DataRow dataRow)
        {
            if (_functionalBlockDictionary.ContainsKey(tempParent))
            {
                var childList = _functionalBlockDictionary[tempParent];
                _functionalBlockDictionary.Remove(tempParent);
                childList.Add(GetFunctionalBlockInfo(dataRow));
                _functionalBlockDictionary.Add(tempParent, childList);
            }
            else
            {
                var childList = new List<FunctionalBlockInfo> { GetFunctionalBlockInfo(dataRow) };
                _functionalBlockDictionary.Add(tempParent, childList);
            }
        }

        private FunctionalBlockInfo GetFunctionalBlockInfo(DataRow dataRow)
        {
            var functionblockname = CompositeApplicationResource.FunctionalBlockName + _functionalBlockId++;
            var distributionName = "";
            // Only circuit rows take a name, front first; other rows, and circuits once the list
            // is empty, get "". This runs before AddChildNode recurses, so the name taken is the
            // incomer the recursion walks next.
            if (dataRow[4].ToString().Equals(CompositeApplicationResource.Distribution_Circuit))
            {
                if (_distributionList.Count >= 1)
                {
                    distributionName = _distributionList.First();
                    _distributionList.Remove(distributionName);
                }
            }
            // Cells map to arguments in column order, except that the distribution name sits
            // between column 2 and column 3.
            return new FunctionalBlockInfo(
                dataRow[0].ToString(),
                dataRow[1].ToString(),  
                dataRow[2].ToString(), 
                distributionName,
                dataRow[3].ToString(),
                dataRow[4].ToString(),
                dataRow[5].ToString(),
                functionblockname,
                ConvertToDouble(dataRow[6].ToString()),
                ConvertToDouble(dataRow[7].ToString()),
                ConvertToDouble(dataRow[8].ToString()),
                ConvertToDouble(dataRow[9].ToString()),
                ConvertToInt(dataRow[10].ToString()),
                ConvertToDouble(dataRow[11].ToString()),
                ConvertToInt(dataRow[12].ToString()),
                dataRow[13].ToString(),
                ConvertToDouble(dataRow[14].ToString()),
                dataRow[15].ToString(),
                dataRow[16].ToString(),
                ConvertToDouble(dataRow[17].ToString()),
                ConvertToDouble(dataRow[18].ToString()),
                dataRow[19].ToString(),
                dataRow[20].ToString(),
                dataRow[21].ToString(),
                dataRow[22].ToString(),
                ConvertToDouble(dataRow[23].ToString())
            );
        }

        private static IExcelDataReader GetExcelReader( string pathToExcelFile)
        {
            // The extension match ignores case; any other extension gives null and LoadDataset
            // returns without loading anything.
            var strem = File.Open(pathToExcelFile, FileMode.Open, FileAccess.Read, FileShare.None);
            // FileShare.None makes the open above fail while another process holds the file open.
            IExcelDataReader excelReader = null;
            try
            {
                // Select reader based on the file extension.
                switch (Path.GetExtension(pathToExcelFile).ToLowerInvariant())
                {
                    case ".xls":
                        excelReader = ExcelReaderFactory.CreateBinaryReader(strem);
                        break;
                    case ".xlsx":
                        excelReader = ExcelReaderFactory.CreateOpenXmlReader(strem);
                        break;
                    case ".xlsm":
                        excelReader = ExcelReaderFactory.CreateOpenXmlReader(strem);
                        break;
                }
            }
            catch
            {
                strem.Dispose();
                throw;
            }

            // With no reader the stream is closed here; a reader closes it once the workbook is read.
            if (excelReader == null) strem.Dispose();
            return excelReader;
        }
        private static double ConvertToDouble(string val)
        {
            // An empty cell, which DBNull gives as "", becomes 0. Other text is parsed with the
            // current thread culture, and text that cannot be parsed throws FormatException out
            // through ReadTemplateFile.
            var convertedValueAsString = val.Equals("") ? "0" : val;
            return Convert.ToDouble(convertedValueAsString);
        }
        private static int ConvertToInt(string val)
        {
            // A decimal such as "2.5" throws here rather than being rounded.
            var convertedValueAsString = val.Equals("") ? "0" : val;
            return Convert.ToInt32(convertedValueAsString);
        }
    }
}
