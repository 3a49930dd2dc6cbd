/*
 * Turns settings strings into license server lists and fills license product records from server
 * line-item data. SplitFNOServerNames and ReadFNOServers both parse semicolon-separated
 * "port@host" lists through ConvertFNOServerName, and ReadFNOServers stores its result in
 * Settings.Instance.NetworkServers, which GetServerWithServerName later searches.
 * StoreStandAloneServers saves activation IDs and their servers into settings, and
 * SetActivationServer reads that mapping back before AppendAddedLicenses and UpdateDataFromServer
 * query FNOLineItemDataConnector. AppendFNODataToProduct is the one place that turns a fetched
 * line item into a product's name, expiration text and LicenseState. The remaining members detect
 * a 64-bit process or a virtual machine.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Management;
using FnoLineItemData;
using NorroVan;
using MaintenanceCheck.Flexnet;
using MaintenanceCheck.Models;
using MaintenanceCheck.Properties;
using LicenseCheckUtils;

namespace MaintenanceCheck.Utils
{
    public class Utils
    {
        #region Converting enum values to string and back

        /// <summary>
        /// Find the description in Description attribute of an enum, otherwise convert to a string and return.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string GetDescriptionFromEnum(Enum value)
        {
            // Looks up the enum member's field by name so its attributes can be read; for example,
            // a member marked with Description("Expired soon") returns "Expired soon", and an
            // unmarked member returns its own name.
            var fi = value.GetType().GetField(value.ToString());

            var attributes = fi.GetCustomAttributes(typeof(DescriptionAttribute), false) as DescriptionAttribute[];

            if (attributes != null && attributes.Length > 0)
                return attributes[0].Description;
            return value.ToString();
        }

        #endregion

        #region string manipulation methods
        /// <summary>
        /// Parses a semicolon-separated list such as "27000@hostA;hostB" into NetworkServer
        /// entries, returning an empty list for null or empty input.
        /// </summary>
        public static List<NetworkServer> SplitFNOServerNames(string serverAddresses)
        {
            var networkServers = new List<NetworkServer>();
            if (string.IsNullOrEmpty(serverAddresses))
                return networkServers;
            var fnoServerNames = serverAddresses.Split(';').ToList();

            if (fnoServerNames.Count == 0)
                return networkServers;

            foreach (string name in fnoServerNames)
            {
                NetworkServer convertFNOServerName = ConvertFNOServerName(name);
                // Parsing stops at the first entry with a non-numeric port, so "27000@a;x@b;c"
                // yields only the server for "a" and drops everything after the bad entry.
                if (convertFNOServerName != null)
                    networkServers.Add(convertFNOServerName);
                else
                    return networkServers;
            }

            return networkServers;
        }

        /// <summary>
        /// Unlike SplitFNOServerNames, entries that fail to parse are skipped rather than ending
        /// the loop, and the parsed list replaces Settings.Instance.NetworkServers as a whole.
        /// </summary>
        public static bool ReadFNOServers()
        {
            var servers = new List<NetworkServer>();
            var fnoServerNames = Settings.Instance.NetworkLicenseServerAddress.Split(';').ToList();

            if (fnoServerNames.Count == 0)
                return false;
            
            foreach (string name in fnoServerNames)
            {
                NetworkServer ls = ConvertFNOServerName(name);
                if (ls!=null)
                    servers.Add(ls);
            }

            Settings.Instance.NetworkServers = servers;
            return true;
        }

        private static NetworkServer ConvertFNOServerName(string FNOServerName)
        {
            var netSever = new NetworkServer();
            int itemNumber = FNOServerName.IndexOf('@');
            if (itemNumber == -1)
            {
                netSever.ServerName = FNOServerName;
                netSever.Port = 0;
                return netSever;
            }
            // The server name is taken before the port is parsed, so even the "@host" case that
            // returns early has its name filled in.
            netSever.ServerName = FNOServerName.Substring(itemNumber + 1);
            if (itemNumber == 0)
                return netSever;

            int portNumber;
            bool worked = Int32.TryParse(FNOServerName.Substring(0, itemNumber), out portNumber);
            if (!worked)
                return null;
            netSever.Port = portNumber;
            return netSever;
        }

        #endregion

        /// <summary>
        /// Get metadata from the stored application settings
        /// </summary>
        /// <param name="serverName"></param>
        /// <returns></returns>
        public static NetworkServer GetServerWithServerName(string serverName)
        {
            if (string.IsNullOrEmpty(serverName))
                return null;

            // Matching is an exact, case-sensitive string comparison, and null is returned when no
            // stored server has that name.
            return Settings.Instance.NetworkServers.Find(s => s.ServerName.Equals(serverName));
        }

        /// <summary>
        /// Get string between arbitrary start and end tags
        /// </summary>
        /// <param name="strIn"></param>
        /// <param name="startTag"></param>
        /// <param name="endTag"></param>
        /// <returns></returns>
        public static string GetBetween(string strIn, string startTag, string endTag)
        {
            // Returns the trimmed text after the first occurrence of startTag and before the next
            // endTag; for example "a<v> 12 </v>" with tags "<v>" and "</v>" gives "12". Either tag
            // missing yields an empty string.
            int startIndex = strIn.IndexOf(startTag);
            if (startIndex == -1)
                return string.Empty;
            startIndex += startTag.Length;

            // The end tag is searched only from the end of the start tag onward, so an end tag
            // that appears before the start tag is ignored.
            int endIndex = strIn.IndexOf(endTag, startIndex, System.StringComparison.Ordinal);
            if (endIndex == -1)
                return string.Empty;
            return strIn.Substring(startIndex, endIndex - startIndex).Trim();
        }

        /// <summary>
        /// Add any FNO-touchedup licenses that were not in the file header. Usually caused by FNO's client/server license (which was touched-up to be used as stand alone")  
        /// </summary>
        /// <param name="productList"></param>
        /// <param name="getLicenseDataFromServer"></param>
        /// <param name="allLocalProducts"></param>
        public void AppendAddedLicenses(List<StandAloneProduct> productList, bool getLicenseDataFromServer, List<Product> allLocalProducts)
        {
            // Works from the activation IDs saved by StoreStandAloneServers; IDs already present
            // in productList are left alone.
            List<string> activationIdList = Settings.Instance.ActivationIDList;

            if (activationIdList.Count == 0)
                return;

            var fnoLineItemDataConnector = new FNOLineItemDataConnector();

            foreach (string activationID in activationIdList)
            {
                // Add any FNO-touchedup licenses that were not in the file header.
                // Usually caused by FNO's client/server license (which was touched-up to be used as stand alone")  
                if (productList.Where(lic => lic.ActivationID.Equals(activationID)).ToList().Count == 0)
                {
                    var product = new StandAloneProduct {ActivationID = activationID};

                    // When server lookup is off, the product is added with only its activation ID
                    // and whatever default state a new StandAloneProduct carries.
                    if (getLicenseDataFromServer)
                    {
                        SetActivationServer(product);
                        FnoLineItem lineItem = fnoLineItemDataConnector.GetProductData(product);
                        if (lineItem != null)
                        {
                            // Name is only checked after a successful fill; a product whose name
                            // contains "network" in any letter case is logged and never added to
                            // productList.
                            if (AppendFNODataToProduct(lineItem, product, allLocalProducts))
                            {
                                if (product.Name.ToLower().Contains("network"))
                                {
                                    LMULogger.Info(string.Format(Resources.CannotActivateNetworkLicense, product.Name, activationID));
                                    continue;
                                }
                            }
                        }
                    }
                    // Runs for every product about to be added, so a server result of
                    // ObsoleteUpgradeable is always stored as Obsolete here.
                    if (product.State.Equals(LicenseState.ObsoleteUpgradeable))
                    {
                        // Maintenance should be checked on the new license, but if the new license is not in Maintenance Manager for any reason we just treat as obsolete. 
                        product.State = LicenseState.Obsolete;
                    }

                    productList.Add(product);
                }
            }
        }

        /// <summary>
        /// Check license state from licesne server
        /// </summary>
        /// <param name="activationID"></param>
        /// <param name="allLocalProducts"></param>
        /// <returns></returns>
        public LicenseState CheckLicenseStateFromServer(string activationID, List<Product> allLocalProducts)
        {
            // No activation server is assigned before the lookup, and any failure, whether no line
            // item or a nonexistent one, maps to LicenseState.Unknown.
            var fno = new FNOLineItemDataConnector();
            var newProduct = new StandAloneProduct() { ActivationID = activationID };

            FnoLineItem lineItem = fno.GetProductData(newProduct);
            if (lineItem == null || !AppendFNODataToProduct(lineItem, newProduct, allLocalProducts))
            {
                return LicenseState.Unknown;
            }

            return newProduct.State;
        }
        
        /// <summary>
        /// Update product data containing errors
        /// </summary>
        /// <param name="product"></param>
        /// <param name="allLocalProducts"></param>
        /// <returns></returns>
        public Product UpdateDataFromServer(Product product, List<Product> allLocalProducts)
        {
            var fno = new FNOLineItemDataConnector();
            // Works on a copy carrying only the activation ID and state, so the caller's product
            // stays unchanged when the lookup fails; the copied state matters because
            // AppendFNODataToProduct reads it in the Obsolete case.
            var tmpProduct = new Product
            {
                ActivationID = product.ActivationID,
                State = product.State
            };
            SetActivationServer(tmpProduct);

            FnoLineItem lineItem = fno.GetProductData(tmpProduct);

            if (lineItem == null || !AppendFNODataToProduct(lineItem, tmpProduct, allLocalProducts))
            {
                // On failure the copy's messages are logged and null is returned, so callers must
                // check for null before using the result.
                LMULogger.Error("UpdateDataFromServer: " + tmpProduct.Messages);
                return null;
            }

            return tmpProduct;
        }

        /// <summary>
        /// Remove disabled FNO licneses, if both disable and activated license with idenictal activation ids exist
        /// </summary>
        /// <param name="productList"></param>
        /// <returns></returns>
        public static List<StandAloneProduct> RemoveDisabledDuplicates(List<StandAloneProduct> productList)
        {
            if (productList == null)
                return null;

            var disabledDuplicates = new List<StandAloneProduct>();
            // Candidates are gathered first and removed afterwards because removing from
            // productList while enumerating it would throw.
            foreach (StandAloneProduct disabledPoduct in productList.Where(p => p.State == LicenseState.Disabled))
            {
                // A disabled entry is dropped only when an Activated entry with the same
                // activation ID exists; disabled entries without such a partner are kept.
                if (productList.Find(p => p.State == LicenseState.Activated && p.ActivationID.Equals(disabledPoduct.ActivationID)) != null)
                    disabledDuplicates.Add(disabledPoduct);
            }
            disabledDuplicates.ForEach(dp => productList.Remove(dp));
            return productList;
        }

        /// <summary>
        /// Append FNO license display information based on license state and availability.
        /// </summary>
        /// <param name="lineItem"></param>
        /// <param name="newProduct"></param>
        /// <param name="allLocalProducts"></param>
        public static bool AppendFNODataToProduct(FnoLineItem lineItem, Product newProduct, List<Product> allLocalProducts)
        {
            // Returns true when the line item exists and fills the product; otherwise marks the
            // product Unidentified with an error message and returns false. The lineItem itself
            // must not be null, which callers check first.
            if (lineItem.LineItemExists)
            {
                newProduct.Name = lineItem.ProductName;
                newProduct.IsPermanent = lineItem.Permanent;
                newProduct.FNOState = lineItem.ProductState;
                newProduct.HasMaintenance = lineItem.HasMaintenance;
                newProduct.MaintenanceExpirationDate = lineItem.MaintenanceExpirationDate;
                // Expiration text is the Permanent resource, the term as "<DurationNumber>
                // <DurationUnit>", or the short date of ExpirationDate, in that order of
                // preference.
                if (lineItem.Permanent)
                    newProduct.Expiration = Resources.Permanent;
                else if (lineItem.HasTerm)
                    newProduct.Expiration = lineItem.DurationNumber + " " + lineItem.DurationUnit;
                else newProduct.Expiration = lineItem.ExpirationDate.ToShortDateString();

                switch (lineItem.ProductState)
                {
                    case ProductState.Available:
                        // An expiration date of today still counts as activatable because the
                        // comparison is against the date part of now.
                        if (lineItem.Permanent || lineItem.HasTerm)
                            newProduct.State = LicenseState.DeployedActivatable;
                        else
                        {
                            // non permanent  
                            if (lineItem.ExpirationDate >= DateTime.Now.Date)
                                // still activatable
                                newProduct.State = LicenseState.DeployedActivatable;
                            else if (lineItem.ExpirationDate < DateTime.Now.Date)
                                // else if expired
                                newProduct.State = LicenseState.Expired;
                        }
                        // Zero remaining copies means every copy is in use; if the activation ID
                        // is among the local products the license is activated here, otherwise it
                        // is counted as activated elsewhere, keeping the expired distinction for
                        // non-permanent items.
                        if (lineItem.RemainingCopies == 0)
                        {
                            Product usedProduct =
                                allLocalProducts.FirstOrDefault(p => p.ActivationID.Equals(lineItem.ActivationID));
                            if (usedProduct != null)
                            {
                                if (!usedProduct.IsPermanent && usedProduct.ExpirationDate != null)
                                {
                                    // A local non-permanent copy whose expiration time has passed
                                    // is marked Expired, and the break leaves the switch so the
                                    // upgrade check below is skipped.
                                    if (usedProduct.ExpirationDate.Value < DateTime.Now)
                                    {
                                        newProduct.State = LicenseState.Expired;
                                        break;
                                    }
                                }
                                newProduct.State = LicenseState.Activated;
                            }
                            else if (newProduct.State == LicenseState.Expired && !lineItem.Permanent)
                                newProduct.State = LicenseState.ActivatedElsewhereExpired;
                            else
                                newProduct.State = LicenseState.ActivatedElsewhere;
                        }

                        // An upgrade only changes the state of a license activated on this
                        // machine, turning it into DeployedUpgradeable and copying the upgrade
                        // product's activation ID, activatability and name.
                        if (lineItem.HasUpgrade)
                        {
                            if (newProduct.State == LicenseState.Activated || newProduct.State == LicenseState.ActivatedObsolete || newProduct.State == LicenseState.ActivatedObsolete)
                            {
                                newProduct.State = LicenseState.DeployedUpgradeable;
                                newProduct.UpdateProductActivationId = lineItem.UpgradeProductActivationId;
                                newProduct.UpdateProductIsActivatable = lineItem.UpgradeProductIsActivatable;
                                newProduct.UpdateProductName = lineItem.UpgradeProductName;
                            }
                        }
                        
                        break;
                    // All these server states map to Unknown, the same result as the default
                    // branch.
                    case ProductState.ObsoleteActivatable:
                    case ProductState.NotRegistered:
                    case ProductState.Unavailable:
                    case ProductState.ActiveRenewable:
                    case ProductState.ActiveRenewableUnavailable:
                        newProduct.State = LicenseState.Unknown;
                        break;
                    case ProductState.Obsolete:
                        // Here the product's state before this call decides the outcome: a product
                        // already Activated or ActivatedObsolete with an available upgrade becomes
                        // ObsoleteUpgradeable, anything else becomes Obsolete.
                        if (lineItem.HasUpgrade && (newProduct.State == LicenseState.Activated || newProduct.State == LicenseState.ActivatedObsolete || newProduct.State == LicenseState.ActivatedObsolete))
                        {
                            newProduct.State = LicenseState.ObsoleteUpgradeable;
                            newProduct.UpdateProductActivationId = lineItem.UpgradeProductActivationId;
                            newProduct.UpdateProductIsActivatable = lineItem.UpgradeProductIsActivatable;
                            newProduct.UpdateProductName = lineItem.UpgradeProductName;
                        }
                        else
                            newProduct.State = LicenseState.Obsolete;
                        break;
                    default:
                        newProduct.State = LicenseState.Unknown;
                        break;
                }

                // Set for every existing line item, independently of whether the state above was
                // changed to an upgradeable one.
                newProduct.HasUpdate = lineItem.HasUpgrade;
            }
            else
            {
                newProduct.HasErrors = true;
                newProduct.Message = Resources.LicenseDoesNotExist + " " + Resources.CheckActivationID;
                newProduct.Name = Resources.LicenseDoesNotExist;
                newProduct.State = LicenseState.Unidentified;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Store stand alones in application settings
        /// </summary>
        /// <param name="standAloneProducts"></param>
        public static void StoreStandAloneServers(System.Collections.ObjectModel.Collection<StandAloneProduct> standAloneProducts)
        {
            // Products that share an activation ID are grouped, and the first one's server is kept.
            var mappings = standAloneProducts.GroupBy(p => p.ActivationID).ToDictionary(
                g => g.Key,
                g => g.First().ActivationServer == null ? String.Empty : g.First().ActivationServer.ToString());
            // Keeps one activation ID per product, so IDs shared by several products appear more
            // than once in the stored list, while the server mapping has one entry per ID.
            Settings.Instance.ActivationIDList = standAloneProducts.Select(p => p.ActivationID).ToList();
            Settings.Instance.SetServerMapping(mappings);
        }

        /// <summary>
        /// Set activation server
        /// </summary>
        /// <param name="product"></param>
        public void SetActivationServer(Product product)
        {
            // An empty server from settings leaves the product's current ActivationServer
            // untouched rather than clearing it.
            var newServer = Settings.Instance.GetActivationServer(product.ActivationID);
            if (!newServer.IsEmpty())
                product.ActivationServer = newServer;
        }

        #region VM or Hardware dongle laptop determination

        public static bool Is64BitProcess()
        {
            // Pointers are 8 bytes in a 64-bit process and 4 bytes in a 32-bit one.
            return (IntPtr.Size == 8);
        }

        public static string VirtualMachineStatus()
        {
            if (RunningOnVirtualMachine())
                return "Running On Virtual Platform";
            else
                return "Running On Physical Platform";
        }

        public static bool RunningOnVirtualMachine()
        {
            // The FlexNet check alone is not taken as proof; a positive result is confirmed with
            // the WMI hardware query, and a negative result returns false without querying WMI.
            if (FlexnetUtility.Instance.RunningOnVirtualMachine())
            {
                //Unless the user's computer has VMs installed, not actually VM.
                LMULogger.Info("FlexLM detected virtual machine - rechecking.");
                return IsVirtualMachice();
            }

            return false;
        }

        private static bool IsVirtualMachice()
        {
            // Queries WMI for the computer system record; the using blocks dispose the searcher
            // and the result collection.
            using (var searcher = new ManagementObjectSearcher("Select * from Win32_ComputerSystem"))
            using (ManagementObjectCollection information = searcher.Get())
            {
                foreach (var obj in information)
                {
                    // Manufacturer is lower-cased before comparison, while the model is matched
                    // as-is except in the Microsoft case, so "VirtualBox" must match exactly.
                    string manufacturer = obj["Manufacturer"].ToString().ToLower();
                    string model = obj["Model"].ToString();
                    LMULogger.Debug(string.Format("IsVirtualMachice: machine {0} and model {1}.", manufacturer, model));
                    if ((manufacturer == "microsoft corporation" && model.ToUpperInvariant().Contains("VIRTUAL"))
                        || manufacturer.Contains("vmware")
                        || model == "VirtualBox")
                    {
                        // The first matching record ends the search; if no record matches, the
                        // machine is treated as physical.
                        LMULogger.Info(string.Format("Machine manufacturer {0} and model {1}.", manufacturer, model));
                        return true;
                    }
                }
            }

            return false;
        }

        #endregion
    }
}
