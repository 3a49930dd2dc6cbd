using LicenseCheckUtils;
using System;
using System.Linq;
using FnoLineItemData;
using LicenseManagementUtility.Utils;
using LicenseManagementUtility.Models;

namespace LicenseManagementUtility
{
    /// <summary>
    /// UI model of one licensed product. State drives the WPF display and is separate from the FNO
    /// status in FNOState.
    /// </summary>
    public partial class Product
    {
        /// <summary>
        /// Constructor of Product
        /// </summary>
        public Product()
        {
            // Until real data is loaded, state is Unknown and FNOState is STATECERTINVALID.
            State = LicenseState.Unknown;
            FNOState = ProductState.STATECERTINVALID;
            HasErrors = false;
            Message = string.Empty;
            DetailedMessage = string.Empty;
            HasUpdate = false;
            HasErrors = false;
        }

        /// <summary>
        /// Name of product. Non public, or private API name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Version, such as "V2018"
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// The ActivationID (Entitlement ID)
        /// </summary>
        public string ActivationID { get; set; }

        /// <summary>
        /// The FulfillmentID
        /// </summary>
        public string FulfillmentID { get; set; }



        /// <summary>
        /// Used by WPF UI.
        /// Current status = "State". Note, this is not the same as FNO license status.
        /// </summary>
        public LicenseState State { get; set; }

        /// <summary>
        /// Is it broken? 1.1 lic stuff.
        /// </summary>
        public bool IsBroken { get; set; }


        /// <summary>
        /// Tool tip text
        /// </summary>
        public string ToolTip
        {
            get { return State.GetToolTip(); }
        }

        /// <summary>
        /// Legible description for the current state
        /// </summary>
        public string StateDescription
        {
            get { return State.GetDescription(); }
        }

        /// <summary>
        /// Does we have update able flag on?
        /// </summary>
        public bool ShowActivate
        {
            get { return State.Equals("DEPLOYED"); }
        }

        /// <summary>
        /// FLEX status (message)
        /// </summary>
        public ProductState FNOState { get; set; }

        /// <summary>
        /// If license is enabled in trusted storage
        /// </summary>
        public bool EnabledInTrustedStorage { get; set; }

        /// <summary>
        /// Does the product have update
        /// </summary>
        public bool HasUpdate { get; set; }

        /// <summary>
        /// Name of update product
        /// </summary>
        public string UpdateProductName { get; set; }

        /// <summary>
        /// Is Update product activatable
        /// </summary>
        public bool UpdateProductIsActivatable { get; set; }

        /// <summary>
        /// Entitlement ID of update product
        /// </summary>
        public string UpdateProductActivationId { get; set; }

        /// <summary>
        /// Human-readable form of expiration date
        /// </summary>
        public string Expiration { get; set; }

        /// <summary>
        /// Expiration date
        /// </summary>
        public DateTime? ExpirationDate { get; set; }

        /// <summary>
        /// Is the license permanent
        /// </summary>
        public bool IsPermanent { get; set; }

        /// <summary>
        /// Licensing method
        /// </summary>
        public LicensingMethod LicenseModel { get; set; }

        /// <summary>
        /// Short status message
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// Detailed message
        /// </summary>
        public string DetailedMessage { get; set; }

        /// <summary>
        /// Message, error messages are here, too. "If everything looks like it's fine, og if there was an error".
        /// </summary>
        public string Messages
        {
            get
            {
                // The newline is always included, so two empty messages still give one line break.
                return Message + Environment.NewLine + DetailedMessage;
            }
        }

        /// <summary>
        /// Flag if this product has un-expected errors
        /// </summary>
        public bool HasErrors { get; set; }

        /// <summary>
        /// Parse the productID. 
        /// </summary>
        /// <param name="productID"></param>
        public void ParseProductID(string productID)
        {
            // Null or malformed input leaves Name and Version as they were.
            if (productID == null)
            {
                return;
            }

            // The expected input has exactly one ';', e.g. "NAME=abc;VERSION=V1", which gives Name
            // "abc" and Version "V1".
            string[] split = productID.Split(';');
            if (split == null || split.Count() != 2)
            {
                return;
            }

            // If a marker is missing, IndexOf gives -1, so the substring starts at index 4 for
            // NAME= or 6 for VERSION=. A part shorter than that throws
            // ArgumentOutOfRangeException.
            int nameStart = split[0].IndexOf("NAME=");
            int versionStart = split[1].IndexOf("VERSION=");

            Name = split[0].Substring(nameStart + "NAME=".Length);
            Version = split[1].Substring(versionStart + "VERSION=".Length);
        }

        /// <summary>
        /// Gets or sets current Flexnet activation server contact details
        /// </summary>
        public ActivationServer ActivationServer { get; set; }

        /// <summary>
        /// Set default license server
        /// </summary>
        public void SetDefaultLicenseServer()
        {
            // An ID beginning with "Actc-" in any letter case selects the China server. Null, empty or
            // any other ID falls back to Europe.
            if (!string.IsNullOrEmpty(this.ActivationID) && this.ActivationID.StartsWith("Actc-", StringComparison.InvariantCultureIgnoreCase))
            {
                this.ActivationServer = new ActivationServer { FnoLineItemDataServerUrl = "https://flexnet.activation-cn.example", ActivationServerName = "China", ActivationServerUrl = "https://flexnet.activation-cn.example" };
            }
            else
            {
                this.ActivationServer = new ActivationServer { FnoLineItemDataServerUrl = "https://flexnet.activation-eu.example", ActivationServerName = "Europe", ActivationServerUrl = "https://flexnet.activation-eu.example" };
            }
        }

        /// <summary>
        /// Does local activation method exist
        /// </summary>
        public virtual bool IsActivated
        {
            get
            {
                // These are the states that count as locally activated. NetworkProduct overrides
                // this.
                return State == LicenseState.Activated ||
                    State == LicenseState.ActivatedLocallyReturnedInServer ||
                    State == LicenseState.ActivatedObsolete ||
                    State == LicenseState.ActivatedObsoleteUpgradeable;
            }
        }

        /// <summary>
        /// Message, DetailedMessage, IsBroken and ExpirationDate are not copied and keep their
        /// current values.
        /// </summary>
        public virtual void Update(Product product)
        {
            ActivationID = product.ActivationID;
            EnabledInTrustedStorage = product.EnabledInTrustedStorage;
            Expiration = product.Expiration;
            FNOState = product.FNOState;
            FulfillmentID = product.FulfillmentID;
            HasErrors = product.HasErrors;
            HasUpdate = product.HasUpdate;
            UpdateProductActivationId = product.UpdateProductActivationId;
            UpdateProductIsActivatable = product.UpdateProductIsActivatable;
            UpdateProductName = product.UpdateProductName;
            IsPermanent = product.IsPermanent;
            LicenseModel = product.LicenseModel;
            Name = product.Name;
            State = product.State;
            Version = product.Version;
        }
    }
}
