using System;
using System.IO;
using System.Text;
using System.Xml.Linq;
using EcodialCalculationEngine;
using JaldeMex.EAP.Common;
using Xunit;

namespace JaldeMex.Tests
{
    public class ExportTests
    {
        [Fact]
        public void EachExportGoesThroughItsOwnHandler()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(PathFinder.Instance.NeutralFilePath));
            var engine = new CalculationEngine();

            // Desktop: the saved kernel project, as XML.
            using (var desktop = engine.ExportToEcodialDesktop(CalculationTests.TinyProject()))
                Assert.Equal("Project", XDocument.Load(desktop).Root.Name.LocalName);

            // Light viewer: the neutral file, Base64-encoded.
            using (var viewer = engine.ExportToEcodialLightViewer(CalculationTests.TinyProject()))
            {
                var xml = Encoding.UTF8.GetString(Convert.FromBase64String(new StreamReader(viewer).ReadToEnd()));
                Assert.Contains("<NeutralFile>", xml);
            }

            // Report: the document the report generator hands back.
            using (var report = engine.ExportToEcodialReport(CalculationTests.TinyProject()))
                Assert.StartsWith("Report Main", new StreamReader(report).ReadToEnd());
        }

        [Fact]
        public void ADesktopExportOfAFailedCalculationIsRefused()
        {
            Assert.Throws<NetworkException>(() => new CalculationEngine().ExportToEcodialDesktop(CalculationTests.TinyProject("2000000")));
        }
    }
}
