/*
 * Wraps the licensing library behind one shared instance: callers get it through Instance, run
 * InitializeFlexnetLibraries before library work, and call DisposeFlexnetLibraries or Reset
 * afterwards. Each activation, return, repair, borrow or request operation first sets
 * ActivationId, ActivationServer, CommunicationType and sometimes ExpirationDate or ProductId on
 * that shared instance. It then calls the matching inherited method, so values left by one
 * operation stay until a later one overwrites them. TrustedStorageContents sorts local
 * trusted-storage entries into stand-alone and network lists.
 * GetBorrowableLicensesFromLicenseServers asks each configured server through
 * ProductDataServiceConnector and parses the reply with ParseTSDump, while GetLastError and
 * GetErrorString turn the last recorded error into user-facing text.
 */
using LicenseCheckUtils;
using MaintenanceCheck.Flexnet;
using MaintenanceCheck.Models;
using MaintenanceCheck.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace MaintenanceCheck.Utils
{
    /// <summary>
    /// Class to call Flexnet enabler libraries
    /// </summary>
    public class FlexnetUtility : ActivationUtility
    {
        #region fields
        /// <summary>
        /// Created lazily by Instance and set back to null by Reset, so the next Instance access
        /// builds a new object.
        /// </summary>
        private static FlexnetUtility flexnetUtility;

        #endregion

        /// <summary>
        /// Implicit numbering makes Repair 1 and Return 2.
        /// </summary>
        public enum ActivityModes
        {
            Activation = 0,
            Repair,
            Return
        }

        #region constructors

        /// <summary>
        /// Private, so Instance is the only way to obtain an object; no communication channel is
        /// chosen until an operation sets one.
        /// </summary>
        private FlexnetUtility()
        {
            this.CommunicationType = CommunicationTypes.none;
        }
        #endregion

        #region Singleton

        /// <summary>
        /// Singleton for FlexnetUtility
        /// </summary>
        public static FlexnetUtility Instance
        {
            // Nothing is built before the first read; after Reset this creates a fresh object
            // instead of handing out the disposed one.
            get { return flexnetUtility ?? (flexnetUtility = new FlexnetUtility()); }
        }

        /// <summary>
        /// Reset flexnet utility. MUST BE USED EVERY TIME BEFORE INSTANTIATING FLEXNET LIBRARIES 
        /// </summary>
        public void Reset()
        {
            // Disposes the current object first, then drops the static reference so it is not
            // handed out again.
            this.Dispose();
            flexnetUtility = null;
        }
        #endregion

        /// <summary>
        /// Get error message
        /// </summary>
        /// <returns>Error message</returns>
        public static string GetErrorString(ActivationError fnpError)
        {
            string fnpErrorString;

            // Only operations errors with minor number 41147 and one of the listed system numbers
            // map to a localized resource; every other combination returns an empty string, which
            // GetLastError treats as having no localized text.
            if (fnpError.majorError == ActivationErrors.operationsError)
            {
                if (fnpError.minorErrorNo == 41147)
                {
                    switch (fnpError.systemErrorNo)
                    {
                        // Both system numbers share the same license-count message.
                        case 7288:
                        case 15: // licenseCountExeed
                            fnpErrorString = Resources.ErrorLicenseCountExeeced;
                            break;
                        case 7189: // Wrong license model
                            fnpErrorString = Resources.ErrorWrongLicenseModel;
                            break;
                        case 7174: // Wrong activation ID
                            fnpErrorString = Resources.ErrorInvalidActivationID;
                            break;

                        default:
                            fnpErrorString = string.Empty;
                            break;
                    }
                }
                else
                {
                    fnpErrorString = string.Empty;
                }
            }
            else
            {
                fnpErrorString = string.Empty;
            }
            return fnpErrorString;
        }

        public ErrorMessageContainer GetLastError()
        {
            // Operations errors use the library's description text, falling back to a generic
            // resource when that is empty, and other major errors use the enum's description. If
            // GetErrorString finds a localized text, that becomes ErrorMessage and the raw text
            // moves to DetailedErrorMessage. For example, an exceeded license count shows the
            // resource text while the server's description is kept as detail.
            ErrorMessageContainer responseContainer = new ErrorMessageContainer
            {
                ActivationError = this.LastActivationError
            };

            if (responseContainer.ActivationError.majorError == ActivationErrors.operationsError)
            {
                string operationsError = this.LastOperationsErrorDescription;
                if (string.IsNullOrEmpty(operationsError))
                    responseContainer.ErrorMessage = Resources.UnknownOperationsError;
                else
                    responseContainer.ErrorMessage = operationsError;
            }
            else
            {
                responseContainer.ErrorMessage = CommonLibrary.GetDescriptionForEnum(responseContainer.ActivationError.majorError);
            }

            string errorToBeLocalized = GetErrorString(responseContainer.ActivationError);

            if (!string.IsNullOrEmpty(errorToBeLocalized))
            {
                responseContainer.DetailedErrorMessage = responseContainer.ErrorMessage;
                responseContainer.ErrorMessage = errorToBeLocalized;
            }

            return responseContainer;
        }

        /// <summary>
        /// Initialize libraries for flexnet communication
        /// </summary>
        public void InitializeFlexnetLibraries()
        {
            try
            {
                // The callback is registered before the handle and job exist; StatusCallback
                // accepts every status change.
                SetStatusCallback(StatusCallback);
                string flexNetVersion = MaintenanceCheck.Flexnet.Feature.GetVersion();

                string isVDI = Utils.VirtualMachineStatus();
                LMULogger.Info("BelviLix License Management Utility " + isVDI + " " + flexNetVersion);
                // Handle, job and attribute setup run in this order; DisposeFlexnetLibraries frees
                // the job before cleaning up the handle, the reverse of creation.
                MaintenanceCheck.Flexnet.Feature.InitializeHandle();
                MaintenanceCheck.Flexnet.Feature.CreateJob();
                MaintenanceCheck.Flexnet.Feature.SetAttribute();
            }
            catch (Exception exp)
            {
                // Any failure is rethrown as a plain Exception that carries only the original
                // message text, without the inner exception.
                throw new Exception("Intialization Failed:" + Environment.NewLine + exp.Message);
            }
        }

        /// <summary>
        /// Dispose flexnet libraries
        /// </summary>
        public void DisposeFlexnetLibraries()
        {
            try
            {
                MaintenanceCheck.Flexnet.Feature.FreeJob();
                MaintenanceCheck.Flexnet.Feature.CleanupHandle();
            }
            catch (Exception excp)
            {
                // Failures are logged and not rethrown, so a failed cleanup does not interrupt the
                // caller.
                LMULogger.Error("DisposeFlexnetLibraries failed:" + excp.Message);
            }
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Populate list of local and network licenses
        /// </summary>
        /// <param name="standAloneProducts">Gets list of stand alone licenses</param>
        /// <param name="networkProducts">Gets list of network licenses</param>
        /// <param name="allLocalProducts">Gets list of information of all the licenses found in trusted storage</param>
        /// <param name="getAll">If true, gets all the licenses from borrower file, not only borrowed licenses</param>
        public void TrustedStorageContents(List<StandAloneProduct> standAloneProducts, List<NetworkProduct> networkProducts, List<Product> allLocalProducts, bool getAll)
        {
            LMULogger.Debug("TrustedStorageContents");
            // Reads local trusted storage through the inherited GetLicenseSpecificationsW. Each
            // entry becomes a Product, is added to allLocalProducts when that list is given, and
            // then goes into at most one of the stand-alone or network lists, depending on
            // fulfillment type and name.
            LicenseSpecification licenseSpecification = GetLicenseSpecificationsW(false);
            uint numProducts = licenseSpecification.GetNumberProducts();

            StringBuilder allProductList = new StringBuilder();

            for (int i = 0; i < numProducts; i++)
            {
                Product product = new Product();
                ProductLicenseSpecification productSpecification = licenseSpecification.GetProduct(i);

                product.ActivationID = productSpecification.GetEntitlementId();
                product.FulfillmentID = productSpecification.GetFulfillmentId();
                product.IsPermanent = productSpecification.IsPermanent();

                // Stays DateTime.MinValue for permanent licenses and for entries without an
                // expiration date, and is later copied to the product's ExpirationDate.
                DateTime tmpExpirationDate = DateTime.MinValue;

                if (product.IsPermanent)
                {
                    product.Expiration = Resources.Permanent;
                }
                else
                {
                    DateTime? expDate = productSpecification.GetExpirationDate();
                    if (expDate.HasValue)
                    {
                        var date = productSpecification.GetExpirationDate();
                        if (date != null)
                        {
                            tmpExpirationDate = date.Value;
                            product.Expiration = date.Value.ToShortDateString();
                        }
                    }

                }

                TrustFlags trustFlags = productSpecification.GetTrustFlags();
                // Any flag combination other than exactly fullyTrusted marks the product broken.
                product.IsBroken = !(trustFlags == TrustFlags.fullyTrusted);

                if (product.IsBroken)
                {
                    if ((trustFlags & TrustFlags.untrusted) != 0)
                    {
                        product.Message += "Not trusted.";
                    }
                    // Each clear bit among the lowest three appends its own message, so several
                    // messages can be joined into one text.
                    if (((uint)trustFlags & 1) != 1)
                    {
                        product.Message += "Restore flag set to not trusted.";
                    }
                    if (((uint)trustFlags & 2) != 2)
                    {
                        product.Message += "Host flag set to not trusted.";
                    }
                    if (((uint)trustFlags & 4) != 4)
                    {
                        product.Message += "Time trust flag set to not trusted.";
                    }
                    LMULogger.Warn(string.Format("Product activationID {0} and fullfilmentID {1} is broken: {2}", product.ActivationID, product.FulfillmentID, product.Messages));

                    // Broken wins over the enabled state; only unbroken products become Activated
                    // or Disabled below.
                    product.State = LicenseState.Broken;
                }

                product.EnabledInTrustedStorage = !productSpecification.IsDisabled();

                if (!product.IsBroken)
                {
                    product.State = product.EnabledInTrustedStorage ? LicenseState.Activated : LicenseState.Disabled;
                }

                product.ParseProductID(productSpecification.GetProductId());

                product.ExpirationDate = tmpExpirationDate;

                // allLocalProducts is optional, but when given it receives every entry, including
                // network entries skipped as expired further down.
                if (allLocalProducts != null)
                {
                    allLocalProducts.Add(product);
                }

                FulfillmentTypes fulfillmentType = productSpecification.GetFulfillmentType();

                // Stand-alone entries need publisher activation, a name containing "stand alone"
                // in any letter case, and a physical machine; on a virtual machine they fall
                // through to the error branch.
                if (fulfillmentType == FulfillmentTypes.publisherActivation
                    && product.Name.ToLower().Contains("stand alone")
                    && !Utils.RunningOnVirtualMachine())
                {
                    LMULogger.Debug("Stand alone product in TS: " + product.Name);

                    StandAloneProduct saProduct = new StandAloneProduct(product)
                    {
                        ExpirationDate = tmpExpirationDate
                    };

                    standAloneProducts.Add(saProduct);
                }
                else if (fulfillmentType == FulfillmentTypes.servedActivation
                    && product.Name.ToLower().Contains("network"))
                {
                    // Expired timed entries are dropped unless getAll is set, with one day of
                    // grace: an expiration of 1 March at midnight stays listed until 2 March
                    // 00:00. A timed entry without any expiration date keeps MinValue and is
                    // therefore always skipped here, and skipped entries are also left out of the
                    // debug dump below.
                    if (!product.IsPermanent &&
                        tmpExpirationDate.AddDays(1) < DateTime.Now && !getAll)
                    {
                        continue;
                    }

                    LMULogger.Debug("Network product in TS: " + product.Name);

                    // For network entries the trusted-storage expiration is the borrow return
                    // date, so ReturnDate takes it and ExpirationDate is cleared.
                    NetworkProduct nProduct = new NetworkProduct(product)
                    {
                        ReturnDate = tmpExpirationDate,
                        ExpirationDate = null
                    };
                    // The server is looked up in settings by activation ID, not read from trusted
                    // storage.
                    nProduct.ServerName = Settings.Instance.GetBorrowServer(false, nProduct.ActivationID);

                    // Normally only enabled, unbroken entries are listed, and their Activated
                    // state is shown as Borrowed; getAll also adds the rest, keeping their Broken
                    // or Disabled state.
                    if ((nProduct.EnabledInTrustedStorage && !product.IsBroken) || getAll)
                    {
                        if (nProduct.State == LicenseState.Activated)
                            nProduct.State = LicenseState.Borrowed;

                        networkProducts.Add(nProduct);
                    }
                }
                else
                {
                    LMULogger.Error(String.Format("Product {0} TS entry is invalid. Fulfillment type {1}. Fulfillment ID {2}.", product.Name, fulfillmentType, product.FulfillmentID));
                }

                allProductList.AppendLine(productSpecification.ToString());
            }

            LMULogger.Debug($"TrustedStorageContents: {Environment.NewLine}{allProductList}");
        }

        
        public List<NetworkProduct> GetBorrowableLicensesFromLicenseServers(List<ConnectionException> exp)
        {
            // Each configured server is queried through its own connector on the borrow port. A
            // ConnectionException, including the one ParseTSDump throws for a reply without
            // separators, is added to exp and the loop moves on to the next server. An empty or
            // failed reply instead raises a plain Exception that ends the whole search, and
            // connector construction sits outside the try, so its exceptions also escape.
            LMULogger.Debug("GetBorrowableLicensesFromLicenseServers");
            string tsDump = string.Empty;

            // ReadFNOServers has to succeed before NetworkServers is read; otherwise the
            // configured address is reported as invalid.
            if (!Utils.ReadFNOServers())
            {
                string errTxt = Resources.LicenseServerAddressIsNotValid + ": " + Settings.Instance.NetworkLicenseServerAddress;
                LMULogger.Error(errTxt);
                throw new Exception(errTxt);
            }
            List<NetworkProduct> result = new List<NetworkProduct>();

            foreach (NetworkServer ns in Settings.Instance.NetworkServers)
            {
                LMULogger.Debug("Search from server: " + ns.ServerName);
                // Blank server names are skipped without an error.
                if (string.IsNullOrEmpty(ns.ServerName))
                {
                    continue;
                }
                var dataConnector = new ProductDataServiceConnector(ns.ServerName, Settings.Instance.NetworkLicenseBorrowPort);
                LMULogger.Debug("Connector made, get TS dump.");
                try
                {
                    tsDump = dataConnector.GetLicenseDataTSDump();
                    LMULogger.Debug("Server TS dump: " + tsDump);
                    if (string.IsNullOrEmpty(tsDump) ||
                        ProductDataServiceConnector.FailedConnection.Equals(tsDump))
                    {
                        string errorText = string.Format(Resources.ProductDataQueryFailed, ns.ServerName, Settings.Instance.NetworkLicenseBorrowPort);
                        LMULogger.Error(errorText);
                        throw new Exception(errorText);

                    }
                    List<NetworkProduct> newSet = ParseTSDump(tsDump, ns.ServerName);
                    result.AddRange(newSet);
                    if (newSet != null && newSet.Any())
                    {
                        // Maximum borrow time is asked for only from servers that offered at least
                        // one license.
                        ns.MaxBorrowTime = dataConnector.GetMaxBorrowTime();
                    }
                }
                catch (ConnectionException connectionException)
                {
                    exp.Add(connectionException);
                }
            }
            return result;
        }

        /// <summary>
        /// Parses TSDump gotten from network license server
        /// </summary>
        /// <param name="TSDump">TSDump gotten from network license server in string format</param>
        /// <param name="serverName">server's name</param>
        /// <returns>list of network licenses found in TSDump</returns>
        public List<NetworkProduct> ParseTSDump(string TSDump, string serverName)
        {
            // Each license is the text between two consecutive separator lines; text before the
            // first separator and after the last one is ignored. For "head SEP a SEP b SEP tail"
            // the loop yields a and b, and a reply with only one separator yields an empty list.
            List<NetworkProduct> productList = new List<NetworkProduct>();

            int index = 0;
            string licenseSeparator = "--------------------------------------------------------------------";
            // A reply without any separator is treated as a server-side error and reported as a
            // ConnectionException, which the caller collects per server.
            if (TSDump.IndexOf(licenseSeparator, index, StringComparison.Ordinal) == -1)
            {
                throw new ConnectionException("Local License Server license list has errors: " + TSDump, serverName, Settings.Instance.NetworkLicenseBorrowPort);
            }

            while ((index = TSDump.IndexOf(licenseSeparator, index, StringComparison.Ordinal)) != -1)
            {
                index += licenseSeparator.Length;
                int nextindex = TSDump.IndexOf(licenseSeparator, index, StringComparison.Ordinal);
                if (nextindex == -1)
                    break;

                NetworkProduct nP = new NetworkProduct(TSDump.Substring(index, nextindex - index))
                {
                    ServerName = serverName
                };

                if (nP.EnabledInTrustedStorage)
                {
                    // Only enabled entries with no expiration date, or one not yet passed, are
                    // kept.
                    if (nP.ExpirationDate == null || nP.ExpirationDate >= DateTime.Now)
                        productList.Add(nP);
                }

                // Restarting at the closing separator lets it serve as the opening separator of
                // the next license.
                index = nextindex;
            }
            return productList;
        }

        public string ActivateProduct(string activationID, string activationServer)
        {
            // Clears the date set by an earlier borrow on this shared instance so it is not reused
            // here.
            this.ExpirationDate = null;

            this.CommunicationType = CommunicationTypes.operationsServer;
            // An empty server falls back to a fixed service address; otherwise the activation
            // service path is appended to the given base address.
            this.ActivationServer = String.IsNullOrEmpty(activationServer) ? "https://flexnet.licensing.example/flexnet/services/ActivationService" : (activationServer + "/flexnet/services/ActivationService");
            this.ActivationId = activationID;
            return Activate();
        }

        public void ReturnProduct(string activationID, string activationServer)
        {
            this.CommunicationType = CommunicationTypes.operationsServer;
            // Same address rule as in ActivateProduct.
            this.ActivationServer = String.IsNullOrEmpty(activationServer) ? "https://flexnet.licensing.example/flexnet/services/ActivationService" : (activationServer + "/flexnet/services/ActivationService");
            this.ActivationId = activationID;

            Return();
        }

        public void Repair(string activationID, string activationServer)
        {
            this.ActivationId = activationID;
            this.CommunicationType = CommunicationTypes.operationsServer;
            this.ActivationServer = String.IsNullOrEmpty(activationServer) ? "https://flexnet.licensing.example/flexnet/services/ActivationService" : (activationServer + "/flexnet/services/ActivationService");

            // Calls the parameterless Repair overload with the state set above.
            Repair();
        }
        #region network license methods

        public string BorrowNetworkProduct(string activationID, DateTime returnDate, NetworkServer server)
        {
            // Only the date parts are compared, so today is accepted as a return date while
            // yesterday is refused.
            if (returnDate.Date < DateTime.Now.Date)
            {
                throw new ReturnDateException(Resources.ReturnDateCantBeInPast);
            }
            // The return date becomes the expiration of the borrowed license, and the license
            // server itself is the activation endpoint.
            this.ExpirationDate = returnDate;
            this.CommunicationType = CommunicationTypes.licenseServer;
            this.ActivationServer = server.GetFlexnetServerAddress();
            this.ActivationId = activationID;

            return this.Activate();

        }

        public void ReturnNetworkProduct(string activationID, NetworkServer server)
        {
            this.ActivationId = activationID;
            this.CommunicationType = CommunicationTypes.licenseServer;
            // The license server address comes from the NetworkServer, not from the fixed
            // activation service address.
            this.ActivationServer = server.GetFlexnetServerAddress();

            this.Return();
        }

        /// <summary>
        /// Query Flexnet to create an activation request based on a given activationID
        /// </summary>
        /// <param name="activationID"></param>
        /// <returns>Activation request string</returns>
        /// <exception cref="NoChangeException">Exception if request was made without new fulfillment id</exception>
        public string GenerateActivationRequest(string activationID)
        {
            // ProductId and ExpirationDate are cleared so values left on the shared instance by
            // earlier operations do not enter the request.
            this.ProductId = null;
            this.ExpirationDate = null;
            this.ActivationId = activationID;

            return this.GenerateActivationRequest();
        }

        /// <summary>
        /// Generate a return request for network entitlements
        /// </summary>
        /// <param name="activationID"></param>
        /// <returns>return request</returns>
        public string GenerateReturnRequest(string activationID)
        {
            // Cleared for the same reason as in GenerateActivationRequest.
            this.ProductId = null;
            this.ExpirationDate = null;
            this.ActivationId = activationID;

            return this.GenerateReturnRequest();
        }
        #endregion
        #region private methods

        /// <summary>
        /// Accepts every status change reported during library work.
        /// </summary>
        private bool StatusCallback(uint oldStatus, uint newStatus)
        {
            return true;
        }

        #endregion
    }
}
