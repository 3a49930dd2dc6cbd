/*
 * Checks the bill of materials batch export end to end. A configuration is written as XML where
 * the command reads it, the command runs against a loaded project, and the CSV it writes is
 * compared line by line.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix;
using Xunit;

namespace WelvidorBelviLix.Tests
{
    public class BillOfMaterialsExportTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so the session is started before every test.
        /// </summary>
        public BillOfMaterialsExportTests() { StartedSession.Start(); }

        /// <summary>
        /// The bill of materials export writes the project's active configuration: one row per size of
        /// air terminal, with its count.
        /// </summary>
        [Fact]
        public void BillOfMaterialsCountsTheTerminalsBySize()
        {
            var (document, dir) = StartedSession.LoadInFolder("bill-of-materials.txt");
            string bom = Path.Combine(dir, "terminals.csv");
            var configs = new CRevBillOfMaterialsExportConfigurations();
            configs.items.Add(new CRevBillOfMaterialsExportConfiguration
            {
                name = "Terminals", path = bom,
                categories = { (int)BuiltInCategory.OST_DuctTerminal }, parameters = { "Size" },
            });
            // The configuration object is never passed to the command, so it has to be on disk in
            // the folder's BelviLix subfolder before the command runs.
            using (var file = File.Create(Path.Combine(dir, "BelviLix", CRevBillOfMaterialsBatchExport.ConfigFileName)))
                new XmlSerializer(typeof(CRevBillOfMaterialsExportConfigurations)).Serialize(file, configs);

            var (result, message) = AddIn.Run(new CExtBillOfMaterialBatchExport(), document);
            Assert.Equal(Result.Succeeded, result);
            // Rows are semicolon separated, with the header first: two terminals of size 125 and
            // one of 160 in the loaded project.
            Assert.Equal(new[] { "Size;Count", "125;2", "160;1" }, File.ReadAllLines(bom));
        }
    }
}
