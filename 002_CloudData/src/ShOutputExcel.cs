/*
 * Produces a report workbook by copying named sheets from a template workbook into a new workbook,
 * section by section, passing each copy dictionaries of replacement strings and pictures through
 * MergeSheet. The constructor re-keys the caller's MEP, element and node dictionaries by integer
 * and opens the template that matches the manufacturer code and language. SaveAs then gathers
 * every configured section, orders them by their Order value, and routes each one to a destination
 * sheet chosen by GroupNo. The matching Output method appends template blocks starting at a
 * running row. That row is stored per group in m_currentRows, so sections that share a group stack
 * one below another on the same sheet. Callers construct the object and then call SaveAs, which
 * returns false when the template could not be opened.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Diagnostics;
using libxl;
using System.Linq;
using BelviLixPluginsSH;
using BrabeRex;

namespace CloudData
{
    public partial class SHOutputExcel
    {
        // Custom report config
        private XMLStressOutput m_stressOutputConfig = null;

        // Template file
        private Book m_srcBook = null;
        // Excel file 
        private Book m_dstBook = null;
        
        // Merge data to target one
        private Dictionary<int, Sheet> m_dstSheets = null;

        // Recording current sheet line
        private Dictionary<int, int> m_currentRows = null;

        // Set column width
        private Dictionary<int, double> m_dstColWidths = null;

        // Save format pointer
        private Dictionary<IntPtr, Format> m_formatList = null;

        // Excel input data
        private SHOutPut m_shOutputData = null;
        /// <summary>
        /// Keyed by the caller's string keys after Convert.ToInt32; the element and node
        /// dictionaries below are built the same way in the constructor.
        /// </summary>
        private Dictionary<int, MEPOutPut> m_mepOutputDatas = null;
        private Dictionary<int, ElementOutPut> m_eleOutputDatas = null;
        private Dictionary<int, JointNodeOutPut> m_nodeOutputDatas = null;

        // DPI下的实际输出行高和列宽
        private double DPI = MyRevitFunction.GetWindowScalingFactor();

		// progress callback interface
		IProgressBase m_progresspf = null;

        // output excel lib
        private string m_libxlName;
        private string m_libxlKey;
        #region 构造函数
        /// <summary>
        /// Copies the section config and the per-item data, then opens the template through Init.
        /// The libxl name and key must be set before Init runs, because Init passes them to setKey
        /// on both books. The three item dictionaries in excelData must be non-null, because their
        /// Keys are enumerated directly.
        /// </summary>
        public SHOutputExcel(SHOutputExcelData excelData, IProgressBase progresspf)
		{
            m_stressOutputConfig = excelData.stressOutput;

            // Initilize format list
            m_formatList = new Dictionary<IntPtr, Format>();

            // get input data
            m_shOutputData = excelData.shOutputData;
            // Each string key is converted with Convert.ToInt32, so a non-numeric key throws
            // FormatException. Two strings that map to the same number, such as "7" and "07", make
            // Add throw ArgumentException. TryGetValue is called with a key taken from the same
            // dictionary, so it always finds the value.
            m_mepOutputDatas = new Dictionary<int, MEPOutPut>();
            foreach (var key in excelData.mepOutputDatas.Keys)
            {
                MEPOutPut tempVal = null;
                excelData.mepOutputDatas.TryGetValue(key, out tempVal);
                m_mepOutputDatas.Add(Convert.ToInt32(key), tempVal);
            }
            m_eleOutputDatas = new Dictionary<int, ElementOutPut>();
            foreach (var key in excelData.eleOutputDatas.Keys)
            {
                ElementOutPut tempVal = null;
                excelData.eleOutputDatas.TryGetValue(key, out tempVal);
                m_eleOutputDatas.Add(Convert.ToInt32(key), tempVal);
            }
            m_nodeOutputDatas = new Dictionary<int, JointNodeOutPut>();
            foreach (var key in excelData.nodeOutputDatas.Keys)
            {
                JointNodeOutPut tempVal = null;
                excelData.nodeOutputDatas.TryGetValue(key, out tempVal);
                m_nodeOutputDatas.Add(Convert.ToInt32(key), tempVal);
            }

            // m_dstSheets and m_currentRows are filled together in SaveAs, so any GroupNo present
            // in one is present in the other.
            m_dstSheets = new Dictionary<int, Sheet>();
            m_currentRows = new Dictionary<int, int>();
            m_dstColWidths = new Dictionary<int, double>();

            // libxl save bookname and bookkey
            this.m_libxlName = excelData.excellibxlName;
            this.m_libxlKey = excelData.excellibxlKey;

            // Initialize source data
            this.Init(excelData.manufacturerCode, excelData.templateFilePath, excelData.curLang);

            // Set progress
            m_progresspf = progresspf;
        }
        
        #endregion
        /// <summary>
        /// Writes every configured section into the destination book and saves it to filePath. It
        /// returns false without writing anything when Init failed to create either book. Sections
        /// run in ascending Order, and each one continues on its group's sheet from the row the
        /// previous section in that group reached.
        /// </summary>
        public bool SaveAs(string filePath)
        {           
            if (m_dstBook != null && m_srcBook != null)
            {
                // Sort all reports by the output order
                SortedList<int, object> SHResult = new SortedList<int, object>();
                foreach (var SHLevelConfig in m_stressOutputConfig.SHLevels)
                {
                    if (!SHResult.ContainsKey(SHLevelConfig.Order))
                    {
                        SHResult.Add(SHLevelConfig.Order, SHLevelConfig);
                    }
                }
                foreach (var SHMEPLevelConfig in m_stressOutputConfig.SHMEPLevels)
                {
                    if (!SHResult.ContainsKey(SHMEPLevelConfig.Order))
                    {
                        SHResult.Add(SHMEPLevelConfig.Order, SHMEPLevelConfig);
                    }
                }
                foreach (var SHCalculateLevelConfig in m_stressOutputConfig.SHCalculateLevels)
                {
                    if (!SHResult.ContainsKey(SHCalculateLevelConfig.Order))
                    {
                        SHResult.Add(SHCalculateLevelConfig.Order, SHCalculateLevelConfig);
                    }
                }
                foreach (var SHResultLevelConfig in m_stressOutputConfig.SHResultLevels)
                {
                    if (!SHResult.ContainsKey(SHResultLevelConfig.Order))
                    {
                        SHResult.Add(SHResultLevelConfig.Order, SHResultLevelConfig);
                    }
                }
                // The element and node levels are single objects rather than lists, so each
                // contributes at most one entry.
                if (!SHResult.ContainsKey(m_stressOutputConfig.SHElementLevel.Order))
                {
                    SHResult.Add(m_stressOutputConfig.SHElementLevel.Order, m_stressOutputConfig.SHElementLevel);
                }
                if (!SHResult.ContainsKey(m_stressOutputConfig.SHNodeLevel.Order))
                {
                    SHResult.Add(m_stressOutputConfig.SHNodeLevel.Order, m_stressOutputConfig.SHNodeLevel);
                }

                // Ouput
                foreach (var sh in SHResult)
                {
                    // The comparison is on the exact runtime type, so an object of a type derived
                    // from one of these classes would match no branch and would be skipped.
                    if (sh.Value.GetType() == typeof(XMLSHLevel))
                    {
                        XMLSHLevel SHLevelConfig = sh.Value as XMLSHLevel;
                        Sheet dstSheet = null;
                        int currentRowNo = 0;
                        // The first section that uses a GroupNo creates the sheet and takes its
                        // name from that section's SheetName. Later sections with the same GroupNo
                        // reuse that sheet and start from its stored row, and their own SheetName
                        // is not used. For example, if two group-1 sections have Orders 1 and 2
                        // and the first ends at row 40, the second starts writing at row 40.
                        if (m_dstSheets.ContainsKey(SHLevelConfig.GroupNo))
                        {
                            dstSheet = m_dstSheets[SHLevelConfig.GroupNo];
                            currentRowNo = m_currentRows[SHLevelConfig.GroupNo];
                        }
                        else
                        {                            
                            dstSheet = m_dstBook.addSheet(SHLevelConfig.SheetName);
                            m_dstSheets.Add(SHLevelConfig.GroupNo, dstSheet);
                            m_currentRows.Add(SHLevelConfig.GroupNo, 0);
                        }
                        OutputSHLevel(SHLevelConfig, dstSheet, ref currentRowNo);
                        // The row reached is saved back so the next section in this group starts
                        // below this one.
                        m_currentRows[SHLevelConfig.GroupNo] = currentRowNo;
                        
                        if (dstSheet != null)
                        {
                            // A horizontal page break is placed at the end of each SH section. The
                            // MEP and calculate branches do the same, while the element, node and
                            // result branches add no break.
                            dstSheet.setHorPageBreak(currentRowNo);
                        }
                    }
                    else if(sh.Value.GetType() == typeof(XMLSHMEPLevel))
                    {
                        XMLSHMEPLevel SHMEPLevelConfig = sh.Value as XMLSHMEPLevel;
                        Sheet dstSheet = null;
                        int currentRowNo = 0;
                        if (m_dstSheets.ContainsKey(SHMEPLevelConfig.GroupNo))
                        {
                            dstSheet = m_dstSheets[SHMEPLevelConfig.GroupNo];
                            currentRowNo = m_currentRows[SHMEPLevelConfig.GroupNo];
                        }
                        else
                        {
                            dstSheet = m_dstBook.addSheet(SHMEPLevelConfig.SheetName);
                            m_dstSheets.Add(SHMEPLevelConfig.GroupNo, dstSheet);
                            m_currentRows.Add(SHMEPLevelConfig.GroupNo, 0);
                        }
                        OutputSHMEPLevel(SHMEPLevelConfig, dstSheet, ref currentRowNo);
                        m_currentRows[SHMEPLevelConfig.GroupNo] = currentRowNo;

                        if (dstSheet != null)
                        {
                            dstSheet.setHorPageBreak(currentRowNo);
                        }
                    }
                    else if(sh.Value.GetType() == typeof(XMLSHElementLevel))
                    {
                        XMLSHElementLevel SHElementLevelConfig = sh.Value as XMLSHElementLevel;
                        Sheet dstSheet = null;
                        int currentRowNo = 0;
                        if (m_dstSheets.ContainsKey(SHElementLevelConfig.GroupNo))
                        {
                            dstSheet = m_dstSheets[SHElementLevelConfig.GroupNo];
                            currentRowNo = m_currentRows[SHElementLevelConfig.GroupNo];
                        }
                        else
                        {
                            dstSheet = m_dstBook.addSheet(SHElementLevelConfig.SheetName);
                            m_dstSheets.Add(SHElementLevelConfig.GroupNo, dstSheet);
                            m_currentRows.Add(SHElementLevelConfig.GroupNo, 0);
                        }
                        // The element branch updates the stored row but sets no page break, so a
                        // following section in the same group continues on the same printed page.
                        OutputSHElementLevel(SHElementLevelConfig, dstSheet, ref currentRowNo);
                        m_currentRows[SHElementLevelConfig.GroupNo] = currentRowNo;
                    }
                    else if(sh.Value.GetType() == typeof(XMLSHNodeLevel))
                    {
                        XMLSHNodeLevel SHNodeLevelConfig = sh.Value as XMLSHNodeLevel;
                        Sheet dstSheet = null;
                        int currentRowNo = 0;
                        if (m_dstSheets.ContainsKey(SHNodeLevelConfig.GroupNo))
                        {
                            dstSheet = m_dstSheets[SHNodeLevelConfig.GroupNo];
                            currentRowNo = m_currentRows[SHNodeLevelConfig.GroupNo];
                        }
                        else
                        {
                            dstSheet = m_dstBook.addSheet(SHNodeLevelConfig.SheetName);
                            m_dstSheets.Add(SHNodeLevelConfig.GroupNo, dstSheet);
                            m_currentRows.Add(SHNodeLevelConfig.GroupNo, 0);
                        }
                        // The row reached is saved back so a later section in the same group
                        // starts below the node output.
                        OutputSHNodeLevel(SHNodeLevelConfig, dstSheet, ref currentRowNo);
                        m_currentRows[SHNodeLevelConfig.GroupNo] = currentRowNo;
                    }
                    else if(sh.Value.GetType() == typeof(XMLSHCalculateLevel))
                    {
                        XMLSHCalculateLevel SHCalculateLevelConfig = sh.Value as XMLSHCalculateLevel;
                        Sheet dstSheet = null;
                        int currentRowNo = 0;
                        if (m_dstSheets.ContainsKey(SHCalculateLevelConfig.GroupNo))
                        {
                            dstSheet = m_dstSheets[SHCalculateLevelConfig.GroupNo];
                            currentRowNo = m_currentRows[SHCalculateLevelConfig.GroupNo];
                        }
                        else
                        {
                            dstSheet = m_dstBook.addSheet(SHCalculateLevelConfig.SheetName);
                            m_dstSheets.Add(SHCalculateLevelConfig.GroupNo, dstSheet);
                            m_currentRows.Add(SHCalculateLevelConfig.GroupNo, 0);
                        }
                        OutputSHCalculationLevel(SHCalculateLevelConfig, dstSheet, ref currentRowNo);
                        m_currentRows[SHCalculateLevelConfig.GroupNo] = currentRowNo;
                        
                        if (dstSheet != null)
                        {
                            dstSheet.setHorPageBreak(currentRowNo);
                        }
                    }
                    else if(sh.Value.GetType() == typeof(XMLSHResultLevel))
                    {
                        XMLSHResultLevel SHResultLevelConfig = sh.Value as XMLSHResultLevel;
                        Sheet dstSheet = null;
                        int currentRowNo = 0;
                        if (m_dstSheets.ContainsKey(SHResultLevelConfig.GroupNo))
                        {
                            dstSheet = m_dstSheets[SHResultLevelConfig.GroupNo];
                            currentRowNo = m_currentRows[SHResultLevelConfig.GroupNo];
                        }
                        else
                        {
                            dstSheet = m_dstBook.addSheet(SHResultLevelConfig.SheetName);
                            m_dstSheets.Add(SHResultLevelConfig.GroupNo, dstSheet);
                            m_currentRows.Add(SHResultLevelConfig.GroupNo, 0);
                        }
                        OutputSHResultLevel(SHResultLevelConfig, dstSheet, ref currentRowNo);
                        m_currentRows[SHResultLevelConfig.GroupNo] = currentRowNo;
                    }
                }
                // save the file
                m_dstBook.save(filePath);
                return true;
            }
            
            // Reached when Init left m_srcBook or m_dstBook null, for example when the template
            // file does not exist.
            return false;
        }
        /// <summary>
        /// Opens the template book and creates an empty destination book of the same binary .xls
        /// kind. Both books are created only when the stress config is non-null, the manufacturer
        /// code is not blank, and the built template path exists. In every other case both books
        /// stay null and SaveAs returns false.
        /// </summary>
        private void Init(string manufacturerCode, string templateFilePath, Language curLang)
        {
            if (m_stressOutputConfig != null && !string.IsNullOrWhiteSpace(manufacturerCode))
            {
                string templateExcelFile = this.ConstructExcelTempFile(manufacturerCode, templateFilePath, curLang);
                if (System.IO.File.Exists(templateExcelFile))
                {
                    // Open template file
                    m_srcBook = new BinBook();
                    m_srcBook.setKey(m_libxlName, m_libxlKey);
                    m_srcBook.load(templateExcelFile);
                    
                    // Create excel file
                    m_dstBook = new BinBook();
                    m_dstBook.setKey(m_libxlName, m_libxlKey);
                }
                else
                {
                    // Debug.Assert stops only debug builds; in a release build the failure is
                    // silent and appears later as SaveAs returning false.
                    Debug.Assert(false);
                }
            }
            else
            {
                Debug.Assert(false);
            }
        }

        /// <summary>
        /// Appends the single template sheet named by FileConfig, using the general replacement
        /// lists. It does nothing when the config, the name or dstSheet is missing, or when no
        /// template sheet has that name, and curRowNo then stays unchanged.
        /// </summary>
        private void OutputSHLevel(XMLSHLevel SHLevelConfig, Sheet dstSheet, ref int curRowNo)
        {
            if (SHLevelConfig != null && !string.IsNullOrWhiteSpace(SHLevelConfig.FileConfig) && dstSheet != null)
            {
                // Load from src
                string strSheetName = SHLevelConfig.FileConfig;
                Sheet srcSheet = this.GetSrcSheetByName(strSheetName);
                if (srcSheet != null)
                {
                    // replace SeismicSH result 
                    Dictionary<string, string> replaceStrings = m_shOutputData.ReplaceStrList;
                    Dictionary<string, List<byte>> replacePictures = m_shOutputData.ReplacePicList;
                    // MergeSheet is given the starting row and returns the row that the next block
                    // should start at, which is passed back to the caller through the ref
                    // parameter.
                    curRowNo = this.MergeSheet(curRowNo, srcSheet, dstSheet, replaceStrings, replacePictures);
                }
            }
            
        }

        /// <summary>
        /// Appends an optional general MEP sheet, then one detail block for each MEP item. The
        /// template for each item is chosen by its system type. m_shOutputData.ReplaceStrList is
        /// enumerated without a check, so it must be non-null whenever there are MEP items. Each
        /// item's MEPData and MepModelData must also be set.
        /// </summary>
        private void OutputSHMEPLevel(XMLSHMEPLevel SHMEPLevelConfig, Sheet dstSheet, ref int curRowNo)
        {
            if (SHMEPLevelConfig != null && dstSheet != null)
            {
                // Merge main 
                if (!string.IsNullOrWhiteSpace(SHMEPLevelConfig.FileConfig))
                {
                    // Load from src
                    string strSheetName = SHMEPLevelConfig.FileConfig;
                    Sheet srcSheet = this.GetSrcSheetByName(strSheetName);
                    if (srcSheet != null)
                    {
                        // Replace output general information
                        Dictionary<string, string> replaceStrings = m_shOutputData.ReplaceStrList;
                        Dictionary<string, List<byte>> replacePictures = m_shOutputData.ReplacePicList;
                        curRowNo = this.MergeSheet(curRowNo, srcSheet, dstSheet, replaceStrings, replacePictures);
                    }
                }

                // Merge detail MEP data
                foreach (var mepOutput in m_mepOutputDatas)
                {
                    MEPOutPut mepDesignOutput = mepOutput.Value;
                    // Append general information replace string
                    Dictionary<string, string> replaceList = new Dictionary<string, string>();
                    // General strings are copied first, and item strings are added only for keys
                    // not already present, so the general value wins on a conflict. For example,
                    // general {"A":"1"} combined with item {"A":"2","B":"3"} gives
                    // {"A":"1","B":"3"}.
                    foreach (var strReplace in m_shOutputData.ReplaceStrList)
                    {
                        if (!replaceList.ContainsKey(strReplace.Key))
                        {
                            replaceList.Add(strReplace.Key, strReplace.Value);
                        }
                    }
                    Dictionary<string, string> mepReplaceStr = mepDesignOutput.ReplaceStrList;
                    if (mepReplaceStr != null)
                    {
                        foreach (var strReplace in mepReplaceStr)
                        {
                            if (!replaceList.ContainsKey(strReplace.Key))
                            {
                                replaceList.Add(strReplace.Key, strReplace.Value);
                            }
                        }
                    }
                    Dictionary<string, List<byte>> replacePictures = m_shOutputData.ReplacePicList;
                    // Only one of the pipe, duct and cable checks can match a given SystemType. An
                    // item of any other type, or one whose template name is blank or not found,
                    // adds no rows.
                    if (mepDesignOutput.MEPData.MepModelData.SystemType == MEPSystem.ePipe)
                    {// Pipe
                        if (!string.IsNullOrWhiteSpace(SHMEPLevelConfig.PipeFileConfig))
                        {
                            // Load from src
                            string strSheetName = SHMEPLevelConfig.PipeFileConfig;
                            Sheet srcSheet = this.GetSrcSheetByName(strSheetName);
                            if (srcSheet != null)
                            {
                                curRowNo = this.MergeSheet(curRowNo, srcSheet, dstSheet, replaceList, replacePictures);
                            }
                        }
                    }
                    if (mepDesignOutput.MEPData.MepModelData.SystemType == MEPSystem.eDuct)
                    {// Duct
                        if (!string.IsNullOrWhiteSpace(SHMEPLevelConfig.DuctFileConfig))
                        {
                            // Load from src
                            string strSheetName = SHMEPLevelConfig.DuctFileConfig;
                            Sheet srcSheet = this.GetSrcSheetByName(strSheetName);
                            if (srcSheet != null)
                            {
                                curRowNo = this.MergeSheet(curRowNo, srcSheet, dstSheet, replaceList, replacePictures);
                            }
                        }
                    }
                    if (mepDesignOutput.MEPData.MepModelData.SystemType == MEPSystem.eCable)
                    {// Cable
                        if (!string.IsNullOrWhiteSpace(SHMEPLevelConfig.CableFileConfig))
                        {
                            // Load from src
                            string strSheetName = SHMEPLevelConfig.CableFileConfig;
                            Sheet srcSheet = this.GetSrcSheetByName(strSheetName);
                            if (srcSheet != null)
                            {
                                curRowNo = this.MergeSheet(curRowNo, srcSheet, dstSheet, replaceList, replacePictures);
                            }
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Appends an optional general element sheet, then for each element whose MemberType has a
        /// configured entry it appends an info sheet, a force sheet and a check sheet in that
        /// order. Unlike the SH and MEP methods, it does not test dstSheet itself.
        /// </summary>
        private void OutputSHElementLevel(XMLSHElementLevel SHElementLevelConfig, Sheet dstSheet, ref int curRowNo)
        {
            if (SHElementLevelConfig != null)
            {
                // Merge general information of element
                if (!string.IsNullOrWhiteSpace(SHElementLevelConfig.FileConfig))
                {
                    // Load from src
                    string strSheetName = SHElementLevelConfig.FileConfig;
                    Sheet srcSheet = this.GetSrcSheetByName(strSheetName);
                    if (srcSheet != null)
                    {
                        // replace SeismicSH result 
                        Dictionary<string, string> replaceStrings = m_shOutputData.ReplaceStrList;
                        Dictionary<string, List<byte>> replacePictures = m_shOutputData.ReplacePicList;
                        curRowNo = this.MergeSheet(curRowNo, srcSheet, dstSheet, replaceStrings, replacePictures);
                    }
                }

                // Merge element details data
                foreach (var eleOutput in m_eleOutputDatas)
                {
                    ElementOutPut eleOutData = eleOutput.Value;
                    // input configurate element infomation
                    // seismicSh main information
                    Dictionary<string, string> eleReplaceStrings = new Dictionary<string, string>(m_shOutputData.ReplaceStrList);
                    // element special config information
                    Dictionary<string, string> replaceStrList = eleOutData.ReplaceStrList;
                    if (replaceStrList != null)
                    {
                        foreach (var strReplace in replaceStrList)
                        {
                            if (!eleReplaceStrings.ContainsKey(strReplace.Key))
                            {
                                eleReplaceStrings.Add(strReplace.Key, strReplace.Value);
                            }
                        }
                    }
                    // input configurate image information.
                    Dictionary<string, List<byte>> eleReplacePictures = m_shOutputData.ReplacePicList;

                    XMLSingleElement eleCofigOutputData = null;
                    // The first CheckElements entry whose MemberType equals the element's type,
                    // compared as an int, is used. Any later entries with the same type are never
                    // reached.
                    foreach (var configSingleElement in SHElementLevelConfig.CheckElements)
                    {
                        if (configSingleElement.MemberType == (int)eleOutData.ElementType)
                        {
                            eleCofigOutputData = configSingleElement;
                            break;
                        }
                    }
                    // An element with no matching config produces no rows and does not advance the
                    // progress callback.
                    if (eleCofigOutputData != null)
                    {
                        // Element information config file
                        Sheet infoSheet = GetSrcSheetByName(eleCofigOutputData.InfoFileConfig);
                        if (infoSheet != null)
                        {
                            curRowNo = this.MergeSheet(curRowNo, infoSheet, dstSheet, eleReplaceStrings, eleReplacePictures);
                        }

                        // Output force information config
                        // force replace
                        Dictionary<string, string> eleForceReplaceStrList = new Dictionary<string, string>(m_shOutputData.ReplaceStrList);
                        Dictionary<string, string> forceReplaceStrList = eleOutData.ReplaceForceList;
                        if (forceReplaceStrList != null)
                        {
                            foreach (var strReplace in forceReplaceStrList)
                            {
                                if (!eleForceReplaceStrList.ContainsKey(strReplace.Key))
                                {
                                    eleForceReplaceStrList.Add(strReplace.Key, strReplace.Value);
                                }
                            }
                        }
                        // A null or unmatched file name makes GetSrcSheetByName return null, so
                        // that block is skipped and curRowNo keeps its value.
                        Sheet forceSheet = GetSrcSheetByName(eleCofigOutputData.ForceFileConfig);
                        if (forceSheet != null)
                        {
                            curRowNo = this.MergeSheet(curRowNo, forceSheet, dstSheet, eleForceReplaceStrList, eleReplacePictures);
                        }

                        // Output check result information config
                        Sheet checkSheet = GetSrcSheetByName(eleCofigOutputData.CheckFileConfig);
                        if (checkSheet != null)
                        {
                            curRowNo = this.MergeSheet(curRowNo, checkSheet, dstSheet, eleReplaceStrings, eleReplacePictures);
                        }

                        // Set progress
                        if (m_progresspf != null)
                        {
                            // The callback advances once for each element that had a matching
                            // config, whether or not any of its three sheets was found.
                            m_progresspf.Increment();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Appends the one template sheet named by FileConfig with the general replacement lists.
        /// When the config, the name or the template sheet is missing, it leaves curRowNo
        /// unchanged.
        /// </summary>
        private void OutputSHCalculationLevel(XMLSHCalculateLevel SHCalculateLevelConfig,Sheet dstSheet,ref int curRowNo)
        {
            if (SHCalculateLevelConfig != null && !string.IsNullOrWhiteSpace(SHCalculateLevelConfig.FileConfig))
            {
                // Load from src
                string strSheetName = SHCalculateLevelConfig.FileConfig;
                Sheet srcSheet = this.GetSrcSheetByName(strSheetName);
                if (srcSheet != null)
                {
                    // replace SeismicSH result 
                    Dictionary<string, string> replaceStrings = m_shOutputData.ReplaceStrList;
                    Dictionary<string, List<byte>> replacePictures = m_shOutputData.ReplacePicList;
                    curRowNo = this.MergeSheet(curRowNo, srcSheet, dstSheet, replaceStrings, replacePictures);
                }
            }
        }

        /// <summary>
        /// Works like the calculation method for result sections: it uses a single named template
        /// sheet and the general replacement lists, and writes nothing when the name is blank or
        /// not found.
        /// </summary>
        private void OutputSHResultLevel(XMLSHResultLevel SHResultLevelConfig, Sheet dstSheet, ref int curRowNo)
        {
            if (SHResultLevelConfig != null && !string.IsNullOrWhiteSpace(SHResultLevelConfig.FileConfig))
            {
                // Load from src
                string strSheetName = SHResultLevelConfig.FileConfig;
                Sheet srcSheet = this.GetSrcSheetByName(strSheetName);
                if (srcSheet != null)
                {
                    // replace SeismicSH result 
                    Dictionary<string, string> replaceStrings = m_shOutputData.ReplaceStrList;
                    Dictionary<string, List<byte>> replacePictures = m_shOutputData.ReplacePicList;
                    curRowNo = this.MergeSheet(curRowNo, srcSheet, dstSheet, replaceStrings, replacePictures);
                }
            }
        }

        /// <summary>
        /// Appends an optional general node sheet, then for each node with a matching config it
        /// writes an info sheet followed by the weld, bolt and board check sheets that the node's
        /// flags enable.
        /// </summary>
        private void OutputSHNodeLevel(XMLSHNodeLevel SHNodeLevelConfig, Sheet dstSheet, ref int curRowNo)
        {
            if (SHNodeLevelConfig != null && dstSheet != null)
            {
                // Merge general information of Node
                if (!string.IsNullOrWhiteSpace(SHNodeLevelConfig.FileConfig))
                {
                    // Load from src
                    string strSheetName = SHNodeLevelConfig.FileConfig;
                    Sheet srcSheet = this.GetSrcSheetByName(strSheetName);
                    if (srcSheet != null)
                    {
                        // replace SeismicSH result 
                        Dictionary<string, string> replaceStrings = m_shOutputData.ReplaceStrList;
                        Dictionary<string, List<byte>> replacePictures = m_shOutputData.ReplacePicList;
                        curRowNo = this.MergeSheet(curRowNo, srcSheet, dstSheet, replaceStrings, replacePictures);
                    }
                }

                // Merge Node details data
                foreach (var nodeOutput in m_nodeOutputDatas)
                {
                    JointNodeOutPut nodeOutData = nodeOutput.Value;
                    // input configurate Node infomation
                    // seismicSh main information
                    Dictionary<string, string> nodeReplaceStrings = new Dictionary<string, string>(m_shOutputData.ReplaceStrList);
                    // Node special config information
                    Dictionary<string, string> replaceStrList = nodeOutData.ReplaceStrList;
                    if (replaceStrList != null)
                    {
                        foreach (var strReplace in replaceStrList)
                        {
                            if (!nodeReplaceStrings.ContainsKey(strReplace.Key))
                            {
                                nodeReplaceStrings.Add(strReplace.Key, strReplace.Value);
                            }
                        }
                    }
                    // input configurate image information.
                    Dictionary<string, List<byte>> nodeReplacePictures = m_shOutputData.ReplacePicList;

                    // iConfigNodeNum turns to 1 on the first match, so later CheckNodes entries
                    // with the same MemberType are ignored even though the loop keeps running. The
                    // result is the same as taking the first match.
                    XMLSingleNode nodeCofigOutputData = null;
                    int iConfigNodeNum = 0;//Record max match conditions
                    foreach (var configSingleNode in SHNodeLevelConfig.CheckNodes)
                    {
                        if (configSingleNode.MemberType == (int)nodeOutData.ElementType && iConfigNodeNum <1)
                        {
                            iConfigNodeNum = 1;
                            nodeCofigOutputData = configSingleNode;
                        }                        
                    }
                    // A node whose type has no config entry is skipped entirely and does not
                    // advance the progress callback.
                    if (nodeCofigOutputData != null)
                    {
                        // Node information config file
                        Sheet infoSheet = GetSrcSheetByName(nodeCofigOutputData.InfoFileConfig);
                        if (infoSheet != null)
                        {
                            curRowNo = this.MergeSheet(curRowNo, infoSheet, dstSheet, nodeReplaceStrings, nodeReplacePictures);
                        }

                        // Output check result information config
                        if (nodeOutData.bOutputAngleWeld)
                        {
                            //angle weld
                            Sheet checkSheet = GetSrcSheetByName(nodeCofigOutputData.AngleWeldFileConfig);
                            if (checkSheet != null)
                            {
                                curRowNo = this.MergeSheet(curRowNo, checkSheet, dstSheet, nodeReplaceStrings, nodeReplacePictures);
                            }
                        }
                        if (nodeOutData.bOutputButtWeld)
                        {
                            //butt weld
                            Sheet buttWeldSheet = GetSrcSheetByName(nodeCofigOutputData.ButtWeldFileConfig);
                            if (buttWeldSheet != null)
                            {
                                curRowNo = this.MergeSheet(curRowNo, buttWeldSheet, dstSheet, nodeReplaceStrings, nodeReplacePictures);
                            }
                        }
                        if (nodeOutData.bOutputBolt)
                        {
                            //bolt
                            Sheet boltSheet = GetSrcSheetByName(nodeCofigOutputData.BoltFileConfig);
                            if (boltSheet != null)
                            {
                                curRowNo = this.MergeSheet(curRowNo, boltSheet, dstSheet, nodeReplaceStrings, nodeReplacePictures);
                            }
                        }
                        if (nodeOutData.bOutputBoard)
                        {
                            //steel board
                            Sheet steelBoardSheet = GetSrcSheetByName(nodeCofigOutputData.BoardFileConfig);
                            if (steelBoardSheet != null)
                            {
                                curRowNo = this.MergeSheet(curRowNo, steelBoardSheet, dstSheet, nodeReplaceStrings, nodeReplacePictures);
                            }
                        }


                        // Set progress
                        if (m_progresspf != null)
                        {
                            // The callback advances once for each node that had a matching config,
                            // whatever the flags were.
                            m_progresspf.Increment();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Builds the template path by plain string concatenation, so templateFilePath must already
        /// end with a backslash. For example, "C:\Templates\" with Language.CHI and code "M1" gives
        /// "C:\Templates\CloudStress\CHN\M1.xls". Any language other than CHI, FRA, DEU and RUS
        /// uses the EN folder.
        /// </summary>
        private string ConstructExcelTempFile(string manufactureName, string templateFilePath, Language curLang)
        {
            string valRet;
            if (curLang == Language.CHI)
            {
                valRet = templateFilePath + @"CloudStress\CHN\" + manufactureName + ".xls";
            }
            else if (curLang == Language.FRA)
            {
                valRet = templateFilePath + @"CloudStress\FR\" + manufactureName + ".xls";
            }
            else if (curLang == Language.DEU)
            {
                valRet = templateFilePath + @"CloudStress\DE\" + manufactureName + ".xls";
            } else if (curLang == Language.RUS)
            {
                valRet = templateFilePath + @"CloudStress\RU\" + manufactureName + ".xls";
            }
            else
            {
                valRet = templateFilePath + @"CloudStress\EN\" + manufactureName + ".xls";
            }
            return valRet;
        }

        /// <summary>
        /// Scans the template sheets in index order and compares names without regard to case,
        /// returning the first match or null. It reads m_srcBook directly, so it is only reached
        /// through SaveAs after that method has confirmed the book is non-null.
        /// </summary>
        private Sheet GetSrcSheetByName(string sheetName)
        {
            int cnt = m_srcBook.sheetCount();
            for (int i = 0; i < cnt; i++)
            {
                Sheet tmpSheet = m_srcBook.getSheet(i);
                string tmpSheetName = tmpSheet.name;
                if (string.Compare(sheetName, tmpSheetName, true) == 0)
                {
                    return tmpSheet;
                }
            }

            return null;
        }
    }
}
