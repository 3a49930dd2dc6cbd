/*
 * Provides static helpers for the utility's UI and support work, plus the shared constants in
 * Commons. The file-name helpers chain into one another: the response and request wrappers call
 * GetOpenFilename or GetSaveFilename, which build a dialog and pass it to GetFilename, which sets
 * the filter from GetFilter and shows the dialog. SendEmail composes a message through Mapi and
 * reports success as a bool. MakeErrorReport gathers program, system, settings and trusted-storage
 * details into one text block, which SaveToFile can write to disk. Commons holds fixed server
 * paths, file names, mail subjects, action names and date formats used across the program.
 */
using System;
using LicenseCheckUtils;
using Microsoft.Win32;
using System.IO;
using LicenseManagementUtility.Utils;

namespace LicenseManagementUtility
{
    public class Helpers
    {
        public static string GetRespFilename()
        {
            // Opens a dialog filtered to XML license response files, with an all-files fallback.
            return GetOpenFilename(Properties.Resources.LicenseResponseFiles, "*.xml");
        }

        public static string GetOpenFilename(string desc, string glob)
        {
            return GetFilename(new OpenFileDialog(), desc, glob);
        }

        public static string GetReqFilename(string defaultName)
        {
            return GetSaveFilename(defaultName, Properties.Resources.LicenseRequestFiles, "*.xml");
        }

        public static string GetSaveFilename(string defaultName, string desc, string glob)
        {
            // The save dialog is pre-filled with the default name, for example
            // Commons.ActivationRequestFileName.
            return GetFilename(new SaveFileDialog { FileName = defaultName }, desc, glob);
        }

        public static string GetFilename(FileDialog fd, string desc, string glob)
        {
            fd.Filter = GetFilter(desc, glob);
            // ShowDialog on the Microsoft.Win32 dialogs returns a nullable bool. Only an explicit
            // true counts as a choice, so cancelling (false) or a null result makes GetFilename
            // return null. Callers must treat null as "no file chosen".
            var result = fd.ShowDialog();

            return result == true
                ? fd.FileName
                : null;
        }

        public static string GetFilter(string desc, string glob)
        {
            // Builds a filter of description|pattern pairs with an all-files entry always added
            // second. For example, ("XML files", "*.xml") gives "XML files (*.xml)|*.xml|All Files
            // (*.*)|*.*".
            return desc + " (" + glob + ")|" + glob + "|" + "All Files (*.*)|*.*";
        }

        /// <summary>
        /// A missing recipient throws instead of returning false. The attachment is added only when
        /// a path is given. SendMailPopup results of 0 and 1 both return true, and any value above
        /// 1 returns false.
        /// </summary>
        public static bool SendEmail(string to, string subject, string body, string attachmentPath)
        {
            // Validate
            if (string.IsNullOrEmpty(to))
                throw new Exception(Properties.Resources.NoEmailRecipient);

            // Compose email
            var mapi = new Mapi();
            mapi.AddRecipientTo(to);

            // Add attachment
            if (!string.IsNullOrEmpty(attachmentPath))
                mapi.AddAttachment(attachmentPath);

            // Check result
            if (mapi.SendMailPopup(subject, body) > 1)
                return false;
            else
                return true;
        }
        
        /// <summary>
        /// Technical report for support: program and system, licence settings, and the licences in
        /// the local trusted storage.
        /// </summary>
        public static string MakeErrorReport()
        {
            var report = new System.Text.StringBuilder();
            // The header line combines the program name from resources with the running assembly's
            // version.
            report.AppendLine(Properties.Resources.BelviLixLicenseManagementUtility + " " + typeof(Helpers).Assembly.GetName().Version);
            report.AppendLine(DateTime.Now.ToString(Commons.LongDateFormat));
            // The bitness reported is that of the current process, which can differ from the
            // operating system's.
            report.AppendLine(Environment.OSVersion + (Utils.Utils.Is64BitProcess() ? ", 64-bit" : ", 32-bit"));
            report.AppendLine(Commons.LogDelimeter);
            // The settings block is read from the Settings singleton at the moment the report is
            // built. It is not validated.
            report.AppendLine("Network licence servers: " + Settings.Instance.NetworkLicenseServerAddress);
            report.AppendLine("Licence information service port: " + Settings.Instance.NetworkLicenseBorrowPort);
            report.AppendLine("Use network licences: " + Settings.Instance.UseNetworkLicenses);
            report.AppendLine("Use activation server: " + Settings.Instance.UseActivationServer);
            report.AppendLine(Commons.LogDelimeter);
            // The virtual-machine and trusted-storage reads are in a try block, so if either
            // throws, the header and settings already written are kept. The exception message is
            // appended in place of the licence list.
            try
            {
                report.AppendLine(Utils.Utils.VirtualMachineStatus());
                var standAloneProducts = new System.Collections.Generic.List<StandAloneProduct>();
                var networkProducts = new System.Collections.Generic.List<NetworkProduct>();
                var allLocalProducts = new System.Collections.Generic.List<Product>();
                // The call fills all three lists, but only the combined list of local products is
                // reported.
                FlexnetUtility.Instance.TrustedStorageContents(standAloneProducts, networkProducts, allLocalProducts, true);
                report.AppendLine("Licences in trusted storage: " + allLocalProducts.Count);
                foreach (var product in allLocalProducts)
                {
                    report.AppendLine($"{product.Name} {product.Version}; activation ID {product.ActivationID}; fulfillment ID {product.FulfillmentID}; expiration {product.Expiration}; state {product.State}");
                    // Messages joins Message and DetailedMessage with a newline, and Trim strips
                    // the outer whitespace. A product with both messages empty therefore adds one
                    // blank line.
                    report.AppendLine(product.Messages.Trim());
                }
            }
            catch (Exception e)
            {
                report.AppendLine("Reading the trusted storage failed: " + e.Message);
            }
            return report.ToString();
        }

        /// <summary>
        /// The file is overwritten, not appended to, and written with ASCII encoding, so any
        /// non-ASCII character is stored as '?'. On failure the method returns false and passes the
        /// exception message back through error. On success it leaves error unchanged.
        /// </summary>
        public static bool SaveToFile(string fileName, string content, ref string error)
        {
            StreamWriter sw = null;

            try
            {
                sw = new StreamWriter(fileName, false, System.Text.Encoding.ASCII);
                sw.Write(content);
            }
            catch (Exception e)
            {
                error = e.Message;
                return false;
            }
            finally
            {
                // sw stays null if the StreamWriter constructor threw, so the check avoids calling
                // Close on nothing. The writer is closed on both the success path and the error
                // path.
                if (sw != null)
                    sw.Close();
            }
            return true;
        }
    }

    public class Commons
    {
        public const string DefaultLicenseServerUrl = "https://flexnet.license.example";
        public const string SecondaryLicenseServerUrl = "https://flexnet.license-cn.example";
        public const string ActivationServicePath = "/flexnet/services/ActivationService";
        public const string DefaultFnoLineItemDataServerName = "Europe";
        public const string SecondaryFnoLineItemDataServerName = "China";
        /// <summary>
        /// Product.SetDefaultLicenseServer routes activation IDs that start with this prefix,
        /// ignoring case, to the secondary server. It uses the same literal text.
        /// </summary>
        public const string SecondaryLicenseServerCodePrefix = "Actc-";
        public const string FnoLineItemDataServicePath = "/FnoItemData/FnoLineItemInfoService/";
        public const string DefaultActivationServer = "https://flexnet.license.example/flexnet/services/ActivationService";
        /// <summary>
        /// This is a format string. The {0} placeholder must be filled in before the URL is used.
        /// </summary>
        public const string FNOStatusRSSUrl = "http://www.status.example/fno-message/state_{0}.xml";
        public const string DefaultExpirationDate = "31-dec-2034";
        public const string ApiKey = "YOUR-API-KEY";
        /// <summary>
        /// Borrow periods are capped at this number of days.
        /// </summary>
        public const int MaxBorrowTimeInDays = 30;
        public const string LogDelimeter = "----------------------------------------------------------------------------------------------------------------------------------------";
        public const string BelviLixClientTrustedStorageEventLogName = "\\FLEXnet\\belvilix_00563000_event.log";
        public const string defaultCultureInfoName = "en";
        public const string helpFileDirectory = "\\BelviLix License Management Utility\\Help";
        /// <summary>
        /// Day.month.year with 24-hour time. MakeErrorReport uses it for the report's timestamp
        /// line.
        /// </summary>
        public const string LongDateFormat = "dd.MM.yyyy HH:mm:ss";
        /// <summary>
        /// Uses the same day.month.year pattern that NetworkProduct.ReturnDate applies when it
        /// builds DateTimeStr.
        /// </summary>
        public const string ShortDateFormat = "dd.MM.yyyy";
        public const string ManualActivationAddress = "license.support@support.example";
        public const string ErrorReportEmailAddress = "license.support@support.example";
        public const string SenderName = "license.support@support.example";
        public const string SenderEmail = "SMTP:license.support@support.example";
        public const string RecipientName = "license.support@support.example";
        public const string RecipientEmail = "SMTPlicense.support@support.example";
        public const string ErrorReportSubject = "Error report";
        public const string EmptyMailBody = "";
        public const string ActivationSubject = "Activation request";
        public const string ReturnSubject = "Return request";
        public const string ErrorReportName = "ErrorReport";
        public const string ErrorReportFileName = "ErrorReport.txt";
        public const string TechReportName = "TechnicalReport";
        public const string TechReportFileName = "TechnicalReport.txt";
        public const string ActivationRequestFileName = "ActivationRequest.xml";
        public const string ReturnRequestFileName = "ReturnRequest.xml";
        /// <summary>
        /// These strings name the licence actions, from here through Repair.
        /// </summary>
        public const string ReturnStandAlone = "Return";
        public const string Activate = "Activate";
        public const string Borrow = "Borrow";
        public const string ReturnNetwork = "Return network";
        public const string GenerateManualReturn = "Generate manual return";
        public const string GenerateManualActivate = "Generate manual activate";
        public const string ProcessManualReturn = "Process manual return";
        public const string ProcessManualActivate = "Process manual activate";
        public const string Repair = "Repair";
        public const string OK = "ok";
        /// <summary>
        /// Colours are given as #RRGGBB hex strings.
        /// </summary>
        public const string MagiRed = "#DC2933";
        public const string MagiBlue = "#014786";
    }
}
