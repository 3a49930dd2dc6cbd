using System;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using System.Security.Cryptography;

using LicenseCheckUtils;

namespace MaintenanceCheck.Flexnet
{
    //A class to wrap routines that are used to perform online and local activation. To perform online activation, first populate the remaining properties and then call the Activate method.
    public class ActivationUtility : IDisposable
    {
        private CommonLibrary.StatusCallback MyStatusCallback;
        public delegate bool StatusCallback(UInt32 oldStatus, UInt32 newStatus);
        private StatusCallback ParentStatusCallback;

        //The main library class.
        private CommonLibrary AppLibrary;

        //A value to indicate where the communication to take place. If this is set to operationsServer, then Activate will try to contact the activation server, otherwise, it will contact the license server.
        private CommunicationTypes _communicationType = CommunicationTypes.operationsServer;

        //Allows the user to specify an expiration date to be obtained from the license server. If this is not set, then the duration must be set. 
        private Nullable<DateTime> _expirationDate;
        /// <summary>
        /// Formats with the en-US culture and then lowercases, so the month is always an English
        /// abbreviation whatever the machine culture; the fifth of March becomes "05-mar-" followed
        /// by the four-digit year. With no date and a Duration of zero, a fixed date is returned.
        /// With no date and a non-zero Duration, the result is null, which makes _preActivation
        /// send the duration instead.
        /// </summary>
        public String Expiration
        {
            get
            {
                if (_expirationDate != null)
                {
                    System.Globalization.CultureInfo en_US = System.Globalization.CultureInfo.CreateSpecificCulture("en-US");
                    return _expirationDate.Value.ToString("dd-MMM-yyyy", en_US).ToLower();
                }
                else if (Duration == 0)
                {
                    return "30-dec-2027";
                }
                return null;
            }
        }
        public Nullable<DateTime> ExpirationDate { set { _expirationDate = value; } }

        //The URI of the activation server. 
        private String _activationServer;
        /// <summary>
        /// An unset or empty value falls back to the built-in URI, so assigning an empty string
        /// restores the default.
        /// </summary>
        public String ActivationServer
        {
            get
            {
                if (!String.IsNullOrEmpty(_activationServer))
                {
                    return _activationServer;
                }
                else
                {
                    return "https://activation.example/flexnet/services/ActivationService";
                }
            }
            set { _activationServer = value; }
        }
        public CommunicationTypes CommunicationType { get { return _communicationType; } set { _communicationType = value; } }

        //A key that is reported to the activation server for reporting purposes.  
        private String _vendorDataKey;
        public String VendorDataKey { get { return _vendorDataKey; } set { _vendorDataKey = value; } }

        //The value for the key that is reported to the activation server for reporting purposes. 
        private String _vendorDataValue;
        public String VendorDataValue { get { return _vendorDataValue; } set { _vendorDataValue = value; } }

        //A value to indicate the Product ID of the product to retrieve a license for. If this is not set, then all of the products for the given entitlement ID will be retrieved.
        private String _productId;
        public String ProductId { get { return _productId; } set { _productId = value; } }

        //If an expiration date is not supplied, then this value must be set. The value is relative: 1 means tomorrow, 2 means the day after tomorrow... When 0 is used and no expiration date is set, a fixed expiration date is requested. 
        private UInt64 _duration;
        public UInt64 Duration { get { return _duration; } set { _duration = value; } }

        //The proxy host, if one exists.
        private String _proxyHost;
        public String ProxyHost { get { return _proxyHost; } set { _proxyHost = value; } }

        //The port on the proxy host, if one exists. 
        private int _proxyPort;
        public int ProxyPort { get { return _proxyPort; } set { _proxyPort = value; } }

        //The proxy username, if one exists. 
        private String _proxyUserName;
        public String ProxyUserName { get { return _proxyUserName; } set { _proxyUserName = value; } }

        //The proxy password, if one exists. 
        private String _proxyPassword;
        public String ProxyPassword { get { return _proxyPassword; } set { _proxyPassword = value; } }

        //The entitlement (activation) id used for activation and to select products for repair and return. 
        public String ActivationId { get; set; }

        //The FID of a product that you may want to perform maintenance upon. 
        public String FulfillmentId { get; set; }

        /// <summary>
        /// These three read whatever the library recorded for its most recent failing call, so they
        /// are only meaningful straight after a failure.
        /// </summary>
        public String LastErrorDescription { get { return AppLibrary.GetLastErrorDescription(); } }
        public String LastOperationsErrorDescription { get { return AppLibrary.GetLastOperationsErrorDescription(); } }
        public ActivationError LastActivationError { get { return AppLibrary.GetLastError(); } }

        /// <summary>
        /// The callback is invoked only in operationsServer mode, once SetCommDetails has
        /// registered it. A false return is passed to the library as 1; true, or having no
        /// callback, gives 0.
        /// </summary>
        public void SetStatusCallback(StatusCallback callback)
        {
            ParentStatusCallback = callback;
        }

        public bool HasStatusCallback()
        {
            return ParentStatusCallback != null;
        }

        //Installs the activation service and creates the application library. 
        public ActivationUtility() 
        {
            // The service install runs on every construction, before the library is created.
            ActivationServiceInstaller.Install();

            AppLibrary = CommonLibrary.CreateApplicationLibrary();
        }

        //Install the activation service. 
        public static void InstallService()
        {
            ActivationServiceInstaller.Install();
        }

        //This will uninstall the activation service.
        public void UnInstallService()
        {
            ActivationServiceInstaller.UnInstall();
        }

        //Get a fulfillment count summary from the global trusted storage. This can be used to determine which products are eligible for repair. 
        internal LicenseSpecification GetLicenseSpecificationsW(bool validOnly)
        {
            return GetLicenseSpecifications(validOnly);
        }

        //We can return the results for the global trusted storage to provide more details. 
        public string TrustedStorageContents()
        {
            StringBuilder Str;

            LicenseSpecification licenseSpec = GetLicenseSpecifications(false);
            uint numProducts = licenseSpec.GetNumberProducts();
            Str = new StringBuilder();

            for (int i = 0; i < numProducts; i++)
            {
                ProductLicenseSpecification productLicenseSpec = licenseSpec.GetProduct(i);
                Str.AppendLine(productLicenseSpec.ToString());
            }

            return Str.ToString();
        }

        public bool RunningOnVirtualMachine()
        {
            VirtualizationLibrary virtualizationlibObj = new VirtualizationLibrary(AppLibrary);
            return virtualizationlibObj.GetVirtualMachineStatus();
        }

        /// <summary>
        /// Writes the header and fulfillment counts first, then one block per product. A null or
        /// empty entitlement or product id is shown as NONE. When the server has no records, the
        /// text stops after the header with a notice line.
        /// </summary>
        public string ServerTrustedStorageContents(bool bTrustedOnly, string EntitlementID, string ProductID, string LicenseServer)
        {
            uint numProducts = 0;
            uint TrustedFRCount = 0;
            uint TotalFRCount = 0;
            StringBuilder Str;

            Str = new StringBuilder();

            AppLibrary.GetFRCountFromServerTS(EntitlementID, ProductID, LicenseServer, ref TrustedFRCount, ref TotalFRCount);


            Str.AppendLine("--------------------------------------------------------------------");
            Str.AppendLine("Server Trusted Storage Fulfillment Count Summary");
            Str.AppendLine("--------------------------------------------------------------------");

            string FRC_Str = "License Server            : " + LicenseServer;
            Str.AppendLine(FRC_Str);
            FRC_Str = "Entitlement Id            : " + (String.IsNullOrEmpty(EntitlementID) ? "NONE" : EntitlementID);
            Str.AppendLine(FRC_Str);
            FRC_Str = "Product Id                : " + (String.IsNullOrEmpty(ProductID) ? "NONE" : ProductID);
            Str.AppendLine(FRC_Str);
            FRC_Str = "Trusted Fulfillment Count : " + TrustedFRCount.ToString();
            Str.AppendLine(FRC_Str);
            FRC_Str = "Total Fulfillment Count   : " + TotalFRCount.ToString();
            Str.AppendLine(FRC_Str);

            Str.AppendLine("--------------------------------------------------------------------");

            LicenseSpecification licenseSpec = GetLicenseSpecificationsOnServer(bTrustedOnly, EntitlementID, ProductID, LicenseServer);
            numProducts = licenseSpec.GetNumberProducts();
            if (numProducts == 0)
            {
                Str.AppendLine("No fulfillment records in server trusted storage. ");
                return Str.ToString();
            }

            for (int i = 0; i < numProducts; i++)
            {
                ProductLicenseSpecification productLicenseSpec = licenseSpec.GetProduct(i);
                // Each product's record must be filled from the server before ToString is
                // meaningful. A failure adds the error code to the text and moves on to the next
                // product instead of aborting.
                bool b = productLicenseSpec.PopulateFRFromServerTS(LicenseServer);
                if (!b)
                {
                    ActivationError ActError = AppLibrary.GetLastError();
                    Str.AppendLine("PopulateFRFromServerTS Failed. Error code = " + ActError.ToString());
                    continue;
                }
                Str.AppendLine(productLicenseSpec.ToString());
            }

            return Str.ToString();
        }

        public string VirtualMachineStatus()
        {
            StringBuilder Str = new StringBuilder();

            //Call GetVirtualmachinestatus API and log the status to the user. 
            VirtualizationLibrary virtualizationlibObj = new VirtualizationLibrary(AppLibrary);

            if (virtualizationlibObj.GetVirtualMachineStatus() == true)
                Str.Append("Running On Virtual Platform");
            else
                Str.Append("Running On Physical Platform");

            return Str.ToString();
        }

        /// <summary>
        /// Returns the first record that passes every filter, in storage order. Short-code mode
        /// matches on ProductId and needs a short-code record; otherwise it matches on ActivationId
        /// and needs a record that is not short code. FulfillmentId narrows the match only when it
        /// is set. validOnly true keeps only fully trusted records, and false keeps only records
        /// that are not fully trusted. Throws ProductLicenseSpecificationNotFound when nothing
        /// matches.
        /// </summary>
        private ProductLicenseSpecification GetProductLicenseSpecification(bool validOnly, bool shortCodeFulfillmentType)
        {
            LicenseSpecification licenseSpec = new LicenseSpecification(AppLibrary);
            licenseSpec = GetLicenseSpecifications(validOnly);
            uint numProducts = licenseSpec.GetNumberProducts();
            for (int i = 0; i < numProducts; i++)
            {
                ProductLicenseSpecification productLicenseSpec = licenseSpec.GetProduct(i);
                if (!shortCodeFulfillmentType && productLicenseSpec.GetEntitlementId() != ActivationId)
                {
                    continue;
                }
                if (shortCodeFulfillmentType && productLicenseSpec.GetProductId() != ProductId)
                {
                    continue;
                }
                String fulfillmentId = productLicenseSpec.GetFulfillmentId();
                if (!String.IsNullOrEmpty(FulfillmentId) && !fulfillmentId.Equals(FulfillmentId))
                {
                    continue;
                }

                //get feature line (all of one time) 
                productLicenseSpec.GetFeatureLines();

                TrustFlags trustFlags = productLicenseSpec.GetTrustFlags();

                if (productLicenseSpec.GetFulfillmentType() == FulfillmentTypes.shortCode)
                {
                    if (!shortCodeFulfillmentType)
                    {
                        continue;
                    }
                }
                else
                {
                    if (shortCodeFulfillmentType) // both of these need to be true
                    {
                        continue;
                    }
                }

                // Repair asks with false, so it picks a broken record; return asks with true, so
                // it picks a fully trusted one.
                if (validOnly)
                {
                    if (TrustFlags.fullyTrusted != trustFlags)
                    {
                        continue;
                    }
                }
                else
                {
                    if (TrustFlags.fullyTrusted == trustFlags)
                    {
                        continue;
                    }
                }

                return productLicenseSpec;
            }
            throw new ProductLicenseSpecificationNotFound();
        }

        //Get all of the fulfillment ids stored in the global trusted storage. 
        private LicenseSpecification GetLicenseSpecifications(bool validOnly)
        {
            LicenseSpecification licenseSpec = new LicenseSpecification(AppLibrary);
            if (validOnly)
            {
                licenseSpec.PopulateFromTrustedStorage();
            }
            else
            {
                licenseSpec.PopulateAllFromTrustedStorage();
            }

            return licenseSpec;
        }

        private LicenseSpecification GetLicenseSpecificationsOnServer(bool bTrustedOnly, string EntitlementID, string ProductID, string LicenseServer)
        {
            LicenseSpecification licenseSpec = new LicenseSpecification(AppLibrary);
            if (bTrustedOnly)
            {
                licenseSpec.PopulateFromServerTrustedStorage(EntitlementID, ProductID, LicenseServer);
            }
            else
            {
                licenseSpec.PopulateAllFromServerTrustedStorage(EntitlementID, ProductID, LicenseServer);
            }

            return licenseSpec;
        }
            

        //Prepares a repair object for the first product in need of repair. 
        private ActivationRepair _preRepair(bool shortCodeRepair)
        {
            ProductLicenseSpecification productLicense;
            try
            {
                productLicense = GetProductLicenseSpecification(false, shortCodeRepair);
            }
            catch(ProductLicenseSpecificationNotFound)
            {
                throw new ActivationRepairException("No products in need of repair.");
            }

            if (shortCodeRepair)
            {
                ActivationRepair shortcodeRepairObj = new ActivationRepair(AppLibrary);

                if (productLicense.GetFulfillmentType() != FulfillmentTypes.shortCode)
                    shortcodeRepairObj.SetFulfillmentId(productLicense.GetFulfillmentId());

                return shortcodeRepairObj;
            }
            else
            {
                //now that all of the data is available, create the repair object. 
                ActivationRepair repairObj = new ActivationRepair(AppLibrary);
                repairObj.SetProductLicenseSpecification(productLicense);

                //set vendor data
                if (!String.IsNullOrEmpty(VendorDataKey) && !String.IsNullOrEmpty(VendorDataValue))
                {
                    repairObj.SetVendorData(VendorDataKey, VendorDataValue);
                }
                return repairObj;
            }
        }

        //Prepares a return object for the first trusted product. 
        private ActivationReturn _preReturn(bool shortCodeReturn)
        {
            ProductLicenseSpecification productLicense;
            try
            {
                productLicense = GetProductLicenseSpecification(true, shortCodeReturn);
            }
            catch (ProductLicenseSpecificationNotFound)
            {
                throw new ActivationReturnException(MaintenanceCheck.Properties.Resources.NoProductsToReturn);
            }

            if (shortCodeReturn)
            {
                ActivationReturn shortcodeReturnObj = new ActivationReturn(AppLibrary);

                if (productLicense.GetFulfillmentType() != FulfillmentTypes.shortCode)
                    shortcodeReturnObj.SetFulfillmentId(productLicense.GetFulfillmentId());

                return shortcodeReturnObj;
            }
            else
            {
                //now that all of the data is available, create the return object. 
                ActivationReturn returnObj = new ActivationReturn(AppLibrary);
                returnObj.SetProductLicenseSpecification(productLicense);

                //set vendor data
                if (!String.IsNullOrEmpty(VendorDataKey) && !String.IsNullOrEmpty(VendorDataValue))
                {
                    returnObj.SetVendorData(VendorDataKey, VendorDataValue);
                }

                return returnObj;
            }
        }

        //Called by Activate to handle common operations. 
        private ApplicationActivation _preActivation()
        {
            ApplicationActivation act = new ApplicationActivation(AppLibrary);

            //set vendor data
            if (!String.IsNullOrEmpty(VendorDataKey) && !String.IsNullOrEmpty(VendorDataValue))
            {
                act.SetVendorData(VendorDataKey, VendorDataValue);
            }

            // ActivationId must be set here: it is UTF-8 encoded, and Encoding.GetBytes throws
            // ArgumentNullException on null.
            act.SetActivationId(ActivationId);

            if (!String.IsNullOrEmpty(ProductId))
            {
                act.SetProductId(ProductId);
            }

            // Precedence: an explicit date, then the fixed date when Duration is zero, otherwise
            // the duration.
            if (!String.IsNullOrEmpty(Expiration))
            {
                act.SetExpirationDate(Expiration);
            }
            else
            {
                act.SetDuration(Duration);
            }

            return act;
        }

        private TrialLicensing _preLocalActivation()
        {
            TrialLicensing trialLic = new TrialLicensing(AppLibrary);
            return trialLic;
        }

        //Used to communicate and fulfill an asynchronous fulfillment record with an Online activation server. 
        public String Activate()
        {
            String response = String.Empty;
            ApplicationActivation appAct = null;
            LMULogger.Debug("Activate");
            try
            {
                //this could throw if some config files are not in the correct place
                appAct = _preActivation();

                SetCommDetails();
                response = appAct.SendActivationRequest();

                return response;
            }
            catch(Exception)
            {
                throw;
            }
            finally
            {
                if (appAct != null)
                    appAct.Dispose();
            }
        }

        /// <summary>
        /// Nothing is added unless repairing local trusted storage succeeds; if it fails, the
        /// method returns without error. Trusted storage is loaded first so that its handle can be
        /// passed with the file.
        /// </summary>
        public void LocalActivate(string strLocalASRPath, bool bFromBuffer)
        {
            TrialLicensing trialLicObj = _preLocalActivation();

            if (trialLicObj.RepairLocalTrustedStorage(trialLicObj.GetHandle()))
            {
                LicenseSpecification licenseSpec = new LicenseSpecification(AppLibrary);
                licenseSpec.PopulateFromTrustedStorage();

                // In buffer mode the path must name a file. A directory is rejected with the
                // badParameter description.
                if (bFromBuffer == true)
                {
                    if (System.IO.Directory.Exists(strLocalASRPath))
                    {
                        ActivationError act;
                        act.majorError = ActivationErrors.badParameter;
                        act.minorErrorNo = 0;
                        act.systemErrorNo = 0;
                        throw new ActivateTrialLicException(CommonLibrary.GetDescriptionForEnum(act.majorError));
                    }
                    else
                    {
                        // Read as ASCII, so any byte above 127 becomes '?' before reaching the
                        // library.
                        System.IO.StreamReader objbuffStream = new System.IO.StreamReader(strLocalASRPath, Encoding.ASCII);
                        string strbuff = objbuffStream.ReadToEnd();
                        objbuffStream.Close();
                        trialLicObj.AddASRFromBuffer(licenseSpec.GetHandle(), strbuff);
                    }
                }
                else
                {
                    trialLicObj.AddASR(licenseSpec.GetHandle(), strLocalASRPath);
                }
            }
            trialLicObj.Dispose();
        }

        /// <summary>
        /// Returns true when the library reports a non-zero configuration flag; a processing
        /// failure throws ProcessResponseException.
        /// </summary>
        public bool ProcessActivationResponse(string response)
        {
            ApplicationActivation appAct = new ApplicationActivation(AppLibrary);

            return appAct.ProcessResponse(response);
        }

        public bool ProcessRepairResponse(string response)
        {
            ActivationRepair appRepair = new ActivationRepair(AppLibrary);

            return appRepair.ProcessResponse(response);
        }

        public bool ProcessReturnResponse(string response)
        {
            ActivationReturn appReturn = new ActivationReturn(AppLibrary);

            return appReturn.ProcessResponse(response);
        }

        //Used to communicate and repair a synchronous fulfillment record with an Online activation server. 
        public void Repair()
        {
            ActivationRepair appRepair = null;
            try
            {
                appRepair = _preRepair(false);
                SetCommDetails();
                appRepair.SendActivationRepair();
            }
            catch(Exception)
            {
                throw;
            }
            finally
            {
                if (appRepair != null)
                    appRepair.Dispose();
            }

        }

        //Generates an offline repair request 
        public string GenerateRepairRequest()
        {
            ActivationRepair appRepair = _preRepair(false);
            string str = appRepair.CreateRequest();
            appRepair.Dispose();

            return str;
        }

        /// <summary>
        /// Sends a return for the first fully trusted non-short-code record.
        /// </summary>
        public void Return()
        {
            ActivationReturn appReturn = null;
            try
            {
                appReturn = _preReturn(false);
                SetCommDetails();
                appReturn.SendActivationReturn();

            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                if (appReturn != null)
                    appReturn.Dispose();
            }

        }


        //Generates an offline return request
        public string GenerateReturnRequest()
        {
            ActivationReturn appReturn = _preReturn(false);
            string str = appReturn.CreateRequest();
            appReturn.Dispose();

            return str;
        }

        //Generates an offline activation request. 
        public String GenerateActivationRequest()
        {
            ApplicationActivation appActivation = _preActivation();
            String response = appActivation.CreateRequest();
            appActivation.Dispose();
            return response;
        }



        /// <summary>
        /// The activation server is always set. The status callback and proxy apply only in
        /// operationsServer mode, and the proxy only when ProxyHost is non-empty. Every other mode
        /// talks to the license server.
        /// </summary>
        private void SetCommDetails()
        {

            AppLibrary.SetActivationServer(ActivationServer);

            if (CommunicationType == CommunicationTypes.operationsServer)
            {
                AppLibrary.SetCommunicationType(CommunicationType);

                // The delegate is kept in a field so it stays reachable while native code may
                // still call it.
                MyStatusCallback = new CommonLibrary.StatusCallback(StaticStatusCallback);
                // The GCHandle lets native code pass this instance back as userData; it is freed
                // only in Dispose.
                GCHandleThis = GCHandle.Alloc(this);
                AppLibrary.SetStatusCallback(MyStatusCallback, GCHandle.ToIntPtr(GCHandleThis));

                if (!String.IsNullOrEmpty(ProxyHost))
                {
                    AppLibrary.SetProxy(ProxyHost, ProxyPort, ProxyUserName, ProxyPassword);
                }
            }
            else
            {
                AppLibrary.SetCommunicationType(CommunicationTypes.licenseServer);
            }
        }

        private GCHandle GCHandleThis;

        UInt32 StatusCallbackMethod(uint oldStatus, uint newStatus)
        {
            if (ParentStatusCallback != null)
            {
                if (ParentStatusCallback(oldStatus, newStatus) == false)
                {
                    return 1;
                }
            }
            return 0;
        }

        /// <summary>
        /// Static so native code can call it without an instance. The object is recovered from the
        /// GCHandle, so callbacks must not arrive after Dispose has freed it.
        /// </summary>
        public static UInt32 StaticStatusCallback(IntPtr userData, uint oldStatus, uint newStatus)
        {
            return ((ActivationUtility)GCHandle.FromIntPtr(userData).Target).StatusCallbackMethod(oldStatus, newStatus); ;
        }


        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private bool disposed = false;
        /// <summary>
        /// The library and the GCHandle are released only on an explicit Dispose. The finalizer
        /// path just marks the object disposed, and repeated calls return immediately.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }

            if (disposing)
            {
                if (AppLibrary != null)
                {
                    AppLibrary.Dispose();
                }

                if (GCHandleThis.IsAllocated)
                {
                    GCHandleThis.Free();
                }
            }

            disposed = true;
        }

        ~ActivationUtility()
        {
            Dispose(false);
        }
    }

    /// <summary>
    /// Thrown by _preReturn when no fully trusted record matches.
    /// </summary>
    public class ActivationReturnException : Exception
    {
        public ActivationReturnException()
        {
        }

        public ActivationReturnException(string message)
            : base(message)
        {
        }
    }
    /// <summary>
    /// Thrown by _preRepair when no record needing repair matches.
    /// </summary>
    public class ActivationRepairException : Exception
    {
        public ActivationRepairException()
        {
        }

        public ActivationRepairException(string message)
            : base(message)
        {
        }
    }
    /// <summary>
    /// Thrown by GetProductLicenseSpecification and turned into the repair or return exception by
    /// its callers.
    /// </summary>
    public class ProductLicenseSpecificationNotFound : Exception
    {
        public ProductLicenseSpecificationNotFound()
        {
        }

        public ProductLicenseSpecificationNotFound(string message)
            : base(message)
        {
        }
    }
}
