/*
 * Defines a Product subtype that is either built fresh with SetDefaultLicenseServer applied or
 * copied property by property from an existing Product. It counts four license states as
 * activated.
 */
using System;

namespace MaintenanceCheck.Models
{
    /// <summary>
    /// This is like a product but you can modify its parameters.
    /// Used in configure software.
    /// </summary>
    public class StandAloneProduct : Product
    {
        public StandAloneProduct()
        {
            SetDefaultLicenseServer();
        }

        public StandAloneProduct(Product product)
        {
            // Only the properties assigned here are copied; others keep whatever the Product
            // constructor gives them. Unlike the parameterless constructor, this one does not call
            // SetDefaultLicenseServer.
            ActivationID = product.ActivationID;
            EnabledInTrustedStorage = product.EnabledInTrustedStorage;
            Expiration = product.Expiration;
            FNOState = product.FNOState;
            FulfillmentID = product.FulfillmentID;
            HasErrors = product.HasErrors;
            HasUpgrade = product.HasUpgrade;
            UpgradeProductActivationId = product.UpgradeProductActivationId;
            UpgradeProductIsActivatable = product.UpgradeProductIsActivatable;
            UpgradeProductName = product.UpgradeProductName;
            IsPermanent = product.IsPermanent;
            LicenseModel = product.LicenseModel;
            Message = product.Message;
            DetailedMessage = product.DetailedMessage;
            Name = product.Name;
            State = product.State;
            Version = product.Version;
            IsBroken = product.IsBroken;
        }

        public override bool IsActivated
        {
            get
            {
                // ActivatedLocallyReturnedInServer and the two obsolete states count as activated
                // alongside Activated; any other state reads as not activated.
                return State == LicenseState.Activated ||
                       State == LicenseState.ActivatedLocallyReturnedInServer ||
                       State == LicenseState.ActivatedObsolete ||
                       State == LicenseState.ActivatedObsoleteUpgradeable;
            }
        }
    }
}
