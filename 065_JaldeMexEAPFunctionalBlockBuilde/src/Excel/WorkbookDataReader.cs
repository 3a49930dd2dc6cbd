// Shim of the old ExcelDataReader 2.x API (namespace Excel) that this part calls; the work is
// handed on to the served ExcelDataReader 3.6 package.
using System;
using System.Data;

namespace Excel
{
    /// <summary>
    /// Fills a DataSet from an ExcelDataReader 3.6 reader, sheet by sheet. Reading the workbook,
    /// to its end or up to an error, closes the reader and the file stream under it.
    /// </summary>
    internal class WorkbookDataReader : IExcelDataReader
    {
        private readonly ExcelDataReader.IExcelDataReader reader;

        public WorkbookDataReader(ExcelDataReader.IExcelDataReader reader)
        {
            this.reader = reader;
        }

        public DataSet AsDataSet()
        {
            DataSet dataSet = new DataSet();
            try
            {
                do
                {
                    DataTable table = new DataTable(reader.Name);
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        table.Columns.Add("Column" + (i + 1), typeof(object));
                    }

                    while (reader.Read())
                    {
                        object[] values = new object[reader.FieldCount];
                        for (int i = 0; i < values.Length; i++)
                        {
                            values[i] = reader.GetValue(i);
                        }
                        table.Rows.Add(values);
                    }

                    dataSet.Tables.Add(table);
                }
                while (reader.NextResult());
            }
            finally
            {
                Dispose();
            }

            dataSet.AcceptChanges();
            return dataSet;
        }

        public void Dispose()
        {
            reader.Dispose();
        }
    }
}
