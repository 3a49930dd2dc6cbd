/*
 * Builds issue and suggestion reports and hands them to the user's default e-mail client.
 * CreateReport fills a Report from ConfigManager runtime data and ErrorHandler state.
 * SendReportViaEmail then saves a Base64 log dump to the logs folder, builds a mailto URI from
 * GetSubject and GetBody, and falls back to offering the text on the clipboard when no mail
 * process is returned. GetReportSerializedReport serves both the dump file and the inline log in
 * the issue body, each with its own level filter and cap. The user name is computed once and
 * cached in a static field for the rest of the process.
 */
using RenriRix.Data.Report;
using RenriRix.Enums;
using RenriRix.Extensions;
using RenriRix.Handlers.Cryptography;
using RenriRix.Utils;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.Text;
using System.Windows;

namespace RenriRix.Handlers
{
    public static class ReportHandler
    {
        #region Class Variables

        private static string _UserName = null;
        /// <summary>
        /// Turns the Windows account name into a display name. It drops any domain part, turns
        /// underscores into spaces, collapses runs of spaces and title-cases with en-US rules, so
        /// 'CORP\first__last' becomes 'First Last'. If any step throws, the raw account name is
        /// kept.
        /// </summary>
        private static string UserName
        {
        get
        {
            if (_UserName == null)
            {
            _UserName = WindowsIdentity.GetCurrent().Name;
            try
            {
                _UserName = WindowsIdentity.GetCurrent().Name;
                _UserName = _UserName.TrimEnd('\\');
                if (_UserName.Contains("\\"))
                {
                _UserName = _UserName.Substring(_UserName.LastIndexOf('\\') + 1);
                }
                _UserName = _UserName.Replace("_", " ").Trim(' ');
                // A loop is needed because one Replace pass turns three spaces into two, not one.
                while (_UserName.Contains("  "))
                {
                _UserName = _UserName.Replace("  ", " ");
                }
                // Passing false ignores the user's regional overrides. ToTitleCase leaves words
                // that are entirely upper case unchanged.
                _UserName = new CultureInfo("en-US", false).TextInfo.ToTitleCase(_UserName);
            }
            catch (Exception ex)
            {
                ErrorHandler.LogError(ex);
                _UserName = WindowsIdentity.GetCurrent().Name;
            }
            }
            // Only a null check guards the cache, so the name is worked out at most once per
            // process.
            return _UserName;
        }
        }

        /// <summary>
        /// Returns true only when the config was loaded offline and a load error was recorded. It
        /// then forces a warning dialog that joins the friendly message for the UI and the
        /// developer message for the log, without reporting it.
        /// </summary>
        public static bool IfUsingOfflineConfigInformUser()
        {
            if (ConfigManager.ConfigLoadStatus == ConfigLoadStatus.Offline && ConfigManager.Loader.LastConfigLoadMCCError != null)
            { 
                ErrorHandler.HandleError(
                    errorCode: ResourceCode.InfoAppInOfflineMode.GetErrorCode(),
                    displayMessage: ResourceHandler.GetTextResourceUI(resourceCode: ResourceCode.InfoAppInOfflineMode, surroundWithWhitespaces: true) + "\n\n" + ConfigManager.Loader.LastConfigLoadMCCError.FriendlyMessage,
                    logMessage: ResourceHandler.GetTextResourceLog(resourceCode: ResourceCode.InfoAppInOfflineMode) + " " + ConfigManager.Loader.LastConfigLoadMCCError.DeveloperMessage,
                    level: ErrorLevel.WARNING,
                    reportError: false,
                    method: MessageViewMethod.ForceDialog);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Issue reports get full metadata and diagnostic data. Suggestion reports get only the
        /// user name and type, and any other type throws. Meta.Type later selects the subject and
        /// body text.
        /// </summary>
        public static Report CreateReport(ReportType type = ReportType.Issue)
        {
            switch (type)
            {
                case ReportType.Issue:
                    var report = new Report();
                    report.UserName = UserName;
                    report.Meta.Type = ReportType.Issue;
                    report.Meta.TimestampLocal = DateTime.Now;
                    report.Meta.TimestampUtc = DateTime.UtcNow;
                    // Reuses the tracking code of the last shown error so the mail matches what
                    // the user saw, otherwise a fresh GUID. Format "D" plus ToUpper gives 36
                    // upper-case characters with hyphens.
                    report.Meta.TrackingCode = (ErrorHandler.LastShownError?.TrackingCode ?? Guid.NewGuid()).ToString("D").ToUpper();
                    report.Meta.Message = null;
                    report.Meta.ControllerVersion = AssemblyInfoHandler.AssemblyVersion;
                    report.Meta.PublicKeyHash = ConfigManager.Cryptography.PublicEncryptionKeyHash;

                    report.Data.BelviLixUserIdHash = ConfigManager.UserIdHash;
                    report.Data.Application = ConfigManager.Runtime.Connect;
                    report.Data.BelviLix = ConfigManager.Runtime.BelviLix;
                    report.Data.Platform = ConfigManager.Runtime.Platform;
                    report.Data.OperatingSystem = ConfigManager.Runtime.OperatingSystem;
                    report.Data.Hardware = ConfigManager.Runtime.Hardware;
                    report.Data.LastShownError = ErrorHandler.LastShownError;
                    // The type pattern also skips the block when no error has been shown.
                    if (report.Data?.LastShownError is ReportLogEntry lastErrorShown)
                    {
                        // Falls back to parsing the code out of the message text when the entry
                        // carries no explicit code.
                        report.Data.LastShownErrorCode = lastErrorShown.ErrorCode ?? lastErrorShown.TryExtractErrorCodeFromMessage();
                        report.Data.LastShownErrorResCode = report.Data.LastShownErrorCode?.TryParseErrorCodeToResourceCode();
                        // A default timestamp means the entry's time was never set, so both time
                        // strings stay null and the body omits the time.
                        if (lastErrorShown.Timestamp != default(DateTime))
                        {
                            report.Data.LastShownTimeUtc = lastErrorShown.Timestamp.ToUniversalTime().ToString("O");
                            report.Data.LastShownTimeLocal = lastErrorShown.Timestamp.ToLocalTime().ToString("HH:mm"); // Time is shown in the customer's local time zone - they should know it.
                        }
                    }
                    // The full session log list is attached here. The filtering and capping in
                    // GetReportSerializedReport are only temporary.
                    report.Data.Logs = ErrorHandler.SessionLogs;
                    return report;

                case ReportType.Suggestion:
                    var suggestion = new Report();
                    suggestion.UserName = UserName;
                    suggestion.Meta.Type = ReportType.Suggestion;
                    return suggestion;

                case ReportType.Unknown:
                default:
                    throw new ArgumentOutOfRangeException("type", type, null);
            }
        }

        /// <summary>
        /// Returns true when a mail process object was returned. Otherwise, with the fallback on,
        /// it returns the clipboard helper's result, which is also true when the user declines the
        /// copy.
        /// </summary>
        public static bool SendReportViaEmail(Report report, bool asFallbackCopyToClipboard = true)
        {
            ErrorHandler.AssignLastErrorShownValueIfInOfflineModeAndHiddenConfigLoadErrorExists();

            Process defaultEmailClientProcess = null;
            try
            {
                // The dump is written before the URI is built so its path can go into both the
                // attachment parameters and the body. A null path means no attachment parameters,
                // and the body then carries the log inline instead.
                report.DataFilePath = SaveLogDump(report);

                // NOTE: The URI 'MailTo:foo@mail.com?attachment=C:\temp\path\filename' is not valid.
                // A 'MailTo' URI may only have a subject, body, cc, bcc, to, or unknown query parameters.
                // The header names are case-insensitive- but they must be one of the known ones.
                List<string> attachNames = new List<string> { "attach", "attachment", "attachments" };
                // The three names are joined into 'attach={0}&attachment={0}&attachments={0}' and
                // each {0} gets the quoted, escaped path. For example, C:\logs\a.txt becomes
                // '&attach=%22C%3A%5Clogs%5Ca.txt%22&attachment=…&attachments=…'.
                string attachmentString = string.IsNullOrEmpty(report.DataFilePath) ? string.Empty : "&" + string.Format(string.Join("&", attachNames.ConvertAll(agn => agn + "={0}")), Uri.EscapeDataString("\"" + report.DataFilePath + "\""));

                // This only  works if there's a suitable email client in use, i.e. it's not Outlook running within a VM remote desktop connection.
                // Thus, attachment is not likely to work.
                defaultEmailClientProcess = Process.Start($"mailto:{ConfigManager.Report.SupportEmailAddress}?subject={GetSubject(report)}&body={Uri.EscapeUriString(GetBody(report))}{attachmentString}");
            }

            catch (Exception ex)
            {
                ErrorHandler.LogError(ex);
            }

            // Process.Start returns null when no new process is started, as well as when the call
            // threw and was caught above. Both cases lead to the clipboard offer.
            if (defaultEmailClientProcess == null && asFallbackCopyToClipboard)
            {
                return TryCopyReportMessageBodyToClipboard(report);
            }

            return defaultEmailClientProcess != null;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Returns the written file path, or null when the logs folder can't be ensured or writing
        /// fails.
        /// </summary>
        private static string SaveLogDump(Report report)
        {
            try
            {                
                if (ConfigManager.Path.TryEnsureDirectoryPath(ConfigManager.Path.LogsPath))
                {
                    // INFO keeps every entry at INFO level or higher with no cap. At this point
                    // DataFilePath has not yet been assigned from this call, so the encrypted data
                    // is included unless the report already carried a path.
                    var reportMessage = GetReportSerializedReport(report, ErrorLevel.INFO);
                    // The name has one-second resolution, so a second dump within the same second
                    // overwrites the first.
                    var filePath = ConfigManager.Path.LogsPath + "\\log_" + DateTime.Now.ToString("yyyyMMdd-HHmmss") + ".txt";
                    File.WriteAllText(path: filePath, contents: reportMessage, encoding: Encoding.UTF8);
                    MostRecentlyUsedListUtils.AddToRecentlyUsedDocs(filePath);
                    return filePath;
                }
            }
            catch (Exception ex)
            {
                ErrorHandler.LogError(ex);
            }

            return null;
        }

        /// <summary>
        /// Created once from the public key read from ConfigManager when first needed, and reused
        /// for every report after that.
        /// </summary>
        private static AsymmetricCryptographyHandler Crypter { get; } = new AsymmetricCryptographyHandler(ConfigManager.Cryptography.PublicEncryptionKey);

        /// <summary>
        /// Always returns a string: the ciphertext of the JSON-serialized data, or placeholder text
        /// for null data or a failed encryption.
        /// </summary>
        private static string GetEncryptedDebugData(ReportData data)
        {
            if (data == null)
                return "Debug data is missing.";

            try
            {
                return Crypter.Encrypt(JsonConvert.SerializeObject(data));
            }
            catch (Exception ex)
            {
                ErrorHandler.LogError(ex);
                return "Debug data could not be encrypted. (" + ex.Message + ")";
            }
        }

        /// <summary>
        /// Asks the user before copying. A No answer is only logged.
        /// </summary>
        private static bool TryCopyReportMessageBodyToClipboard(Report report, bool notifyUser = true)
        {
            try
            {
                if (notifyUser)
                {
                    if (MessageBox.Show(
                        ResourceHandler.GetTextResource(ResourceCode.ErrorDefaultEmailAppOpenFailed, true) + "\n\n" +
                        ResourceHandler.GetTextResource(ResourceCode.InfoAskCopyInfoToClipboard, true) + "\n\n" +
                        ResourceHandler.GetTextResource(ResourceCode.InfoSendReportManuallyTo, true).TrimEnd() + " " + ConfigManager.Report.SupportEmailAddress,
                        ConfigManager.DialogTitle, MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
                    {
                        // The copied text mimics a mail: a To and Subject header, a 100-underscore
                        // separator, then the same body used in the mailto URI.
                        Clipboard.SetText("To: " + ConfigManager.Report.SupportEmailAddress + "\nSubject: " + GetSubject(report) + "\n\n" + new string('_', 100) + "\n\n" + GetBody(report));
                    }
                    else
                    {
                        ErrorHandler.LogError("Copy error report to clipboard was cancelled!", ErrorLevel.INFO);
                    }
                }

                // Returns true whether or not text was copied, including when notifyUser is false.
                // Only an exception gives false.
                return true;
            }
            catch (Exception ex)
            {
                ErrorHandler.LogError(ex);
            }

            return false;
        }

        private static string GetSubject(Report report)
        {
            // A null report or Meta yields a null type, which falls to the default branch and
            // throws.
            switch (report?.Meta?.Type)
            {
                case ReportType.Issue:
                    // With error code 'X1' and a connect controller type, this gives 'X1-Issue
                    // with <DialogTitle> for <host>'. Without a code, the prefix is empty.
                    return GetSubjectPrefix(report?.Data?.LastShownErrorCode) + "Issue with " + ConfigManager.DialogTitle + GetSubjectPostfix();

                case ReportType.Suggestion:
                    return "Suggestion on " + ConfigManager.DialogTitle;

                case ReportType.Unknown:
                default:
                    throw new NullReferenceException(String.Format("Report type ('{0}') is unknown.", report?.Meta?.Type));
            }
        }

        private static string GetSubjectPrefix(string errorCode)
        {
            return !String.IsNullOrEmpty(errorCode)
                ? errorCode + "-"
                : String.Empty;
        }

        private static string GetSubjectPostfix()
        {
            // Pure controller types switch the word to 'in'. Connect types keep 'for'. Unknown and
            // test-app types leave the controller null, so the postfix is empty.
            var connector = "for";
            string controller = null;

            switch (ConfigManager.Runtime.ControllerType)
            {
                // Pure controllers
                case MCCType.PureControllerMCACA: connector = "in"; controller = "MCACA"; break;
                case MCCType.PureControllerMCREV: connector = "in"; controller = "MCREV"; break;
                case MCCType.PureControllerMCBRX: connector = "in"; controller = "MCBRX"; break;

                // Connect (Connector for MCC)
                case MCCType.ConnectForAutoCAD: controller = "AutoCAD"; break;
                case MCCType.ConnectForRevit: controller = "Revit"; break;
                case MCCType.ConnectForBricsCAD: controller = "BricsCAD"; break;

                // Platform (Non-connected MCC)
                case MCCType.PureController: connector = "in"; controller = "BelviLix"; break;

                // Unknown related
                case MCCType.Unknown:
                case MCCType.PureControllerTestApp:
                default: break;
            }

            connector = String.IsNullOrEmpty(connector) ? String.Empty : " " + connector;

            // For example, 'in' plus 'BelviLix' gives ' in BelviLix', with the leading space
            // separating it from the dialog title.
            return !String.IsNullOrEmpty(controller)
                ? connector + " " + controller
                : String.Empty;
        }

        private static string GetBody(Report report)
        {
            switch (report?.Meta?.Type)
            {
                case ReportType.Issue: return GetIssueBody(report);
                case ReportType.Suggestion: return GetSuggestionBody(report);
                case ReportType.Unknown:
                default: throw new NullReferenceException(String.Format("Report type ('{0}') is unknown.", report?.Meta?.Type));
            }

        }

        private static string GetIssueBody(Report report, ResourceCode? lastShownErrorResCode = null)
        {
            // The inline log keeps only WARNING level and above, and at most the latest 10 of
            // those entries.
            var reportMessage = GetReportSerializedReport(report, ErrorLevel.WARNING, 10);

            // Explicit error message.
            string errorMessageExplicit = null;
            // A resolved resource code wins over the stored friendly message, so the text follows
            // the current UI resources.
            if (report?.Data?.LastShownErrorResCode != null)
            {
                errorMessageExplicit = ResourceHandler.GetTextResourceUI(report.Data.LastShownErrorResCode.Value, false);
            }
            else if (!String.IsNullOrEmpty(report?.Data?.LastShownError?.FriendlyMessage))
            {
                errorMessageExplicit = report.Data.LastShownError.FriendlyMessage;
            }

            string errorTimesUtcAndLocal = null;
            // Times are only shown next to an explicit message, and only if the UTC string exists.
            // Local '14:05' with UTC value u gives '14:05 (u (UTC))'.
            if (!String.IsNullOrEmpty(errorMessageExplicit))
            {
                string lastShownTimeUtc = report.Data.LastShownTimeUtc;
                string lastShownTimeLocal = report.Data.LastShownTimeLocal;

                if (!String.IsNullOrEmpty(lastShownTimeUtc))
                {
                    errorTimesUtcAndLocal = (String.IsNullOrEmpty(lastShownTimeLocal) ? String.Empty : lastShownTimeLocal + " ") +
                                            "(" + lastShownTimeUtc + " (UTC))";
                }
            }

            // NOTE: The URI 'MailTo:foo@mail.com?subject=Issue%20with%20x&body=Some%20text.%0A%0ALog%20data%3A%0A[[xxxx]]' is not valid.
            // A 'MailTo' URI may only have a subject, body, cc, bcc, to, or unknown query parameters. 
            // The header names are case-insensitive- but they must be one of the known ones. 

            bool IsAttachmentIncluded = String.IsNullOrEmpty(report.DataFilePath);
            // This flag and the one above are exact opposites. A saved file adds attach
            // instructions with its path, while a missing file appends the serialized log inline
            // after the signature.
            bool IsDataFileReadyForAttachment = !String.IsNullOrEmpty(report.DataFilePath);
            var logFileDisclaimer = 
                "Notice: The log contains (only information that can be helpful for solving the issue):" + "\n" +
                "\t" + "-  Basic hardware and operating system information" + "\n" +
                "\t" + "-  Platform information (BelviLix, AutoCAD, Revit, BricsCAD)" + "\n" +
                "\t" + "-  Connect-plugin information " + "\n" +
                "\t" + "-  Connect event log data" + "\n" +
                "\t" + "-  No personal information is included in the data!";
            
            // Sections with missing data collapse to empty strings, so the template never shows
            // empty headings for error, attachment or inline log.
            var mailBody =
                "Hello," + "\n\n" +

                "PLEASE FOLLOW THE [INSTRUCTIONS] BELOW..." + "\n" +
                "This is an automatically generated e-mail template for reporting an issue with " + "BelviLix Connect" + ". " +
                "Please follow the instructions and fill in all the required data, so that we can address the issue you are experiencing and help you in the best possible manner." + "\n\n" +

                "[DESCRIBE YOUR ACTIONS]" + "\n" +
                "Please describe what actions you took before the issue occurred in " + "BelviLix Connect" + ", " + "for example what functions you attempted to use and if this has been a reoccurring issue." + "\n\n" +
                
                "[ADD SCREENSHOTS]" + "\n" +
                "Please, add some screenshots regarding the issue. You can use e.g. the Windows' own Snipping Tool for this purpose." + "\n\n" +

                (String.IsNullOrEmpty(errorMessageExplicit)
                    ? String.Empty
                    : "The last error message shown" + (String.IsNullOrEmpty(errorTimesUtcAndLocal) ? String.Empty : " at " + errorTimesUtcAndLocal) + " was:" + "\n" +
                      errorMessageExplicit + "\n\n") +

                (IsDataFileReadyForAttachment
                    ? "[ATTACH LOG FILE]" + "\n" +
                      "Please, attach the log file to this e-mail. The log file is located here:" + "\n" +
                      report.DataFilePath + "\n\n" + 
                      logFileDisclaimer + "\n\n"
                    : String.Empty) +

                "\n" +
                "Tracking code for this issue is: " + report.Meta.TrackingCode + "\n\n" +

                "\n" +
                "Best Regards" + "," + "\n" +
                report.UserName + "\n" +

                (IsAttachmentIncluded 
                    ? "\n" +
                      "PS: A short log can be found below."+ "\n" + "\n" + "\n" + "\n" +
                      logFileDisclaimer + "\n" + "\n" + 
                      "LOG DATA (STARTS HERE):" + "\n" + 
                      new string('-', 100) + ">" + "\n" + 
                      reportMessage + "\n" + 
                      "<" + new string('-', 100) + "\n" + 
                      "LOG DATA (ENDS HERE)" + "\n" 
                    : String.Empty);

            return mailBody;
        }

        private static string GetSuggestionBody(Report report)
        {
            // The suggestion body is returned unescaped. SendReportViaEmail escapes it once for
            // the mailto URI.
            return ("Hello," + "\n" + "\n" +
                                       "I would like to make a suggestion..." + "\n\n" +
                                       "\n" +
                                       "Best Regards" + "," + "\n" +
                                       report.UserName);
        }

        /// <summary>
        /// Temporarily narrows report.Data.Logs to entries at or above the level, and to the latest
        /// logCap entries if given. It then serializes the whole report to JSON, encodes it as
        /// UTF-8 Base64 and returns the chunks produced by the Split extension, joined with
        /// newlines.
        /// </summary>
        private static string GetReportSerializedReport(Report report, ErrorLevel level = ErrorLevel.INFO, int? logCap = null)
        {
            // The finally block restores this list, so the file dump and the mail body each filter
            // the full session log independently.
            var originalLogs = report.Data.Logs;            
            try
            {

            // Cull logs depending how it will be shown by level.
            report.Data.Logs = report.Data.Logs.Where(entry => entry.ErrorLevel >= level).ToList();

            // Get [cap] number of (latest) logs.
            if (logCap is int log_limit && report.Data.Logs.Count > log_limit)
            {
                // With 25 entries and a cap of 10, GetRange(15, 10) keeps the last 10.
                report.Data.Logs = report.Data.Logs.GetRange(index: (report.Data.Logs.Count - log_limit), count: log_limit);
            }

            // Get encrypted message with debug data. Don't bother if attachment file was created.
            if (String.IsNullOrEmpty(report.DataFilePath))
            {
                // Unlike the logs, EncryptedData is not restored and stays set on the report after
                // this call.
                report.EncryptedData = GetEncryptedDebugData(report.Data);
            }
    
            var reportMessage = JsonConvert.SerializeObject(report);
            var encodedBase64 = Convert.ToBase64String(Encoding.UTF8.GetBytes(reportMessage));
            return string.Join("\n", encodedBase64.Split(100));
            }
            finally
            {
            // Restore original logs;            
            report.Data.Logs = originalLogs;
            }
        }

        #endregion
    }
}
