/*
 * Models a license held on a network server, built either by copying a Product's fields or by
 * reading labelled lines from a trusted-storage dump. The dump constructor reads each value with
 * Utils.GetBetween, using a label and the next newline. It fills name and version through the
 * inherited ParseProductID and derives State from the status and hybrid values. ReturnDate keeps
 * DateTimeStr in step, and IsActivated is redefined so that only a borrowed license counts as
 * activated.
 */
using System;
using System.Globalization;
using MaintenanceCheck.Utils;

namespace MaintenanceCheck.Models
{
    public class NetworkProduct : Product
    {
        public NetworkProduct() : base()
        {
        }

        /// <summary>
        /// Copies the listed base-class properties one by one. Others, such as ExpirationDate,
        /// HasMaintenance and ActivationServer, keep the values set by the default constructor.
        /// </summary>
        public NetworkProduct(Product product) : this()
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
            Message                      = product.Message;
            DetailedMessage              = product.DetailedMessage;
            Name                         = product.Name;
            State                        = product.State;
            Version                      = product.Version;
            IsBroken                     = product.IsBroken;
        }

        public NetworkProduct(string TSDump) : this()
        {
            string prodID   = Utils.Utils.GetBetween(TSDump, "Product ID:", "\n");
            ParseProductID(prodID);

            ActivationID    = Utils.Utils.GetBetween(TSDump, "Entitlement ID:", "\n");

            Expiration = Utils.Utils.GetBetween(TSDump, "Expiration date:", "\n");
            // Only non-permanent expirations are parsed, and the comparison ignores case, so
            // "Permanent" is skipped too.
            if (!Expiration.ToLower().Equals("permanent"))
            {
                DateTime expDate = DateTime.MinValue;
                // Expects a form such as "15-Mar-2025" with en-US month names. On failure
                // TryParseExact leaves MinValue, so ExpirationDate stays null.
                DateTime.TryParseExact(Expiration, "dd-MMM-yyyy", CultureInfo.CreateSpecificCulture("en-US"), DateTimeStyles.None, out expDate);
                if (!expDate.Equals(DateTime.MinValue))
                    ExpirationDate = expDate;
            }

            ServerChain = Utils.Utils.GetBetween(TSDump, "Server chain:", "\n");
            string enabled = Utils.Utils.GetBetween(TSDump, "Status:", "\n");
            // The comparison is exact and case-sensitive, so any other status text leaves the
            // product not enabled and therefore Disabled below.
            EnabledInTrustedStorage = "ENABLED".Equals(enabled);

            int hybrid = 0;
            // A missing or non-numeric hybrid value parses to 0 and gives Activated. Any nonzero
            // value, such as 1, gives ActivatedLocallyReturnedInServer.
            int.TryParse(Utils.Utils.GetBetween(TSDump, "Hybrid:", "\n"), out hybrid);
            if (EnabledInTrustedStorage)
                State = hybrid == 0 ? LicenseState.Activated : LicenseState.ActivatedLocallyReturnedInServer;
            else
                State = LicenseState.Disabled;
        }

        public DateTime ReturnDate
        {
            get
            {
                return returnDate;
            }
            set
            {
                returnDate = value;
                // MinValue stands for no return date and yields an empty string; otherwise 5 March
                // 2025 becomes "05.03.2025". Until this setter first runs, DateTimeStr is null.
                DateTimeStr = returnDate.Equals(DateTime.MinValue) ? string.Empty : returnDate.ToString("dd.MM.yyyy");
            }
        }

        public string DateTimeStr { get; private set; }
        public string ServerName { get; set; }
        public string ServerChain { get; set; }

        /// <summary>
        /// Unlike the base rule, a network product counts as activated only when its state is
        /// Borrowed.
        /// </summary>
        public override bool IsActivated
        {
            get
            {
                return State == LicenseState.Borrowed;
            }
        }

        private DateTime returnDate;
    }
}
