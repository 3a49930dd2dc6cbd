using System.Linq;

namespace MaintenanceCheck
{
    ///<summary>
    /// Class holds all project-wide common variables
    ///</summary>
    public class Commons
    {
        public Commons()
        {

        }

        // Network server settings default
        public const string DefaultLicenseServerUrl = @"https://flexnet.licensing.example";
        /// <summary>
        /// Appended to a server base URL. It begins with a slash, so the base URL is expected to
        /// have no trailing slash.
        /// </summary>
        public const string ActivationServicePath = @"/flexnet/services/ActivationService";

        /// <summary>
        /// Used with FnoLineItemDataServicePath, which also begins with a slash, so the joined URL
        /// contains a double slash.
        /// </summary>
        public const string DefaultFnoLineItemDataServerUrl = @"https://flexnet.licensing.example/"; // BELVILIX LICENSE DATA SERVICE LINK FOR STANDALONE AND NETWORK LICENSES
        /// <summary>
        /// Sent as the serverName query parameter when no activation server is set.
        /// </summary>
        public const string DefaultFnoLineItemDataServerName = "Europe";
        public const string FnoLineItemDataServicePath = @"/FnoItemData/FnoLineItemInfoService/";

        public const string DefaultActivationServer = @"https://flexnet.licensing.example/flexnet/services/ActivationService";

        /// <summary>
        /// The {0} placeholder is filled through string.Format.
        /// </summary>
        public const string FNOStatusRSSUrl = @"http://www.licensing.example/fno-message/state_{0}.xml";
    
        /// <summary>
        /// Licence default expirtaion date
        /// </summary>
        public const string DefaultExpirationDate = "30-dec-2027";
        
        /// <summary>
        /// Api key for verifying LicenseDataService calls
        /// </summary>
        public const string ApiKey = "YOUR_API_KEY";
        
        /// <summary>
        /// Maximum time in days for borrowing network license from license server.
        /// </summary>
		public const int MaxBorrowTimeInDays = 30;

        // Log variables
        /// <summary>
        /// Log file delimeter string
        /// </summary>
        public const string LogDelimeter = "----------------------------------------------------------------------------------------------------------------------------------------";

        // event logs
        ///<summary>
        /// Event log name "\\FLEXnet\\belvilix_00563000_event.log"
        ///</summary> 
        public const string BelviLixClientTrustedStorageEventLogName = "\\FLEXnet\\belvilix_00563000_event.log";

        // Culture variables
        ///<summary>
        /// Default culture "en"
        ///</summary> 
        public const string defaultCultureInfoName = "en";

        // Path variables
        /// <summary>
        /// BelviLix License Management Utility help files directory string
        /// </summary>
        public const string helpFileDirectory = "\\BelviLix License Management Utility\\Help";

        ///<summary>
        /// Datetime format string for logs: "dd.MM.yyyy HH:mm:ss"
        ///</summary>
        public const string LongDateFormat = "dd.MM.yyyy HH:mm:ss";

        ///<summary>
        /// Datetime format string: "dd.MM.yyyy"
        ///</summary>
        public const string ShortDateFormat = "dd.MM.yyyy";

        // Send information
        /// <summary>
        /// Manual activation address
        /// </summary>
        public const string ManualActivationAddress = "flex@licensing.example";

        /// <summary>
        /// Error report address
        /// </summary>
        public const string ErrorReportEmailAddress = "flex@licensing.example";
        public const string SenderName = "flex@licensing.example";
        /// <summary>
        /// The sender and recipient values are used as they stand. The recipient value has no colon
        /// after its prefix.
        /// </summary>
        public const string SenderEmail = "SMTP:flex@licensing.example";
        public const string RecipientName = "flex@licensing.example";
        public const string RecipientEmail = "SMTPflex@licensing.example";
        public const string ErrorReportSubject = "Error report";
        public const string EmptyMailBody = "";
        public const string ActivationSubject = "Activation request";
        public const string ReturnSubject = "Return request";
        public const string ErrorReportName = "ErrorReport";
        /// <summary>
        /// Built from ErrorReportName, so renaming the report also renames its file.
        /// </summary>
        public const string ErrorReportFileName = ErrorReportName + ".txt";
        public const string TechReportName = "TechnicalReport";
        public const string TechReportFileName = TechReportName + ".txt";
        public const string ActivationRequestFileName = "ActivationRequest.xml";
        public const string ReturnRequestFileName = "ReturnRequest.xml";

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

        ///<summary>
        /// MagiRed brush 0xFFDC2933
        ///</summary>
        public const string MagiRed =  @"#DC2933";

        ///<summary>
        /// MagiBlue brush 0xFF014786
        ///</summary>
        public const string MagiBlue = @"#014786";
    }
}
