/*
 * Covers three utilities: AsyncHttpRestClient against a local HttpListener,
 * FileUtils.GetFileStatus on temp files, and MagiCreateConnect when MagiCreate is not installed.
 * The listener task answers exactly as many requests as the test sends, so awaiting it confirms
 * that both were served.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Runtime.Serialization;
using System.Text;
using System.Threading.Tasks;
using Welvidor.BelviLix.Common.Utility;
using Welvidor.BelviLix.Common.Utility.IO;
using Welvidor.BelviLix.Common.Utility.Services;
using Xunit;

namespace WelvidorBelviLixCommon.Tests
{
    public class UtilityTests
    {
        /// <summary>
        /// DataContract and DataMember mark Item so that the "Name" field of each JSON item fills
        /// its Name.
        /// </summary>
        [DataContract]
        public class Item
        {
            [DataMember] public string Name { get; set; }
        }

        [Fact]
        public async Task The_rest_client_reads_a_json_list_and_reports_failed_requests()
        {
            var listener = new HttpListener();
            // The port follows the process id and falls between 18000 and 18999, so test processes
            // running side by side are less likely to collide.
            var port = 18000 + System.Diagnostics.Process.GetCurrentProcess().Id % 1000;
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            var serving = Task.Run(() =>
            {
                // Two rounds match the two client calls; a third call would find no server
                // answering.
                for (int i = 0; i < 2; i++)
                {
                    var context = listener.GetContext();
                    // Only /items is found; every other path gets 404 and a plain text body.
                    var found = context.Request.Url.AbsolutePath == "/items";
                    context.Response.StatusCode = found ? 200 : 404;
                    var body = Encoding.UTF8.GetBytes(found ? "[{\"Name\":\"a\"},{\"Name\":\"b\"}]" : "no such resource");
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
            });
            try
            {
                List<Item> items = await AsyncHttpRestClient<Item>.ExecuteRequestAsync("http://127.0.0.1:" + port, "/items", 5000);
                Assert.Equal(new[] { "a", "b" }, items.ConvertAll(i => i.Name));

                // The 404 answer surfaces as HttpRespException, carrying both the status and the
                // body text.
                var error = await Assert.ThrowsAsync<HttpRespException>(() => AsyncHttpRestClient<Item>.ExecuteRequestAsync("http://127.0.0.1:" + port, "/other", 5000));
                Assert.Equal(404, error.StatusCode);
                Assert.Equal("no such resource", error.Content);
                await serving;
            }
            finally
            {
                // Closing stops the listener even when an assertion fails first.
                listener.Close();
            }
        }

        [Fact]
        public void File_status_tells_missing_read_only_and_writable_files_apart()
        {
            var path = Path.GetTempFileName();
            Assert.Equal(FileStatus.Success, FileUtils.GetFileStatus(path));
            Assert.Equal(FileStatus.LocationInaccessible, FileUtils.GetFileStatus(path + ".missing"));
            // "?" is not allowed in Windows paths, and the invalid name gives the same status as a
            // missing file.
            Assert.Equal(FileStatus.LocationInaccessible, FileUtils.GetFileStatus(path + "?"));
            File.SetAttributes(path, FileAttributes.ReadOnly);
            // With the read-only flag set, the existing file reports ReadOnly instead of Success.
            Assert.Equal(FileStatus.ReadOnly, FileUtils.GetFileStatus(path));
        }

        [Fact]
        public void The_product_creator_is_not_started_when_it_is_not_installed()
        {
            var info = new MagiCreateInfo();
            // The test machine is expected to have no MagiCreate, so StartMagiCreate returns
            // MagiCreateNotExist instead of starting anything.
            Assert.False(info.IsMagiCreateInstalled);
            Assert.Equal(MagiCreateConnect.MagiCreateStatus.MagiCreateNotExist, MagiCreateConnect.StartMagiCreate(info, "products.db"));
        }
    }
}
