/*
 * Points the log at a file in a fresh temporary folder, creates a project link and checks that the
 * link's creation data and path were written to that file. LogHelper.Init must run before the link
 * is made, and the folder is removed even when an assertion fails.
 */
using System;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using BelviLix.Log;
using Welvidor.BelviLix.Common.Project;
using Welvidor.BelviLix.Common.Utility.Misc;
using Xunit;

namespace WelvidorBelviLixCommon.Tests
{
    public class TraceLogTests
    {
        [Fact]
        public void A_project_link_is_traced_into_the_log_file_the_log_was_set_to()
        {
            // A Guid in the folder name keeps separate runs from sharing a folder.
            string dir = Path.Combine(Path.GetTempPath(), "McTraceLog" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                LogHelper.Init(Path.Combine(dir, "mc.log"), "Info");
                var doc = Model.Load("1 Level name=\"Level 1\" category=OST_Levels elevation=0");
                Model.InTransaction(doc, () =>
                {
                    new DocumentLinkManager(doc, ConnectionNodeLinkUtils.ConnectionNodeLinkProjectDataStorageName).CreateLink("P1", "P2", "/models/p2.rvt");
                    return 0;
                });

                // Single fails if the log wrote no file, or more than one, into the folder.
                string text = File.ReadAllText(Directory.GetFiles(dir).Single());
                Assert.Contains("Document link creation data:", text);
                Assert.Contains("/models/p2.rvt", text);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
