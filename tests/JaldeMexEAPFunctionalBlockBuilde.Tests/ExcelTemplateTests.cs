/*
 * Writes small xlsx workbooks with EPPlus into a per-test temp folder, then checks how
 * ExcelTemplateFactory validates them and which reader it returns. The LV test reads the workbook
 * into a ModelDataInfo and checks that cell text has been mapped to component values, such as
 * "TN-S" to "TNS" and "Fuse" to a fuse unit. Dispose deletes the folder with everything written
 * into it.
 */
using System;
using System.IO;
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.FunctionalBlockBuilder.Adapters;
using OfficeOpenXml;
using Xunit;

namespace JaldeMexEAPFunctionalBlockBuilde.Tests
{
    public class ExcelTemplateTests : IDisposable
    {
        /// <summary>
        /// A new GUID for each test instance keeps repeated or parallel runs from sharing files.
        /// The "N" format gives the 32 hex digits without hyphens.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "lvtemplate-" + Guid.NewGuid().ToString("N"));

        public ExcelTemplateTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// A small LV load list laid out as the readers expect: the source on "EcodialSource"
        /// (keys on row 3, values on row 4), the template type in G9, Ks in C6, the load keys on
        /// row 8 and one "Outgoer" row per load from row 10 on "EcodialLoad".
        /// </summary>
        private string WriteLvTemplate()
        {
            string path = Path.Combine(folder, "loads.xlsx");
            using (var package = new ExcelPackage(new FileInfo(path)))
            {
                ExcelWorksheet source = package.Workbook.Worksheets.Add("EcodialSource");
                string[] sourceKeys = { "Vr", "CosPhiShortCircuit", "Ik3max", "Ik1min", "If", "VoltageDropPercentage", "Type of system Earthing",
                    "ProtectionType", "RCD", "LiveConductorType", "PhaseConductorCore", "DeltaUMax", "Length", "Insulation" };
                // Each value sits under the key of the same index. Ik3max is written as the number
                // 25, and the LV test expects it back as "25000".
                object[] sourceValues = { "400", "0.3", 25, 10, 12, "0", "TN-S", "CB", "NO", "Multicore Cable", "4", "1", "5", "XLPE" };
                for (int i = 0; i < sourceKeys.Length; i++)
                {
                    source.Cells[3, i + 1].Value = sourceKeys[i];
                    source.Cells[4, i + 1].Value = sourceValues[i];
                }

                ExcelWorksheet load = package.Workbook.Worksheets.Add("EcodialLoad");
                load.Cells[6, 3].Value = "0.8";
                load.Cells[9, 7].Value = "LVSource";
                string[] loadKeys = { "Kind", "Application Type", "Pr", "Polarity", "LoadsNumber", "Ku", "CosPhiRated", "ProtectionType", "RCD",
                    "LiveConductorType", "PhaseConductorCore", "DeltaUMax", "Length", "Insulation" };
                // Columns 2 to 25 of row 8 get headers. The 14 keys fill B to O, and columns 16 to
                // 25 get "Spare15" to "Spare24", so the header row reaches column 25, where the
                // end marker below sits.
                for (int column = 1; column < 25; column++)
                {
                    load.Cells[8, column + 1].Value = column <= loadKeys.Length ? loadKeys[column - 1] : "Spare" + column;
                }
                object[][] rows =
                {
                    new object[] { "Outgoer", "PassiveLoad", 7.5, "3P+N", "1", "1", "0.85", "CB", "YES", "Multicore Cable", "4", "3", "20", "PVC" },
                    new object[] { "Outgoer", "Socket", 2, "1P+N", "4", "0.5", "0.9", "Fuse", "NO", "Singlecore Cable", "1", "3", "15", "XLPE" },
                };
                for (int r = 0; r < rows.Length; r++)
                {
                    for (int c = 0; c < rows[r].Length; c++)
                    {
                        // Rows start at column 2 like the header, so each value lines up under its
                        // key: Kind in B, Application Type in C, and so on, on rows 10 and 11.
                        load.Cells[10 + r, c + 2].Value = rows[r][c];
                    }
                }
                // "End" on row 12, right after the two outgoers, closes the load list, and the
                // test expects exactly two loads.
                load.Cells[12, 2].Value = "End";
                load.Cells[12, 25].Value = "-";
                package.Save();
            }
            return path;
        }

        [Fact]
        public void LvLoadListIsReadIntoBunches()
        {
            string path = WriteLvTemplate();
            var factory = new ExcelTemplateFactory();
            Assert.True(factory.ValidateTemplate(path));

            var reader = Assert.IsType<LvTemplateReader>(factory.Create(path));
            ModelDataInfo model = reader.ReadTemplate();

            var source = Assert.IsType<LVSourceBunch>(model.Source);
            var feeder = (NetLvNetworkFeeder)source.Source;
            Assert.Equal("25000", feeder.Ik3max);
            Assert.Equal("TNS", feeder.Sea);
            Assert.Equal("PR", ((NetCable)source.Wiring).Insulation);
            Assert.Equal("0.8", ((NetBusbar)((BusbarDistributionBunch)model.Distribution).Distribution).Ks);

            Assert.Equal(2, model.Loads.Count);
            var passive = Assert.IsType<PassiveLoadBunch>(model.Loads[0]);
            // The 7.5 in the Pr column comes back as "7500", and "3P+N" and "YES" come back as the
            // names checked next.
            Assert.Equal("7500", ((NetLoad)passive.Load).Pr);
            Assert.Equal("ThreePhasesNeutral", ((NetLoad)passive.Load).Polarity);
            Assert.Equal("Yes", ((NetCircuitBreaker)passive.Switchgear).HasRcd);
            var socket = Assert.IsType<SocketLoadBunch>(model.Loads[1]);
            Assert.IsType<NetFuseCombinationUnit>(socket.Switchgear);
            Assert.Equal("Single_core", ((NetCable)socket.Wiring).LiveConductorType);
        }

        [Fact]
        public void LoadListWithAnUpperCaseExtensionIsRead()
        {
            string path = Path.Combine(folder, "LIST.XLSX");
            // Renaming the file to LIST.XLSX checks that the factory still picks the LV reader
            // when the extension is upper case.
            File.Move(WriteLvTemplate(), path);

            var reader = Assert.IsType<LvTemplateReader>(new ExcelTemplateFactory().Create(path));
            Assert.Equal(2, reader.ReadTemplate().Loads.Count);
        }

        [Fact]
        public void WorkbookWithoutTheLoadSheetIsRefused()
        {
            string path = Path.Combine(folder, "other.xlsx");
            using (var package = new ExcelPackage(new FileInfo(path)))
            {
                package.Workbook.Worksheets.Add("Sheet1").Cells[1, 1].Value = "not a load list";
                package.Save();
            }
            var factory = new ExcelTemplateFactory();

            // Without an "EcodialLoad" sheet, validation fails and Create throws instead of
            // returning a reader.
            Assert.False(factory.ValidateTemplate(path));
            Assert.Throws<InvalidExcelTemplateException>(() => factory.Create(path));
        }
    }
}
