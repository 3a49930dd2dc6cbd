namespace LicenseManagementUtility.Properties
{
    /// <summary>
    /// The program's strings, read from Resources.resx.
    /// Public: MaintenanceCheck builds it with the licence models whose labels it holds (LicenseState), and this program reads it there.
    /// </summary>
    public class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new global::System.Resources.ResourceManager("LicenseManagementUtility.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        public static global::System.Globalization.CultureInfo Culture { get; set; }

        public static string Activated => ResourceManager.GetString("Activated", Culture);
        public static string ActivatedElsewhere => ResourceManager.GetString("ActivatedElsewhere", Culture);
        public static string ActivatedElsewhereExpired => ResourceManager.GetString("ActivatedElsewhereExpired", Culture);
        public static string ActivatedElsewhereExpiredTT => ResourceManager.GetString("ActivatedElsewhereExpiredTT", Culture);
        public static string ActivatedElsewhereTT => ResourceManager.GetString("ActivatedElsewhereTT", Culture);
        public static string ActivatedLicensesListInitializationFailed => ResourceManager.GetString("ActivatedLicensesListInitializationFailed", Culture);
        public static string ActivatedLocallyExpired => ResourceManager.GetString("ActivatedLocallyExpired", Culture);
        public static string ActivatedLocallyReturnedInServer => ResourceManager.GetString("ActivatedLocallyReturnedInServer", Culture);
        public static string ActivatedLocallyReturnedInServerTT => ResourceManager.GetString("ActivatedLocallyReturnedInServerTT", Culture);
        public static string ActivatedObsolete => ResourceManager.GetString("ActivatedObsolete", Culture);
        public static string ActivatedObsoleteDeprecated => ResourceManager.GetString("ActivatedObsoleteDeprecated", Culture);
        public static string ActivatedObsoleteDeprecatedTT => ResourceManager.GetString("ActivatedObsoleteDeprecatedTT", Culture);
        public static string ActivatedObsoleteTT => ResourceManager.GetString("ActivatedObsoleteTT", Culture);
        public static string ActivatedObsoleteUpgradeable => ResourceManager.GetString("ActivatedObsoleteUpgradeable", Culture);
        public static string ActivatedObsoleteUpgradeableTT => ResourceManager.GetString("ActivatedObsoleteUpgradeableTT", Culture);
        public static string ActivatedObsoleteUpliftable => ResourceManager.GetString("ActivatedObsoleteUpliftable", Culture);
        public static string ActivatedObsoleteUpliftableTT => ResourceManager.GetString("ActivatedObsoleteUpliftableTT", Culture);
        public static string ActivatedProduct => ResourceManager.GetString("ActivatedProduct", Culture);
        public static string ActivatedTT => ResourceManager.GetString("ActivatedTT", Culture);
        public static string ActivatedTTLocallyExpired => ResourceManager.GetString("ActivatedTTLocallyExpired", Culture);
        public static string ActivateProduct => ResourceManager.GetString("ActivateProduct", Culture);
        public static string ActivationApplicationInitFailed => ResourceManager.GetString("ActivationApplicationInitFailed", Culture);
        public static string ActivationFailed => ResourceManager.GetString("ActivationFailed", Culture);
        public static string ActivationFailedUnkownError => ResourceManager.GetString("ActivationFailedUnkownError", Culture);
        public static string ActivationIDAlreadyAdded => ResourceManager.GetString("ActivationIDAlreadyAdded", Culture);
        public static string ActivationIDIsEmpty => ResourceManager.GetString("ActivationIDIsEmpty", Culture);
        public static string ActivationInProgress => ResourceManager.GetString("ActivationInProgress", Culture);
        public static string ActivationServiceInstallationFailed => ResourceManager.GetString("ActivationServiceInstallationFailed", Culture);
        public static string ActivationSuccessful => ResourceManager.GetString("ActivationSuccessful", Culture);
        public static string BelviLixLicenseManagementUtility => ResourceManager.GetString("BelviLixLicenseManagementUtility", Culture);
        public static string Borrowable => ResourceManager.GetString("Borrowable", Culture);
        public static string BorrowableTT => ResourceManager.GetString("BorrowableTT", Culture);
        public static string Borrowed => ResourceManager.GetString("Borrowed", Culture);
        public static string BorrowedProduct => ResourceManager.GetString("BorrowedProduct", Culture);
        public static string BorrowedTT => ResourceManager.GetString("BorrowedTT", Culture);
        public static string BorrowFailed => ResourceManager.GetString("BorrowFailed", Culture);
        public static string Borrowing => ResourceManager.GetString("Borrowing", Culture);
        public static string BorrowProduct => ResourceManager.GetString("BorrowProduct", Culture);
        public static string Broken => ResourceManager.GetString("Broken", Culture);
        public static string BrokenTT => ResourceManager.GetString("BrokenTT", Culture);
        public static string CannotActivateNetworkLicense => ResourceManager.GetString("CannotActivateNetworkLicense", Culture);
        public static string CannotOpenClipboard => ResourceManager.GetString("CannotOpenClipboard", Culture);
        public static string CantConnectToLicenseServerError => ResourceManager.GetString("CantConnectToLicenseServerError", Culture);
        public static string CantEmailErrorReport => ResourceManager.GetString("CantEmailErrorReport", Culture);
        public static string CantMakeErrorReport => ResourceManager.GetString("CantMakeErrorReport", Culture);
        public static string CantSendQueryToLLIS => ResourceManager.GetString("CantSendQueryToLLIS", Culture);
        public static string CantSendReportEmail => ResourceManager.GetString("CantSendReportEmail", Culture);
        public static string CheckActivationID => ResourceManager.GetString("CheckActivationID", Culture);
        public static string CleaningDone => ResourceManager.GetString("CleaningDone", Culture);
        public static string ConnectingToServer => ResourceManager.GetString("ConnectingToServer", Culture);
        public static string ConnectionOK => ResourceManager.GetString("ConnectionOK", Culture);
        public static string ConnectionToLocalLicenseInformationServiceFailed => ResourceManager.GetString("ConnectionToLocalLicenseInformationServiceFailed", Culture);
        public static string DeployedActivatable => ResourceManager.GetString("DeployedActivatable", Culture);
        public static string DeployedActivatableTT => ResourceManager.GetString("DeployedActivatableTT", Culture);
        public static string DeployedUpgradeable => ResourceManager.GetString("DeployedUpgradeable", Culture);
        public static string DeployedUpgradeableTT => ResourceManager.GetString("DeployedUpgradeableTT", Culture);
        public static string Disabled => ResourceManager.GetString("Disabled", Culture);
        public static string DisabledTT => ResourceManager.GetString("DisabledTT", Culture);
        public static string EmptyValue => ResourceManager.GetString("EmptyValue", Culture);
        public static string Enabled => ResourceManager.GetString("Enabled", Culture);
        public static string EnabledTT => ResourceManager.GetString("EnabledTT", Culture);
        public static string ErrorDetails => ResourceManager.GetString("ErrorDetails", Culture);
        public static string ExpirationDate => ResourceManager.GetString("ExpirationDate", Culture);
        public static string Expired => ResourceManager.GetString("Expired", Culture);
        public static string ExpiredTT => ResourceManager.GetString("ExpiredTT", Culture);
        public static string GeneratingManualActivationRequestFailed => ResourceManager.GetString("GeneratingManualActivationRequestFailed", Culture);
        public static string GeneratingManualReturnRequestFailed => ResourceManager.GetString("GeneratingManualReturnRequestFailed", Culture);
        public static string GetTrustedStorageContentFailed => ResourceManager.GetString("GetTrustedStorageContentFailed", Culture);
        public static string InstallationFailure => ResourceManager.GetString("InstallationFailure", Culture);
        public static string LatestReturnDateIs => ResourceManager.GetString("LatestReturnDateIs", Culture);
        public static string LicenseActivatedReturn => ResourceManager.GetString("LicenseActivatedReturn", Culture);
        public static string LicenseCanBeReturnedNoReturnServer => ResourceManager.GetString("LicenseCanBeReturnedNoReturnServer", Culture);
        public static string LicenseDoesNotExist => ResourceManager.GetString("LicenseDoesNotExist", Culture);
        public static string LicenseRequestFiles => ResourceManager.GetString("LicenseRequestFiles", Culture);
        public static string LicenseResponseFiles => ResourceManager.GetString("LicenseResponseFiles", Culture);
        public static string LicenseUpgradeAvailable => ResourceManager.GetString("LicenseUpgradeAvailable", Culture);
        public static string LicenseUpliftAvailable => ResourceManager.GetString("LicenseUpliftAvailable", Culture);
        public static string LLISAddressIsEmpty => ResourceManager.GetString("LLISAddressIsEmpty", Culture);
        public static string LLISPortIsZero => ResourceManager.GetString("LLISPortIsZero", Culture);
        public static string LMUInitFailed => ResourceManager.GetString("LMUInitFailed", Culture);
        public static string NetworkLicenseListInitializationFailed => ResourceManager.GetString("NetworkLicenseListInitializationFailed", Culture);
        public static string NoConnectionTo => ResourceManager.GetString("NoConnectionTo", Culture);
        public static string NoConnectionToBelviLixLicenseInfoServer => ResourceManager.GetString("NoConnectionToBelviLixLicenseInfoServer", Culture);
        public static string NoConnectionTOLLIS => ResourceManager.GetString("NoConnectionTOLLIS", Culture);
        public static string NoConnectionToNetworkLicenseServer => ResourceManager.GetString("NoConnectionToNetworkLicenseServer", Culture);
        public static string NoDNSInfo => ResourceManager.GetString("NoDNSInfo", Culture);
        public static string NoEmailRecipient => ResourceManager.GetString("NoEmailRecipient", Culture);
        public static string NoResponseFromLLIS => ResourceManager.GetString("NoResponseFromLLIS", Culture);
        public static string NotBorrowable => ResourceManager.GetString("NotBorrowable", Culture);
        public static string NotBorrowableTT => ResourceManager.GetString("NotBorrowableTT", Culture);
        public static string NothingSelected => ResourceManager.GetString("NothingSelected", Culture);
        public static string NotTested => ResourceManager.GetString("NotTested", Culture);
        public static string Obsolete => ResourceManager.GetString("Obsolete", Culture);
        public static string ObsoleteTT => ResourceManager.GetString("ObsoleteTT", Culture);
        public static string ObsoleteUpgradeable => ResourceManager.GetString("ObsoleteUpgradeable", Culture);
        public static string ObsoleteUpgradeableTT => ResourceManager.GetString("ObsoleteUpgradeableTT", Culture);
        public static string ObsoleteUpliftable => ResourceManager.GetString("ObsoleteUpliftable", Culture);
        public static string ObsoleteUpliftableTT => ResourceManager.GetString("ObsoleteUpliftableTT", Culture);
        public static string ParentActivated => ResourceManager.GetString("ParentActivated", Culture);
        public static string ParentActivatedTT => ResourceManager.GetString("ParentActivatedTT", Culture);
        public static string Permanent => ResourceManager.GetString("Permanent", Culture);
        public static string ProcessingManualActivationRequestFailed => ResourceManager.GetString("ProcessingManualActivationRequestFailed", Culture);
        public static string ProcessingManualReturnRequestFailed => ResourceManager.GetString("ProcessingManualReturnRequestFailed", Culture);
        public static string RemovedProduct => ResourceManager.GetString("RemovedProduct", Culture);
        public static string RemoveFailed => ResourceManager.GetString("RemoveFailed", Culture);
        public static string RemoveProduct => ResourceManager.GetString("RemoveProduct", Culture);
        public static string RepairDone => ResourceManager.GetString("RepairDone", Culture);
        public static string ReportFiles => ResourceManager.GetString("ReportFiles", Culture);
        public static string ReturnApplicationInitFailed => ResourceManager.GetString("ReturnApplicationInitFailed", Culture);
        public static string ReturnDate => ResourceManager.GetString("ReturnDate", Culture);
        public static string ReturnDateCantBeInPast => ResourceManager.GetString("ReturnDateCantBeInPast", Culture);
        public static string ReturnedProduct => ResourceManager.GetString("ReturnedProduct", Culture);
        public static string ReturnFailed => ResourceManager.GetString("ReturnFailed", Culture);
        public static string Returning => ResourceManager.GetString("Returning", Culture);
        public static string ReturningNetworkLicense => ResourceManager.GetString("ReturningNetworkLicense", Culture);
        public static string ReturnProduct => ResourceManager.GetString("ReturnProduct", Culture);
        public static string ReturnSuccessful => ResourceManager.GetString("ReturnSuccessful", Culture);
        public static string SelectActivationID => ResourceManager.GetString("SelectActivationID", Culture);
        public static string SelectProduct => ResourceManager.GetString("SelectProduct", Culture);
        public static string SelectProductToActivate => ResourceManager.GetString("SelectProductToActivate", Culture);
        public static string SelectProductToBorrow => ResourceManager.GetString("SelectProductToBorrow", Culture);
        public static string SelectProductToRemove => ResourceManager.GetString("SelectProductToRemove", Culture);
        public static string SelectProductToReturn => ResourceManager.GetString("SelectProductToReturn", Culture);
        public static string ServerAddressCannotBeEmpty => ResourceManager.GetString("ServerAddressCannotBeEmpty", Culture);
        public static string StandAloneLicensesDoesNotWorkInVirtualMachine => ResourceManager.GetString("StandAloneLicensesDoesNotWorkInVirtualMachine", Culture);
        public static string Unidentified => ResourceManager.GetString("Unidentified", Culture);
        public static string UnidentifiedTT => ResourceManager.GetString("UnidentifiedTT", Culture);
        public static string Unknown => ResourceManager.GetString("Unknown", Culture);
        public static string UnknownTT => ResourceManager.GetString("UnknownTT", Culture);
        public static string UpgradeableLicensesMessage => ResourceManager.GetString("UpgradeableLicensesMessage", Culture);
        public static string UpgradeInProgress => ResourceManager.GetString("UpgradeInProgress", Culture);
        public static string UpgradeMessage1 => ResourceManager.GetString("UpgradeMessage1", Culture);
        public static string UpgradeMessage2 => ResourceManager.GetString("UpgradeMessage2", Culture);
        public static string UpgradeMessage3 => ResourceManager.GetString("UpgradeMessage3", Culture);
        public static string UpgradeSuccessful => ResourceManager.GetString("UpgradeSuccessful", Culture);
        public static string UpliftableLicensesMessage => ResourceManager.GetString("UpliftableLicensesMessage", Culture);
        public static string WrongLicenseModel => ResourceManager.GetString("WrongLicenseModel", Culture);
    }
}
