/*
 * Checks the detailed-family update of a picked support. The library is installed, the hanger's
 * stored data is given a CAT parameter and written back, and DetailedSH is run with its dialog
 * confirmed. A queued window action reads the summary text. The test then checks that the hanger
 * is gone and that a detailed family of the same size stands at its point. The library is removed
 * in finally, whatever the outcome.
 */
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
    public class DetailUpdateTests
    {
        /// <summary>
        /// A picked support with a 3D model (its CAT parameter) of a manufacturer of the library is
        /// replaced by its detailed family, after the time estimate is confirmed; the summary
        /// window tells what was done.
        /// </summary>
        [Fact]
        public void APickedSupportIsReplacedByItsDetailedFamily()
        {
            using (var revit = new Revit(33))
            try
            {
                PlaceTests.Library();
                var doc = Support.WithAHanger(out Element hanger);
                // The hanger's point is kept before the run, because the run deletes the hanger.
                XYZ at = ((LocationPoint)hanger.Location).Point;
                // Single requires exactly one registered support in this document.
                SHInstance sh = SHInstanceDB.GetDB().GetAllSHInDocument(doc.GetHashCode()).Values.Single();
                sh.AddInstanceParameter("CAT", 1);
                // Writes the changed data into the model so the command reads the CAT value.
                AlveVia.SHInteractionManager.GetInstance().SHInteraction.updateSHToModelInTransaction(new List<SHInstance> { sh }, null);
                // the summary window's text, read as the user reads it
                string summary = null;
                // The static queue of actions run on windows as they open; the step queued next
                // reads the Message of the summary window's data context.
                var steps = (Queue<Action<System.Windows.Window>>)typeof(System.Windows.Window).GetField("UserActions").GetValue(null);
                steps.Enqueue(w => summary = (string)w.DataContext.GetType().GetProperty("Message").GetValue(w.DataContext));
                var output = new StringWriter();
                var console = Console.Out;
                Console.SetOut(output);
                Result result;
                try { result = revit.Execute("DetailedSH", doc, hanger.Id.Value.ToString(), "ok"); }
                finally { Console.SetOut(console); }

                // The printed output is the failure message, so a failed run shows what the
                // command wrote.
                Assert.True(result == Result.Succeeded, output.ToString());
                Assert.Contains("dialog: UpdateSHDisplay", output.ToString());
                var rm = SHCommonSettings.SHResourceManager;
                // One update succeeded and none failed or were skipped, in the resource strings'
                // wording.
                Assert.Equal("1 " + rm.GetString("UI_Succeed") + " / 0 " + rm.GetString("UI_Failed") + " / 0 " + rm.GetString("UI_Skiped"), summary);
                Assert.Null(doc.GetElement(hanger.Id));
                var detailed = new FilteredElementCollector(doc).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().Single();
                Assert.Equal("MCSH-HG1_HD", detailed.Symbol.Family.Name);
                Assert.Equal("DN100", detailed.Symbol.Name);
                Assert.True(((LocationPoint)detailed.Location).Point.IsAlmostEqualTo(at));
            }
            finally { PlaceTests.RemoveLibrary(); }
        }
    }
}
