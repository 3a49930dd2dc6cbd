/*
 * Checks that numbering a support writes its numbers in one transaction, by collecting the
 * transaction names of every document change made during the command.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using BrabeRex;
using Xunit;

namespace BelviLixPluginsRevitSHCommands.Tests
{
    public class NumberingOnceTests
    {
        [Fact]
        public void NumberingIsOneStepOfTheModel()
        {
            using (var revit = new Revit(33))
            {
                var doc = Support.WithAHanger(out Element hanger);
                var steps = new List<string>();
                // Attached before the command so that every transaction it commits is recorded.
                doc.Application.DocumentChanged += (s, e) => steps.AddRange(e.GetTransactionNames());
                Assert.Equal(Result.Succeeded, revit.Execute("NumberingSH", doc, hanger.Id.Value.ToString(), "ok"));
                // one undo takes the numbers off again: the numbers are written once
                Assert.Single(steps, SHCommonSettings.SHResourceManager.GetString("TRANSACTION_SHNumbering"));
            }
        }
    }
}
