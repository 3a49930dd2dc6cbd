using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Autodesk.Revit.UI;
using Welvidor.BelviLix;
using Welvidor.BelviLix.ViewModels;
using Xunit;

namespace WelvidorBelviLix.Tests
{
    /// <summary>
    /// The eKlimax export of ducts that carry no short part name: the export names a rectangular one after its length
    /// and orders it with its own width, height and length.
    /// </summary>
    public class EklTests
    {
        public EklTests() { RunBHost.Start(); }

        /// <summary>
        /// A rectangular duct longer than 900 mm is ordered as an "L" part, a shorter one as an "LT" part, each with its
        /// width, height and length in millimetres; a round duct is not ordered.
        /// </summary>
        [Fact]
        public void EKlimaxExportOrdersUnnamedRectangularDuctsWithTheirSizes()
        {
            var (document, dir) = RunBHost.LoadInFolder("e-ducts.txt");
            string target = Path.Combine(dir, "order.xml");
            var actions = (Queue<Action<System.Windows.Window>>)typeof(System.Windows.Window).GetField("UserActions").GetValue(null);
            var answers = (Queue<bool?>)typeof(System.Windows.Window).GetField("Answers").GetValue(null);
            actions.Clear();
            answers.Clear();
            actions.Enqueue(w =>
            {
                var vm = (EKlimaxExportVM)w.DataContext;
                vm.Range = 6;
                vm.TargetFileBrowser.TextField = target;
                vm.NamePrefix = "A";
            });
            answers.Enqueue(true);

            var (result, message) = AddIn.Run(new CExtEKlimaxExport(), document);

            Assert.Equal(Result.Succeeded, result);
            var positions = XDocument.Load(target).Root.Elements("position").ToList();
            Assert.Equal(new[] { "A-1 ExportBoxEndswiched", "A-2 ExportBoxDescentric" },
                positions.Select(p => (string)p.Attribute("name") + " " + (string)p.Attribute("partShortName")));
            double[] Sizes(XElement position) => new[] { "width", "height", "length" }
                .Select(n => Math.Round((double)position.Elements("param").Single(p => (string)p.Attribute("name") == n).Attribute("value"), 3)).ToArray();
            Assert.Equal(new[] { 400.0, 250.0, 1200.0 }, Sizes(positions[0]));
            Assert.Equal(new[] { 400.0, 250.0, 600.0 }, Sizes(positions[1]));
        }
    }
}
