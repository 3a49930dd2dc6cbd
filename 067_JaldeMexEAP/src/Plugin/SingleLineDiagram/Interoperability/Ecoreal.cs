/*
 * Fills an Excel workbook from a list of rows. The template is copied to the output path and Excel
 * is started through COM. Each row's values are then written to the first worksheet, starting at
 * row 2 and column 1, which leaves row 1 for whatever the template holds. On success the workbook
 * is saved and Excel quits. On any failure the changes are discarded and the exception is
 * rethrown.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Reflection;
using System.IO;
using System.Runtime.InteropServices;

using SE = JaldeMex;
using SER = JaldeMex.EAP.Plugin;

namespace JaldeMex.EAP.Plugin.SingleLineDiagram.Interoperability
{
    using Excel = Microsoft.Office.Interop.Excel;
    public class Ecoreal
    {
        public void ExportToExcel(string templateFileName, string outputFileName, List<EcorealExcelRow> rows)
        {

            
            {
                // A missing template throws with a localized message before Excel is started.
                if (File.Exists(templateFileName))
                {
                    // Passing true overwrites any existing output file.
                    File.Copy(templateFileName, outputFileName, true);
                }
                else
                {
                    string errorMessage = string.Format(SER.Resources.CompositeApplicationResource.resTemplateFileDoesNotExist, templateFileName);
                    throw new Exception(errorMessage);
                }

                //INTEROP

                Excel.Application xlApp = (Excel.Application)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("00024500-0000-0000-C000-000000000046")));
                // The copy is opened rather than the template, so the template itself is never
                // changed.
                Excel.Workbook Workbook = xlApp.Workbooks.Open(outputFileName, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);

                try
                {

                    // Sheets is 1-based, so this is the first worksheet.
                    Excel.Worksheet Page = Workbook.Sheets[1];

                    // Excel cells are 1-based. With these offsets, value 0 of rows[0] lands in
                    // cell (2,1), and value 2 of rows[1] lands in cell (3,3).
                    int ROW_OFFSET = 2;
                    int COLUMN_OFFSET = 1;
                    for (int numrow = 0; numrow < rows.Count; numrow++)
                    {
                        var row = rows[numrow].Row();

                        for (int numcolumn = 0; numcolumn < row.Count; numcolumn++)
                        {
                            Page.Cells[numrow + ROW_OFFSET, numcolumn + COLUMN_OFFSET] = row[numcolumn];
                        }
                    }
                    Workbook.Save();
                    Workbook.Close();
                    xlApp.Quit();
                }
                catch (Exception)
                {
                    // Any failure while writing discards the unsaved changes, closes the workbook
                    // and quits Excel, and the exception is then rethrown to the caller.
                    Workbook.Saved = true;
                    Workbook.Close();
                    xlApp.Quit();
                    throw;
                }

            }
        }
    }
}
