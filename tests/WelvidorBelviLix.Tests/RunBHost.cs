using System.Collections.Generic;
using System.Reflection;
using Autodesk.Revit.DB;

namespace WelvidorBelviLix.Tests
{
    /// <summary>Answers the command's picks as the runner's --pick list does.</summary>
    public static class RunBHost
    {
        public static void Pick(params long[] ids)
        {
            var picks = (Queue<ElementId>)typeof(Autodesk.Revit.UI.Selection.Selection)
                .GetField("Picks", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            picks.Clear();
            foreach (long id in ids) picks.Enqueue(new ElementId(id));
        }
    }
}
