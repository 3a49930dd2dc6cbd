using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix;
using Welvidor.BelviLix.ViewModels;
using Welvidor.RevitCommonUtils;
using Xunit;

namespace WelvidorBelviLix.Tests
{
    /// <summary>
    /// The feature windows whose view models the add-in's commands create: the command runs on a model, the
    /// window's user does the steps given, and what the feature computes from the answer is checked.
    /// </summary>
    public class Gui2Tests
    {
        public Gui2Tests() { RunBHost.Start(); }

        private static void UserDoes(Action<System.Windows.Window> steps, bool? answer)
        {
            var window = typeof(System.Windows.Window);
            ((Queue<Action<System.Windows.Window>>)window.GetField("UserActions").GetValue(null)).Enqueue(steps);
            ((Queue<bool?>)window.GetField("Answers").GetValue(null)).Enqueue(answer);
        }

        private static int IntValue(Document document, long id, CSharedParamId param)
            => document.GetElement(new ElementId(id)).LookupParameter(param.ToString()).AsInteger();

        /// <summary>
        /// The eKlimax export of the whole project orders the two equal unexported boxes as one position of
        /// quantity 2, named from the prefix, skips the box already exported, and marks the exported ones.
        /// </summary>
        [Fact]
        public void EKlimaxExportOrdersEqualPartsOnceAndMarksThem()
        {
            var (document, dir) = RunBHost.LoadInFolder("u-eklimax.txt");
            string target = Path.Combine(dir, "order.xml");
            UserDoes(w =>
            {
                var vm = (EKlimaxExportVM)w.DataContext;
                vm.Range = 6;
                vm.TargetFileBrowser.TextField = target;
                vm.NamePrefix = "A";
            }, true);

            var (result, message) = AddIn.Run(new CExtEKlimaxExport(), document);

            Assert.Equal(Result.Succeeded, result);
            var position = XDocument.Load(target).Root.Elements("position").Single();
            Assert.Equal("A-1", (string)position.Attribute("name"));
            Assert.Equal("ExportBoxEndswiched", (string)position.Attribute("partShortName"));
            Assert.Equal(2, (int)position.Attribute("quantity"));
            Assert.Equal(new[] { 1, 1 }, new long[] { 40, 41 }.Select(id => IntValue(document, id, CSharedParamId.MKS_LVI_elementExported_2336)));
            Assert.Equal(new[] { "A-1", "A-1", "none" }, new long[] { 40, 41, 42 }.Select(id => document.GetElement(new ElementId(id)).LookupParameter(nameof(CSharedParamId.MKS_SYSTEM_eKlimaxComponentCode_2688)).AsString()));
        }
    }
}
