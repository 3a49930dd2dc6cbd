/*
 * Base model for a licensed product, carrying its identity, license state, expiration, upgrade
 * details and messages. Display text such as ToolTip and StateDescription is derived from State on
 * each read rather than stored. ParseProductID fills Name and Version from an ID string.
 * SetDefaultLicenseServer attaches a fixed activation server, and Update copies state from another
 * instance. NetworkProduct overrides IsActivated and reuses ParseProductID.
 */
using System;
using System.Linq;
using MaintenanceCheck.Utils;
using LicenseCheckUtils;
using FnoLineItemData;

namespace MaintenanceCheck.Models
{
    public class Product
    {
        /// <summary>
        /// Starts every product as Unknown in both State and FNOState, with empty messages and no
        /// errors or upgrade. Name, Version and ActivationServer stay null until set.
        /// </summary>
        public Product()
        {
            State       = LicenseState.Unknown;
            FNOState    = ProductState.Unknown;
            HasErrors   = false;
            Message     = string.Empty;
            DetailedMessage = string.Empty;
            HasUpgrade  = false;
            HasErrors   = false;
        }

        public string Name { get; set; }
        public string Version { get; set; }
        public string ActivationID { get; set; }
        public string FulfillmentID { get; set; }
        public LicenseState State { get; set; }
        public bool IsBroken { get; set; }

        public string ToolTip
        {
            get
            {
                return State.GetToolTip();
            }
        }
        public string StateDescription
        {
            get
            {
                return State.GetDescription();
            }
        }
        public bool ShowActivate
        {
            get
            {
                return State.Equals("DEPLOYED");
            }
        }
        public ProductState FNOState { get; set; }
        public bool EnabledInTrustedStorage { get; set; }
        public bool HasUpgrade { get; set; }
        public string UpgradeProductName { get; set; }
        public bool UpgradeProductIsActivatable { get; set; }
        public string UpgradeProductActivationId { get; set; }
    
        public string        Expiration { get; set; }
        public DateTime?     ExpirationDate { get; set; }
        public bool          IsPermanent { get; set; }
        public LicensingMethod LicenseModel { get; set; }
        public bool          HasMaintenance { get; set; }
        public DateTime      MaintenanceExpirationDate { get; set; }

        public string        Message { get; set; }
        public string        DetailedMessage { get; set; }
        public bool          HasErrors { get; set; }

        /// <summary>
        /// Always includes the newline, so two empty messages still yield a single line break.
        /// </summary>
        public string Messages
        {
            get
            {
                return Message + System.Environment.NewLine + DetailedMessage;
            }
        }

        public ActivationServer ActivationServer { get; set; }

        /// <summary>
        /// Replaces any existing ActivationServer with a new instance holding fixed default URLs
        /// and the name "Europe".
        /// </summary>
        public void SetDefaultLicenseServer()
        {
            ActivationServer = new ActivationServer();
            ActivationServer.FnoLineItemDataServerUrl   = "https://flexnet.example/";
            ActivationServer.ActivationServerName       = "Europe";
            ActivationServer.ActivationServerUrl        = "https://flexnet.example";
        }

        /// <summary>
        /// Expects exactly two ';'-separated parts, so "NAME=Tool;VERSION=2.1" gives Name "Tool"
        /// and Version "2.1". Null input or any other part count returns without changing Name or
        /// Version. Each value is everything after its marker, so any trailing text stays in it.
        /// </summary>
        public void ParseProductID(string productID)
        {
            if (productID == null)
                return;

            var splittedProductID = productID.Split(';');

            if (splittedProductID == null || splittedProductID.Count() != 2)
                return;

            int i = splittedProductID[0].IndexOf("NAME=");
            int j = splittedProductID[1].IndexOf("VERSION=");
            Name = splittedProductID[0].Substring(i + "NAME=".Length);
            Version = splittedProductID[1].Substring(j + "VERSION=".Length);
        }

        /// <summary>
        /// Groups the four activated states; NetworkProduct replaces this with a borrowed-only
        /// rule.
        /// </summary>
        public virtual bool IsActivated
        {
            get
            {
                return State == LicenseState.Activated ||
                    State == LicenseState.ActivatedLocallyReturnedInServer ||
                    State == LicenseState.ActivatedObsolete ||
                    State == LicenseState.ActivatedObsoleteUpgradeable;
            }
        }

        /// <summary>
        /// Copies the same fields as NetworkProduct's copy constructor except Message,
        /// DetailedMessage and IsBroken, so the target keeps its own messages and broken flag.
        /// ExpirationDate and the maintenance fields are not copied either.
        /// </summary>
        public virtual void Update(Product product)
        {
            ActivationID                 = product.ActivationID;
            EnabledInTrustedStorage      = product.EnabledInTrustedStorage;
            Expiration                   = product.Expiration;
            FNOState                     = product.FNOState;
            FulfillmentID                = product.FulfillmentID;
            HasErrors                    = product.HasErrors;
            HasUpgrade                   = product.HasUpgrade;
            UpgradeProductActivationId   = product.UpgradeProductActivationId;
            UpgradeProductIsActivatable  = product.UpgradeProductIsActivatable;
            UpgradeProductName           = product.UpgradeProductName;
            IsPermanent                  = product.IsPermanent;
            LicenseModel                 = product.LicenseModel;
            Name                         = product.Name;
            State                        = product.State;
            Version                      = product.Version;
        }
    }
}
