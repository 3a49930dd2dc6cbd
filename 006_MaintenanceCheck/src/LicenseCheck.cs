/*
 * Collects the locally stored licenses and the network licenses offered by license servers,
 * updates each one with data from the license data service, and answers questions about them by
 * platform. Both public methods call GetLicenses first, then append the standalone and network
 * lists to AllProducts and scan it. GetLicenses reads trusted storage into the shared lists, drops
 * duplicates, merges the server's license state into each product's local state, and then adds
 * borrowable network licenses when network licenses are enabled in the settings. Failures are
 * logged rather than thrown, so callers get answers from whatever was collected.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using LicenseCheckUtils;
using xio = System.Xml.Serialization;
using System.Xml;
using System.Diagnostics;
using FnoConnection;
using FnoLineItemData;
using MaintenanceCheck.Models;
using System.Xml.Serialization;
using MaintenanceCheck.Utils;

namespace MaintenanceCheck
{
    public class LicenseCheck
    {
        /// <summary>
        /// Gives access to UpdateDataFromServer and AppendAddedLicenses, which are used for both
        /// standalone and network products.
        /// </summary>
        Utils.Utils utils;
        /// <summary>
        /// When true, GetLicenses also appends licenses through utils.AppendAddedLicenses after the
        /// server update loop.
        /// </summary>
        private bool appendLicensesFromRegistry;

        private List<StandAloneProduct> StandAloneProducts { get; set; }
		private List<NetworkProduct> NetworkProducts { get; set; }
		private List<StandAloneProduct> UpgradeableStandAloneProducts { get; set; }
        /// <summary>
        /// Filled from trusted storage together with the two typed lists and passed to every
        /// UpdateDataFromServer call and to AppendAddedLicenses.
        /// </summary>
        private List<Product> AllLocalProducts { get; set; }

        /// <summary>
        /// The standalone products are added before the network products, so the scans below check
        /// standalone licenses first.
        /// </summary>
        private List<Product> AllProducts { get; set; }

        public LicenseCheck(bool appendLicensesFromRegistry)
        {
            utils = new Utils.Utils();
            this.appendLicensesFromRegistry = appendLicensesFromRegistry;
            StandAloneProducts = new List<StandAloneProduct>();
            NetworkProducts = new List<NetworkProduct>();
            UpgradeableStandAloneProducts = new List<StandAloneProduct>();
            AllLocalProducts = new List<Product>();
            AllProducts = new List<Product>();
        }

        /// <summary>
        /// Returns the activation ID of the first product whose platform is the requested one or
        /// Mixed and whose maintenance has not expired, or null if there is none.
        /// </summary>
        public string HasMaintenance(Platform platform)
        {
            GetLicenses(true);
            AllProducts.AddRange(StandAloneProducts);
            AllProducts.AddRange(NetworkProducts);
            foreach (var p in AllProducts)
            {
                var pform = FlexnetManager.GetPlatformFromProductName(new List<String>() { p.Name });
                if (pform != Platform.NoPlatform && (pform == platform || pform == Platform.Mixed))
                {
                    // The comparison uses whole dates, so maintenance that expires today still
                    // counts: an expiration on the current date passes because the dates are
                    // equal.
                    if (p.HasMaintenance && p.MaintenanceExpirationDate.Date >= DateTime.Now.Date)
                    {
                        return p.ActivationID;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Unlike HasMaintenance, only an exact platform match counts, so Mixed products are not
        /// returned, and maintenance is not checked.
        /// </summary>
        public string ActivationIdForPlatform(Platform platform)
        {
            GetLicenses(true);
            AllProducts.AddRange(StandAloneProducts);
            AllProducts.AddRange(NetworkProducts);
            foreach (var p in AllProducts)
            {
                var pform = FlexnetManager.GetPlatformFromProductName(new List<String>() { p.Name });
                if (pform != Platform.NoPlatform && platform == pform)
                {
                    return p.ActivationID;
                }
            }
            return null;
        }

        /// <summary>
        /// The parameter is passed on only to the network lookup; the standalone products are
        /// always updated from the server.
        /// </summary>
        private void GetLicenses(bool updateNetworkLicenseData)
        {
            try
            {
                // Fills the three lists passed in from trusted storage.
                Utils.FlexnetUtility.Instance.TrustedStorageContents(StandAloneProducts, NetworkProducts, AllLocalProducts, false);
                // The list is replaced by a new list built from RemoveDisabledDuplicates, so the
                // update loop below runs over the filtered products.
                StandAloneProducts = new List<StandAloneProduct>(Utils.Utils.RemoveDisabledDuplicates(StandAloneProducts.ToList()));
                foreach (var newProduct in StandAloneProducts)
                {
                    // When no server data is available, the product keeps its local state and only
                    // takes an activation server from the settings if one is stored for its
                    // activation ID.
                    Product data = utils.UpdateDataFromServer(newProduct, AllLocalProducts);
                    if (data == null)
                    {
                        ActivationServer actServer = Models.Settings.Instance.GetActivationServer(newProduct.ActivationID);
                        if (!actServer.IsEmpty())
                        {
                            newProduct.ActivationServer = actServer;
                        }
                        continue;
                    }
                    newProduct.ActivationServer = data.ActivationServer;
                    newProduct.HasMaintenance = data.HasMaintenance;
                    newProduct.MaintenanceExpirationDate = data.MaintenanceExpirationDate;
                    // The state merge runs only when the server state and the local state differ;
                    // if they are equal, nothing is changed, not even the update fields.
                    if (!data.State.Equals(newProduct.State))
                    {
                        if (data.State.Equals(LicenseState.Obsolete))
                        {
                            if (newProduct.State.Equals(LicenseState.Activated))
                            {
                                newProduct.State = LicenseState.ActivatedObsolete;
                            }
                        }
                        // For example, server ObsoleteUpgradeable with local Activated gives
                        // ActivatedObsoleteUpgradeable here.
                        if (data.State.Equals(LicenseState.ObsoleteUpgradeable))
                        {
                            if (newProduct.State.Equals(LicenseState.Activated))
                            {
                                newProduct.State = LicenseState.ActivatedObsoleteUpgradeable;
                            }
                        }
                        // This check comes after the one above, so an Activated product has
                        // already been moved to ActivatedObsoleteUpgradeable; any other local
                        // state becomes Obsolete.
                        if (data.State.Equals(LicenseState.ObsoleteUpgradeable))
                        {
                            if (newProduct.State.Equals(LicenseState.ActivatedObsoleteUpgradeable)
                            || newProduct.State.Equals(LicenseState.Activated))
                            {
                                //ok
                            }
                            else
                            {
                                newProduct.State = LicenseState.Obsolete;
                            }
                        }
                        if (data.State.Equals(LicenseState.DeployedActivatable))
                        {
                            if (newProduct.State.Equals(LicenseState.Activated))
                            {
                                newProduct.State = LicenseState.ActivatedLocallyReturnedInServer;
                            }
                        }
                        // Update details are copied only when the merge ended in
                        // ActivatedObsoleteUpgradeable.
                        if (data.HasUpdate)
                        {
                            if (newProduct.State.Equals(LicenseState.ActivatedObsoleteUpgradeable))
                            {
                                newProduct.UpdateProductActivationId = data.UpdateProductActivationId;
                                newProduct.UpdateProductIsActivatable = data.UpdateProductIsActivatable;
                                newProduct.UpdateProductName = data.UpdateProductName;
                                newProduct.HasUpdate = data.HasUpdate;
                            }
                        }
                    }
                }
                // Collects the final merged states, so it must run after the update loop.
                foreach (var aProduct in StandAloneProducts.Where(prod => prod.State.Equals(LicenseState.ActivatedObsoleteUpgradeable)))
                {
                    UpgradeableStandAloneProducts.Add(aProduct);
                }
                if (appendLicensesFromRegistry)
                {
                    // Runs after the update loop, so any licenses appended here are not updated
                    // from the server by this method.
                    utils.AppendAddedLicenses(StandAloneProducts, Models.Settings.Instance.UseActivationServer, AllLocalProducts);
                }
            }
            catch (Exception exc)
            {
                LMULogger.Error(Properties.Resources.GetTrustedStorageContentFailed + ":" +
                    Environment.NewLine + exc.Message + Environment.NewLine);
            }

            LMULogger.Debug("Get network licenses from license server.");

            try
            {
                if (Models.Settings.Instance.UseNetworkLicenses)
                {
                    // Only the first connection failure is thrown and logged; the rest are not
                    // logged here.
                    List<ConnectionException> connectionExceptions = GetBorrowableLicensesFromLicenseServer(updateNetworkLicenseData);
                    if (connectionExceptions.Any())
                    {
                        throw connectionExceptions.First();
                    }
                }
            }
            catch (ConnectionException e)
            {
                LMULogger.Error(string.Format(Properties.Resources.CantConnectToLicenseServerError, e.ServerName, e.ServerPort)
                    + Environment.NewLine + Environment.NewLine + string.Format(Properties.Resources.ErrorDetails, e.Message));
            }
            catch (Exception ex)
            {
                // For other exceptions the log shows the server address and borrow port from the
                // settings, since the exception carries no server details.
                LMULogger.Error(string.Format(Properties.Resources.CantConnectToLicenseServerError, Models.Settings.Instance.NetworkLicenseServerAddress, Models.Settings.Instance.NetworkLicenseBorrowPort)
                    + Environment.NewLine + string.Format(Properties.Resources.ErrorDetails, ex.Message));
            }
        }

        /// <summary>
        /// Takes the borrowable licenses from the servers and adds those whose activation ID is not
        /// already in NetworkProducts. Example: existing A and B, server list B and C, so only C is
        /// new. The exception list passed to FlexnetUtility is returned to the caller.
        /// </summary>
        private List<ConnectionException> GetBorrowableLicensesFromLicenseServer(bool updateDataFromFnoServer)
        {
            List<ConnectionException> exceptions = new List<ConnectionException>();
            List<NetworkProduct> networkProductsFromUtil = Utils.FlexnetUtility.Instance.GetBorrowableLicensesFromLicenseServers(exceptions);
            List<NetworkProduct> newProducts = new List<NetworkProduct>();
            foreach (var npu in networkProductsFromUtil)
            {       
                // New entries are compared only with NetworkProducts, not with each other, so an
                // ID that appears twice in the server list is added twice.
                bool isNew = true;
                foreach (var np in NetworkProducts)
                {
                    if (np.ActivationID.Equals(npu.ActivationID))
                    {
                        isNew = false;
                        break;
                    }                    
                }
                if (isNew)
                {
                    newProducts.Add(npu);
                }

            }  
            // Without the server update, all new products are added as they are.
            if (!updateDataFromFnoServer)
            {
                NetworkProducts.AddRange(newProducts);
                return exceptions;
            }
            // Existing products stay in the list even when their update finds no data, because the
            // result is ignored here.
            foreach (var borrowableProrduct in NetworkProducts)
            {
                UpdateNetworkLicenseData(borrowableProrduct);
            }
            foreach (var borrowableProrduct in newProducts)
            {
                // A new product is added only when server data was found for it.
                if (UpdateNetworkLicenseData(borrowableProrduct))
                {
                    NetworkProducts.Add(borrowableProrduct);
                }
            }
            return exceptions;
        }

        /// <summary>
        /// Applies the same state merge as the standalone loop in GetLicenses to one network
        /// product. Returns false when the server has no data; in that case only an activation
        /// server from the settings may be applied.
        /// </summary>
        private bool UpdateNetworkLicenseData(NetworkProduct borrowableLicense)
        {
            Product data = utils.UpdateDataFromServer(borrowableLicense, AllLocalProducts);
            if (data == null)
            {
                ActivationServer actServer = Models.Settings.Instance.GetActivationServer(borrowableLicense.ActivationID);
                if (!actServer.IsEmpty())
                {
                    borrowableLicense.ActivationServer = actServer;
                }
                return false;
            }
            borrowableLicense.ActivationServer = data.ActivationServer;
            borrowableLicense.HasMaintenance = data.HasMaintenance;
            borrowableLicense.MaintenanceExpirationDate = data.MaintenanceExpirationDate;
            if (!data.State.Equals(borrowableLicense.State))
            {
                if (data.State.Equals(LicenseState.Obsolete))
                {
                    if (borrowableLicense.State.Equals(LicenseState.Activated))
                    {
                        borrowableLicense.State = LicenseState.ActivatedObsolete;
                    }
                }
                if (data.State.Equals(LicenseState.ObsoleteUpgradeable))
                {
                    if (borrowableLicense.State.Equals(LicenseState.Activated))
                    {
                        borrowableLicense.State = LicenseState.ActivatedObsoleteUpgradeable;
                    }
                }
                if (data.State.Equals(LicenseState.ObsoleteUpgradeable))
                {
                    if (borrowableLicense.State.Equals(LicenseState.ActivatedObsoleteUpgradeable)
                    || borrowableLicense.State.Equals(LicenseState.Activated))
                    {
                        //ok
                    }
                    else
                    {
                        borrowableLicense.State = LicenseState.Obsolete;
                    }
                }
                if (data.State.Equals(LicenseState.DeployedActivatable))
                {
                    if (borrowableLicense.State.Equals(LicenseState.Activated))
                    {
                        borrowableLicense.State = LicenseState.ActivatedLocallyReturnedInServer;
                    }
                }
                if (data.HasUpdate)
                {
                    if (borrowableLicense.State.Equals(LicenseState.ActivatedObsoleteUpgradeable))
                    {
                        borrowableLicense.UpdateProductActivationId = data.UpdateProductActivationId;
                        borrowableLicense.UpdateProductIsActivatable = data.UpdateProductIsActivatable;
                        borrowableLicense.UpdateProductName = data.UpdateProductName;
                        borrowableLicense.HasUpdate = data.HasUpdate;
                    }
                }
            }
            return true;
        }
    }
}
