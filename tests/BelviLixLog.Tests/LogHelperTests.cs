/*
 * Checks that LogHelper, once initialised with a file path and the Info level, writes info and
 * warn lines to a file named after the path plus today's date. Debug lines are dropped.
 */
using System;
using System.IO;
using System.Linq;
using BelviLix.Log;
using Xunit;

namespace BelviLixLog.Tests
{
    public class LogHelperTests
    {
        [Fact]
        public void InitThenInfoWritesTheLineToTheDatedLogFile()
        {
            // A unique temporary folder keeps the single-file check free of other files, and the
            // finally block removes it.
            string dir = Path.Combine(Path.GetTempPath(), "BelviLixLogTest" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                LogHelper.Init(Path.Combine(dir, "sh.log"), "Info");
                LogHelper.Info("support placed");
                LogHelper.Debug("below the level");
                LogHelper.Output("Warn", "warned through Output");

                string file = Directory.GetFiles(dir).Single();
                // For sh.log, the file is named sh.log followed by the current date as
                // .yyyy-MM-dd.
                Assert.Equal("sh.log" + DateTime.Now.ToString(".yyyy-MM-dd"), Path.GetFileName(file));
                string text = File.ReadAllText(file);
                Assert.Contains("INFO", text);
                Assert.Contains("support placed", text);
                Assert.Contains("warned through Output", text);
                // Debug is below the Info level given to Init, so its line is never written.
                Assert.DoesNotContain("below the level", text);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
