namespace LicenseManagementUtility.Properties
{
    /// <summary>
    /// The program's strings, read from Resources.resx.
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new global::System.Resources.ResourceManager("LicenseManagementUtility.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string Activated => ResourceManager.GetString("Activated", Culture);
        internal static string ActivatedElsewhere => ResourceManager.GetString("ActivatedElsewhere", Culture);
        internal static string ActivatedElsewhereExpired => ResourceManager.GetString("ActivatedElsewhereExpired", Culture);
        internal static string ActivatedElsewhereExpiredTT => ResourceManager.GetString("ActivatedElsewhereExpiredTT", Culture);
        internal static string ActivatedElsewhereTT => ResourceManager.GetString("ActivatedElsewhereTT", Culture);
        internal static string ActivatedLicensesListInitializationFailed => ResourceManager.GetString("ActivatedLicensesListInitializationFailed", Culture);
        internal static string ActivatedLocallyExpired => ResourceManager.GetString("ActivatedLocallyExpired", Culture);
        internal static string ActivatedLocallyReturnedInServer => ResourceManager.GetString("ActivatedLocallyReturnedInServer", Culture);
        internal static string ActivatedLocallyReturnedInServerTT => ResourceManager.GetString("ActivatedLocallyReturnedInServerTT", Culture);
        internal static string ActivatedObsolete => ResourceManager.GetString("ActivatedObsolete", Culture);
        internal static string ActivatedObsoleteDeprecated => ResourceManager.GetString("ActivatedObsoleteDeprecated", Culture);
        internal static string ActivatedObsoleteDeprecatedTT => ResourceManager.GetString("ActivatedObsoleteDeprecatedTT", Culture);
        internal static string ActivatedObsoleteTT => ResourceManager.GetString("ActivatedObsoleteTT", Culture);
        internal static string ActivatedObsoleteUpgradeable => ResourceManager.GetString("ActivatedObsoleteUpgradeable", Culture);
        internal static string ActivatedObsoleteUpgradeableTT => ResourceManager.GetString("ActivatedObsoleteUpgradeableTT", Culture);
        internal static string ActivatedObsoleteUpliftable => ResourceManager.GetString("ActivatedObsoleteUpliftable", Culture);
        internal static string ActivatedObsoleteUpliftableTT => ResourceManager.GetString("ActivatedObsoleteUpliftableTT", Culture);
        internal static string ActivatedProduct => ResourceManager.GetString("ActivatedProduct", Culture);
        internal static string ActivatedTT => ResourceManager.GetString("ActivatedTT", Culture);
        internal static string ActivatedTTLocallyExpired => ResourceManager.GetString("ActivatedTTLocallyExpired", Culture);
        internal static string ActivateProduct => ResourceManager.GetString("ActivateProduct", Culture);
        internal static string ActivationApplicationInitFailed => ResourceManager.GetString("ActivationApplicationInitFailed", Culture);
        internal static string ActivationFailed => ResourceManager.GetString("ActivationFailed", Culture);
        internal static string ActivationFailedUnkownError => ResourceManager.GetString("ActivationFailedUnkownError", Culture);
        internal static string ActivationIDAlreadyAdded => ResourceManager.GetString("ActivationIDAlreadyAdded", Culture);
        internal static string ActivationIDIsEmpty => ResourceManager.GetString("ActivationIDIsEmpty", Culture);
        internal static string ActivationInProgress => ResourceManager.GetString("ActivationInProgress", Culture);
        internal static string ActivationServiceInstallationFailed => ResourceManager.GetString("ActivationServiceInstallationFailed", Culture);
        internal static string ActivationSuccessful => ResourceManager.GetString("ActivationSuccessful", Culture);
        internal static string BelviLixLicenseManagementUtility => ResourceManager.GetString("BelviLixLicenseManagementUtility", Culture);
        internal static string Borrowable => ResourceManager.GetString("Borrowable", Culture);
        internal static string BorrowableTT => ResourceManager.GetString("BorrowableTT", Culture);
        internal static string Borrowed => ResourceManager.GetString("Borrowed", Culture);
        internal static string BorrowedProduct => ResourceManager.GetString("BorrowedProduct", Culture);
        internal static string BorrowedTT => ResourceManager.GetString("BorrowedTT", Culture);
        internal static string BorrowFailed => ResourceManager.GetString("BorrowFailed", Culture);
        internal static string Borrowing => ResourceManager.GetString("Borrowing", Culture);
        internal static string BorrowProduct => ResourceManager.GetString("BorrowProduct", Culture);
        internal static string Broken => ResourceManager.GetString("Broken", Culture);
        internal static string BrokenTT => ResourceManager.GetString("BrokenTT", Culture);
        internal static string CannotActivateNetworkLicense => ResourceManager.GetString("CannotActivateNetworkLicense", Culture);
        internal static string CannotOpenClipboard => ResourceManager.GetString("CannotOpenClipboard", Culture);
        internal static string CantConnectToLicenseServerError => ResourceManager.GetString("CantConnectToLicenseServerError", Culture);
        internal static string CantEmailErrorReport => ResourceManager.GetString("CantEmailErrorReport", Culture);
        internal static string CantMakeErrorReport => ResourceManager.GetString("CantMakeErrorReport", Culture);
        internal static string CantSendQueryToLLIS => ResourceManager.GetString("CantSendQueryToLLIS", Culture);
        internal static string CantSendReportEmail => ResourceManager.GetString("CantSendReportEmail", Culture);
        internal static string CheckActivationID => ResourceManager.GetString("CheckActivationID", Culture);
        internal static string CleaningDone => ResourceManager.GetString("CleaningDone", Culture);
        internal static string ConnectingToServer => ResourceManager.GetString("ConnectingToServer", Culture);
        internal static string ConnectionOK => ResourceManager.GetString("ConnectionOK", Culture);
        internal static string ConnectionToLocalLicenseInformationServiceFailed => ResourceManager.GetString("ConnectionToLocalLicenseInformationServiceFailed", Culture);
        internal static string DeployedActivatable => ResourceManager.GetString("DeployedActivatable", Culture);
        internal static string DeployedActivatableTT => ResourceManager.GetString("DeployedActivatableTT", Culture);
        internal static string Disabled => ResourceManager.GetString("Disabled", Culture);
        internal static string DisabledTT => ResourceManager.GetString("DisabledTT", Culture);
        internal static string EmptyValue => ResourceManager.GetString("EmptyValue", Culture);
        internal static string Enabled => ResourceManager.GetString("Enabled", Culture);
        internal static string EnabledTT => ResourceManager.GetString("EnabledTT", Culture);
        internal static string ErrorDetails => ResourceManager.GetString("ErrorDetails", Culture);
        internal static string ExpirationDate => ResourceManager.GetString("ExpirationDate", Culture);
        internal static string Expired => ResourceManager.GetString("Expired", Culture);
        internal static string ExpiredTT => ResourceManager.GetString("ExpiredTT", Culture);
        internal static string GeneratingManualActivationRequestFailed => ResourceManager.GetString("GeneratingManualActivationRequestFailed", Culture);
        internal static string GeneratingManualReturnRequestFailed => ResourceManager.GetString("GeneratingManualReturnRequestFailed", Culture);
        internal static string GetTrustedStorageContentFailed => ResourceManager.GetString("GetTrustedStorageContentFailed", Culture);
        internal static string InstallationFailure => ResourceManager.GetString("InstallationFailure", Culture);
        internal static string LatestReturnDateIs => ResourceManager.GetString("LatestReturnDateIs", Culture);
        internal static string LicenseActivatedReturn => ResourceManager.GetString("LicenseActivatedReturn", Culture);
        internal static string LicenseCanBeReturnedNoReturnServer => ResourceManager.GetString("LicenseCanBeReturnedNoReturnServer", Culture);
        internal static string LicenseDoesNotExist => ResourceManager.GetString("LicenseDoesNotExist", Culture);
        internal static string LicenseRequestFiles => ResourceManager.GetString("LicenseRequestFiles", Culture);
        internal static string LicenseResponseFiles => ResourceManager.GetString("LicenseResponseFiles", Culture);
        internal static string LicenseUpgradeAvailable => ResourceManager.GetString("LicenseUpgradeAvailable", Culture);
        internal static string LicenseUpliftAvailable => ResourceManager.GetString("LicenseUpliftAvailable", Culture);
        internal static string LLISAddressIsEmpty => ResourceManager.GetString("LLISAddressIsEmpty", Culture);
        internal static string LLISPortIsZero => ResourceManager.GetString("LLISPortIsZero", Culture);
        internal static string LMUInitFailed => ResourceManager.GetString("LMUInitFailed", Culture);
        internal static string NetworkLicenseListInitializationFailed => ResourceManager.GetString("NetworkLicenseListInitializationFailed", Culture);
        internal static string NoConnectionTo => ResourceManager.GetString("NoConnectionTo", Culture);
        internal static string NoConnectionToBelviLixLicenseInfoServer => ResourceManager.GetString("NoConnectionToBelviLixLicenseInfoServer", Culture);
        internal static string NoConnectionTOLLIS => ResourceManager.GetString("NoConnectionTOLLIS", Culture);
        internal static string NoConnectionToNetworkLicenseServer => ResourceManager.GetString("NoConnectionToNetworkLicenseServer", Culture);
        internal static string NoDNSInfo => ResourceManager.GetString("NoDNSInfo", Culture);
        internal static string NoEmailRecipient => ResourceManager.GetString("NoEmailRecipient", Culture);
        internal static string NoResponseFromLLIS => ResourceManager.GetString("NoResponseFromLLIS", Culture);
        internal static string NotBorrowable => ResourceManager.GetString("NotBorrowable", Culture);
        internal static string NotBorrowableTT => ResourceManager.GetString("NotBorrowableTT", Culture);
        internal static string NothingSelected => ResourceManager.GetString("NothingSelected", Culture);
        internal static string NotTested => ResourceManager.GetString("NotTested", Culture);
        internal static string Obsolete => ResourceManager.GetString("Obsolete", Culture);
        internal static string ObsoleteTT => ResourceManager.GetString("ObsoleteTT", Culture);
        internal static string ObsoleteUpgradeable => ResourceManager.GetString("ObsoleteUpgradeable", Culture);
        internal static string ObsoleteUpgradeableTT => ResourceManager.GetString("ObsoleteUpgradeableTT", Culture);
        internal static string ObsoleteUpliftable => ResourceManager.GetString("ObsoleteUpliftable", Culture);
        internal static string ObsoleteUpliftableTT => ResourceManager.GetString("ObsoleteUpliftableTT", Culture);
        internal static string ParentActivated => ResourceManager.GetString("ParentActivated", Culture);
        internal static string ParentActivatedTT => ResourceManager.GetString("ParentActivatedTT", Culture);
        internal static string Permanent => ResourceManager.GetString("Permanent", Culture);
        internal static string ProcessingManualActivationRequestFailed => ResourceManager.GetString("ProcessingManualActivationRequestFailed", Culture);
        internal static string ProcessingManualReturnRequestFailed => ResourceManager.GetString("ProcessingManualReturnRequestFailed", Culture);
        internal static string RemovedProduct => ResourceManager.GetString("RemovedProduct", Culture);
        internal static string RemoveFailed => ResourceManager.GetString("RemoveFailed", Culture);
        internal static string RemoveProduct => ResourceManager.GetString("RemoveProduct", Culture);
        internal static string RepairDone => ResourceManager.GetString("RepairDone", Culture);
        internal static string ReportFiles => ResourceManager.GetString("ReportFiles", Culture);
        internal static string ReturnApplicationInitFailed => ResourceManager.GetString("ReturnApplicationInitFailed", Culture);
        internal static string ReturnDate => ResourceManager.GetString("ReturnDate", Culture);
        internal static string ReturnDateCantBeInPast => ResourceManager.GetString("ReturnDateCantBeInPast", Culture);
        internal static string ReturnedProduct => ResourceManager.GetString("ReturnedProduct", Culture);
        internal static string ReturnFailed => ResourceManager.GetString("ReturnFailed", Culture);
        internal static string Returning => ResourceManager.GetString("Returning", Culture);
        internal static string ReturningNetworkLicense => ResourceManager.GetString("ReturningNetworkLicense", Culture);
        internal static string ReturnProduct => ResourceManager.GetString("ReturnProduct", Culture);
        internal static string ReturnSuccessful => ResourceManager.GetString("ReturnSuccessful", Culture);
        internal static string SelectActivationID => ResourceManager.GetString("SelectActivationID", Culture);
        internal static string SelectProduct => ResourceManager.GetString("SelectProduct", Culture);
        internal static string SelectProductToActivate => ResourceManager.GetString("SelectProductToActivate", Culture);
        internal static string SelectProductToBorrow => ResourceManager.GetString("SelectProductToBorrow", Culture);
        internal static string SelectProductToRemove => ResourceManager.GetString("SelectProductToRemove", Culture);
        internal static string SelectProductToReturn => ResourceManager.GetString("SelectProductToReturn", Culture);
        internal static string ServerAddressCannotBeEmpty => ResourceManager.GetString("ServerAddressCannotBeEmpty", Culture);
        internal static string StandAloneLicensesDoesNotWorkInVirtualMachine => ResourceManager.GetString("StandAloneLicensesDoesNotWorkInVirtualMachine", Culture);
        internal static string Unidentified => ResourceManager.GetString("Unidentified", Culture);
        internal static string UnidentifiedTT => ResourceManager.GetString("UnidentifiedTT", Culture);
        internal static string Unknown => ResourceManager.GetString("Unknown", Culture);
        internal static string UnknownTT => ResourceManager.GetString("UnknownTT", Culture);
        internal static string UpgradeableLicensesMessage => ResourceManager.GetString("UpgradeableLicensesMessage", Culture);
        internal static string UpgradeInProgress => ResourceManager.GetString("UpgradeInProgress", Culture);
        internal static string UpgradeMessage1 => ResourceManager.GetString("UpgradeMessage1", Culture);
        internal static string UpgradeMessage2 => ResourceManager.GetString("UpgradeMessage2", Culture);
        internal static string UpgradeMessage3 => ResourceManager.GetString("UpgradeMessage3", Culture);
        internal static string UpgradeSuccessful => ResourceManager.GetString("UpgradeSuccessful", Culture);
        internal static string UpliftableLicensesMessage => ResourceManager.GetString("UpliftableLicensesMessage", Culture);
        internal static string WrongLicenseModel => ResourceManager.GetString("WrongLicenseModel", Culture);
    }
}
