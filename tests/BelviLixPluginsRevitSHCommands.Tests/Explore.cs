using System.IO;
using System.Linq;
using Xunit;

namespace BelviLixPluginsRevitSHCommands.Tests
{
    public class Explore
    {
        [Fact]
        public void Run()
        {
            using (var revit = new Revit(33))
            {
                foreach (var line in File.ReadAllLines("/tmp/shx/jobs.txt"))
                {
                    var f = line.Split('|');
                    if (f[0].StartsWith("#")) continue;
                    var console = System.Console.Out; var w = new StringWriter(); System.Console.SetOut(w);
                    string r;
                    try {
                    var doc = Support.WithAHanger(out var hanger);
                    int before = ((System.Collections.Generic.List<string>)typeof(Autodesk.Revit.DB.Document).GetField("committedChanges", System.Reflection.BindingFlags.Instance|System.Reflection.BindingFlags.NonPublic).GetValue(doc)).Count;
                    string picks = (f.Length > 1 ? f[1] : "").Replace("H", hanger.Id.Value.ToString());
                    var res = revit.Execute(f[0], doc, picks == "" ? null : picks, f.Length > 2 ? f[2] : null);
                    r = "hanger " + hanger.Id + " result " + res + " hanger there: " + (doc.GetElement(hanger.Id) != null) + " elements: " + new Autodesk.Revit.DB.FilteredElementCollector(doc).OfClass(typeof(Autodesk.Revit.DB.FamilyInstance)).GetElementCount() + "\n" + string.Join("\n", ((System.Collections.Generic.List<string>)typeof(Autodesk.Revit.DB.Document).GetField("committedChanges", System.Reflection.BindingFlags.Instance|System.Reflection.BindingFlags.NonPublic).GetValue(doc)).Skip(before));
                    } catch (System.Exception e) { r = e.ToString(); }
                    System.Console.SetOut(console);
                    File.AppendAllText("/tmp/shx/out.txt", "=== " + line + "\n" + w + r + "\n");
                }
            }
        }
    }
}
