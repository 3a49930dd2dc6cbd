/*
 * Opens an Excel workbook as a read-only stream and wraps it in a reader chosen by the file
 * extension. Ownership of the stream passes to the returned reader.
 */
namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    using System;
    using System.IO;
    using System.Xml;
    using Excel;
    using JaldeMex.EAP.Common;

    /// <summary>
    /// Class to represent ExcelUtil
    /// </summary>
    public class ExcelUtil
    {
        /// <summary>
        /// Class Constructor
        /// </summary>
        protected ExcelUtil()
        {
        }

        /// <summary>
        /// api to get parsed excel data
        /// </summary>
        /// <param name="pathToExcelFile"></param>
        /// <returns></returns>
        public static IExcelDataReader GetExcelReader(string pathToExcelFile)
        {
            // FileShare.None makes the open fail while another process holds the file, and blocks
            // other opens while this stream is open.
            FileStream stream = File.Open(pathToExcelFile, FileMode.Open, FileAccess.Read, FileShare.None);
            IExcelDataReader excelReader = null;

            try
            {
                // The extension is lower-cased first, so "Book.XLSX" takes the ".xlsx" branch.
                switch (Path.GetExtension(pathToExcelFile).ToLowerInvariant())
                {
                    case ".xls":
                        excelReader = ExcelReaderFactory.CreateBinaryReader(stream);
                        break;
                    case ".xlsx":
                        excelReader = ExcelReaderFactory.CreateOpenXmlReader(stream);
                        break;
                    case ".xlsm":    // corresponds to Xml Reader
                        excelReader = ExcelReaderFactory.CreateOpenXmlReader(stream);
                        break;
                }
            }
            catch
            {
                // Closes the file if the reader factory throws, so the lock is released.
                stream.Dispose();
                throw;
            }

            // Any other extension leaves the reader null: the stream is closed and callers get
            // null.
            if (excelReader == null)
            {
                stream.Dispose();
            }

            return excelReader;
        }
    }
}
