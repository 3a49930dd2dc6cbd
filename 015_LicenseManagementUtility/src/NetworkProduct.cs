/*
 * Models a network-licensed product as a Product whose licensing model is NLM. It adds a return
 * date, server name and server chain. An instance is built in one of three ways: empty, copied
 * from an existing Product, or parsed from a text dump of trusted storage. The parsing constructor
 * pulls labelled lines from the dump to fill the IDs, expiration, enabled status and state.
 * IsActivated is overridden so that only the Borrowed state counts as activated.
 */
using log4net;
using LicenseCheckUtils;
using System;
using System.Globalization;
using LicenseManagementUtility.Utils;
using LicenseManagementUtility.Models;

namespace LicenseManagementUtility
{
    /// <summary>
    /// As for local activation we are using style products, for network activation I believe that it will be easier to use
    /// different structure - NetworkProduct
    /// </summary>
    public class NetworkProduct : Product
    {
        #region Fields
        private DateTime returnDate;
        #endregion

        #region Properties
        public DateTime ReturnDate
        {
            get { return returnDate; }
            set
            {
                returnDate = value;

                // DateTimeStr is kept in sync by this setter only. DateTime.MinValue means "no
                // return date" and gives an empty string; any other date is formatted as
                // day.month.year.
                DateTimeStr = returnDate.Equals(DateTime.MinValue) ? string.Empty : returnDate.ToString("dd.MM.yyyy");
            }
        }

        public string DateTimeStr { get; private set; }

        public string ServerName { get; set; }

        public string ServerChain { get; set; }
        #endregion
        #region Constructor
        public NetworkProduct()
        {
            // The licensing model is forced to NLM here and in each of the other constructors.
            LicenseModel = LicensingMethod.NLM;
        }

        /// <summary>
        /// Copies the product's state fields and then sets the licensing model to NLM, whatever
        /// model the source had.
        /// </summary>
        public NetworkProduct(Product product)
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
            Message = product.Message;
            DetailedMessage = product.DetailedMessage;
            Name = product.Name;
            State = product.State;
            Version = product.Version;
            IsBroken = product.IsBroken;
            LicenseModel = LicensingMethod.NLM;
        }

        public NetworkProduct(string TSDump)
        {
            // Each field is the text between its label and the next newline. The product ID line
            // is split by ParseProductID into Name and Version, and it is left unset unless it has
            // exactly two ';'-separated parts.
            string productIDs = Utils.Utils.GetBetween(TSDump, "Product ID:", "\n");
            ParseProductID(productIDs);

            ActivationID = Utils.Utils.GetBetween(TSDump, "Entitlement ID:", "\n");
            Expiration = Utils.Utils.GetBetween(TSDump, "Expiration date:", "\n");
            // The "permanent" check ignores case. Any other value is parsed as dd-MMM-yyyy in
            // en-US. If parsing fails, the result stays DateTime.MinValue and ExpirationDate is
            // left unset.
            if (!"permanent".Equals(Expiration.ToLower()))
            {
                DateTime expirationDateParsed;
                DateTime.TryParseExact(Expiration, "dd-MMM-yyyy", CultureInfo.CreateSpecificCulture("en-US"), DateTimeStyles.None, out expirationDateParsed);

                if (expirationDateParsed != DateTime.MinValue)
                    ExpirationDate = expirationDateParsed;
            }

            ServerChain = Utils.Utils.GetBetween(TSDump, "Server chain:", "\n");


            string enabledInTrustedStorage = Utils.Utils.GetBetween(TSDump, "Status:", "\n");

            EnabledInTrustedStorage = "ENABLED".Equals(enabledInTrustedStorage);


            int hybrid = 0;
            // A missing or non-numeric Hybrid value parses as 0.
            int.TryParse(Utils.Utils.GetBetween(TSDump, "Hybrid:", "\n"), out hybrid);

            // Enabled with hybrid 0 gives Activated, and enabled with any other hybrid value gives
            // ActivatedLocallyReturnedInServer. Not enabled gives Disabled whatever the hybrid
            // value is.
            if (EnabledInTrustedStorage)
                State = hybrid == 0 ? LicenseState.Activated : LicenseState.ActivatedLocallyReturnedInServer;
            else
                State = LicenseState.Disabled;
        }
        #endregion



        public override bool IsActivated
        {
            // The base class treats the Activated states as activated. For network products only
            // Borrowed counts, so a product parsed as Activated from a dump reports false here.
            get { return State == LicenseState.Borrowed; }
        }
    }
}
