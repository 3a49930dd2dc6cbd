/*
 * Looks up license line items by activation ID in the entitlement order web service, and
 * organisations by customer number in the user-organisation hierarchy service, then copies the
 * returned fields onto a FlexnetItemData. Both constructors fill the endpoint and login fields,
 * from arguments or from application settings, and then build one Basic-auth credential cache.
 * Each query reuses that cache on a new service proxy. GetLineItemsQuery and
 * GetActivatableItemsQuery are the two paths that fill item data. Each runs a query, checks the
 * entitlement state, reads the end-customer number, classifies the part number and decides expiry
 * through shared helpers. Service call failures are caught and reported through ErrorMessage, ref
 * error strings, null or false returns and the log.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Web.Services;
using log4net;
using LicenseCheckUtils;
using Flexnet.Entitlement;
using Flexnet.Userorg;
using System.Configuration;
using SimpleQueryType = Flexnet.Entitlement.SimpleQueryType;
using simpleSearchType = Flexnet.Entitlement.simpleSearchType;
using StatusType = Flexnet.Entitlement.StatusType;

namespace FnoConnection
{
    /// <summary>
    /// Each instance keeps only its endpoints, login, batch setting and credential cache, and every
    /// query builds its request and proxy afresh, so calls on one instance do not depend on each
    /// other's results.
    /// </summary>
    public class FlexnetConnection
    {
        /// <summary>
        /// The user name and password are combined into a NetworkCredential in CreateCredentials
        /// and again in GetLineItemData, with a literal suffix added to the user name.
        /// </summary>
        private readonly string userName;
        private readonly string password;
        /// <summary>
        /// URL of the entitlement order service, used both as the proxy Url and as the key URI of
        /// the credential cache; it must be an absolute URI or CreateCredentials throws during
        /// construction.
        /// </summary>
        private readonly string serviceEndPoint;
        /// <summary>
        /// Built once per instance by CreateCredentials and handed to every proxy except the one in
        /// GetLineItemData, which builds its own cache with the same contents.
        /// </summary>
        private CredentialCache credCache;
        /// <summary>
        /// Set only by the configuration-based constructor; the explicit-credentials constructor
        /// leaves it null, so GetOrganisationByCustomerNumber needs an instance built from
        /// configuration.
        /// </summary>
        private readonly string userOrgAdminEndPoint;
        /// <summary>
        /// Static and reassigned by every constructor, so all instances log under the type passed
        /// to the most recently constructed one.
        /// </summary>
        private static ILog _logger;
        /// <summary>
        /// Raw application-setting string, passed unchanged as the batch size of the organisation
        /// query; it is null when the setting key is absent.
        /// </summary>
        private readonly string getOrganizationCount;
        
        /// <summary>
        /// Compared for equality with each channel partner's tierName to pick the organisation
        /// whose name becomes CustomerNumber.
        /// </summary>
        private const string CustomerTier = "bo.constants.partnertiernames.endcustomer";

        #region constructors
        /// <summary>
        /// Takes the login and entitlement endpoint directly; only getOrganizationCount still comes
        /// from application settings.
        /// </summary>
        public FlexnetConnection(Type logger, string userName, string password, string serviceUrl)
        {
            _logger = LogManager.GetLogger(logger);
            this.userName = userName;
            this.password = password;
            serviceEndPoint = serviceUrl;
            
            getOrganizationCount = ConfigurationManager.AppSettings["getOrganizationCount"];
            // CreateCredentials reads userName, password and serviceEndPoint, so it has to run
            // after all three are assigned.
            CreateCredentials();
        }

        /// <summary>
        /// Reads both endpoints and the login from application settings; a missing entitlement
        /// endpoint key leaves a null URL, and the Uri constructor in CreateCredentials then
        /// throws.
        /// </summary>
        public FlexnetConnection(Type logger)
        {
            _logger = LogManager.GetLogger(logger);
            serviceEndPoint = ConfigurationManager.AppSettings["fnoEntitlementOrderService_ServiceEndPoint"];
            userOrgAdminEndPoint = ConfigurationManager.AppSettings["UserOrgService"];            
            userName = ConfigurationManager.AppSettings["fnoWSUsername"];
            password = ConfigurationManager.AppSettings["fnoWSPassword"];
            
            getOrganizationCount = ConfigurationManager.AppSettings["getOrganizationCount"];
            CreateCredentials();
        }


        #endregion constructors

        /// <summary> Utility private method to create credentials cache </summary>
        private void CreateCredentials()
        {
            // The literal suffix is appended to the user name as it stands; the password is passed
            // unchanged.
            var credentials = new NetworkCredential(userName + "##FLEXnet", password);
            var uri = new Uri(serviceEndPoint);
            // The cache holds a single Basic entry keyed on the entitlement endpoint URI.
            credCache = new CredentialCache {{uri, "Basic", credentials}};
        }

        /// <summary>
        /// Gets the activation id data using Flexnet LineItem Query.
        /// </summary>
        /// <param name="fnoItemData">The item data.</param>
        public void GetLineItemsQuery(FlexnetItemData fnoItemData)
        {
            // errorMsg starts empty and is passed by ref so GetEntitlementLineItem can append its
            // failure reason.
            var errorMsg = string.Empty;

            // A null item means the call threw, returned a non-success status or returned no
            // items; that reason is appended to any earlier ErrorMessage rather than replacing it.
            var item = GetEntitlementLineItem(fnoItemData.ActivationID, ref errorMsg);
            if (item == null)
            {
                fnoItemData.ErrorMessage += errorMsg;
                fnoItemData.LineItemExists = false;
                return;
            }

            // LineItemExists stays true from here on, even if later checks reject the item.
            fnoItemData.LineItemExists = true;

            // Without an entitlement state the method returns before customer, product, state or
            // expiry fields are filled, and ErrorMessage is overwritten rather than appended.
            if (!item.entitlementStateSpecified)
            {
                errorMsg = "Entitlement state is not specified.";
                fnoItemData.ErrorMessage = errorMsg;
                _logger.Warn("ActivationID: '" + fnoItemData.ActivationID + "' " + errorMsg);
                return;
            }

            fnoItemData.EntitlementState = item.entitlementState.ToString();
            // A non-DEPLOYED entitlement does not stop processing. State becomes INVALID here, but
            // the product-state switch further down assigns State again whenever item.state is
            // specified.
            if (item.entitlementState != StateType.DEPLOYED)
            {
                errorMsg = "Entitlement state should be DEPLOYED. State is " + item.entitlementState;
                fnoItemData.ErrorMessage = errorMsg;
                fnoItemData.State = ProductState.INVALID;
            }

            try
            {
                // Array.Find returns null when no partner has the end-customer tier and throws on
                // a null channelPartners array. Either way an exception reaches the catch, which
                // writes N/A.
                Flexnet.Entitlement.channelPartnerDataType chData
                = Array.Find(item.channelPartners, cp => cp.tierName == CustomerTier);

                fnoItemData.CustomerNumber = chData.organizationUnit.primaryKeys.name;
            }
            catch (Exception)
            {
                // CustomerName is written only on this failure path; the success path sets
                // CustomerNumber alone.
                fnoItemData.CustomerName = "N/A";
                fnoItemData.CustomerNumber = "N/A";
            }

            #region Part number and Version number
            // A missing product name is the only product check here that marks the item INVALID
            // and stops.
            if (item.product.primaryKeys.name == null)
            {
                errorMsg = "Product name does not exist. ActivationID exists, but is not valid.";
                fnoItemData.ErrorMessage = errorMsg;
                _logger.Warn("Item product name is null. Activation ID: " + fnoItemData.ActivationID);
                fnoItemData.State = ProductState.INVALID;
                return;
            }
            fnoItemData.AddProductName(item.product.primaryKeys.name);

            // A missing version is logged but not fatal. The null flows into VersionNumberStr, and
            // GetLicenseNumberAsInteger turns it into int.MaxValue.
            if (item.product.primaryKeys.version == null)
            {
                errorMsg = "Product version number is not specified. Activation ID: " + fnoItemData.ActivationID;
                fnoItemData.ErrorMessage = errorMsg;
                _logger.Warn(errorMsg);
            }
            fnoItemData.VersionNumberStr = item.product.primaryKeys.version;
            fnoItemData.VersionNumber = GetLicenseNumberAsInteger(item.product.primaryKeys.version);

            string partNumber = string.Empty;
            // partNumberParts starts as a one-element array; the segment checks below read it only
            // in the branches where partNumber is non-empty.
            string[] partNumberParts = { string.Empty };
            if (item.partNumber == null)
            {
                errorMsg = "Product has no part number. ";
                fnoItemData.ErrorMessage = errorMsg;
                _logger.Warn("Item part number is null. Activation ID: " + fnoItemData.ActivationID);
            }
            else
            {
                partNumber = item.partNumber.primaryKeys.partId;
                partNumberParts = partNumber.Split('-');
            }
            // AddPartNumber receives an empty string when the item has no part number.
            fnoItemData.AddPartNumber(partNumber);
            fnoItemData.PartNumberDescription = item.partNumberDescription;

            if (!string.IsNullOrEmpty(partNumber))
            {
                // An item is a trial when its part number starts with TR or TQ, or when the third
                // dash segment is TRL or TRN; for example AB-CD-TRL splits into AB, CD and TRL and
                // is a trial. The third segment is read only when neither prefix matches, so such
                // part numbers need at least three segments.
                if (partNumber.StartsWith("TR") || partNumber.StartsWith("TQ") || "TRL".Equals(partNumberParts[2]) || "TRN".Equals(partNumberParts[2]))
                {
                    fnoItemData.IsTrial = true;
                }
            }
            else
            {
                // try name for trial, as partnumber is not set
                if (item.product.primaryKeys.name.ToLower().IndexOf("trial") != -1)
                {
                    // The name test lowercases first and matches any substring, so a name
                    // containing Trial anywhere counts.
                    fnoItemData.IsTrial = true;
                }
            }

            // Beta matching is exact per segment: the first segment must equal BT, or the third
            // must equal BTN or BTS, so BTX-1-2 is not beta while BT-1-2 is.
            if (!string.IsNullOrEmpty(partNumber))
            {
                // Beta part number is BT or BTN (new) or BTS (obsolete)
                if ("BT".Equals(partNumberParts[0]) || "BTN".Equals(partNumberParts[2]) || "BTS".Equals(partNumberParts[2]))
                {
                    fnoItemData.HasBetaProduct = true;
                }
            }
            else
            {
                // try name for beta, as partnumber is not set
                if (item.product.primaryKeys.name.ToLower().IndexOf("beta") != -1)
                {
                    // The name fallback is case-insensitive and matches any substring containing
                    // beta.
                    fnoItemData.HasBetaProduct = true;
                }
            }
            #endregion

            #region state
            // A missing product state only records an error; State keeps whatever value it had,
            // including an INVALID set above.
            if (!item.stateSpecified)
            {
                errorMsg = "Product state is not specified.";
                fnoItemData.ErrorMessage = errorMsg;
                _logger.Warn("ActivationID: '" + fnoItemData.ActivationID + "' " + errorMsg);
            }
            else
            {
                // Maps the service state onto ProductState one-to-one, with COMPLETE becoming
                // COMPLETED; any other value becomes UNKNOWN.
                switch (item.state)
                {
                    case StateType.PARTIAL:
                        fnoItemData.State = ProductState.PARTIAL;
                        break;
                    case StateType.DEPLOYED:
                        fnoItemData.State = ProductState.DEPLOYED;
                        break;
                    case StateType.SELECTED:
                        fnoItemData.State = ProductState.SELECTED;
                        break;
                    case StateType.COMPLETE:
                        fnoItemData.State = ProductState.COMPLETED;
                        break;
                    case StateType.INVALID:
                        fnoItemData.State = ProductState.INVALID;
                        break;
                    case StateType.FULFILLED:
                        fnoItemData.State = ProductState.FULFILLED;
                        break;
                    case StateType.CREATED:
                        fnoItemData.State = ProductState.CREATED;
                        break;
                    default:
                        fnoItemData.State = ProductState.UNKNOWN;
                        break;
                }
            }
            #endregion

            int intResult;
            // Copy counts arrive as strings; a null or non-numeric value is stored as -1 instead
            // of failing.
            fnoItemData.NumberOfCopies = Int32.TryParse(item.numberOfCopies, out intResult) ? intResult : -1;
            fnoItemData.NumberOfRemainingCopies = Int32.TryParse(item.numberOfRemainingCopies, out intResult) ? intResult : -1;
            // A start date is copied only when it is flagged and later than DateTime.MinValue;
            // otherwise StartDate keeps its previous value.
            if (item.startDateSpecified && item.startDate > DateTime.MinValue)
            {
                fnoItemData.StartDate = item.startDate;
            }

            // The three helpers write separate fields (expiry flags, maintenance and update
            // relation), so their order does not change the result.
            CheckLineItemExpiration(fnoItemData, item);
            SetMaintenanceData(fnoItemData, item);
            SetUpdateRelation(fnoItemData, item);            

            // Line items without a parent get an empty string, never null.
            fnoItemData.ParentLineItemActivationId = item.parentLineItem == null ? string.Empty : item.parentLineItem.primaryKeys.activationId;
        }

        /// <summary>
        /// Keeps the latest specified maintenance expiration date. With no maintenance items
        /// HasMaintenance becomes false. With items but no specified date later than MinValue,
        /// neither HasMaintenance nor MaintenanceExpirationDate is written.
        /// </summary>
        private void SetMaintenanceData(FlexnetItemData fnoItemData, entitlementLineItemPropertiesType item)
        {
            if (item.maintenanceLineItems == null || !item.maintenanceLineItems.Any())
            {
                fnoItemData.HasMaintenance = false;
                return;
            }            
            
            // MinValue marks that no date has been found yet. Each specified date later than the
            // current maximum replaces it, so with dates A earlier than B the result is B in
            // either order.
            var maintenanceExpirationDate = DateTime.MinValue;
            foreach (maintenanceLineItemPropertiesType m in item.maintenanceLineItems)
            {
                if (m.expirationDateSpecified && m.expirationDate > maintenanceExpirationDate)
                {
                    maintenanceExpirationDate = m.expirationDate;
                }
            }
            if (maintenanceExpirationDate > DateTime.MinValue)
            {
                fnoItemData.HasMaintenance = true;
                fnoItemData.MaintenanceExpirationDate = maintenanceExpirationDate;
            }           
        }

        /// <summary>
        /// Checks the line item expiration.
        /// </summary>
        /// <param name="fnoItemData">The fno item data.</param>
        /// <param name="item">The Flexnet entitlement line item.</param>
        private void CheckLineItemExpiration(FlexnetItemData fnoItemData, entitlementLineItemPropertiesType item)
        {
            // Permanent is reset first. The branches then follow a fixed priority: permanent flag,
            // then expiration date, then term, otherwise an error. Deployed and Activatable are
            // only ever set to true here, so an expired or undated item leaves them as they were.
            fnoItemData.Permanent = false;

            if (item.isPermanentSpecified && item.isPermanent)
            {
                fnoItemData.Deployed = true;
                fnoItemData.Activatable = true;
                fnoItemData.Permanent = true;
                fnoItemData.HasTerm = false;
                fnoItemData.IsExpirationDateSet = false;
                _logger.Info("ActivationID: '" + fnoItemData.ActivationID + "' validated. Permanent activationID.");
            }
            else if (item.expirationDateSpecified && item.expirationDate > DateTime.MinValue)
            {
                // One day is added before comparing with today's date. A stored date of day D at
                // midnight becomes D+1, so the check still passes on day D+1 and fails from D+2.
                // ExpirationDate keeps the shifted value.
                fnoItemData.ExpirationDate = item.expirationDate.AddDays(1);

                if (fnoItemData.ExpirationDate >= DateTime.Now.Date)
                {
                    fnoItemData.Deployed = true;
                    fnoItemData.Activatable = true;
                    fnoItemData.IsExpirationDateSet = true;
                    _logger.Info("ActivationID: '" + fnoItemData.ActivationID + "' validated. Expiration date is " + fnoItemData.ExpirationDate.ToShortDateString() + ". ");
                }
                else
                {
                    var errorMsg = "Product has expired. Expiration date was "
                                   + fnoItemData.ExpirationDate.ToShortDateString() + ". ";
                    fnoItemData.ErrorMessage = errorMsg;
                    _logger.Warn("ActivationID: '" + fnoItemData.ActivationID + "' " + errorMsg);
                }
            }
            else if (item.term != null)
            {
                // Reached only when the item is not permanent and has no specified expiration date
                // later than MinValue.
                fnoItemData.Deployed = true;
                fnoItemData.Activatable = true;
                fnoItemData.HasTerm = true;
                fnoItemData.Permanent = false;

                // ConvertTermToDays and the int.Parse two lines down both parse numDuration, so a
                // non-numeric value throws out of this method and out of GetLineItemsQuery.
                fnoItemData.DurationInDays = ConvertTermToDays(item.term);
                fnoItemData.DurationUnit = item.term.durationUnit.ToString();
                fnoItemData.DurationNumber = int.Parse(item.term.numDuration);

                _logger.Info("ActivationID: '" + fnoItemData.ActivationID + "' validated. Term is set.");
            }
            else
            {
                // Reached when there is no permanent flag, usable expiration date or term;
                // ErrorMessage is overwritten with this text.
                var errorMsg = "Product expiration date is not specified and license is not permanent.";
                if (item.partNumber != null)
                {
                    errorMsg = errorMsg + " Product part number: " + item.partNumber.ToString();
                }
                fnoItemData.ErrorMessage = errorMsg;
                _logger.Warn("ActivationID: '" + fnoItemData.ActivationID + "' " + errorMsg);
            }
        }
        /// <summary>
        /// This function uses the Flexnet EntitlementOrderService to get the EntitlementLineItem details against an ActivationId.
        /// </summary>
        /// <param name="actId"> The string that contains a valid activation id.</param>
        /// <param name="errorMsg"> The string that will contain the error message in case the query fails.</param>
        /// <returns> Returns the Flexnet EntitlementLineItem after extracting it from the response.</returns>
        public entitlementLineItemPropertiesType GetEntitlementLineItem(string actId, ref string errorMsg)
        {
            // Each call gets a fresh proxy that shares the instance credential cache; nothing is
            // kept between calls.
            EntitlementOrderService _reqService = new EntitlementOrderService
            {
                Url = serviceEndPoint,
                Credentials = credCache,
                PreAuthenticate = true
            };

            // The query is an exact match on the activation ID, requesting only the first page of
            // up to ten results.
            SimpleQueryType activationIdQ = new SimpleQueryType
            {
                value = actId,
                searchType = simpleSearchType.EQUAL
            };
            searchEntitlementLineItemPropertiesRequestType request = new searchEntitlementLineItemPropertiesRequestType
            {
                batchSize = "10",
                pageNumber = "1"
            };

            searchActivatableItemDataType searchCriteria = new searchActivatableItemDataType
            {
                activationId = activationIdQ
            };
            request.queryParams = searchCriteria;

            //Response configurations that need to be set to request from the Flexnet Entitlement Order Service.
            entitlementLineItemResponseConfigRequestType responseConfiguration = new entitlementLineItemResponseConfigRequestType
            {
                activationId = true,
                activationIdSpecified = true,

                entitlementIdSpecified = true,
                entitlementState = true,
                entitlementStateSpecified = true,
                parentLineItem = true,
                parentLineItemSpecified = true,
                product = true,
                productSpecified = true,
                partNumber = true,
                partNumberSpecified = true,
                partNumberDescription = true,
                partNumberDescriptionSpecified = true,
                expirationDate = true,
                expirationDateSpecified = true,
                isPermanent = true,
                isPermanentSpecified = true,
                numberOfCopies = true,
                numberOfCopiesSpecified = true,
                numberOfRemainingCopies = true,
                numberOfRemainingCopiesSpecified = true,
                licenseTechnology = true,
                licenseTechnologySpecified = true,
                licenseModel = true,
                licenseModelSpecified = true,
                term = true,
                termSpecified = true,
                state = true,
                stateSpecified = true,
                maintenance = true,
                maintenanceSpecified = true,
            };
            // Each requested field has a matching Specified flag. With the XML serializer such a
            // value is sent only when its flag is true, so a field added without its flag is not
            // requested.
            request.entitlementLineItemResponseConfig = responseConfiguration;

            searchEntitlementLineItemPropertiesResponseType response;
            try
            {
                // Any exception from the call is logged by message only and becomes a null return,
                // with a connection text appended to errorMsg.
                response = _reqService.getEntitlementLineItemPropertiesQuery(request);
            }
            catch (Exception e)
            {
                errorMsg = errorMsg + "Search for line items failed. No connection to the license server";
                _logger.Error(e.Message);
                return null;
            }

            // On a non-SUCCESS status the service's reason goes only to the log; errorMsg gets a
            // generic text.
            if (response.statusInfo.status == StatusType.SUCCESS)
            {
                var items = response.entitlementLineItem;
                // A successful reply with no line-item array is treated as an unknown or inactive
                // activation ID.
                if (items == null)
                {
                    errorMsg = errorMsg + "No line items found. \nEntitlement ID may be invalid or entitlement may be in inactive state.";
                    _logger.Error("INVALID ACTIVATION ID. ActivationID: '" + actId + "' caused an error:" + errorMsg);
                    return null;
                }
                _logger.Info("Successful query (id exists), activationID: " + actId);
                // Only the first matching line item is returned, even if the page holds more.
                return items[0];
            }
            else
            {
                errorMsg = errorMsg + "Search for activatable items failed. ";
                _logger.Error(errorMsg + "Reason for Failure -> " + response.statusInfo.reason);
                return null;
            }
        }

        /// <summary>
        /// Same request flow as GetEntitlementLineItem, but it searches by parent line item ID. It
        /// returns the first line item whose parent has the given activation ID, or null with the
        /// reason appended to errorMsg.
        /// </summary>
        public entitlementLineItemPropertiesType GetEntitlementChildLineItem(string actId, ref string errorMsg)
        {
            EntitlementOrderService _reqService = new EntitlementOrderService
                                                      {
                                                          Url = serviceEndPoint,
                                                          Credentials = credCache,
                                                          PreAuthenticate = true
                                                      };

            SimpleQueryType activationIdQ = new SimpleQueryType
                                                {
                                                    value = actId,
                                                    searchType = simpleSearchType.EQUAL
                                                };

            searchEntitlementLineItemPropertiesRequestType request
                = new searchEntitlementLineItemPropertiesRequestType
                      {
                          batchSize = "10",
                          pageNumber = "1"
                      };

            // lineItemParentLineItemId replaces activationId as the search key; paging and error
            // handling match GetEntitlementLineItem.
            searchActivatableItemDataType searchCriteria = new searchActivatableItemDataType
                                                               {
                                                                   lineItemParentLineItemId = activationIdQ
                                                               };
            request.queryParams = searchCriteria;

            //Response configurations that need to be set to request from the Flexnet Entitlement Order Service.
            entitlementLineItemResponseConfigRequestType responseConfiguration = new entitlementLineItemResponseConfigRequestType
            {
                activationId = true,
                activationIdSpecified = true,

                entitlementIdSpecified = true,
                entitlementState = true,
                entitlementStateSpecified = true,
                parentLineItem = true,
                parentLineItemSpecified = true,
                product = true,
                productSpecified = true,
                partNumber = true,
                partNumberSpecified = true,
                expirationDate = true,
                expirationDateSpecified = true,
                isPermanent = true,
                isPermanentSpecified = true,
                numberOfCopies = true,
                numberOfCopiesSpecified = true,
                numberOfRemainingCopies = true,
                numberOfRemainingCopiesSpecified = true,
                licenseTechnology = true,
                licenseTechnologySpecified = true,
                licenseModel = true,
                licenseModelSpecified = true,
                lineItemSupportAction = true,
                lineItemSupportActionSpecified = true,
                term = true,
                termSpecified = true,
                state = true,
                stateSpecified = true,
                maintenance = true,
                maintenanceSpecified = true,
                soldTo = true,
            };
            // Compared with GetEntitlementLineItem, this configuration adds lineItemSupportAction
            // and soldTo and leaves out partNumberDescription.
            request.entitlementLineItemResponseConfig = responseConfiguration;

            searchEntitlementLineItemPropertiesResponseType response;
            try
            {
                response = _reqService.getEntitlementLineItemPropertiesQuery(request);
            }
            catch (Exception e)
            {
                errorMsg = errorMsg + "Search for line items failed. No connection to the license server";
                _logger.Error(e.Message);
                return null;
            }

            if (response.statusInfo.status == StatusType.SUCCESS)
            {
                var items = response.entitlementLineItem;
                if (items == null)
                {
                    errorMsg = errorMsg + "No line items found. \nActivation ID may be invalid or line item may be in inactive state.";
                    _logger.Error("INVALID ACTIVATION ID. ActivationID: '" + actId + "' caused an error:" + errorMsg);
                    return null;
                }
                _logger.Info("Successful query (id exists), activationID: " + actId);
                // Only the first child is returned; any further children on the page are dropped.
                return items[0];
            }
            else
            {
                errorMsg = errorMsg + "Search for activatable items failed. ";
                _logger.Error(errorMsg + "Reason for Failure -> " + response.statusInfo.reason);
                return null;
            }
        }

        /// <summary>
        /// Converts the Term to Days.
        /// </summary>
        /// <param name="dur">The dur.</param>
        /// <returns>number of days</returns>
        public int ConvertTermToDays(DurationType dur)
        {
            // Months and years are approximated as 30 and 365 days, so 2 YEARS gives 730 and 3
            // MONTHS gives 90. An unrecognised unit leaves the result at 0, and a non-numeric
            // numDuration makes int.Parse throw.
            int numDuration = int.Parse(dur.numDuration);
            int days = 0;
            // The unit is matched by its enum name as text, so the case labels must match those
            // names exactly.
            switch (dur.durationUnit.ToString())
            {
                case "DAYS": days = numDuration; break;
                case "WEEKS": days = 7 * numDuration; break;
                case "MONTHS": days = 30 * numDuration; break;
                case "YEARS": days = 365 * numDuration; break;
            }
            return days;
        }

        /// <summary>
        /// Looks up an organisation whose name equals the customer number and returns its display
        /// name and country, or null when the call fails or finds nothing.
        /// </summary>
        public Organization GetOrganisationByCustomerNumber(string customerNumber)
        {
            // Points at the user-org endpoint but reuses the credential cache built for the
            // entitlement endpoint.
            UserOrgHierarchyService reqService = new UserOrgHierarchyService
                                                     {
                                                         Credentials = credCache,
                                                         Url = userOrgAdminEndPoint,
                                                         PreAuthenticate = true
                                                     };
            // The batch size comes straight from the getOrganizationCount setting, and only the
            // first page is requested.
            getOrganizationsQueryRequestType request = new getOrganizationsQueryRequestType()
                                                                    {
                                                                        batchSize = getOrganizationCount,
                                                                        pageNumber = "1"
                                                                    };

            organizationQueryParametersType query = new organizationQueryParametersType();
            
            Flexnet.Userorg.SimpleQueryType searchByOrganizationName = new Flexnet.Userorg.SimpleQueryType
            {
                value = customerNumber,
                searchType = Flexnet.Userorg.simpleSearchType.EQUAL
            }; 
            
            query.orgName = searchByOrganizationName;

            // With onlyRootOrgs false, child organisations are included in the name search.
            query.onlyRootOrgs = false;
            request.queryParams = query;

            getOrganizationsQueryResponseType response = null;

            try
            {
                // Any exception is logged with its message and turned into a null return.
                response = reqService.getOrganizationsQuery(request);
            }
            catch (Exception e)
            {
                _logger.Error("QueryOrganisationByName failed: " + e.Message);
                return null;
            }

            // Only the first returned organisation is used, and it must have a display name to
            // count as found.
            if (response.statusInfo.status == Flexnet.Userorg.StatusType.SUCCESS && response.responseData != null && response.responseData[0].displayName != null)
            {
                // Name is set to the searched customer number rather than to a value from the
                // reply; a missing address gives an empty CountryCode.
                return new Organization { DisplayName = response.responseData[0].displayName, Name = customerNumber, CountryCode = response.responseData[0].address != null ? response.responseData[0].address.country : "" };
            }
            else
            {
                // A non-success status, a missing result list and a first result without a display
                // name all end here, with the service reason in the log.
                _logger.Info("QueryOrganisationByName did not find organisation named " + customerNumber + " from flexnet. Reason: " + response.statusInfo.reason);
                return null;
            }
        }


        /// <summary>
        /// Gets the activation id data using Flexnet ActivatableItems Query.
        /// </summary>
        /// <param name="fnoItemData">The item data.</param>
        /// <returns>true if the query succeeds.</returns>
        public bool GetActivatableItemsQuery(ref FlexnetItemData fnoItemData)
        {
            // Unlike GetLineItemsQuery, every failed check here returns false at once. The item
            // data is filled from the activatable-item search, and only maintenance data comes
            // from a second line-item query.
            var errorMsg = "";
            //Creating an instance of EntitlementOrderService proxy. This proxy is derived from it's <b>WSDL</b> description.
            var _reqService = new EntitlementOrderService
            {
                Url = serviceEndPoint,
                Credentials = credCache,
                PreAuthenticate = true
            };

            var activationIdQ = new SimpleQueryType
            {
                value = fnoItemData.ActivationID,
                searchType = simpleSearchType.EQUAL
            };

            // Exact activation ID match, first page of up to fifty items; every returned item can
            // be examined by the loop below.
            var request = new searchActivatableItemRequestType
            {
                batchSize = "50",
                pageNumber = "1",
                // specifies the query criteria to search.
                activatableItemSearchCriteria = new searchActivatableItemDataType { activationId = activationIdQ }
            };

            searchActivatableItemResponseType response;
            activatableItemDetailType[] items;
            try
            {
                response = _reqService.getActivatableItemsQuery(request);
            }
            catch (Exception e)
            {
                // The exception message goes only to the log; the caller sees a generic connection
                // text in ErrorMessage.
                errorMsg += "No connection to the license server";
                _logger.Warn(e.Message);
                fnoItemData.ErrorMessage = errorMsg;
                return false;
            }
            if (response.statusInfo.status == StatusType.SUCCESS)
            {
                items = response.activatableItem;
                if (items == null || items.Length == 0)
                {
                    errorMsg += "No activatable items found. \nActivation ID may be invalid or entitlement may be in inactive state.";
                    fnoItemData.ErrorMessage = errorMsg;
                    _logger.Warn("INVALID ACTIVATION ID. ActivationID: '"
                                 + fnoItemData.ActivationID + "' caused an error:" + errorMsg + response.statusInfo.reason);
                    return false;
                }
                _logger.Info("Successful query (id exists), activationID: " + fnoItemData.ActivationID);
            }
            else
            {
                errorMsg += "Search for activatable items failed. ";
                // Any non-success status reaches the caller as an authentication error, whatever
                // reason the service gave; that reason appears only in the log.
                fnoItemData.ErrorMessage = errorMsg + "Authentication error.";
                _logger.Warn(errorMsg + "Reason for Failure -> " + response.statusInfo.reason);
                return false;
            }

            // Entitlement state and customer number are taken from the first item only.
            if (!items[0].entitlementStateSpecified)
            {
                errorMsg = "Entitlement state is not specified.";
                fnoItemData.ErrorMessage = errorMsg;
                _logger.Warn("ActivationID: '" + fnoItemData.ActivationID + "' " + errorMsg);
                return false;
            }
            fnoItemData.EntitlementState = items[0].entitlementState.ToString();
            // A non-DEPLOYED entitlement is fatal here, whereas GetLineItemsQuery continues and
            // marks the item INVALID.
            if (items[0].entitlementState != StateType.DEPLOYED)
            {
                errorMsg = "Entitlement state should be DEPLOYED. State is " + items[0].entitlementState;
                fnoItemData.ErrorMessage = errorMsg;
                _logger.Warn("ActivationID: '" + fnoItemData.ActivationID + "' " + errorMsg);
                return false;
            }

            try
            {
                // Same end-customer lookup as in GetLineItemsQuery: no match or a null partner
                // list lands in the catch and yields N/A.
                Flexnet.Entitlement.channelPartnerDataType chData
                    = Array.Find(items[0].channelPartners, cp => cp.tierName == CustomerTier);

                fnoItemData.CustomerNumber = chData.organizationUnit.primaryKeys.name;
            }
            catch (Exception)
            {
                fnoItemData.CustomerName = "N/A";
                fnoItemData.CustomerNumber = "N/A";
            }

            // Items are examined in order. The loop returns true at the first item that is
            // permanent, unexpired or has a term, and false at the first item failing a name,
            // version, state or maintenance-query check. Names, part numbers and flags added by
            // earlier items stay on fnoItemData.
            foreach (activatableItemDetailType item in items)
            {
                entitlementLineItemDataType data = item.activatableItemData;
                if (data.product.primaryKeys.name == null)
                {
                    errorMsg = "Product name does not exist. ActivationID exists, but is not valid.";
                    fnoItemData.ErrorMessage = errorMsg;
                    _logger.Warn("Item product name is null. Activation ID: " + fnoItemData.ActivationID);
                    return false;
                }
                fnoItemData.AddProductName(data.product.primaryKeys.name);

                // A missing version is fatal here, unlike in GetLineItemsQuery.
                if (data.product.primaryKeys.version == null)
                {
                    errorMsg = "Product version number is not specified. Activation ID: " + fnoItemData.ActivationID;
                    fnoItemData.ErrorMessage = errorMsg;
                    _logger.Warn(errorMsg);
                    return false;
                }
                fnoItemData.VersionNumberStr = data.product.primaryKeys.version;
                fnoItemData.VersionNumber = GetLicenseNumberAsInteger(data.product.primaryKeys.version);

                string partNumber = "";
                string[] partNumberParts = {""};
                if (data.partNumber == null)
                {
                    errorMsg = "Product has no part number. ";
                    fnoItemData.ErrorMessage = errorMsg;
                    _logger.Warn("Item part number is null. Activation ID: " + fnoItemData.ActivationID);
                }
                else
                {
                    partNumber = data.partNumber.primaryKeys.partId;
                    partNumberParts = partNumber.Split('-');
                }

                fnoItemData.AddPartNumber(partNumber);

                if (!string.IsNullOrEmpty(partNumber))
                {
                    // This trial test checks the TR prefix and the third segment but not TQ, so a
                    // part number that starts with TQ and has no trial third segment counts as a
                    // trial only in GetLineItemsQuery.
                    if (partNumber.StartsWith("TR") || "TRL".Equals(partNumberParts[2]) || "TRN".Equals(partNumberParts[2]))
                    {
                        fnoItemData.IsTrial = true;
                    }
                }
                else
                {
                    // try name for trial, as partnumber is not set
                    if (data.product.primaryKeys.name.ToLower().IndexOf("trial") != -1)
                    {
                        fnoItemData.IsTrial = true;
                    }
                }

                if (!string.IsNullOrEmpty(partNumber))
                {
                    // Beta part number is BT or BTN (new) or BTS (obsolete)
                    if ("BT".Equals(partNumberParts[0]) || "BTN".Equals(partNumberParts[2]) || "BTS".Equals(partNumberParts[2]))
                    {
                        fnoItemData.HasBetaProduct = true;
                    }
                }
                else
                {
                    // try name for beta, as partnumber is not set
                    if (data.product.primaryKeys.name.ToLower().IndexOf("beta") != -1)
                    {
                        fnoItemData.HasBetaProduct = true;
                    }
                }
                
                // MC ONE Update check
                if (!string.IsNullOrEmpty(partNumber))
                {
                    // IsMcOne is reassigned for each examined item that has a part number, so the
                    // most recent such item decides it.
                    fnoItemData.IsMcOne = "ONE".Equals(partNumberParts[0]);
                }

                if (!data.stateSpecified)
                {
                    errorMsg = "Product state is not specified.";
                    fnoItemData.ErrorMessage = errorMsg;
                    _logger.Warn("ActivationID: '" + fnoItemData.ActivationID + "' " + errorMsg);
                    return false;
                }

                // The product state must be DEPLOYED; no ProductState mapping is done, so this
                // method never writes State.
                if (data.state != StateType.DEPLOYED)
                {
                    errorMsg = "Product state should be DEPLOYED. State is " + data.state;
                    fnoItemData.ErrorMessage = errorMsg;
                    _logger.Warn("ActivationID: '" + fnoItemData.ActivationID + "' " + errorMsg);
                    return false;
                }

                // query line item data for maintenance info
                var lineItemErrorMessage = string.Empty;
                // The full line-item query is run again for each item, with the same activation
                // ID, only to read maintenance data.
                var lineItem = GetEntitlementLineItem(fnoItemData.ActivationID, ref lineItemErrorMessage);
                // If the second query fails, the whole check fails, even when the activatable item
                // itself is valid.
                if (lineItem == null)
                {
                    fnoItemData.ErrorMessage = lineItemErrorMessage;
                    _logger.Warn("ActivationID: '" + fnoItemData.ActivationID + "' " + lineItemErrorMessage);
                    return false;
                }
                SetMaintenanceData(fnoItemData, lineItem);

                // A permanent item returns true immediately, and later items are not examined.
                if (data.isPermanentSpecified && data.isPermanent)
                {
                    fnoItemData.Deployed = true;
                    fnoItemData.Activatable = true;
                    fnoItemData.Permanent = true;
                    fnoItemData.HasTerm = false;
                    fnoItemData.IsExpirationDateSet = false;
                    _logger.Info("ActivationID: '" + fnoItemData.ActivationID + "' validated. Permanent activationId.");
                    return true;
                }
                fnoItemData.Permanent = false;
                // Unlike CheckLineItemExpiration, the date is stored unshifted and compared with
                // the current date and time, so the item counts as expired from that exact moment.
                // A specified date equal to MinValue also takes this branch and counts as expired.
                if (data.expirationDateSpecified)
                {
                    fnoItemData.ExpirationDate = data.expirationDate;

                    if (data.expirationDate > DateTime.Now)
                    {
                        fnoItemData.Deployed = true;
                        fnoItemData.Activatable = true;
                        fnoItemData.IsExpirationDateSet = true;
                        _logger.Info("ActivationID: '" + fnoItemData.ActivationID + "' validated. Expiration date is " + data.expirationDate.ToShortDateString() + ". ");
                        return true;
                    }
                    // An expired item does not return; the loop moves on, and a later item can
                    // still succeed or overwrite ErrorMessage.
                    errorMsg = "Product has expired. Expiration date was " + data.expirationDate.ToShortDateString() + ". ";
                    fnoItemData.ErrorMessage = errorMsg;
                    _logger.Warn("ActivationID: '" + fnoItemData.ActivationID + "' " + errorMsg);
                }
                else
                {
                    // A term is used only when no expiration date is specified.
                    if (data.term != null)
                    {
                        fnoItemData.Deployed = true;
                        fnoItemData.Activatable = true;
                        fnoItemData.HasTerm = true;


                        fnoItemData.DurationInDays = ConvertTermToDays(data.term);
                        fnoItemData.DurationUnit = data.term.durationUnit.ToString();
                        fnoItemData.DurationNumber = int.Parse(data.term.numDuration);

                        _logger.Info("ActivationID: '" + fnoItemData.ActivationID + "' validated. Term is set.");
                        return true;
                    }
                    // With no date and no term, this item fails and the loop continues with the
                    // next one.
                    errorMsg = "Product expiration date is not specified and license is not permanent.";
                    if (data.partNumber != null)
                    {
                        errorMsg = errorMsg + " Product part number: " + data.partNumber.ToString();
                    }
                    fnoItemData.ErrorMessage = errorMsg;
                    _logger.Warn("ActivationID: '" + fnoItemData.ActivationID + "' " + errorMsg);
                }
            }
            // Reached when no item qualified; ErrorMessage holds the reason from the last item
            // examined.
            return false;
        }

        /// <summary>
        /// Returns the raw activatable items for an activation ID without filling any item data, or
        /// null with the reason appended to errorMsg. It builds its own credential cache with the
        /// same suffixed user name and endpoint instead of using credCache.
        /// </summary>
        public activatableItemDetailType[] GetLineItemData(string activationID, ref string errorMsg)
        {
            var credentials = new NetworkCredential(userName + "##FLEXnet", password);
            var credentialCache = new CredentialCache();
            var uri = new Uri(serviceEndPoint);
            credentialCache.Add(uri, "Basic", credentials);
//Creating an instance of EntitlementOrderService proxy. This proxy is derived from it's <b>WSDL</b> description.
            var _reqService = new EntitlementOrderService();
            // The next assignment sets Url to serviceEndPoint itself, replacing the text produced
            // by uri.ToString().
            _reqService.Url = uri.ToString();
            _reqService.Url = serviceEndPoint;
            _reqService.Credentials = credentialCache;
            _reqService.PreAuthenticate = true;

            var activationIdQ = new SimpleQueryType
            {
                value = activationID,
                searchType = simpleSearchType.EQUAL
            };

            var activatableItemSearchCriteria = new searchActivatableItemDataType
                                                    {
                                                        activationId = activationIdQ
                                                    };
            // Only the first page of up to five items is requested, and callers get that page as
            // it is.
            var request = new searchActivatableItemRequestType
                              {
                                  batchSize = "5",
                                  pageNumber = "1",
                                  activatableItemSearchCriteria = activatableItemSearchCriteria
                              };

            searchActivatableItemResponseType response;
            activatableItemDetailType[] items;
            try
            {
                response = _reqService.getActivatableItemsQuery(request);
            }
            catch (Exception e)
            {
                // Connection failures are appended to errorMsg and logged together with the
                // exception message.
                errorMsg = errorMsg + "Search for activatable items failed. No connection to the license server";
                _logger.Warn(errorMsg + ". " + e.Message);
                return null;
            }
            if (response.statusInfo.status == StatusType.SUCCESS)
            {
                items = response.activatableItem;
                if (items == null || items.Length == 0)
                {
                    errorMsg = errorMsg + "No activatable items found. \nActivation ID may be invalid or entitlement may be in inactive state.";
                    _logger.Warn("INVALID ACTIVATION ID. ActivationID: '"
                                 + activationID + "' caused an error:" + errorMsg + response.statusInfo.reason);
                    return null;
                }
                _logger.Info("Successful query (id exists), activationID: " + activationID);
            }
            else
            {
                // Any non-success status is described to the caller as an authentication error;
                // the service reason goes only to the log.
                errorMsg = errorMsg + "Authentication error. Search for activatable items failed. ";
                _logger.Warn(errorMsg + "Reason for Failure -> " + response.statusInfo.reason);
                return null;
            }
            return items;
        }

        /// <summary>
        /// This method returns the License number from the string Version
        /// of the form 11.00.00 as an integer: 1100.
        /// </summary>
        /// <param name="versionIn">the version from the license</param>
        /// <returns>the license number</returns>
        public static int GetLicenseNumberAsInteger(string versionIn)
        {
            // Any failure in conversion or parsing, including null, a string of the wrong length
            // or non-digit characters, becomes int.MaxValue.
            try
            {
                string version = ConvertVersionToLicenseVersionString(versionIn);
                return int.Parse(version);
            }
            catch (Exception)
            {
                return int.MaxValue;
            }
        }

        public static string ConvertVersionToLicenseVersionString(string versionIn)
        {
            if (string.IsNullOrEmpty(versionIn))
            {
                return "";
            }
            // Only seven-character versions are converted, by joining characters 2–3 and 5–6:
            // "0.11.00" gives "11" + "00" = "1100", which parses to 1100. Any other length gives
            // an empty string, which GetLicenseNumberAsInteger maps to int.MaxValue.
            if (versionIn.Length != 7)
            {
                return "";
            }
            return versionIn.Substring(2, 2) + versionIn.Substring(5, 2);
        }

        /// <summary>
        /// Maps the line item support action onto UpdateRelations, with UPGRADED becoming UPGRADE
        /// and UPDATED becoming UPDATE; an unspecified or unlisted action gives UNKNOW.
        /// </summary>
        public static void SetUpdateRelation(FlexnetItemData fnoItemData, entitlementLineItemPropertiesType item)
        {
            if (!item.lineItemSupportActionSpecified)
            {
                fnoItemData.UpdateRelation = LicenseCheckUtils.UpdateRelations.UNKNOW;
                return;
            }
            switch (item.lineItemSupportAction)
            {
                case LineItemType.REPLACED:
                    fnoItemData.UpdateRelation = LicenseCheckUtils.UpdateRelations.REPLACED;
                    return;
                case LineItemType.UPGRADED:
                    fnoItemData.UpdateRelation = LicenseCheckUtils.UpdateRelations.UPGRADE;
                    return;
                case LineItemType.UPDATED:
                    fnoItemData.UpdateRelation = LicenseCheckUtils.UpdateRelations.UPDATE;
                    return;
                default:
                    fnoItemData.UpdateRelation = LicenseCheckUtils.UpdateRelations.UNKNOW;
                    return;
            }
        }
    }

}
