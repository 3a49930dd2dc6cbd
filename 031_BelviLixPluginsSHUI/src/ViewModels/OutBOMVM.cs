/*
 * Backs a bill-of-materials dialog. It keeps one set of rows and column headers per factory code
 * and shows the set for the selected manufacturer. The constructor fills those per-code
 * dictionaries through SHGenBOMLogic.GetOutBOMData, builds a sorted manufacturer list and selects
 * its first entry. After that, the SelectedManufacturer setter and the SelectionChanged handler
 * swap the visible data together. Export asks for a folder, writes one libxl .xls per visible
 * manufacturer (on a language-specific template where one exists), reports the outcome and removes
 * its temp files. The bound members all index by the selected code, so they rely on the
 * constructor having found at least one factory.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;

using libxl;

using BrabeRex;
using SytaRa;
using ZalveZo;

using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.IO.Compression;
using System.Security;

using Xceed.Wpf.DataGrid;
using Application = System.Windows.Forms.Application;

namespace BelviLix.Plugins.SH.UI.ViewModels
{
    internal class OutBOMVM : CBaseViewModel
    {
        /// <summary>
        /// Keyed by factory code. The constructor reads v.Value[0][0] for the source type, so each
        /// value must hold at least one non-empty inner list.
        /// </summary>
        private Dictionary<String, List<List<SHInstance>>> m_factoryToSHs;

        public String bomtitle { get; set; }
        public String providersCtrlName { get; set; }
        public String queryBtnName { get; set; }
        public String exportBtnName { get; set; }
        public String closeBtnName { get; set; }

        private String HideSubpartsDesc { get; set; }
        private String ContactProviderDesc { get; set; }

        /// <summary>
        /// Get and set both index m_allBomData by the selected code. Setting replaces the
        /// collection for the current manufacturer only, then notifies the grid.
        /// </summary>
        public ObservableCollection<OutRowData> BomData
        {
            get
            {
                return m_allBomData[SelectedManufacturer.Code];
            }

            set
            {
                m_allBomData[SelectedManufacturer.Code] = value;
                OnPropertyChanged("BomData");
            }
        }

        public OutRowData SelectedRow { get; set; }

        private ObservableCollection<ColumnHeaderDef> m_columnHeaders;
        public ObservableCollection<ColumnHeaderDef> BOMColumnHeaders
        {
            get
            {
                return m_columnHeaders;
            }
            set
            {
                m_columnHeaders = value;
                OnPropertyChanged("BOMColumnHeaders");
            }
        }

        private List<Manufacturer> m_manufacturers;
        public List<Manufacturer> Manufacrurers
        {
            get
            {
                return m_manufacturers;
            }
            set
            {
                m_manufacturers = value;
                OnPropertyChanged("Manufacrurers");
            }
        }

        private Dictionary<String, Manufacturer> m_manufacuterDict;

        private RelayCommand m_ExportBOMCommand;

        private Dictionary<String, String> m_adPagePaths;

        private Manufacturer m_selectedManufacturer;
        /// <summary>
        /// The setter looks up the ad page image for the new code and falls back to null. It then
        /// raises change events for the three computed properties, which have no backing fields of
        /// their own. It does not swap rows or headers; Manufacturer_SelectionChanged does that.
        /// </summary>
        public Manufacturer SelectedManufacturer
        {
            get
            {
                return m_selectedManufacturer;
            }
            set
            {
                m_selectedManufacturer = value;

                if (m_adPagePaths.ContainsKey(m_selectedManufacturer.Code))
                {
                    AdPagePath = m_adPagePaths[m_selectedManufacturer.Code];
                }
                else
                {
                    AdPagePath = null;
                }

                OnPropertyChanged("SelectedManufacturer");
                OnPropertyChanged("IsBomDataVisible");
                OnPropertyChanged("IsAdPageVisible");
                OnPropertyChanged("WarningInfoDesc");
            }
        }

        private String m_adPagePath;
        public String AdPagePath
        {
            get
            {
                return m_adPagePath;
            }
            set
            {
                m_adPagePath = value;
                OnPropertyChanged("AdPagePath");
            }
        }

        public String NoAccessDetailBOMDesc { get; set; }

        /// <summary>
        /// The parameter hides the field of the same name. A warning is returned only when the
        /// report type is not the general type (case-insensitive) and the source is
        /// CommunityFactory. Hidden parts select HideSubpartsDesc, otherwise ContactProviderDesc;
        /// every other case gives null.
        /// </summary>
        private String GetBOMWarningString(Manufacturer m_selectedManufacturer)
        {
            if (String.Compare(m_reportType, XMLTemplate.GeneralType, true) != 0)
            {
                if (m_selectedManufacturer.SourceType == SHSourceType.CommunityFactory)
                {
                    if (m_selectedManufacturer.HiddenPartExists == true)
                    {
                        return HideSubpartsDesc;
                    }
                    else
                    {
                        return ContactProviderDesc;
                    }
                }
            }
            return null;
        }

        public String WarningInfoDesc
        {
            get
            {
                return GetBOMWarningString(m_selectedManufacturer);
            }
        }

        /// <summary>
        /// These three dictionaries are all keyed by factory code. The first two are filled by
        /// GetOutBOMData through ref parameters.
        /// </summary>
        private Dictionary<String, ObservableCollection<OutRowData>> m_allBomData;
        private Dictionary<String, ObservableCollection<ColumnHeaderDef>> m_allColumnHeaders;
        private Dictionary<String, SHBOMConfig> m_bomConfigs;

        /// <summary>
        /// Copied from the first bomConfig entry only, and compared case-insensitively against the
        /// XMLTemplate type names.
        /// </summary>
        String m_reportType;

        /// <summary>
        /// Set by GetOutBOMData and passed to IsBomDataVisible, both for the dialog and when
        /// choosing which manufacturers to export.
        /// </summary>
        bool m_hasGLic = false;

        /// <summary>
        /// Reads m_selectedManufacturer, so it shows whichever manufacturer the property setter
        /// stored last. Assigning BomData writes the same collection back into the dictionary; this
        /// is done only to raise its change event.
        /// </summary>
        public void Manufacturer_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            BOMColumnHeaders = m_allColumnHeaders[m_selectedManufacturer.Code];
            BomData = m_allBomData[m_selectedManufacturer.Code];
            OnPropertyChanged("IsBomDataVisible");
            OnPropertyChanged("IsAdPageVisible");
            OnPropertyChanged("WarningInfoDesc");
        }

        /// <summary>
        /// Each step below reads what the earlier steps built. Resource strings come first, then
        /// the BOM data, then manufacturers, ad pages, report type, the default selection and
        /// finally the export command.
        /// </summary>
        public OutBOMVM(Dictionary<String, List<List<SHInstance>>> factoryToSHs, Dictionary<String, bool> factoryToIsPartHidden, Dictionary<String, SHBOMConfig> bomConfig)
        {
            m_factoryToSHs = factoryToSHs;

            var resManager = SHCommonSettings.SHResourceManager;

            bomtitle = resManager.GetString("UI_BOMTitle");
            providersCtrlName = resManager.GetString("UI_OutBOM_ProvideCtrlName");
            queryBtnName = resManager.GetString("UI_outBOM_QueryBtnName");
            exportBtnName = resManager.GetString("UI_outBOM_ExportBtnName");
            closeBtnName = resManager.GetString("UI_outBOM_CloseBtnName");

            // Fills m_allBomData, m_allColumnHeaders and m_hasGLic through ref parameters, before
            // any of them is read.
            SHGenBOMLogic.GetOutBOMData(factoryToSHs, bomConfig, ref m_allBomData, ref m_allColumnHeaders, ref m_hasGLic);

            m_bomConfigs = bomConfig;

            m_manufacuterDict = new Dictionary<string, Manufacturer>();
            m_manufacturers = new List<Manufacturer>();
            foreach (var v in factoryToSHs)
            {
                String manufacturerName = SHCommonLogic.getSHCurLocalFactoryName(v.Key);
                // A factory missing from factoryToIsPartHidden is treated as having no hidden
                // parts.
                bool isHidden = false;
                if (factoryToIsPartHidden.ContainsKey(v.Key))
                {
                    isHidden = factoryToIsPartHidden[v.Key];
                }
                var m = new Manufacturer(v.Key, manufacturerName, v.Value[0][0].FamilyData.SourceType,isHidden);
                m_manufacuterDict.Add(m.Code, m);
            }

            // With no factories the constructor stops here. The ad page map, report type,
            // selection, warning strings and export command are then never assigned.
            if(m_manufacuterDict.Count == 0)
            {
                return;
            }

            // Sort relies on Manufacturer's own ordering, and the first entry after sorting
            // becomes the default selection.
            m_manufacturers = m_manufacuterDict.Values.ToList();
            m_manufacturers.Sort();

            m_adPagePaths = new Dictionary<string, string>();
            foreach (var factoryToSH in factoryToSHs)
            {
                String adPagePath = null;
                if (SHCommonLogic.GetFactoryAdPageImage(factoryToSH.Key, ref adPagePath))
                {
                    m_adPagePaths.Add(factoryToSH.Key, adPagePath);
                }
            }

            // ElementAt(0) throws if bomConfig is empty. Only this first entry decides the report
            // type for every manufacturer.
            m_reportType = bomConfig.ElementAt(0).Value.GetReportType();

            m_selectedManufacturer = m_manufacturers[0];
            // Assigned to the field, so no change event is raised during construction. Only these
            // headers, the default manufacturer's, get the underscore doubling below.
            m_columnHeaders = m_allColumnHeaders[m_selectedManufacturer.Code];

            // The doubling goes through a placeholder, because replacing "_" with "__" in a while
            // loop would never terminate. For example, "Part_No" becomes "Part@No" and then
            // "Part__No". Any "@" already in a description also ends up as "__".
            foreach (var header in m_columnHeaders)
            {
                // in BOM dlg, '_' char marks an access key, so double it to show it as text
                if (header.Description.Contains("_") == true)
                {
                    while (header.Description.Contains("_") == true)
                    {
                        header.Description = header.Description.Replace("_", "@");
                    }

                    while (header.Description.Contains("@") == true)
                    {
                        header.Description = header.Description.Replace("@", "__");
                    }
                }
            }

            // Written to the field without notification. If the default manufacturer has no ad
            // image, the path stays null.
            if (m_adPagePaths.ContainsKey(m_selectedManufacturer.Code))
            {
                m_adPagePath = m_adPagePaths[m_selectedManufacturer.Code];
            }

            NoAccessDetailBOMDesc = resManager.GetString("UI_BOMDesc");
            HideSubpartsDesc = resManager.GetString("UI_BOMHidepart");
            ContactProviderDesc = resManager.GetString("UI_BOM_ContactProviderDesc");

            // CanExportBOM always returns true, so the command is never disabled.
            m_ExportBOMCommand = new RelayCommand(
                (param) => this.ExportBOMCommandExecute(), (param) => this.CanExportBOM());
        }

        public ICommand ExportBOMCommand
        {
            get
            {
                return m_ExportBOMCommand;
            }
        }

        // set Format for merged column and row 
        void setMergedCellFormat(libxl.Sheet sheet, int iRowFirst, int iRowLast, int iColFirst, int iColLast, libxl.Format format)
        {
            for (int i = iRowFirst; i <= iRowLast; i++)
            {
                for (int j = iColFirst; j <= iColLast; j++)
                {
                    sheet.setCellFormat(i, j, format);
                }
            }
        }

        /// <summary>
        /// Appends below any existing content, so a loaded template's header area is kept. Layout:
        /// an optional warning line, a header row with "No." plus one column per header, then one
        /// block of sheet rows per BOM row. Sheet column 0 holds row numbers, and header k is
        /// written to column k+1.
        /// </summary>
        void writeBomDatatoExcel(String warningstr, ObservableCollection<OutRowData> BomData, ObservableCollection<ColumnHeaderDef> ColHeaders, libxl.Book book, libxl.Sheet sheet)
        {
            // Bom data should start from next empty row
            int iRow = 0;
            // Scans column 0 from the top down to the first empty cell. The loop has no upper
            // bound, so it relies on libxl reporting empty cells past the used range.
            for (int i = 0; ; i++)
            {
                if (sheet.cellType(i, 0) == CellType.CELLTYPE_EMPTY)
                {
                    iRow = i;
                    break;
                }
            }
            
            // The height of row 100 is taken as the unit row height when images are sized.
            double height = sheet.rowHeight(100);

            // --------------------Write message to excel if there. like "warning message, only show first level components" 
            if (!String.IsNullOrEmpty(warningstr))
            {
                sheet.writeStr(iRow, 0, warningstr);
                iRow++;
            }

            // ----------------------Write data to excel
            libxl.Font boldFont = book.addFont();
            boldFont.name = "Calibri";
            boldFont.bold = true;

            libxl.Format headerFormat = book.addFormat();
            headerFormat.alignH = AlignH.ALIGNH_CENTER;
            headerFormat.alignV = AlignV.ALIGNV_CENTER;
            headerFormat.setBorder(BorderStyle.BORDERSTYLE_THIN);
            headerFormat.setBorderColor(Color.COLOR_BLACK);
            headerFormat.font = boldFont;

            libxl.Format dataFormat = book.addFormat();
            dataFormat.setBorder(BorderStyle.BORDERSTYLE_THIN);
            dataFormat.setBorderColor(Color.COLOR_BLACK);
            dataFormat.alignH = AlignH.ALIGNH_CENTER;
            dataFormat.alignV = AlignV.ALIGNV_CENTER;
            // Changes the font object that belongs to dataFormat itself.
            dataFormat.font.name = "Calibri";

            // write header info to excel
            int jj = 0;

            sheet.writeStr(iRow, jj, "No.", headerFormat);
            jj++;
            
            // Holds sheet column indexes (already offset by the "No." column) of the image
            // headers. Their widths are later left out of auto-fitting.
            List<int> setImgColIndexs = new List<int>();

            foreach (var Colheader in ColHeaders)
            {
                if (Colheader.TypeDesc == ColumnHeaderType.Image)
                {
                    setImgColIndexs.Add(jj);
                }
                sheet.writeStr(iRow, jj, Colheader.Description, headerFormat);
                jj++;
            }

            iRow++;

            // write BomData to excel
            foreach (var rowData in BomData)
            {
                // A block is as tall as its longest MultiRowData list, with a minimum of 1. For
                // example, lists of 3 and 5 entries give 5 rows. If any image column exists, the
                // block grows to at least 15 rows so the picture has room.
                int iMaxRowCount = 1;
                foreach (var newRowPara in rowData.RowParas)
                {
                    int count = 1;
                    if (newRowPara.Value.MultiRowData != null)
                    {
                        count = newRowPara.Value.MultiRowData.Count;
                    }

                    iMaxRowCount = (count > iMaxRowCount ? count : iMaxRowCount);
                }


                if (setImgColIndexs.Count > 0)
                {
                    if (iMaxRowCount < 15)
                    {
                        iMaxRowCount = 15;
                    }
                }

                int curRowIndex = iRow;
                int lastRowIndex = iRow + iMaxRowCount - 1;

                // iterate every merged cell and merge them into one row

                int ii = 0;

                // The "No." cell is merged down the whole block.
                sheet.setMerge(curRowIndex, lastRowIndex, ii, ii);
                setMergedCellFormat(sheet, curRowIndex, lastRowIndex, ii, ii, headerFormat);

                sheet.writeStr(curRowIndex, ii, rowData.RowNum, headerFormat);
                ii++;

                int iColBase = ii;

                foreach (var newRowPara in rowData.RowParas)
                {
                    int nFormatMarker = -1;
                    
                    // Only keys that parse as integers are written. The number is a 0-based header
                    // index, so key "2" goes to sheet column 3 and takes its type from
                    // ColHeaders[2].
                    if (int.TryParse(newRowPara.Key, out nFormatMarker) == false)
                    {
                        continue;
                    }

                    ii = iColBase + nFormatMarker;

                    switch (ColHeaders[nFormatMarker].TypeDesc)
                    {
                        case ColumnHeaderType.Image:
                            {
                                if (newRowPara.Value.ImageData != null)
                                {
                                    // The picture is square. Its side is 1.3 × (block height −
                                    // font size), capped at 7 × the column width. For example, row
                                    // height 15 and 15 rows give 225; with a font size of 11 the
                                    // side is 1.3 × 214 ≈ 278, and a 40-wide column caps it at
                                    // 280, so 278 is used. The column is first widened to at least
                                    // 40, or to the caption length if that is longer.
                                    double imgHeight = height * iMaxRowCount;
                                    sheet.setMerge(curRowIndex, lastRowIndex, ii, ii);
                                    setMergedCellFormat(sheet, curRowIndex, lastRowIndex, ii, ii, dataFormat);

                                    double curImgWidth = Math.Max(newRowPara.Value.SingleData != null ? newRowPara.Value.SingleData.Length : 0, 40);
                                    if (sheet.colWidth(ii) < curImgWidth)
                                    {
                                        sheet.setCol(ii, curImgWidth);
                                    }

                                    int iImageId = book.addPicture2(newRowPara.Value.ImageData.ToArray(), newRowPara.Value.ImageData.Count);

                                    int iWidthOrHeight = (int)(1.3 * (double)(imgHeight - dataFormat.font.size));
                                    int iMaxWidth = (int)(sheet.colWidth(ii) * 7.0);
                                    iWidthOrHeight = (iWidthOrHeight > iMaxWidth ? iMaxWidth : iWidthOrHeight);

                                    sheet.setPicture(curRowIndex, ii, iImageId, iWidthOrHeight, iWidthOrHeight);

                                    // add description text below the picture
                                    if (!string.IsNullOrEmpty(newRowPara.Value.SingleData))
                                    {
                                        // This changes the shared dataFormat, so every cell
                                        // written with it afterwards in this call is
                                        // bottom-aligned too. The leading newline puts the caption
                                        // under the picture.
                                        dataFormat.alignV = AlignV.ALIGNV_BOTTOM;
                                        sheet.writeStr(curRowIndex, ii, '\n' + newRowPara.Value.SingleData, dataFormat);
                                    }
                                }

                                break;
                            }

                        case ColumnHeaderType.SingleText:
                            {
                                if (newRowPara.Value.SingleData != null)
                                {
                                    // Single text is merged across the block's full height. The
                                    // format is set again on the top cell after the write.
                                    sheet.setMerge(curRowIndex, lastRowIndex, ii, ii);
                                    setMergedCellFormat(sheet, curRowIndex, lastRowIndex, ii, ii, dataFormat);
                                    sheet.writeStr(curRowIndex, ii, newRowPara.Value.SingleData, dataFormat);
                                    sheet.setCellFormat(curRowIndex, ii, dataFormat);
                                }

                                break;
                            }

                        case ColumnHeaderType.MultiText:
                            {
                                if (newRowPara.Value.MultiRowData != null)
                                {
                                    // Each entry takes its own sheet row from the block's top,
                                    // with no merging. Rows past the end of a shorter list stay
                                    // empty.
                                    int rowIndex = 0;

                                    foreach (var iter2 in newRowPara.Value.MultiRowData)
                                    {
                                        sheet.writeStr(curRowIndex + rowIndex, ii, iter2, dataFormat);
                                        rowIndex++;
                                    }
                                }

                                break;
                            }

                        default:
                            {
                                break;
                            }
                    }
                }
                // The next BOM row starts right after this block.
                iRow += iMaxRowCount;
            }

            // Draw border line for header label
            if (setImgColIndexs.Count > 0)
            {
                libxl.Format headerItemFormat = book.addFormat(dataFormat);
                headerItemFormat.borderTop = BorderStyle.BORDERSTYLE_THIN;
                headerItemFormat.borderBottom = BorderStyle.BORDERSTYLE_NONE;
                headerItemFormat.borderLeft = BorderStyle.BORDERSTYLE_NONE;
                headerItemFormat.borderRight = BorderStyle.BORDERSTYLE_NONE;

                for (int ii = 0; ii < ColHeaders.Count; ii++)
                {
                    sheet.writeBlank(iRow, ii, headerItemFormat);
                }
            }

            // setup COl width
            for (int ii = 0; ii < ColHeaders.Count; ii++)
            {
                if (ii > 0 && !setImgColIndexs.Contains(ii))
                {
                    sheet.setCol(ii, -1);
                }
            }
        }


        /// <summary>
        /// Chooses the template folder by UI language and falls back to English. For example,
        /// Chinese with code "X" gives SHConfigurationsPath + "BOMCFG_CHN\X.xls".
        /// </summary>
        private String ConstructExcelTempFile(String manufactureName)
        {
            String excelTempFile;
            if (SHCommonSettings.CurrentLanguage == Language.CHN)
            {
                excelTempFile = SHCommonSettings.SHConfigurationsPath + "BOMCFG_CHN\\" + manufactureName + ".xls";
            }
            else if (SHCommonSettings.CurrentLanguage == Language.FRA)
            {
                excelTempFile = SHCommonSettings.SHConfigurationsPath + "BOMCFG_FR\\" + manufactureName + ".xls";
            }
            else if (SHCommonSettings.CurrentLanguage == Language.DEU)
            {
                excelTempFile = SHCommonSettings.SHConfigurationsPath + "BOMCFG_DE\\" + manufactureName + ".xls";
            }
            else if (SHCommonSettings.CurrentLanguage == Language.RUS)
            {
                excelTempFile = SHCommonSettings.SHConfigurationsPath + "BOMCFG_RU\\" + manufactureName + ".xls";
            }
            else if (SHCommonSettings.CurrentLanguage == Language.ESP)
            {
                excelTempFile = SHCommonSettings.SHConfigurationsPath + "BOMCFG_ES\\" + manufactureName + ".xls";
            }
            else if (SHCommonSettings.CurrentLanguage == Language.ITA)
            {
                excelTempFile = SHCommonSettings.SHConfigurationsPath + "BOMCFG_IT\\" + manufactureName + ".xls";
            }
            else
            {
                excelTempFile = SHCommonSettings.SHConfigurationsPath + "BOMCFG_EN\\" + manufactureName + ".xls";
            }

            return excelTempFile;
        }

        /// <summary>
        /// Static, so the last chosen folder carries over to every later dialog in the same
        /// process.
        /// </summary>
        private static String defaultFolder = "";

        /// <summary>
        /// Flow: pick a base folder, create a unique export subfolder, reset the temp folder, write
        /// one workbook per visible manufacturer, then report the result and open Explorer. Any
        /// exception ends up in one of the message boxes at the bottom.
        /// </summary>
        public void ExportBOMCommandExecute()
        {
            var folderDlg = new System.Windows.Forms.FolderBrowserDialog();
            // set the last visited folder as the default browse folder
            if (!string.IsNullOrEmpty(defaultFolder))
            {
                folderDlg.SelectedPath = defaultFolder;
            }

            if (folderDlg.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }

            var resManager = SHCommonSettings.SHResourceManager;

            try
            {
                var selectedPath = folderDlg.SelectedPath;
                defaultFolder = selectedPath;

                //-----------------Create Folder under selectedPath
                

                var exportFolderName = SHGenBOMLogic.GetBOMExportFolderName();
                // With no folder name, nothing is created and the user gets the folder-creation
                // failure message.
                if (String.IsNullOrEmpty(exportFolderName))
                {
                    System.Windows.Forms.MessageBox.Show(resManager.GetString("UI_BOMExportCreateFolderFailed"), resManager.GetString("UI_BOMTitle"));
                    return;
                }

                selectedPath = selectedPath + "\\" + exportFolderName;

                if (!Directory.Exists(selectedPath))
                {
                    Directory.CreateDirectory(selectedPath);
                }
                else
                {
                    // Existing folders are never reused. If "Base\Name" exists, "Base\Name_0",
                    // "Base\Name_1" and so on are tried until one is free.
                    int i = 0;
                    String temp = selectedPath;

                    while (Directory.Exists(selectedPath))
                    {
                        selectedPath = String.Format("{0}_{1}", temp, i++);
                    }

                    Directory.CreateDirectory(selectedPath);
                }

                // Create temp folder for excel files
                // which will be delete after compress
                string excelDir = SHCommonSettings.SHTempPath + exportFolderName;
                // The temp folder and any zip left from an earlier run are removed first, so the
                // zip built later holds only this run's files.
                if (Directory.Exists(excelDir))
                {
                    Directory.Delete(excelDir, true);
                }

                Directory.CreateDirectory(excelDir);

                string outzipFile = excelDir + ".zip";
                if (File.Exists(outzipFile))
                {
                    File.Delete(outzipFile);
                }

                var docTitle = SHCommonLogic.GetCurDocumentTitle();

                //Remove RVT Extension from the rvt file if present
                int indexOfFileType = docTitle.LastIndexOf(".");

                // Strips a trailing lowercase ".rvt": "House.rvt" becomes "House". "House.RVT" and
                // titles whose only dot comes first are left unchanged.
                if (indexOfFileType > 0)
                {
                    String fileType = "";
                    if (indexOfFileType + 1 < (docTitle.Length - 1))
                    {
                        fileType = docTitle.Substring(indexOfFileType + 1);
                    }

                    if (fileType == "rvt")
                    {
                        docTitle = docTitle.Substring(0, indexOfFileType);
                    }
                }

                var fileExt = ".xls";

                List<String> commBomFilePath = new List<String>();
                List<String> privBomFilePath = new List<String>();
                // write bomDataToExcel
                foreach (var iter3 in m_allBomData)
                {
                    String manufaKey = iter3.Key;

                    // Skip manufacturers whose BOM data may not be shown
                    if (!SHGenBOMLogic.IsBomDataVisible(m_hasGLic, m_reportType, m_manufacuterDict[manufaKey].SourceType))
                    {
                        continue;
                    }
                    
                    // Always false here, so every workbook is saved in the export folder and
                    // counted in commBomFilePath.
                    var generateStandardBOM = false;

                    String outPutFileName = null;
                    if (generateStandardBOM == true)
                    {
                        outPutFileName = excelDir + "\\" + docTitle + "_" + m_manufacuterDict[manufaKey].Description;
                    }
                    else
                    {
                        outPutFileName = selectedPath + "\\" + docTitle + "_" + m_manufacuterDict[manufaKey].Description;
                    }
                    String fullPath = outPutFileName + fileExt;

                    int iIndex = 0;
                    // Avoids overwriting: if "House_X.xls" exists, the names tried next are
                    // "House_X0.xls", "House_X1.xls" and so on.
                    while (File.Exists(fullPath))
                    {
                        fullPath = String.Format("{0}{1}{2}", outPutFileName, iIndex++, fileExt);
                    }

                    String excelTempFile = ConstructExcelTempFile(manufaKey);

                    // create temp excel file for each manufacturer
                    String spath = null;
                    String mpath = null;
                    SHCommonLogic.GetLibXLNameKey(ref spath, ref mpath);

                    libxl.Book book = new libxl.BinBook();
                    book.setKey(spath, mpath);

                    libxl.Sheet sheet;

                    // With no template for this manufacturer, the fallback is the template of
                    // another config's manufacturer. That is the first config whose factory type
                    // is Personal, or else the last config.
                    if (!File.Exists(excelTempFile))
                    {
                        SHBOMConfig curBOMConfig = null;
                        foreach (var tempCfg in m_bomConfigs)
                        {
                            curBOMConfig = tempCfg.Value;
                            if (SHCommonLogic.getSHCurLocalFactoryType(tempCfg.Key) == SHSourceType.Personal)
                            {
                                break;
                            }
                        }

                        excelTempFile = ConstructExcelTempFile(curBOMConfig.GetManufacturerCode());
                    }


                    // Without any template file, a blank "Sheet1" is created with the factory code
                    // as its page header.
                    if (!File.Exists(excelTempFile))
                    {
                        sheet = book.addSheet("Sheet1");
                        sheet.header = manufaKey;
                    }
                    else
                    {
                        book.load(excelTempFile);
                        sheet = book.getSheet(0);
                    }

                    // Always null, so exported sheets carry no warning line, even where the dialog
                    // shows WarningInfoDesc.
                    String warningString = null;

                    writeBomDatatoExcel(warningString, iter3.Value, m_allColumnHeaders[manufaKey], book, sheet);

                    book.save(fullPath);

                    if (generateStandardBOM == true)
                    {
                        privBomFilePath.Add(fullPath);
                    }
                    else
                    {
                        commBomFilePath.Add(fullPath);
                    }
                }

                // If every manufacturer was skipped, the bare Exception sends control to the
                // general catch, and the user sees the export-failed message.
                if (commBomFilePath.Count == 0 && privBomFilePath.Count == 0)
                {
#pragma warning disable CA2201
                    throw new Exception();
#pragma warning restore CA2201
                }
                else
                {
                    // Dont create zip and QPD file if no BOM files were topped up 
                    if (privBomFilePath.Count > 0)
                    {
                        // create zip file for manufacturer excel files
                        ZipFile.CreateFromDirectory(excelDir, outzipFile);

                        String encryptedFullPath = selectedPath + "\\" + exportFolderName + ".BOM";
                        SHGenBOMLogic.writeEncryptedBOMToQPD(outzipFile, encryptedFullPath);
                    }
                }

                // Report type is compared case-insensitively. Summary reports show the send-report
                // prompt, the others the success message, and both then open the export folder.
                if(String.Compare(m_reportType, XMLTemplate.SummaryType, true) == 0)
                {
                    System.Windows.Forms.MessageBox.Show(String.Format(resManager.GetString("UI_BOMSendReportOrNot"), selectedPath), resManager.GetString("UI_BOMTitle"), System.Windows.Forms.MessageBoxButtons.OK);
                    Process.Start("explorer.exe", "\"" + selectedPath + "\"");
                } else {
                    System.Windows.Forms.MessageBox.Show(String.Format(resManager.GetString("UI_BOMExportBOMSuccessful"), selectedPath), resManager.GetString("UI_BOMTitle"));
                    Process.Start("explorer.exe", "\"" + selectedPath + "\"");
                }

                // if Directory exists, delete it and those files under it
                if (Directory.Exists(excelDir))
                {
                    Directory.Delete(excelDir, true);
                }

                // if outzipFile exists, delete it, those files under it
                if (File.Exists(outzipFile))
                {
                    File.Delete(outzipFile);
                }
            }
            catch (UnauthorizedAccessException)
            {
                // The message shows the folder the user picked, not the generated subfolder.
                System.Windows.Forms.MessageBox.Show(
                    String.Format(resManager.GetString("Warning_NoWriteAccess"), folderDlg.SelectedPath),
                    resManager.GetString("UI_BOMTitle"));
            }
            catch (SecurityException)
            {
                System.Windows.Forms.MessageBox.Show(
                    String.Format(resManager.GetString("Warning_NoWriteAccess"), folderDlg.SelectedPath),
                    resManager.GetString("UI_BOMTitle"));
            }
            catch
            {
                System.Windows.Forms.MessageBox.Show(resManager.GetString("UI_BOMExcelExportFailed"), resManager.GetString("UI_BOMTitle"));
            }
        }

        public bool CanExportBOM()
        {
            return true;
        }

        public bool IsBomDataVisible
        {
            get
            {
                // Looks the manufacturer up again by code and passes the same licence flag and
                // report type used during export.
                return SHGenBOMLogic.IsBomDataVisible(m_hasGLic, m_reportType, m_manufacuterDict[SelectedManufacturer.Code].SourceType);
            }
        }

        public bool IsAdPageVisible
        {
            get
            {
                // Exactly one of the BOM grid and the ad page is visible at any time.
                return IsBomDataVisible == false;
            }
        }

        public bool IsPriceQueryVisible
        {
            get
            {
                // True only when the report type matches the summary type, ignoring case.
                return (String.Compare(m_reportType, XMLTemplate.SummaryType, true) == 0);
            }
        }
    }
}
