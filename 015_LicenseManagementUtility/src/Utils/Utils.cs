/*
 * Holds helpers for license servers, license state and machine detection. Server lists separated
 * by ';' go through ConvertFNOServerName to become NetworkServer objects, which are either
 * returned or stored in Settings.Instance.NetworkServers. The instance methods fetch line items
 * through FNOLineItemDataConnector and pass them to AppendFNODataToProduct, which sets a product's
 * name, expiration and LicenseState. Settings.Instance is the shared state: the activation ID
 * list, the ID-to-server mapping and the network server list. Virtual-machine detection asks the
 * Flexnet utility first and confirms with a WMI query.
 */
using System;
using System.Collections.Generic;
using LicenseManagementUtility.Models;
using LicenseManagementUtility.Properties;
using System.Linq;
using FnoLineItemData;
using NorroVan;
using LicenseManagementUtility.ViewModels;
using LMULogger = LicenseCheckUtils.LMULogger;

namespace LicenseManagementUtility.Utils
{
    public class Utils
    {
        /// <summary>
        /// Returns the enum member's Description attribute text, or the member name when the member
        /// has no attribute.
        /// </summary>
        public static string GetDescriptionFromEnum(Enum value)
        {
            System.ComponentModel.DescriptionAttribute attribute = value.GetType().GetField(value.ToString())
                .GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false)
                .SingleOrDefault() as System.ComponentModel.DescriptionAttribute;

            return attribute?.Description ?? value.ToString();
        }

        /// <summary>
        /// Parsing stops at the first entry that cannot be parsed, and the servers parsed before it
        /// are returned. For example, "27000@a;x@b;c" gives only 27000@a. A trailing ';' adds a
        /// server with an empty name and port 0.
        /// </summary>
        public static List<NetworkServer> SplitFNOServerNames(String serverAddresses)
        {
            var networkServers = new List<NetworkServer>();

            if(String.IsNullOrEmpty(serverAddresses))
            {
                return networkServers;
            }

            var serverNamesList = serverAddresses.Split(';').ToList();
            if (serverNamesList.Count == 0)
            {
                return networkServers;
            }

            foreach (var FNOServerName in serverNamesList)
            {
                var server = ConvertFNOServerName(FNOServerName);
                if (server == null)
                {
                    return networkServers;
                }

                networkServers.Add(server);
            }

            return networkServers;
        }

        /// <summary>
        /// Unlike SplitFNOServerNames, this skips entries that cannot be parsed and keeps going. It
        /// then replaces the stored server list, even with an empty list, and returns true.
        /// </summary>
        public static bool ReadFNOServers()
        {
            var serverNamesList = Settings.Instance.NetworkLicenseServerAddress.Split(';').ToList();
            var networkServers = new List<NetworkServer>();
            if (serverNamesList.Count == 0)
            {
                return false;
            }

            foreach (var FNOServerName in serverNamesList)
            {
                var server = ConvertFNOServerName(FNOServerName);
                if (server == null)
                {
                    continue;
                }

                networkServers.Add(server);
            }

            Settings.Instance.NetworkServers = networkServers;
            return true;
        }

        private static NetworkServer ConvertFNOServerName(String FNOServerName)
        {
            var server = new NetworkServer();

            var portIndex = FNOServerName.IndexOf('@');
            if (portIndex == -1)
            {
                server.ServerName = FNOServerName;
                server.Port = 0;
                return server;
            }

            server.ServerName = FNOServerName.Substring(portIndex + 1);

            if (portIndex == 0)
            {
                return server;
            }

            int port;
            if (!int.TryParse(FNOServerName.Substring(0, portIndex), out port))
            {
                return null;
            }

            server.Port = port;

            return server;
        }

        /// <summary>
        /// Returns null for an empty name or when no stored server has exactly this name; the match
        /// is case-sensitive.
        /// </summary>
        public static NetworkServer GetServerWithServerName(string serverName)
        {
            if (string.IsNullOrEmpty(serverName))
            {
                return null;
            }
            return Settings.Instance.NetworkServers.Find(s => s.ServerName.Equals(serverName));
        }

        /// <summary>
        /// The end tag is searched for only after the start tag. For example,
        /// GetBetween("a&lt;x&gt; v &lt;/x&gt;", "&lt;x&gt;", "&lt;/x&gt;") returns "v". If either
        /// tag is missing, the result is an empty string.
        /// </summary>
        public static string GetBetween(string strIn, string startTag, string endTag)
        {
            var start = strIn.IndexOf(startTag);
            if (start == -1)
            {
                return string.Empty;
            }

            start += startTag.Length;
            var end = strIn.IndexOf(endTag, start, StringComparison.Ordinal);

            if (end == -1)
            {
                return string.Empty;
            }

            return strIn.Substring(start, end - start).Trim();
        }

        /// <summary>
        /// Adds a product for each stored activation ID that the list does not already contain.
        /// When server data is requested, the product gets its stored server, and the line item is
        /// fetched and applied. A product whose fetched name contains "network" is logged and left
        /// out. A product whose data could not be fetched or applied is still added.
        /// </summary>
        public void AppendAddedLicenses(System.Collections.ObjectModel.ObservableCollection<StandAloneProduct> productList, bool getLicenseDataFromServer, List<Product> allLocalProducts)
        {
            var addedLicenses = Settings.Instance.ActivationIDList;
            if (addedLicenses.Count == 0)
            {
                return;
            }

            var licenseService = new FNOLineItemDataConnector();

            foreach (var activationID in addedLicenses)
            {
                // Skips IDs already present, matched exactly, so repeated IDs in settings add only
                // one product.
                if (productList.Where(lic => lic.ActivationID.Equals(activationID)).ToList().Count != 0)
                {
                    continue;
                }
                var newProduct = new StandAloneProduct{ActivationID = activationID};

                if (getLicenseDataFromServer)
                {
                    SetActivationServer(newProduct);
                    var lineItem = licenseService.GetProductData(newProduct);
                    if (lineItem != null)
                    {
                        if (AppendFNODataToProduct(lineItem, newProduct, allLocalProducts))
                        {
                            // This check is reached only after AppendFNODataToProduct has set Name
                            // from the line item.
                            if (newProduct.Name.ToLower().Contains("network"))
                            {
                                LMULogger.Info(string.Format(Resources.CannotActivateNetworkLicense, newProduct.Name, activationID));
                                continue;
                            }
                        }
                    }
                }

                // This runs on both the server and non-server paths, so an added product never
                // keeps ObsoleteUpgradeable.
                if (newProduct.State.Equals(LicenseState.ObsoleteUpgradeable))
                {
                    newProduct.State = LicenseState.Obsolete;
                }
                productList.Add(newProduct);
            }
        }

        /// <summary>
        /// Returns Unknown when the lookup gives null or the line item does not exist. Unlike the
        /// other two lookups, this one does not call SetActivationServer before querying.
        /// </summary>
        public LicenseState CheckLicenseStateFromServer(String activationID, List<Product> allLocalProducts)
        {
            var licenseDataService = new FNOLineItemDataConnector();

            var lineItemToFind = new StandAloneProduct{ActivationID = activationID };

            var lineItem = licenseDataService.GetProductData(lineItemToFind);

            if ((lineItem == null) || (!AppendFNODataToProduct(lineItem, lineItemToFind, allLocalProducts)))
            {
                return LicenseState.Unknown;
            }

            return lineItemToFind.State;

        }


        /// <summary>
        /// Works on a fresh copy and never changes the passed product. The current State is copied
        /// because the OBSOLETED branch of AppendFNODataToProduct depends on the earlier state.
        /// Returns null after logging when the lookup fails.
        /// </summary>
        public StandAloneProduct UpdateDataFromServer(StandAloneProduct product, List<Product> allLocalProducts)
        {
            var licenseDataService = new FNOLineItemDataConnector();
            var newProduct = new StandAloneProduct{ ActivationID = product.ActivationID, State = product.State };

            SetActivationServer(newProduct);

            var lineItem = licenseDataService.GetProductData(newProduct);

            if ((lineItem == null) || (!AppendFNODataToProduct(lineItem, newProduct, allLocalProducts)))
            {
                LMULogger.Error("UpdateDataFromServer: " + newProduct.Messages);
                return null;
            }
            return newProduct;
        }

        //Remove disabled licenses which are duplicates
        public static List<StandAloneProduct> RemoveDisabledDuplicates(List<StandAloneProduct> productList)
        {
            // Null in gives null out. The list is changed in place and the same instance is
            // returned. For example, [A Disabled, A Activated, B Disabled] becomes [A Activated, B
            // Disabled].
            if(productList == null)
            {
                return null;
            }

            // Removals are collected first so the list is not changed while the Where query is
            // enumerating it.
            var toBeRemoved = new List<StandAloneProduct>();

            foreach (var disabledPoduct in productList.Where(p => p.State == LicenseState.Disabled))
            {
                if(productList.Find(p => p.State == LicenseState.Activated && p.ActivationID.Equals(disabledPoduct.ActivationID)) != null)
                {
                    toBeRemoved.Add(disabledPoduct);
                }
            }

            toBeRemoved.ForEach(dp => productList.Remove(dp));

            return productList;
        }

        /// <summary>
        /// Returns false and marks the product Unidentified with an error message when the line
        /// item does not exist. Otherwise it copies the name, permanence and FNO state, and returns
        /// true. Expiration becomes the permanent text, "number unit" for term licenses, or the
        /// short date.
        /// </summary>
        public static bool AppendFNODataToProduct(FnoLineItem lineItem, StandAloneProduct newProduct, List<Product> allLocalProducts)
        {
            if (!lineItem.LineItemExists)
            {
                newProduct.HasErrors = true;
                newProduct.Message = Resources.LicenseDoesNotExist + " " + Resources.CheckActivationID;
                newProduct.Name = Resources.LicenseDoesNotExist;
                newProduct.State = LicenseState.Unidentified;
                return false;
            }

            newProduct.Name = lineItem.ProductName;
            newProduct.IsPermanent = lineItem.Permanent;
            newProduct.FNOState = lineItem.ProductState;

            if (lineItem.Permanent)
            {
                newProduct.Expiration = Resources.Permanent;
            }
            else if (lineItem.HasTerm)
            {
                newProduct.Expiration = lineItem.DurationNumber + " " + lineItem.DurationUnit;
            }
            else
            {
                newProduct.Expiration = lineItem.ExpirationDate.ToShortDateString();
            }

            switch (lineItem.ProductState)
            {
                case LicenseCheckUtils.ProductState.ACTIVATABLE:
                    // Permanent and term licenses are always DeployedActivatable at this step. A
                    // dated license stays activatable through its expiration day, because the
                    // comparison is with today's date and not the current time.
                    if (lineItem.Permanent || lineItem.HasTerm)
                    {
                        newProduct.State = LicenseState.DeployedActivatable;
                    }
                    else if (lineItem.ExpirationDate >= DateTime.Now.Date)
                    {
                        newProduct.State = LicenseState.DeployedActivatable;
                    }
                    else if (lineItem.ExpirationDate < DateTime.Now.Date)
                    {
                        newProduct.State = LicenseState.Expired;
                    }

                    // No remaining copies means the license is in use. If this machine has it, the
                    // state is Activated, unless a non-permanent local expiration is earlier than
                    // the current time. Otherwise it becomes ActivatedElsewhereExpired or
                    // ActivatedElsewhere, depending on the expiry found above.
                    if (lineItem.RemainingCopies == 0)
                    {
                        // Check if activitated on this machine
                        var localLicense = allLocalProducts.FirstOrDefault(p => p.ActivationID.Equals(lineItem.ActivationID));

                        if (localLicense != null)
                        {
                            if (!localLicense.IsPermanent && localLicense.ExpirationDate != null && localLicense.ExpirationDate.Value < DateTime.Now)
                            {
                                newProduct.State = LicenseState.Expired;
                            }
                            else
                            {
                                newProduct.State = LicenseState.Activated;
                            }
                        }
                        else if ((newProduct.State == LicenseState.Expired) && !lineItem.Permanent)
                        {
                            newProduct.State = LicenseState.ActivatedElsewhereExpired;
                        }
                        else
                        {
                            newProduct.State = LicenseState.ActivatedElsewhere;
                        }
                    }
                    else if (lineItem.ParentActivated)
                    {
                        newProduct.State = LicenseState.ParentActivated;
                    }

                    break;
                // These FNO states all become Unknown.
                case LicenseCheckUtils.ProductState.AVAILABLE:
                case LicenseCheckUtils.ProductState.DISABLED:
                case LicenseCheckUtils.ProductState.TERMINATED:
                case LicenseCheckUtils.ProductState.UNINSTALLED:
                case LicenseCheckUtils.ProductState.UNKNOWN:
                    newProduct.State = LicenseState.Unknown;
                    break;
                case LicenseCheckUtils.ProductState.OBSOLETED:
                    // Upgrade data is set only when an upgrade exists and the incoming state is
                    // Activated or ActivatedObsolete. A CROSSUPGRADE relation gives
                    // ActivatedObsoleteUpgradeable; any other relation gives
                    // ActivatedObsoleteDeprecated. The break skips the fall to Obsolete below.
                    if (lineItem.HasUpgrade)
                    {
                        if (newProduct.State == LicenseState.Activated
                            || newProduct.State == LicenseState.ActivatedObsolete
                            || newProduct.State == LicenseState.ActivatedObsolete)
                        {
                            newProduct.State = lineItem.UpdateRelation == LicenseCheckUtils.UpdateRelations.CROSSUPGRADE
                                                                            ? LicenseState.ActivatedObsoleteUpgradeable
                                                                            : LicenseState.ActivatedObsoleteDeprecated;
                            newProduct.UpdateProductActivationId = lineItem.UpgradeProductActivationId;
                            newProduct.UpdateProductIsActivatable = lineItem.UpgradeProductIsActivatable;
                            newProduct.UpdateProductName = lineItem.UpgradeProductName;
                            break;
                        }
                    }
                    newProduct.State = LicenseState.Obsolete;
                    break;
                default:
                    newProduct.State = LicenseState.Unknown;
                    break;
            }

            // HasUpdate is set for every existing line item, whatever state branch ran.
            newProduct.HasUpdate = lineItem.HasUpgrade;

            return true;
        }

        public static void StoreStandAloneServers(System.Collections.ObjectModel.Collection<StandAloneProduct> standAloneProducts)
        {
            // Products that share an activation ID are grouped, and the first one's server is kept.
            // A missing server is stored as an empty string.
            var mapping = standAloneProducts.GroupBy(p => p.ActivationID).ToDictionary(g => g.Key, g => g.First().ActivationServer == null ? string.Empty : g.First().ActivationServer.ToString());
            // The ID list keeps every product in order, duplicates included, while the mapping
            // above keeps one entry per ID.
            Settings.Instance.ActivationIDList = standAloneProducts.Select(p => p.ActivationID).ToList();
            Settings.Instance.SetServerMapping(mapping);
        }

        /// <summary>
        /// The product's server is replaced only when the stored server is not empty by its IsEmpty
        /// check.
        /// </summary>
        public void SetActivationServer(StandAloneProduct product)
        {
            var server = Settings.Instance.GetActivationServer(product.ActivationID);
            if (!server.IsEmpty())
            {
                product.ActivationServer = server;
            }
        }

        public static bool Is64BitProcess()
        {
            // IntPtr is 8 bytes only in a 64-bit process.
            return (IntPtr.Size == 8);
        }

        /// <summary>
        /// This function will get the status of the VM and return it as a string
        /// </summary>
        /// <returns>String containing the machine state</returns>
        public static String VirtualMachineStatus()
        {
            return RunningOnVirtualMachine() ? "Running On Virtual Platform" : "Running On Physical Platform";
        }

        /// <summary>
        /// This function checks whether it is running on a virtual machine or not. It confirms the result using multiple approaches. 
        /// </summary>
        public static bool RunningOnVirtualMachine()
        {
            /*If Flex determines that we are on a virtual platform, try to conform that via WMI call to WIN32_ComputerSystem*/

            if (FlexnetUtility.Instance.RunningOnVirtualMachine())
            {
                // The result is true only when the Flexnet check and the WMI check both say
                // virtual. WMI is not queried when the Flexnet check says no.
                LMULogger.Info("FlexLM detected virtual machine - rechecking.");
                return IsVirtualMachice();
            }
            return false;
        }

        /// <summary>
        /// This function checks if the machine is virtual or not.
        /// </summary>
        private static bool IsVirtualMachice()
        {
            // Returns true on the first Win32_ComputerSystem row whose manufacturer, lowercased,
            // or model matches one of the fixed strings below. The model test for the last string
            // is exact and case-sensitive.
            using (var searcher = new System.Management.ManagementObjectSearcher("Select * from Win32_ComputerSystem"))
            {
                using (var items = searcher.Get())
                {
                    foreach (var item in items)
                    {
                        string manufacturer = item["Manufacturer"].ToString().ToLower();
                        string model = item["Model"].ToString();
                        LMULogger.Debug($"IsVirtualMachice: machine {manufacturer} and model {model}.");
                        //Check if it is Microsoft vs VMware customer
                        if ((manufacturer == "microsoft corporation" && model.ToUpperInvariant().Contains("VIRTUAL"))
                         || (manufacturer.Contains("vmware")) || (model == "VirtualBox"))
                        {
                            LMULogger.Info($"Machine manufacturer {manufacturer} and model {model}.");
                            return true;
                        }
                    }
                }
            }
            return false;
        }
    }
}
