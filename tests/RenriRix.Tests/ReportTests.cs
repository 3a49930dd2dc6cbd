/*
 * Checks two parts of error reporting. A report written out locally must carry its debug data
 * encrypted with the configured public key, and the matching private key kept beside the test
 * binaries must recover it. An error code must also be picked out of a message even when a
 * capitalised word comes before it.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;
using RenriRix.Enums;
using RenriRix.Extensions;
using RenriRix.Handlers;
using RenriRix.Handlers.Cryptography;
using Xunit;

namespace RenriRix.Tests
{
    public class ReportTests
    {
        [Fact]
        public void ReportDebugDataIsEncryptedWithThePublicKeyAndDecryptsWithThePrivateKey()
        {
            // A fresh temp directory makes the search below find only this run's dump.
            ConfigManager.Path.UpdateTempDirName("RenriRixTests-" + Guid.NewGuid().ToString("N"));
            ErrorHandler.LogError("wt11 report marker", ErrorLevel.ERROR);

            var report = ReportHandler.CreateReport();
            // The test expects this call, with false, to leave exactly one log dump under
            // MCCTempPath.
            ReportHandler.SendReportViaEmail(report, false);

            // The dump holds the report as Base64 lines; its "data" is the encrypted debug data.
            var dump = Directory.GetFiles(ConfigManager.Path.MCCTempPath, "*log_*", SearchOption.AllDirectories).Single();
            // Removing the newlines rejoins the Base64 lines before decoding.
            var json = JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(File.ReadAllText(dump).Replace("\n", ""))));
            Assert.Equal(ConfigManager.Cryptography.PublicEncryptionKeyHash, (string)json["meta"]["publickeyhash"]);
            var encrypted = (string)json["data"];
            Assert.DoesNotContain("wt11 report marker", encrypted);

            var privateKey = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TestKeys", "TestPrivateKey.xml"));
            // Only the private key is given, which is all decryption needs.
            var debugData = new AsymmetricCryptographyHandler(null, privateKey).Decrypt(encrypted);

            Assert.Contains("wt11 report marker", debugData);
            // The user appears in the decrypted data only as UserIdHash.
            Assert.Contains(ConfigManager.UserIdHash, debugData);
        }

        [Fact]
        public void ErrorCodeIsFoundAfterACapitalisedWord()
        {
            // The log text of the resource carries its code; the leading capitalised "Error" must
            // not be taken for it.
            var message = "Error while reading settings: " + ResourceHandler.GetTextResourceLog(ResourceCode.ErrorRegistryAccess);

            Assert.Equal(ResourceCode.ErrorRegistryAccess.GetErrorCode(), message.ExtractFirstErrorCodeFromMessage());
        }
    }
}
