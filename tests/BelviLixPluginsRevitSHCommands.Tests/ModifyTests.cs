using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using BrabeRex;
using Xunit;

namespace BelviLixPluginsRevitSHCommands.Tests
{
    /// <summary>
    /// A hanger placed from the install dialog (as PlaceTests places it, its library holding a
    /// second size DN150), then picked by the modify command, changed in its dialog as the user
    /// changes it, and OK or Cancel pressed.
    /// </summary>
    public class ModifyTests
    {
        private static readonly Queue<Action<System.Windows.Window>> UserSteps = (Queue<Action<System.Windows.Window>>)typeof(System.Windows.Window).GetField("UserActions").GetValue(null);

        /// <summary>The project (a saved .rvt: the add-in keeps its support data in step with its changes) with the hanger placed on pipe 10.</summary>
        private static Document WithAPlacedHanger(Revit revit, out FamilyInstance hanger)
        {
            PlaceTests.Library();
            var sized = new SHFamily { FamilyData = new SHFamilyProperty { ID = "HG2" } };
            foreach (string size in new[] { "DN100", "DN150" })
            {
                sized.SymbolDataList[size] = new SHSymbolProperty { ID = size, Name = size };
                sized.InstanceDataList[size] = new SHInstanceProperty();
            }
            using (var stream = File.Create(Revit.Root + "/Data/Products/M1.qpd"))
                new DataContractSerializer(typeof(List<SHFamily>)).WriteObject(stream, new List<SHFamily> { sized });
            var application = (Autodesk.Revit.ApplicationServices.Application)Activator.CreateInstance(typeof(Autodesk.Revit.ApplicationServices.Application), true);
            File.WriteAllText(Revit.Root + "/model.rvt", Support.Model);
            var doc = RevitHost.ModelFile.Load(application, Revit.Root + "/model.rvt");
            new DrareRex.RevitSHInteration(null, doc).SyncSHInstanceDB();
            Assert.Equal(Result.Succeeded, revit.Execute("InstallSingleRodHanger", doc, "10", "ok"));
            hanger = new FilteredElementCollector(doc).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().Single();
            return doc;
        }

        private static object ViewModel(System.Windows.Window w, string property) => w.DataContext.GetType().GetProperty(property).GetValue(w.DataContext);

        /// <summary>The modify command on the hanger, the user's step in its dialog, then OK or Cancel; what it printed.</summary>
        private static string Modify(Revit revit, Document doc, FamilyInstance hanger, Action<System.Windows.Window> step, string answer)
        {
            UserSteps.Enqueue(step);
            var output = new StringWriter();
            var console = Console.Out;
            Console.SetOut(output);
            try { Assert.Equal(Result.Succeeded, revit.Execute("ModifySH", doc, hanger.Id.Value.ToString(), answer)); }
            finally { Console.SetOut(console); UserSteps.Clear(); }
            return output.ToString();
        }

        private static SHInstance Stored(Document doc) => SHInstanceDB.GetDB().GetAllSHInDocument(doc.GetHashCode()).Values.Single();

        [Fact]
        public void AnotherSizeChosenInTheModifyDialogReplacesTheSupportOnOkAndNotOnCancel()
        {
            using (var revit = new Revit(33))
            try
            {
                var doc = WithAPlacedHanger(revit, out FamilyInstance hanger);
                XYZ at = ((LocationPoint)hanger.Location).Point;
                Action<System.Windows.Window> chooseDN150 = w => w.DataContext.GetType().GetProperty("SelectedSymbolItem")
                    .SetValue(w.DataContext, ((List<SHSymbolProperty>)ViewModel(w, "SelectedSymbolList")).Single(s => s.ID == "DN150"));

                string output = Modify(revit, doc, hanger, chooseDN150, "cancel");
                Assert.Contains(": Cancel", output);
                Assert.Same(hanger, new FilteredElementCollector(doc).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().Single());
                Assert.Equal("DN100", hanger.Symbol.Name);
                Assert.Equal("DN100", Stored(doc).SymbolData.ID);

                output = Modify(revit, doc, hanger, chooseDN150, "ok");
                Assert.DoesNotContain("message box", output);
                Assert.Contains(": OK", output);
                // the DN150 type made in the project and put in the hanger's place, its data kept for the new instance
                Assert.Null(doc.GetElement(hanger.Id));
                var replaced = new FilteredElementCollector(doc).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().Single();
                Assert.Equal("MCSH-HG2", replaced.Symbol.Family.Name);
                Assert.Equal("DN150", replaced.Symbol.Name);
                Assert.True(((LocationPoint)replaced.Location).Point.IsAlmostEqualTo(at));
                SHInstance sh = Stored(doc);
                Assert.Equal(replaced.UniqueId, sh.InstanceID);
                Assert.Equal("DN150", sh.SymbolData.ID);
                Assert.Equal(12.5 * 304.8 - 9 * 304.8 - 1200, sh.InstanceData.InstanceParameters["LT"], 3);
            }
            finally { PlaceTests.RemoveLibrary(); }
        }

        /// <summary>The same family and size: the support is changed where it stands (its place along the pipe, in the position grid).</summary>
        [Fact]
        public void ADistanceChangedInTheModifyDialogMovesTheSupportAlongItsPipe()
        {
            using (var revit = new Revit(33))
            try
            {
                var doc = WithAPlacedHanger(revit, out FamilyInstance hanger);
                Assert.Equal(3040, Stored(doc).InstanceData.DistanceToMepHead, 0);
                Modify(revit, doc, hanger, w =>
                {
                    var grid = (ICustomTypeDescriptor)ViewModel(w, "ProductInfo");
                    PropertyDescriptor distance = grid.GetProperties(new Attribute[] { new BrowsableAttribute(true) })[SHCommonSettings.DistanceName];
                    distance.SetValue(grid, "1524");
                }, "ok");
                Assert.Same(hanger, new FilteredElementCollector(doc).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().Single());
                XYZ at = ((LocationPoint)hanger.Location).Point;
                Assert.Equal(1524 / 304.8, at.X, 6);
                Assert.Equal(9, at.Z, 6);
                SHInstance sh = Stored(doc);
                Assert.Equal(1524, sh.InstanceData.DistanceToMepHead, 3);
                Assert.Equal(1524, sh.InstancePlacement.Location.X, 3);
            }
            finally { PlaceTests.RemoveLibrary(); }
        }
    }
}
