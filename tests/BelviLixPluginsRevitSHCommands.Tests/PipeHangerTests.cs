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
    /// <summary>
    /// The support-hanger jobs on the model pipes-under-slab (a slab over DN50, DN80 and DN150
    /// pipes), out of the product library 026 ships (SHData): manufacturer M1's rod hanger HG4 (its
    /// model a 1000 mm cross beam hung from two roots, a clamp on it) in the three sizes, each size
    /// for the pipes of its DN.
    /// </summary>
    public class PipeHangerTests
    {
        /// <summary>The model (pipes-under-slab) opened as a saved project, known to the add-in's support database.</summary>
        private static Document Open(string model = "pipes-under-slab")
        {
            var application = (Autodesk.Revit.ApplicationServices.Application)Activator.CreateInstance(typeof(Autodesk.Revit.ApplicationServices.Application), true);
            Directory.CreateDirectory(Revit.Root);
            File.Copy(Path.Combine(Path.GetDirectoryName(typeof(PipeHangerTests).Assembly.Location), "Models", model + ".txt"), Revit.Root + "/pipes.rvt", true);
            var doc = RevitHost.ModelFile.Load(application, Revit.Root + "/pipes.rvt");
            new DrareRex.RevitSHInteration(null, doc).SyncSHInstanceDB();
            return doc;
        }

        private static string Run(Func<Result> run)
        {
            var output = new StringWriter();
            var console = Console.Out;
            Console.SetOut(output);
            Result result;
            try { result = run(); }
            finally { Console.SetOut(console); }
            Assert.True(result == Result.Succeeded, output.ToString());
            return output.ToString();
        }

        private static List<FamilyInstance> Supports(Document doc) => new FilteredElementCollector(doc).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().ToList();

        /// <summary>The hanger installed from the dialog (OK on what it offers first) on a pipe; the new support.</summary>
        private static FamilyInstance Install(Revit revit, Document doc, int pipe)
        {
            var before = Supports(doc).Select(s => s.Id).ToList();
            string output = Run(() => revit.Execute("InstallSingleRodHanger", doc, pipe.ToString(), "ok"));
            var added = Supports(doc).Where(s => !before.Contains(s.Id)).ToList();
            Assert.True(added.Count == 1, output);
            return added[0];
        }

        [Fact]
        public void TheSizeOfferedForAPipeIsTheOneOfItsDN()
        {
            using (var revit = new Revit(33))
            {
                var doc = Open();
                FamilyInstance dn80 = Install(revit, doc, 11);
                Assert.Equal("DN80", dn80.Symbol.Name);
                // its type, added in the family editor, has the family's rods' length LT, set to the rods' length
                Assert.Equal(DrareRex.ConvertUtility.convertElementToSHInstance(dn80).InstanceData.InstanceParameters["LT"] / 304.8, dn80.LookupParameter("LT").AsDouble(), 6);
                FamilyInstance alongY = Install(revit, doc, 12);
                Assert.Equal("DN150", alongY.Symbol.Name);
                // it runs along its pipe
                Assert.Equal(1, alongY.GetTransform().BasisX.Y, 6);
            }
        }

        /// <summary>The hanger's roots, 500 mm either side of it, turn with it along its pipe along Y, under a slab whose edge runs 300 mm beside the pipe.</summary>
        [Fact]
        public void TheRootsOfAHangerOnAPipeAlongYRunAlongIt()
        {
            using (var revit = new Revit(33))
            {
                var doc = Open("slab-edge-beside-pipe");
                SHInstance sh = DrareRex.ConvertUtility.convertElementToSHInstance(Install(revit, doc, 10));
                Assert.All(sh.InstanceData.RootPlanes.Values, p => Assert.Equal(0, p.GeometryPlane.OrginalPt.X, 3));
            }
        }

        [Fact]
        public void ACopyTakesItsNewPipesDirectionAndSizeAndIsRelatedToIt()
        {
            using (var revit = new Revit(33))
            {
                var doc = Open();
                FamilyInstance original = Install(revit, doc, 10);
                Assert.Equal(1, original.GetTransform().BasisX.X, 6);
                // the copy command on the DN50 pipe's support, then the DN150 pipe (along Y) for its copy
                string output = Run(() => revit.Execute("CopySH", doc, original.Id.Value + ",12"));
                FamilyInstance copy = Assert.Single(Supports(doc), s => s.Id != original.Id);
                Assert.True(copy.Symbol.Name == "DN150", copy.Symbol.Name + output);
                Assert.Equal(1, Math.Abs(copy.GetTransform().BasisX.Y), 6);
                XYZ at = ((LocationPoint)copy.Location).Point;
                Assert.Equal(25, at.X, 6);
                Assert.Equal(10, at.Z, 6);
                SHInstance sh = DrareRex.ConvertUtility.convertElementToSHInstance(copy);
                Assert.Equal(new[] { doc.GetElement(new ElementId(12)).UniqueId }, sh.InstanceData.getRelationshipWithMep().Select(r => r.MEPModelId));
                // fixed to the slab above its place, its rods' length and its distance along the pipe its own
                Assert.Equal(doc.GetElement(new ElementId(20)).UniqueId, Assert.Single(sh.InstanceData.getRelationshipWithStructure()).StructureModelId);
                Assert.Equal((12.5 - 10) * 304.8, sh.InstanceData.InstanceParameters["LT"], 3);
                Assert.Equal(at.Y * 304.8, sh.InstanceData.DistanceToMepHead, 3);
                Assert.Equal("DN50", original.Symbol.Name);
                // a copy of the support on the diagonal DN50 pipe onto the DN50 pipe along X (a turn about -Z) runs along it
                FamilyInstance diagonal = Install(revit, doc, 13);
                var before = Supports(doc).Select(s => s.Id).ToList();
                output = Run(() => revit.Execute("CopySH", doc, diagonal.Id.Value + ",10"));
                Assert.Equal(1, Assert.Single(Supports(doc), s => !before.Contains(s.Id)).GetTransform().BasisX.X, 6);
            }
        }

        [Fact]
        public void TheDxfExportMakesOneDetailDrawingASupport()
        {
            using (var revit = new Revit(33))
            {
                var doc = Open();
                FamilyInstance first = Install(revit, doc, 10), second = Install(revit, doc, 11);
                string dir = Path.Combine(Revit.Root, "drawings41");
                Directory.CreateDirectory(dir);
                typeof(BelviLix.Plugins.SH.UI.ExportDXFDirector).GetField("defaultFolder", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, dir);
                // the desktop's file browser that the export opens on its folder
                string bin = Path.Combine(Revit.Root, "bin41"), path = Environment.GetEnvironmentVariable("PATH");
                Directory.CreateDirectory(bin);
                File.WriteAllText(Path.Combine(bin, "explorer.exe"), "#!/bin/sh\n");
                System.Diagnostics.Process.Start("chmod", "+x " + Path.Combine(bin, "explorer.exe")).WaitForExit();
                Environment.SetEnvironmentVariable("PATH", bin + ":" + path);
                string output;
                try { output = Run(() => revit.Execute("ExportDxf", doc, first.Id.Value + "," + second.Id.Value, "ok")); }
                finally { Environment.SetEnvironmentVariable("PATH", path); }
                Assert.Contains("3 " + SHCommonSettings.SHResourceManager.GetString("ExportDXF_ExportSucc").Split(' ')[0], output);
                string drawings = Directory.GetDirectories(dir).Single();
                Assert.Equal(new[] { "Summary.dxf", "hg4_1.dxf", "hg4_2.dxf" }, Directory.GetFiles(drawings).Select(Path.GetFileName).OrderBy(f => f, StringComparer.Ordinal));
                // each drawing lists its support's parts, its beam drawn full size (the text's height is for 1:25)
                string drawing = File.ReadAllText(Path.Combine(drawings, "hg4_2.dxf"));
                Assert.Contains("\nH100x50x5x7\n", drawing);
                Assert.Contains("\nC80\n", drawing);
                Assert.Contains("\n11\n1000\n", drawing);
                // the summary counts both supports
                string summary = File.ReadAllText(Path.Combine(drawings, "Summary.dxf"));
                Assert.Contains("\nhg4_1 x 1\n", summary);
                Assert.Contains("\nhg4_2 x 1\n", summary);
            }
        }

        /// <summary>
        /// The load of the DN80 pipe (OD 88.9 mm, ID 82.5 mm) the stress check of its hanger shows:
        /// its steel wall by the density of the shipped library (SH.dencfg), the model's steel having
        /// no density of its own, and its water by its system type's density, here heating water of
        /// 971.8 kg/m³: the fluid's material is named after its fluid type with the system type's
        /// viscosity text added, so the library's Water of 1000 kg/m³ is not taken for it.
        /// </summary>
        [Fact]
        public void APipesLoadIsItsSteelByTheShippedDensityAndItsWaterByItsSystemType()
        {
            using (var revit = new Revit(33))
            {
                var doc = Open();
                using (var t = new Transaction(doc, "fluid"))
                {
                    t.Start();
                    // kg/ft³
                    doc.GetElement(new ElementId(7)).get_Parameter(BuiltInParameter.RBS_PIPE_FLUID_DENSITY_PARAM).Set(971.8 * 0.3048 * 0.3048 * 0.3048);
                    t.Commit();
                }
                FamilyInstance hanger = Install(revit, doc, 11);
                double unitMass = 0;
                ((Queue<Action<System.Windows.Window>>)typeof(System.Windows.Window).GetField("UserActions").GetValue(null)).Enqueue(w =>
                {
                    object calculation = w.DataContext.GetType().GetProperty("SelectedSHCalculateInfo").GetValue(w.DataContext);
                    object vm = calculation.GetType().GetProperty("SHCalculateVM").GetValue(calculation);
                    unitMass = (double)((System.Data.DataView)vm.GetType().GetProperty("MepLoadView").GetValue(vm))[0][BelviLix.Plugins.SH.UI.Views.TK.MEP_LOAD_UNIT_MASS];
                    w.Close();
                });
                string output = Run(() => revit.Execute("CalculateSH", doc, hanger.Id.Value.ToString()));
                // kg/m: pi (44.45² - 41.25²) mm² x 7850 kg/m³ + pi 41.25² mm² x 971.8 kg/m³ = 6.763 + 5.195
                Assert.True(Math.Abs(Math.PI * (44.45 * 44.45 - 41.25 * 41.25) * 7850e-6 + Math.PI * 41.25 * 41.25 * 971.8e-6 - unitMass) < 0.01, unitMass + output);
            }
        }

        /// <summary>
        /// The stress check of the hanger on the DN80 pipe from the calculate command, at a pipe
        /// load the user keeps of 20, 40 and 80 kg/m: its beam H100x50x5x7 of steel S1's catalogue,
        /// the GB50017 check of S235JR, as the shipped settings give them; the utilisation the dialog shows each time.
        /// </summary>
        [Fact]
        public void TheCalculatedUtilisationGrowsWithThePipesLoad()
        {
            using (var revit = new Revit(33))
            {
                var doc = Open();
                FamilyInstance hanger = Install(revit, doc, 11);
                var utilisation = new List<double>();
                foreach (double load in new[] { 20.0, 40.0, 80.0 })
                {
                    QuanoZo.SHMepLoadComfig.SaveAllMepLoadTemplates(new List<QuanoZo.XMLMepLoadTem> { new QuanoZo.XMLMepLoadTem { MepElementId = doc.GetElement(new ElementId(11)).UniqueId, UserDefineValue = load } }, ZalveZo.StressCalLogic.SHHistoryLoadConfigFileName());
                    ((Queue<Action<System.Windows.Window>>)typeof(System.Windows.Window).GetField("UserActions").GetValue(null)).Enqueue(w =>
                    {
                        object calculation = w.DataContext.GetType().GetProperty("SelectedSHCalculateInfo").GetValue(w.DataContext);
                        object vm = calculation.GetType().GetProperty("SHCalculateVM").GetValue(calculation);
                        utilisation.Add((double)vm.GetType().GetProperty("CheckResultPercent").GetValue(vm));
                        var items = ((System.Data.DataSet)vm.GetType().GetProperty("CheckDataSet").GetValue(vm)).Tables[1].Rows.Cast<System.Data.DataRow>().Select(r => r["SH_DETAIL_CHECK_ITEM"] as string).ToList();
                        Assert.True(items.Count > 0 && items.All(i => !string.IsNullOrEmpty(i)), "check rows' names: " + string.Join(" | ", items));
                        w.Close();
                    });
                    string output = Run(() => revit.Execute("CalculateSH", doc, hanger.Id.Value.ToString()));
                    Assert.True(utilisation.Count == (int)(Math.Log(load / 20, 2) + 1.5), output);
                    Assert.True(utilisation.Last() > 0, output);
                }
                Assert.True(utilisation[0] > 0, string.Join(" ", utilisation));
                // twice the load, twice the utilisation (the dialog shows it to 0.1 %)
                Assert.InRange(utilisation[1], 2 * utilisation[0] - 0.1, 2 * utilisation[0] + 0.1);
                Assert.InRange(utilisation[2], 2 * utilisation[1] - 0.1, 2 * utilisation[1] + 0.1);
            }
        }
    }
}
