/*
 * Checks that a ZalroRexClient aimed at Server.Local posts events to the local API when something
 * listens there, and writes them to a queue file in the temp folder when nothing does. Both tests
 * assert right after Close, so Close must have finished sending or queueing by then.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;
using ZalroRex.Lib;
using ZalroRex.Lib.Classes;

namespace RenriRix.Tests
{
    public class TelemetryTests
    {
        [Fact]
        public void EventIsPostedToTheLocalServer()
        {
            // The listener takes the port that the Server.Local target posts to, as the URL
            // assertion confirms.
            using (var server = new LocalServer("http://localhost:36587/", ""))
            {
                var client = ZalroRexClient.CreateClient("wt11-posted", Server.Local, ZalroRexEnabler.FromBoolean(true));
                client.SendEvent("FeatureUsed", new { Feature = "Search" });
                client.Close();

                var request = server.Requests.Single();
                Assert.StartsWith("POST http://localhost:36587/api/Events", request);
                Assert.Contains("X-Client-Id: wt11-posted", request);
                Assert.Contains("\"FeatureUsed\"", request);
                Assert.Contains("Search", request);
            }
        }

        [Fact]
        public void EventIsQueuedToFileWhenTheServerIsDown()
        {
            var file = Path.Combine(Path.GetTempPath(), "wt11-queued.txt");
            // Deleting any old file first means the read below sees only this run's event;
            // File.Delete does nothing when the file is missing.
            File.Delete(file);

            // Nothing listens on the local port here, as tests in one xUnit class run one after
            // another and the other test closes its listener.
            var client = ZalroRexClient.CreateClient("wt11-queued", Server.Local, ZalroRexEnabler.FromBoolean(true));
            client.SendEvent("FeatureUsed", new { Feature = "Browse" });
            client.Close();

            var queued = File.ReadAllText(file);
            Assert.Contains("FeatureUsed", queued);
            Assert.Contains("Browse", queued);
        }
    }
}
