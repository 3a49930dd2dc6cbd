using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using BrabeRex;
using Xunit;

namespace BelviLixPluginsRevitSHCommands.Tests
{
    /// <summary>The export button not yet run elsewhere: the DXF drawings.</summary>
    public class DxfExportTests
    {
        private static string Run(Revit revit, string command, Document doc, string picks, string dialogs, out Result result)
        {
            var output = new StringWriter();
            var console = Console.Out;
            Console.SetOut(output);
            try { result = revit.Execute(command, doc, picks, dialogs); }
            finally { Console.SetOut(console); }
            return output.ToString();
        }

        /// <summary>
        /// The drawings of the picked support (a manufacturer's, with one part and its model) by the
        /// installed parts-list template, into the folder last chosen, which the desktop's file
        /// browser then shows.
        /// </summary>
        [Fact]
        public void TheDrawingsOfThePickedSupportAreWrittenToTheChosenFolder()
        {
            using (var revit = new Revit(33))
            {
                var doc = Support.WithAHanger(out Element hanger);
                SHInstance sh = SHInstanceDB.GetDB().GetAllSHInDocument(doc.GetHashCode()).Values.Single();
                sh.FamilyData.SourceType = SHSourceType.SH_MAGIC_FACTORY;
                sh.FamilyData.QmodelBufferfor3D = System.Text.Encoding.ASCII.GetBytes("member 0 0 0 0 0 500 1\nroot 0 0 500 0 0 1\n").ToList();
                sh.FamilyData.SubPartList[1] = new SHSubPartProperty(1, "Rod", null, "pcs", false, true, null, null, null, null, 0, false, new Dictionary<string, string>(), 0, null, 0, null);
                sh.InstanceData.SubPartSpecList[1] = new SubPartSpecProperty { ID = 1, Specification = "M12", Count = 1, UnitWeight = 0.5 };
                // its rod runs on 200 mm past the model's root to the slab
                sh.InstanceData.InstanceParameters["LT"] = 200;
                var template = new SytaRa.XMLTemplate { Name = "Detail", ReportType = SytaRa.XMLTemplate.DetailedType, ManufacturerCode = "M1" };
                template.Headers.Add(new SytaRa.XMLHeader { Name = "Part", Value = "[PartName]", Description = "Part" });
                Directory.CreateDirectory(Revit.Root + "/Data/Configurations");
                Assert.True(SytaRa.SHBOMConfig.SaveBomTemplates(new List<SytaRa.XMLTemplate> { template }, Revit.Root + "/Data/Configurations/SH.plistcfg"));
                string dir = Path.Combine(Revit.Root, "drawings"), bin = Path.Combine(Revit.Root, "bin"), shown = Path.Combine(Revit.Root, "explored.txt");
                Directory.CreateDirectory(dir);
                typeof(BelviLix.Plugins.SH.UI.ExportDXFDirector).GetField("defaultFolder", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, dir);
                // the desktop's file browser (explorer.exe): it notes the folder it is asked to show
                Directory.CreateDirectory(bin);
                File.WriteAllText(Path.Combine(bin, "explorer.exe"), "#!/bin/sh\necho \"$*\" > \"" + shown + "\"\n");
                System.Diagnostics.Process.Start("chmod", "+x " + Path.Combine(bin, "explorer.exe")).WaitForExit();
                string path = Environment.GetEnvironmentVariable("PATH");
                Environment.SetEnvironmentVariable("PATH", bin + ":" + path);
                try
                {
                    // the export dialog, the folder dialog (its path offered), then the result
                    string output = Run(revit, "ExportDxf", doc, hanger.Id.Value.ToString(), "ok", out Result result);
                    Assert.True(result == Result.Succeeded, output);
                    Assert.Contains("2 " + SHCommonSettings.SHResourceManager.GetString("ExportDXF_ExportSucc").Split(' ')[0], output);
                    string drawings = Directory.GetDirectories(dir).Single();
                    Assert.Equal(new[] { "Summary.dxf", "hg1_1.dxf" }, Directory.GetFiles(drawings).Select(Path.GetFileName).OrderBy(f => f, StringComparer.Ordinal));
                    Assert.Contains("LINE\n8\n0\n10\n0\n20\n0\n30\n0\n11\n0\n21\n700\n", File.ReadAllText(Path.Combine(drawings, "hg1_1.dxf")));
                    for (int i = 0; i < 50 && !(File.Exists(shown) && new FileInfo(shown).Length > 0); i++) System.Threading.Thread.Sleep(100);
                    Assert.StartsWith(dir, File.ReadAllText(shown));
                    // the dialog's OK keeps its choices for the next export
                    Assert.True(File.Exists(SHCommonSettings.SHAppDataPath.Replace('\\', '/') + "ExprotDXFUI.xml"));
                }
                finally { Environment.SetEnvironmentVariable("PATH", path); }
            }
        }
    }
}
