/*
 * Turns an Excel template path into a template reader. Create first checks that nothing else holds
 * the file, then checks that the workbook opens and has an "EcodialLoad" sheet. It then loads the
 * whole workbook into a DataSet and reads the template type from one fixed cell of that sheet.
 * That type picks a factory from _map, and the factory wraps the DataSet in an LV or MV reader.
 * GetExcelReader picks the binary or OpenXml reader from the file extension, and each step opens
 * the file on its own, with no sharing.
 */
using System.Collections.Generic;
using System.Data;
using System.IO;
using Excel;
using JaldeMex.EAP.Common;

namespace JaldeMex.EAP.FunctionalBlockBuilder.Adapters
{
    public class ExcelTemplateFactory
    {
        /// <summary>
        /// Both constants are 1-based positions, not counts: 9 and 7 become row index 8 and column
        /// index 6 in FindTemplateType.
        /// </summary>
        private const int APPLICATION_TYPE_SHEET_ROW_COUNT = 9;
        private const int APPLICATION_TYPE_SHEET_COLUMN_COUNT = 7;

        /// <summary>
        /// Keys must match the type cell exactly, because the dictionary uses the default
        /// case-sensitive string comparer. Each value builds a reader around the already-loaded
        /// DataSet.
        /// </summary>
        private readonly Dictionary<string, System.Func<DataSet, IExcelTemplateReader>> _map =
            new Dictionary<string, System.Func<DataSet, IExcelTemplateReader>>();

        public ExcelTemplateFactory()
        {
            _map.Add("LVSource", CreateLVTemplateReader);
            _map.Add("MVSource", CreateMVTemplateReader);
        }

        /// <summary>
        /// IsValidExcelTemplate either returns true or throws, so the DataSet is only loaded once
        /// both checks have passed. A type cell holding anything other than "LVSource" or
        /// "MVSource" ends in GenericException.
        /// </summary>
        public IExcelTemplateReader Create(string fileName)
        {
            if (IsValidExcelTemplate(fileName))
            {
                DataSet ds = LoadDataset(fileName);
                string adapterType = FindTemplateType(ds);
                if (_map.ContainsKey(adapterType))
                {
                    return _map[adapterType](ds);
                }

                throw new GenericException("Unsupported adapter type");
            }

            return null;
        }

        /// <summary>
        /// A file that is held by another process raises ExcelTemplateLockedException. A workbook
        /// that fails validation raises InvalidExcelTemplateException.
        /// </summary>
        private bool IsValidExcelTemplate(string fileName)
        {
            var isValidTemplate = false;
            if (!IsFileLocked(fileName))
            {
                isValidTemplate = ValidateTemplate(fileName);
                if (!isValidTemplate)
                {
                    throw new InvalidExcelTemplateException();
                }
            }
            else
            {
                throw new ExcelTemplateLockedException();
            }
           

            return isValidTemplate;
        }

        /// <summary>
        /// Any exception thrown while reading the workbook is turned into false, for example a
        /// missing "EcodialLoad" sheet.
        /// </summary>
        public bool ValidateTemplate(string pathToTemplateFile)
        {
            try
            {
                ValidateExcel(pathToTemplateFile);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// The file must be non-empty and present for any check to run. An empty path or a missing
        /// file returns without an error.
        /// </summary>
        private void ValidateExcel(string pathToExcelFile)
        {
            if (!string.IsNullOrEmpty(pathToExcelFile) && File.Exists(pathToExcelFile))
            {
                using (IExcelDataReader excelReader = GetExcelReader(pathToExcelFile))
                {
                    // An extension other than .xls, .xlsx or .xlsm yields a null reader, so
                    // validation passes here and LoadDataset later throws GenericException.
                    if (excelReader == null) return;

                    var ds = excelReader.AsDataSet();
                    // DataTableCollection returns null for an unknown sheet name. RemoveAt(0) then
                    // throws NullReferenceException, or IndexOutOfRangeException on a sheet with
                    // no columns, and ValidateTemplate maps either one to false.
                    DataTable tableLoad = ds.Tables["EcodialLoad"];
                    tableLoad.Columns.RemoveAt(0);
                }


            }
        }

        /// <summary>
        /// Opening with FileShare.None fails while any other handle is open on the file. Any
        /// exception from this open is reported as locked, and the probe stream is released in the
        /// finally block.
        /// </summary>
        public bool IsFileLocked(string pathToExcelFile)
        {
            FileStream stream = null;

            try
            {
                stream = File.Open(pathToExcelFile, FileMode.Open, FileAccess.Read, FileShare.None);
                return false;
            }
            catch
            {
                return true;
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                    stream.Dispose();
                }
            }
        }

         
        private DataSet LoadDataset(string pathToExcelFile)
        {
            if (!string.IsNullOrEmpty(pathToExcelFile) && File.Exists(pathToExcelFile))
            {
                using (IExcelDataReader excelReader = GetExcelReader(pathToExcelFile))
                {
                    if (excelReader == null) throw new GenericException("Unsupported adapter type");
                    DataSet ds = excelReader.AsDataSet();
                    return ds;
                }
            }
            else
            {
                throw new GenericException("Unsupported adapter type");
            }
        }

        /// <summary>
        /// The stream is handed to the reader. When no reader matches the extension, the stream is
        /// disposed here and null is returned.
        /// </summary>
        private static IExcelDataReader GetExcelReader(string pathToExcelFile)
        {
            FileStream stream = File.Open(pathToExcelFile, FileMode.Open, FileAccess.Read, FileShare.None);

            IExcelDataReader excelReader = null;
            // The extension match ignores case; any other extension leaves the reader null.
            switch (Path.GetExtension(pathToExcelFile).ToLowerInvariant())
            {
                case ".xls":
                    //Reading from a binary Excel file ('97-2003 format; *.xls)
                    excelReader = ExcelReaderFactory.CreateBinaryReader(stream);
                    break;
                case ".xlsx":
                    //Reading from a OpenXml Excel file (2007 format; *.xlsx)
                    excelReader = ExcelReaderFactory.CreateOpenXmlReader(stream);
                    break;
                case ".xlsm":
                    //Reading from a OpenXml Excel file with Macros (2007 format; *.xlsm)
                    excelReader = ExcelReaderFactory.CreateOpenXmlReader(stream);
                    break;
            }
            if (excelReader == null) stream.Dispose();
            return excelReader;
        }

        /// <summary>
        /// The type is read from row index 8 and column index 6. A sheet with fewer than 9 rows or
        /// 7 columns throws, and that exception is not caught in Create.
        /// </summary>
        private string FindTemplateType(DataSet ds)
        {
            DataTable table = ds.Tables["EcodialLoad"];
            DataRow appLiCation = table.Rows[APPLICATION_TYPE_SHEET_ROW_COUNT - 1];
            return appLiCation[APPLICATION_TYPE_SHEET_COLUMN_COUNT - 1].ToString();
        }

        private IExcelTemplateReader  CreateLVTemplateReader(DataSet ds)
        {
            return new LvTemplateReader(ds);
        }

        private IExcelTemplateReader CreateMVTemplateReader(DataSet ds)
        {
            return new MvExcelTemplateReader(ds);
        }
    }
}
