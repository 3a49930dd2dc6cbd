using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Autodesk.Revit.UI;
using Welvidor.BelviLix;
using Welvidor.BelviLix.GUI.Views;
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
        public EklTests() { StartedSession.Start(); }

        private static readonly Queue<Action<System.Windows.Window>> UserActions
            = (Queue<Action<System.Windows.Window>>)typeof(System.Windows.Window).GetField("UserActions").GetValue(null);

        /// <summary>Runs the export of the whole project of ducts-without-short-names.txt to a new file, as the export window's user asks.</summary>
        private static (Result result, string target) Export(bool usePartNumbers, params Action<System.Windows.Window>[] thenUserDoes)
        {
            var (document, dir) = StartedSession.LoadInFolder("ducts-without-short-names.txt");
            string target = Path.Combine(dir, "order.xml");
            var answers = (Queue<bool?>)typeof(System.Windows.Window).GetField("Answers").GetValue(null);
            UserActions.Clear();
            answers.Clear();
            UserActions.Enqueue(w =>
            {
                var vm = (EKlimaxExportVM)w.DataContext;
                vm.Range = 6;
                vm.TargetFileBrowser.TextField = target;
                vm.NamePrefix = "A";
                vm.UsePartNumbers = usePartNumbers;
            });
            answers.Enqueue(true);
            foreach (var step in thenUserDoes)
                UserActions.Enqueue(step);
            var (result, message) = AddIn.Run(new CExtEKlimaxExport(), document);
            UserActions.Clear();
            return (result, target);
        }

        /// <summary>
        /// A rectangular duct longer than 900 mm is ordered as an "L" part, a shorter one as an "LT" part, each with its
        /// width, height and length in millimetres; a round duct is not ordered.
        /// </summary>
        [Fact]
        public void EKlimaxExportOrdersUnnamedRectangularDuctsWithTheirSizes()
        {
            var (result, target) = Export(false);

            Assert.Equal(Result.Succeeded, result);
            var positions = XDocument.Load(target).Root.Elements("position").ToList();
            Assert.Equal(new[] { "A-1 ExportBoxEndswiched", "A-2 ExportBoxDescentric" },
                positions.Select(p => (string)p.Attribute("name") + " " + (string)p.Attribute("partShortName")));
            double[] Sizes(XElement position) => new[] { "width", "height", "length" }
                .Select(n => Math.Round((double)position.Elements("param").Single(p => (string)p.Attribute("name") == n).Attribute("value"), 3)).ToArray();
            Assert.Equal(new[] { 400.0, 250.0, 1200.0 }, Sizes(positions[0]));
            Assert.Equal(new[] { 400.0, 250.0, 600.0 }, Sizes(positions[1]));
        }

        /// <summary>
        /// A part number that an export file cannot hold is told to the user in one message box window, which holds
        /// the message; nothing is written.
        /// </summary>
        [Fact]
        public void EKlimaxExportTellsOfAForbiddenPartNumberInOneMessageBox()
        {
            var shown = new List<System.Windows.Window>();

            var (result, target) = Export(true, shown.Add, shown.Add);

            Assert.Equal(Result.Succeeded, result);
            Assert.False(File.Exists(target));
            Assert.Equal(new[] { typeof(MessageBoxWindow) }, shown.Select(w => w.GetType()));
            Assert.Contains("forbidden characters", ((CRevMessageBoxVM)shown[0].DataContext).Message);
        }
    }
}
