using System.Runtime.InteropServices;
using System.ComponentModel;

namespace MaintenanceCheck.Flexnet
{
    /// <summary>
    /// This structure holds the major, minor and system error code for activation library.
    /// The enum ActivationError is the major error code, to resolve minor and system code
    /// you need to appeal to the http://flexerasoftware.com/ and look the up in the IDF files.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
	public struct ActivationError
	{
		/// <summary>
		/// Major error number returned from activation library.
		/// If the value is success you can call GetStoredResponse or retrieve license information.
		/// If the value is error, the nsMinorErrorNo maybe populated.
		/// </summary>
		public ActivationErrors majorError;
   
		/// <summary>
		/// Minor error number returned from activation library.
		/// </summary>
        public uint minorErrorNo;
       
        /// <summary>
		/// System error number returned from activation library.
		/// </summary>
        public uint systemErrorNo;
	}

    #region Activation Error Codes
    /// <summary>
    /// The major error code returned from the activation library
    /// </summary>
	public enum ActivationErrors : uint
	{
		/// <summary>
		/// Base error code as defined in the activation library
		/// </summary>
        baseError = 50000,

        /// <summary>
        /// Error caused by an invalid parameter in the function.
        /// </summary>
        [Description("Error caused by an invalid parameter in the function.")]        
        badParameter,

        /// <summary>
        /// Insufficient memory.
        /// </summary>
        [Description("Insufficient memory.")] 
        cantMalloc,

        /// <summary>
        /// This is an internal error.
        /// </summary>
        [Description("This is an internal error.")] 
        openError,

        /// <summary>
        /// This is an internal error.
        /// </summary>
        [Description("This is an internal error.")] 
        closeError,
  
        /// <summary>
        /// Initialization of API failed.
        /// </summary>
        [Description("Initialization of API failed.")] 
        initFailed,

        /// <summary>
        /// Generate activation request failed.
        /// </summary>
        [Description("Generate activation request failed.")] 
        activationRequestFailed,

        /// <summary>
        /// Generate return request failed.
        /// </summary>
        [Description("Generate return request failed.")] 
        returnRequestFailed,

        /// <summary>
        /// Generate repair request failed.
        /// </summary.
        [Description("Generate repair request failed.")] 
        repairRequestFailed,

        /// <summary>
        /// Error when deleting a fulfillment record.
        /// </summary.
        [Description("Error when deleting a fulfillment record.")] 
        deleteFailed = 50010,

        /// <summary>
        /// No matching fulfillment record.
        /// </summary.
        [Description("No matching fulfillment record.")] 
        cantFind,

        /// <summary>
        /// Corrupt or incomplete trusted storage or ASR.
        /// </summary.
        [Description("Corrupt or incomplete trusted storage or ASR.")] 
        internalError,

		/// <summary>
		/// Invalid index parameter in API function that requires an index value.
		/// </summary.
        [Description("Invalid index parameter in API function that requires an index value.")]
        invalidIndex = 50014,

        /// <summary>
        /// Specified ASR not found.
        /// </summary.
        [Description("Specified ASR not found.")] 
        noAsrFound = 50016,

        /// <summary>
        /// Failed to add ASR to trusted storage.
        /// </summary.
        [Description("Failed to add ASR to trusted storage.")] 
        addAsrFailed,

        /// <summary>
        /// Failed to send request or receive a response for an unspecified reason.
        /// </summary.
        [Description("Failed to send request or receive a response for an unspecified reason.")] 
        sendReceiveFailed,

        /// <summary>
        /// Failed to process response for an unspecified reason.
        /// </summary.
        [Description("Failed to process response for an unspecified reason.")] 
        processResponseFailed,

        /// <summary>
        /// Response corrupted.
        /// </summary.
        [Description("Response corrupted.")] 
        unknownResponse,

        /// <summary>
        /// This ASR has been activated. It can only be activated once so this request has been refused.
        /// </summary.
        [Description("This ASR has been activated. It can only be activated once so this request has been refused.")] 
        asrAlreadyActivated,

        /// <summary>
        /// Cannot perform requested action because there is an outstanding short code transaction. Only one
		/// short code transaction for a given alias can be in progress at any one time.
        /// </summary.
        [Description("Cannot perform requested action because there is an outstanding short code transaction. Only one short code transaction for a given alias can be in progress at any one time.")]
        shortCodePending = 50023,

		/// <summary>
		/// Create a short code activation failure
		/// </summary.
		[Description("Create a short code activation failure.")]
        shortCodeActivationFailed,

		/// <summary>
		/// Create a short code repair failure
		/// </summary.
		[Description("Create a short code repair failure.")]
        shortCodeRepairFailed,

		/// <summary>
		/// Create a short code return failure
		/// </summary.
		[Description("Create a short code return failure.")]
        shortCodeReturnFailed,

		/// <summary>
		/// Cancel a short code transaction failure
		/// </summary.
		[Description("Cancel a short code transaction failure.")]
        shortCodeCancelFailed,

		/// <summary>
		/// Error while processing a short code response
		/// </summary.
		[Description("Error while processing a short code response.")] 
        shortCodeResponseFailed,

		/// <summary>
		/// ASR specified in short code function does not support short codes.
		/// Short code ASR specified for use in embedded activation
		/// </summary.
		[Description("ASR specified in short code function does not support short codes.\r\nor\r\nShort code ASR specified for use in embedded activation.")] 
        shortCodeUnsupported,

        /// <summary>
        /// Failed to load trusted storage or specified ASR.
        /// </summary.
        [Description("Failed to load trusted storage or specified ASR.")] 
        loadFailed,

		/// <summary>
		/// Failed to disable fulfillment record in trusted storage.
		/// </summary.
		[Description("Failed to disable fulfillment record in trusted storage.")]
		disableFailed,

        /// <summary>
        /// The connection to the license server or Operations server timed out.
        /// </summary.
        [Description("The connection to the license server or Operations server timed out.")] 
        timedOut,

        /// <summary>
        /// The license server or Operations server did not have enough licenses to satisfy the activation request.
		/// Note that the license server will only provide licenses that can be served from a single fulfillment record.
        /// </summary.
        [Description("The license server or Operations server did not have enough licenses to satisfy the activation request. Note that the license server will only provide licenses that can be served from a single fulfillment record.")] 
        insufficientLIcenses,

        /// <summary>
        /// Server does not support this request type. Normally this occurs when the request is corrupted.
        /// </summary.
        [Description("Server does not support this request type. Normally this occurs when the request is corrupted.")] 
        invalidRequestType,

        /// <summary>
        /// The license server has no fulfillment records that match this request.
        /// </summary.
        [Description("The license server has no fulfillment records that match this request.")] 
        noMatchingFulfillment,

        /// <summary>
        /// The request is invalid.
        /// </summary.
        [Description("The request is invalid.")] 
        invalidRequest,

        /// <summary>
        /// A return request has been sent to a license server that is not the one that served this fulfillment record.
        /// </summary.
        [Description("A return request has been sent to a license server that is not the one that served this fulfillment record.")] 
        returnOutOfChain,

        /// <summary>
        /// Return request rejected because maximum count will be exceeded. The maximum count
		/// records the original number of licenses in a fulfillment record on a license server.
        /// </summary.
        [Description("Return request rejected because maximum count will be exceeded. The maximum count records the original number of licenses in a fulfillment record on a license server.")] 
        maximumCountExceeded,

        /// <summary>
        /// Repair request rejected because the specified number of repairs have already been completed for this fulfillment record.
        /// </summary.
        [Description("Repair request rejected because the specified number of repairs have already been completed for this fulfillment record.")] 
        insufficientRepairCount,

        /// <summary>
        /// Error returned by the Operations server.
        /// </summary.
        [Description("Error returned by the Operations server.")] 
        operationsError,

		/// <summary>
		/// Failed to connect to the license server or Operations server
		/// </summary.
		[Description("Failed to connect to the license server or Operations server.")]
        connectionFailed,

		/// <summary>
		/// Error with SSL Certificate provided
		/// </summary.
		[Description("Error with SSL certificate provided.")] 
        sslError,

        /// <summary>
        /// Return not allowed because it would orphan fulfillment records created from the fulfillment to be returned. 
        /// Avoiding this by specifying a server only requires a new function call
        /// </summary.
        [Description("Return not allowed because it would orphan fulfillment records created from the fulfillment to be returned.")] 
        returnIncomplete,

        /// <summary>
        /// Error occurred during call to flxActCommonRepairLocalTrustedStorage
        /// </summary.
        [Description("Error occurred during call to flxActCommonRepairLocalTrustedStorage.")] 
        localRepair,

		/// <summary>
		/// A FlexEnabled application has requested activation from a license server that uses an earlier version of fulfillment records. 
		/// The application needs to be updated to handle the earlier version number.
		/// </summary>
		[Description("A FlexEnabled application has requested activation from a license server that uses an earlier version of fulfillment records.")]
		unsupportedRequestVersion,

		/// <summary>
		/// A FlexEnabled application has received a response from a license server that contains a fulfillment record that it cannot process. 
		/// The application needs to be updated to be able to handle the version type.
		/// </summary>
		[Description("A FlexEnabled application has received a response from a license server that contains a fulfillment record that it cannot process.")]
		unsupportedResponse,

        /// <summary>
        /// Configuration Error.
        /// </summary>
        [Description("Configuration Error.")]
        configurationError,

        /// <summary>
        /// These members take implicit values, each one more than the member before it, running on
        /// from configurationError. Inserting or reordering members anywhere above shifts every
        /// later code out of line with the library's numbers. Members with explicit values, such as
        /// deleteFailed = 50010, invalidIndex = 50014, noAsrFound = 50016 and shortCodePending =
        /// 50023, restart the count and leave gaps that the library does not map here.
        /// </summary>
        [Description("The requested operation cannot be completed because the fulfillment record has not been specified.")]
        noProductSet,

        /// <summary>
        /// Raised when the TRIAL_PACK_IDS entry in an ASR cannot be loaded or validated.
        /// </summary>
        [Description("An error occurred while attempting to load or validate the TRIAL_PACK_IDS entry in an ASR.")]
        trialPackAsrError,

        [Description("Virtualization Policy mismatch.")]
        virtualizationPolicyMismatch,

        [Description("Virtual Interface Error.")]
        virtualInterface,

        [Description("Failed to generate ServerQuery request.")]
        serverQueryGenReqError,

        [Description("ServerQuery response processing failed.")]
        serverQueryResponseFailedError,

        /// <summary>
        /// The last major code; a value above it has no member and no Description.
        /// </summary>
        [Description("The specified fulfillment record not found.")]
        serverQueryFRNotFoundError,
	}
    #endregion

    #region Activation Modes
    /// <summary>
    /// The trusted storage mode an activation handle is created for.
    /// </summary>
    public enum ActivationModes
    {
        /// <summary>
        /// Both modes need Description attributes, because descriptions are looked up by enum
        /// value.
        /// </summary>
        [Description("Enables activation transactions with client mode trusted storage. Use this mode when creating a handle for an application activation utility.")]
        application,

        [Description("Enables activation transactions with server mode trusted storage. Use this mode when creating a handle for a server activation utility.")]
        server
    }
    #endregion

    #region Fulfillment Types and Status
    /// <summary>
    /// These are the values that will be returned by the activation library. 
    /// </summary>
    public enum Status
    {
        /// <summary>
        /// The order sets the numeric values, starting at error = 0. The numbers must match the
        /// library's status values, so do not reorder.
        /// </summary>
        [Description("Error")]
        error,

        [Description("Success")]
        success,

        [Description("Not set")]
        notSet,

        [Description("Cancelled by caller")]
        cancelledByCaller,

        [Description("Creating request")]
        creatingRequest,

        [Description("Request created")]
        requestCreated,

        [Description("Context created")]
        contextCreated,

        [Description("Connected to remote server")]
        connected,

        [Description("Request Sent")]
        requestSent,

        [Description("Polling for response")]
        polling,

        [Description("Waiting for response")]
        waiting,

        /// <summary>
        /// The last status value.
        /// </summary>
        [Description("Done")]
        done
    }

    /// <summary>
    /// These are the values that will be produced whenReadyToPoll is called in the activation callback interface.
    /// </summary>
    public enum CallbackReturn
    {
        /// <summary>
        /// Return this value when the application is ready to poll for a response
        /// </summary>
        continueRequest,

        /// <summary>
        /// Return this value when application is not ready to poll, caller will
        /// be issue callback again at soon
        /// </summary>
        cancelRequest
    }

    /// <summary>
    /// These are the license fulfillment record types that is returned from the activation library
    /// </summary>
    public enum FulfillmentTypes : uint
    {
        /// <summary>
        /// The order sets the numeric values 0 to 7, which must match the library's fulfillment
        /// type codes. ToString in ProductLicenseSpecification treats anything above
        /// publisherOverdraftActivation as unknown.
        /// </summary>
        [Description("Unknown")]
        unknown,

        [Description("Trial")]
        trial,

        [Description("Short Code")]
        shortCode,

        [Description("Emergency")]
        emergency,

        [Description("Served Activation")]
        servedActivation,

        [Description("Served Overdraft Activation")]
        servedOverdraftActivation,

        [Description("Publisher Activation")]
        publisherActivation,

        /// <summary>
        /// Keep this the highest member, or update the range check in
        /// ProductLicenseSpecification.ToString.
        /// </summary>
        [Description("Publisher Overdraft Activation")]
        publisherOverdraftActivation
    }

    /// <summary>
    /// Trust flags of a fulfillment record.
    /// </summary>
    public enum TrustFlags : uint
    {
        /// <summary>
        /// These are bit flags. A record can carry any combination, so values such as 3, 5 or 6
        /// have no name of their own.
        /// </summary>
        [Description("Not trusted.")]
        untrusted = 0,

        [Description("Restore flag set to trusted")]
        trustRestore = 1,

        [Description("Host flag set to trusted")]
        trustHost = 2,

        [Description("Time trust flag set to trusted")]
        trustTime = 4,

        /// <summary>
        /// The sum of the three trust bits (1 + 2 + 4).
        /// </summary>
        [Description("All the trust flags are set to trusted")]
        fullyTrusted = 7
    }

    /// <summary>
    /// Communication Types
    /// </summary>
    public enum CommunicationTypes
    {
        /// <summary>
        /// Values 0, 1 and 4 are bit-sized. The value 2 is not named here.
        /// </summary>
        none,
        licenseServer,
        /// <summary>
        /// Set explicitly to 4, so the gap at 2 stays if members are added above.
        /// </summary>
        operationsServer = 4
    }

    /// <summary>
    /// When TraceFunc is installed via FNO_SetTraceFunction, these are the possible values
    /// activation library will return
    /// </summary>
    public enum AuxInfoTypes
    {
        /// <summary>
        /// Implicit values 0 to 6 in this order, which must match the values the library passes to
        /// the trace function.
        /// </summary>
        startTcpConnect,
        startSslSocket,
        startSslConnect,
        sentToSocket,
        receivedFromSocket,
        receivedFromServer,
        sentToServer
    }
    #endregion

    #region Installation Codes    
    /// <summary>
    /// The possible values that can be returned by the method GetInstallationCode.
    /// </summary>
    public enum InstallationCodes
    {
        /// <summary>
        /// Zero means no extra information and is not an error.
        /// </summary>
        [Description("There is no additional information about the Activation Service installation.")]
        noExtendedInfo = 0,
        /// <summary>
        /// No extended code: the operation went through.
        /// </summary>
        success = noExtendedInfo,
        /// <summary>
        /// Codes in the 2000s report completed or acceptable outcomes, and codes in the 1000s
        /// report failures. The gap at 2005 has no member.
        /// </summary>
        [Description("The installed driver was older than the new driver so it was upgraded.")]
        upgraded = 2001,
        [Description("The new driver is the same as or older than the installed driver so no upgrade is required")]
        noUpgradeRequired = 2002,
        [Description("There was not a driver on the system so the new one was installed.")]
        installed = 2003,
        [Description("The installed driver has been successfully removed from the system.")]
        uninstalled = 2004,
        [Description("A driver or service is in use and cannot be updated until a reboot, but an acceptable version is installed.")]
        acceptableVersionInstalled = 2006,
        [Description("No more licenses exists, so the directory structure has been removed.")]
        licenseUninstalled = 2007,
        /// <summary>
        /// Failure codes 1001 to 1010 are consecutive. unsupportedOS stands apart at 1100.
        /// </summary>
        [Description("The system requires a reboot to complete the operation.")]
        rebootRequired = 1001,
        [Description("The driver is in use install/uninstall will fail, try shutting down all other apps then try again. Otherwise reboot if it failed this way a second time.")]
        driverInUse = 1002,
        [Description("Failed to copy new driver to system, may not be at source, or cannot copy to destination folder.")]
        cannotCopyDriver = 1003,
        [Description("Unable to delete the driver from disk, might have a share violation or have no access rights.")]
        cannotDeleteDriver = 1004,
        [Description("Failed to start a service/driver that is required.")]
        cannotStart = 1005,
        [Description("Could not stop the current service, either for an upgrade or uninstall. It may be in use, try shutting down all other apps and then try again.  Otherwise reboot if it failed this way a second time.")]
        cannotStop = 1006,
        [Description("Access has been denied to a resource, either a service or a file, or the registry. Administrator privilege is required to resolve this problem.")]
        accessDenied = 1007,
        [Description("The path for the source or destination is invalid (ex: too long or not set)")]
        invalidPath = 1008,
        [Description("The service is disabled and we are unable to restart it. Could be in use. A reboot may resolve this.")]
        serviceDisabled = 1009,
        [Description("The system is in a unrecoverable state left over from a previous uninstall, install, or upgrade.  To successfully run the command you must first reboot, then run it again.")]
        unrecoverableState = 1010,
        /// <summary>
        /// A code with no member here has no Description to show.
        /// </summary>
        [Description("The current OS is not supported.")]
        unsupportedOS = 1100
    }
    #endregion

    #region Initialization
    /// <summary>
    /// The possible values that can be returned by the initialization attempt in the activation library.
    /// </summary>
    public enum InitReturnValues
    {
		/// <summary>Success</summary>        
        [Description("Success")]
        success = 0,

		/// <summary>The activation library was not found at specified path and name</summary>        
        [Description("Activation library was not found at the path and name specified. This is likely to be because the path has been incorrectly specified either in the call to flxActCommonLibraryInit, in the preptool configuration file, or in the libpath environment variable.")]
        notFound,

		/// <summary>The activation library was found, but could not be loaded</summary>        
        [Description("Activation library could not be loaded. This may be because the file could not be opened, or is corrupted in some way.")]
        notLoaded,

		/// <summary>Platform not supported</summary>        
        [Description("The product has been installed on a platform that is not supported.")]
        platformNotSupported,

		/// <summary>Initialization of the activation library failed in a general manner</summary>        
        [Description("Initialization of activation library failed.")]
        initFailed,

		/// <summary>There really isn't enough memory to run activation</summary>        
        [Description("Unable to allocate resources.")]
        allocationFailed,

		/// <summary>The preptool was not run on the application</summary>        
        [Description("This build of the utility has not been processed using the preptool.")]
        preptoolNotUsed,

		/// <summary>The framework has already been initialized</summary>        
        [Description("Activation library has already been loaded.")]
        alreadyLoaded,
        
		/// <summary>Installation Code: The service is not installed</summary>        
        [Description("The licensing service is not installed.")]
        serviceNotInstalled = 20,

		/// <summary>Insufficient rights to talk to service</summary>        
        [Description("Not enough rights to talk to service. Set service to start automatically to resolve this.")]
        insufficientRights
    }
    #endregion
}
