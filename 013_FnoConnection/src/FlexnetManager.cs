/*
 * Turns an activation ID into a FlexnetItemData through a FlexnetConnection, then follows line
 * item links according to the item's state. For a terminated item it walks down child line items
 * to a replacement. For an upgraded item it walks up through parents to find one with no remaining
 * copies. Static helpers check whether an activation ID exists in an activatable-item table, and
 * map product names to a platform value. The wrapper for that mapping logs the result and records
 * a message when no platform matches. The logger is static and each constructor call replaces it,
 * so all instances and the static methods log through the last logger given.
 */
using System;
using System.Collections.Generic;
using Flexnet.Entitlement;
using System.Data.SqlClient;
using log4net;
using System.Reflection;
using LicenseCheckUtils;

namespace FnoConnection
{
    public class FlexnetManager
    {
        private FlexnetConnection _flexnet = null;
        /// <summary>
        /// Shared by every instance and static method; reassigned on every construction.
        /// </summary>
        private static ILog _logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public FlexnetManager(System.Type logger, string userName, string password, string serviceUrl)
        {
            _logger = LogManager.GetLogger(logger);
            _flexnet = new FlexnetConnection(logger, userName, password, serviceUrl);
        }

        public FlexnetItemData ValidateActivationId(string validateActivationID, bool getAccountData)
        {
            // Trim throws NullReferenceException on a null ID; a trimmed ID is used both for the
            // query and as the starting key of the child walk.
            string act = validateActivationID.Trim();
            FlexnetItemData fnoItemData = new FlexnetItemData(act);
            // get data from parent line item
            _flexnet.GetLineItemsQuery(fnoItemData);
            if (fnoItemData != null && fnoItemData.State == LicenseCheckUtils.ProductState.Terminated)
            {
                string errors = string.Empty;
                entitlementLineItemPropertiesType childLineItem = null;
                // get sub line item if Terminated
                do
                {
                    // Each pass asks for the child of the current ID and moves act to it, stopping
                    // at the first terminated child or when there is none. Example: A's child B is
                    // active, so act becomes B; B's child C is terminated, so the loop ends with
                    // C.
                    childLineItem = _flexnet.GetEntitlementChildLineItem(act, ref errors);
                    if (childLineItem != null)
                    {
                        act = childLineItem.activationId.primaryKeys.activationId;
                    }
                }
                while (childLineItem != null && childLineItem.state != StateType.TERMINATED);

                if (childLineItem != null)
                {
                    if (childLineItem.state == StateType.TERMINATED && fnoItemData.State == LicenseCheckUtils.ProductState.Terminated)
                    {
                        fnoItemData.UpdateProductActivationId = childLineItem.activationId.primaryKeys.activationId;
                        // productname
                        fnoItemData.UpdateProductName = childLineItem.product.primaryKeys.name;
                        // partnumber
                        fnoItemData.UpdateProductPartNumber = childLineItem.partNumber.primaryKeys.partId;
                        // activatable, bail here if false
                        fnoItemData.UpdateProductIsActivatable = childLineItem.isPermanent || childLineItem.expirationDateSpecified && childLineItem.expirationDate > DateTime.Now || childLineItem.term != null;
                        // Called only after the three update fields are filled, with the same
                        // child line item.
                        FlexnetConnection.SetUpdateRelation(fnoItemData, childLineItem);
                    }
                    else
                    {
                        _logger.Error(string.Format("Parent line item {0} is {1} but child line item {2} is {3}", fnoItemData.ActivationID, fnoItemData.State.ToString(), childLineItem.activationId, childLineItem.state.ToString()));
                    }
                }
            }
            else if (fnoItemData.State == LicenseCheckUtils.ProductState.Upgraded)
            {
                // check if parent lineitem is no longer in use
                var itemActID = string.Empty;
                string actParent = fnoItemData.ParentLineItemActivationId;

                bool hasParent = !string.IsNullOrEmpty(actParent);
                // Walks up from the stored parent ID and stops when a lookup returns null, when an
                // ancestor has zero remaining copies, or when an ancestor has no parent of its
                // own.
                while (hasParent)
                {
                    Flexnet.Entitlement.entitlementLineItemPropertiesType parentItemData = _flexnet.GetEntitlementLineItem(actParent, ref itemActID);
                    hasParent = (parentItemData != null);
                    if (!hasParent)
                    {
                        break;
                    }

                    int remainingCopies;
                    // A missing or non-numeric count becomes -1, so only a literal zero counts as
                    // unused. Example: "0" sets ParentActivated, while "" or "5" moves on to the
                    // next parent.
                    if ((int.TryParse(parentItemData.numberOfRemainingCopies, out remainingCopies) ? remainingCopies : -1) == 0)
                    {
                        // not in use = can be activated again
                        fnoItemData.ParentActivated = true;
                        break;
                    }
                    else if (parentItemData.parentLineItem != null)
                    {
                        actParent = parentItemData.parentLineItem?.primaryKeys.activationId;
                    }
                    else
                    {
                        // does not have a parent lineitem
                        break;
                    }
                }
            }
            return fnoItemData;
        }

        /// <summary>
        /// Returns true when the query yields any non-null scalar, meaning a matching row exists.
        /// The connection must already be open, and it is closed on every exit.
        /// </summary>
        public static bool CheckLicense(string activationID, SqlConnection dbConn)
        {
            string query = "SELECT OPS_ACTIVATABLE_ITEM.ACTIVATION_ID " +
                "FROM [OPS_ACTIVATABLE_ITEM] " +
                " WHERE (OPS_ACTIVATABLE_ITEM.ACTIVATION_ID = @activationId)";
            try
            {
                SqlCommand command = new SqlCommand(query, dbConn);
                // A null ID is sent as an empty string, so the parameter always carries a value.
                command.Parameters.AddWithValue("@activationId", activationID ?? string.Empty);
                Object sqlResult = command.ExecuteScalar();

                if (sqlResult == null)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch (SqlException se)
            {
                // Only SqlException is wrapped; other exceptions, such as those from an unopened
                // connection, propagate as thrown.
                throw new System.Exception("CheckLicense: failed: ", se);
            }
            finally
            {
                // Runs on success and on failure, so the caller cannot keep using the connection
                // after this call without reopening it.
                if (dbConn != null)
                    dbConn.Close();
            }
        }

        /// <summary>
        /// Returns the mapped platform in both branches; the only side effects are logging and, for
        /// UNKNOWN, an appended error message.
        /// </summary>
        public static LicenseCheckUtils.Platform SetCustomerPlatformByProductName(FlexnetItemData fnoItemData)
        {
            var platform = GetPlatformFromProductName(fnoItemData.ProductNames);
            if (platform == LicenseCheckUtils.Platform.UNKNOWN)
            {
                _logger.Warn("Product has not platform (validateActivationID: " + fnoItemData.ActivationID);
                // += on a null ErrorMessage yields just this text, because string concatenation
                // treats null as empty.
                fnoItemData.ErrorMessage += "Product platform is not specified.";
                return platform;
            }
            else
            {
                _logger.Info("Product is " + platform.GetDescription() + " (validateActivationID: " + fnoItemData.ActivationID);
            }
            return platform;
        }

        public static LicenseCheckUtils.Platform GetPlatformFromProductName(List<string> productNames)
        {
            bool isRevit = false;
            bool isAutocadRiuska = false;
            bool isBricsCAD = false;
            bool isSuite = false;
            LicenseCheckUtils.Platform platform = LicenseCheckUtils.Platform.UNKNOWN;
            // Flags accumulate with |= across all names, so each test passes if any single name
            // matches. The Contains checks are ordinal and case-sensitive, and an empty list
            // leaves every flag false.
            foreach (string prodName in productNames)
            {
                if (!string.IsNullOrEmpty(prodName))
                {
                    isRevit |= prodName.Contains("for Revit");
                    isBricsCAD |= prodName.Contains("for BricsCAD");
                    isAutocadRiuska |= (prodName.Contains("for AutoCAD") || prodName.Contains("Riuska"));
                    isSuite |= (prodName.Contains("Suite"));
                }
            }
            // Precedence order is COMBO, then Revit, AutoCAD and BRICSCAD. Example: one name
            // passing the isRevit test and another passing the isBricsCAD test gives Revit,
            // because BRICSCAD is checked last.
            if (isSuite || (isAutocadRiuska && isRevit))
            {
                platform = LicenseCheckUtils.Platform.COMBO;
            }
            else if (isRevit)
            {
                platform = LicenseCheckUtils.Platform.Revit;
            }
            else if (isAutocadRiuska)
            {
                platform = LicenseCheckUtils.Platform.AutoCAD;
            }
            else if (isBricsCAD)
            {
                platform = LicenseCheckUtils.Platform.BRICSCAD;
            }
            else
            {
                return LicenseCheckUtils.Platform.UNKNOWN;
            }
            return platform;
        }

    }
}
