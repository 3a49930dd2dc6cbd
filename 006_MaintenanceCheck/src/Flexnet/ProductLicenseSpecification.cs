using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Globalization;

namespace MaintenanceCheck.Flexnet
{
    /// <summary>
    /// Wraps a product license spec handle and reads the fulfillment record it points to.
    /// </summary>
    internal class ProductLicenseSpecification : FlexObject
    {
        /// <summary>
        /// Specifies the activation library function name for GetFeatureLines.
        /// </summary>
        [DllImport("lmgract.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr flxActCommonProdLicSpcFeatureLineGet(IntPtr prodLicenseSpecHandle);

        /// <summary>
        /// Specifies the activation library function name for GetFulfillmentId.
        /// </summary>
        [DllImport("lmgract.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr flxActCommonProdLicSpcFulfillmentIdGet(IntPtr prodLicenseSpecHandle);

        /// <summary>
        /// Specifies the activation library function name for GetTrustFlags.
        /// </summary>
        [DllImport("lmgract.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern uint flxActCommonProdLicSpcTrustFlagsGet(IntPtr prodLicenseSpecHandle);

        /// <summary>
        /// Specifies the activation library function name for GetFulfillmentType.
        /// </summary>
        [DllImport("lmgract.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern uint flxActCommonProdLicSpcFulfillmentTypeGet(IntPtr prodLicenseSpecHandle);

        /// <summary>
        /// Specifies the activation library function name for GetProductId.
        /// </summary>
        [DllImport("lmgract.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr flxActCommonProdLicSpcProductIdGet(IntPtr prodLicenseSpecHandle);

        /// <summary>
        /// Specifies the activation library function name for GetEntitlementId.
        /// </summary>
        [DllImport("lmgract.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr flxActCommonProdLicSpcEntitlementIdGet(IntPtr prodLicenseSpecHandle);

        /// <summary>
        /// Specifies the activation library function name for GetSuiteId.
        /// </summary>
        [DllImport("lmgract.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr flxActCommonProdLicSpcSuiteIdGet(IntPtr prodLicenseSpecHandle);

        /// <summary>
        /// Specifies the activation library function name for GetExpirationDate.
        /// </summary>
        [DllImport("lmgract.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr flxActCommonProdLicSpcExpDateGet(IntPtr prodLicenseSpecHandle);

        /// <summary>
        /// Specifies the activation library function name for IsDisabled.
        /// </summary>
        [DllImport("lmgract.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern uint flxActCommonProdLicSpcIsDisabled(IntPtr prodLicenseSpecHandle);

        /// <summary>
        /// Fills in the feature lines of a permanent short code fulfillment from the named license
        /// server. The native result is treated as success only when it is exactly 1.
        /// </summary>
        [DllImport("lmgract.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern uint flxActCommonProdLicSpcPopulateFRFromServerTS(IntPtr prodLicenseSpecHandle, string LicenseServer);

        /// <summary>
        /// Constructor for the class.  
        /// </summary>
        /// <param name="appLibrary">An initialized instance of the Library object.</param>
        /// <param name="handle">pointer to ActProdLicSpec structure retrieved via GetProductLicenses or ReadProductLicenses functions.</param>
        public ProductLicenseSpecification(CommonLibrary appLibrary, IntPtr handle)
            : base(appLibrary, null)
		{
			// The handle comes from a read or get of product licenses, and the base receives null,
			// so this object only reads through a handle it did not create.
			this.Handle = handle;
		}

        /// <summary>
        /// This function returns the fulfillment id for a fulfillment record stored in a ProductLicenseSpec structure.
        /// The ProductLicenseSpec structure is retrieved through a call to ReadProductLicenses or GetProductLicenses.
        /// </summary>
        /// <returns>The fulfillment Id</returns>
        public string GetFulfillmentId()
        {
            // A zero pointer from the library becomes null here, and an empty native string
            // becomes an empty string. Callers must handle both.
            return Marshal.PtrToStringAnsi(flxActCommonProdLicSpcFulfillmentIdGet(this.Handle));
        }

        /// <summary>
        /// This function returns the feature lines for a fulfillment record stored in a ProductLicenseSpec structure.
        /// The ProductLicenseSpec structure is retrieved through a call to ReadProductLicenses or GetProductLicenses.
        /// </summary>
		/// <returns>The feature line(s)</returns>
        public string GetFeatureLines()
        {
            // Several feature lines may come back in one string, returned as the library produced
            // them.
            return Marshal.PtrToStringAnsi(flxActCommonProdLicSpcFeatureLineGet(this.Handle));
        }

        /// <summary>
        /// This function returns the trust flags in the fulfillment record.
        /// </summary>
        /// <returns>Trust flags.</returns>
		public TrustFlags GetTrustFlags()
		{
			// The raw bits are cast without checking. A partly trusted record gives a value with
			// no named member; for example, 5 means restore and time are trusted but host is not.
			return (TrustFlags)flxActCommonProdLicSpcTrustFlagsGet(this.Handle);
		}

		/// <summary>
		/// This function returns the fulfillment type
		/// </summary>
		/// <returns>Type of fulfillment record same as FulfillmentTypes enum.</returns>
		public FulfillmentTypes GetFulfillmentType()
		{
			return (FulfillmentTypes)flxActCommonProdLicSpcFulfillmentTypeGet(this.Handle);
		}

		/// <summary>
		/// This function returns the product ID in the fulfillment record.
		/// </summary>
		/// <returns>Product Id.</returns>
		public string GetProductId()
		{
			// Unlike the other id getters, this one folds an empty id into null, so callers only
			// need a null check.
			string productId = Marshal.PtrToStringAnsi(flxActCommonProdLicSpcProductIdGet(this.Handle));
			if (string.IsNullOrEmpty(productId))
				return null;
			return productId;
		}

		/// <summary>
		/// This function returns the entitlement ID in the fulfillment record.
		/// </summary>
		/// <returns>Entitlement Id.</returns>
		public string GetEntitlementId()
		{
			return Marshal.PtrToStringAnsi(flxActCommonProdLicSpcEntitlementIdGet(this.Handle));
		}

        /// <summary>
        /// This function returns the suite Id in the fulfillment record.
        /// </summary>
        /// <returns>Suite Id.</returns>
        public string GetSuiteId()
        {
            return Marshal.PtrToStringAnsi(flxActCommonProdLicSpcSuiteIdGet(this.Handle));
        }

        /// <summary>
        /// This function returns the Expiration Date for a fulfillment record stored in a ProductLicenseSpec structure.
        /// The ProductLicenseSpec structure is retrieved through a call to ReadProductLicenses or GetProductLicenses.
        /// </summary>
        /// <returns>The expiration date of the feature, null if the expiration date returned from activation library is null or "permanent".
        /// You can determine if the license is permanent by calling IsPermanent.</returns>
        public DateTime? GetExpirationDate()
        {
            string expDateStr = Marshal.PtrToStringAnsi(flxActCommonProdLicSpcExpDateGet(this.Handle));
            
            // "permanent" is the library's marker for no expiry. The comparison is exact and
            // case-sensitive, so any other spelling goes on to parsing.
            if (string.IsNullOrEmpty(expDateStr) || expDateStr == "permanent")
                return null;
            
            // A fixed en-US culture keeps parsing the same whatever the machine's regional
            // settings are. DateTime.Parse throws FormatException if the library string does not
            // parse.
            DateTimeFormatInfo dateFormat = (new CultureInfo("en-US", false)).DateTimeFormat;
            return DateTime.Parse(expDateStr, dateFormat);
        }
        
        /// <summary>
        /// Checks if this is is a permanently licensed feature
        /// </summary>
        /// <returns>true if the feature is permanently licensed, false if the feature has an expiration date</returns>
        public bool IsPermanent()
        {
            string expDateStr = Marshal.PtrToStringAnsi(flxActCommonProdLicSpcExpDateGet(this.Handle));
            // True only for the exact marker. An empty or missing date counts as not permanent,
            // while GetExpirationDate returns null for it.
            return (!string.IsNullOrEmpty(expDateStr) && expDateStr == "permanent");
        }
        
        /// <summary>
        /// Populate the feature lines of a permanent short code fulfillment
        /// </summary>
        /// <param name="LicenseServer">The license server to obtain TS from.</param>
        /// <returns>True if succeed, false otherwise.</returns>
        public bool PopulateFRFromServerTS(string LicenseServer)
        {
            // True only when the native call returns exactly 1. Any other value is reported as
            // failure.
            return (flxActCommonProdLicSpcPopulateFRFromServerTS(this.Handle, LicenseServer) == 1);
        }

		/// <summary>
		/// This function returns the status of the fulfillment record.
		/// </summary>
		/// <returns>True if disabled, false otherwise.</returns>
		public bool IsDisabled()
		{
			// Only a native result of exactly 1 counts as disabled.
			return (flxActCommonProdLicSpcIsDisabled(this.Handle) == 1);
		}

        #region Public Method Overrides

        /// <summary>
        /// Return printable string of the ProductLicenseSpecification object.
        /// </summary>
        /// <returns>PLS object string.</returns>
        public override string ToString()
        {
			// Every getter below makes its own native call, and several are called twice. The
			// output reflects the record's state at each call.
			StringBuilder retVal = new StringBuilder();

			retVal.AppendLine("----------------------------------------------------------------------------------------------------------------------------------------");

			// show trust state
			TrustFlags fr_status = GetTrustFlags();
			retVal.Append("Trust Flags: ");
			// Fully trusted means all three bits are set (1 + 2 + 4 = 7). Any other value takes
			// the broken branch.
			if (fr_status == TrustFlags.fullyTrusted)
			{
				retVal.AppendLine("FULLY TRUSTED");
			}
			else
			{
				// The broken branch lists the trust bits that are clear, not the ones that are
				// set. For example, flags 5 print "**BROKEN**HOST".
				bool first = true;
				retVal.Append("**BROKEN**");
				// Each check masks a single bit, so other bits in the value do not affect it. The
				// first flag tracks whether a comma separator is needed.
				if ((fr_status & TrustFlags.trustRestore) != TrustFlags.trustRestore)
				{
					retVal.Append("RESTORE");
					first = false;
				}
				if ((fr_status & TrustFlags.trustHost) != TrustFlags.trustHost)
				{
					if (!first)
						retVal.Append(", ");
					retVal.Append("HOST");
					first = false;
				}
				if ((fr_status & TrustFlags.trustTime) != TrustFlags.trustTime)
				{
					if (!first)
						retVal.Append(", ");
					retVal.Append("TIME");
					first = false;
				}

				retVal.AppendLine();
			}

			FulfillmentTypes frType = this.GetFulfillmentType();
			// Values above the last named type have no Description attribute, so they are shown as
			// Unknown.
			if (frType > FulfillmentTypes.publisherOverdraftActivation)
				frType = FulfillmentTypes.unknown;

            retVal.AppendLine("Fulfillment Type: " + CommonLibrary.GetDescriptionForEnum(frType).ToUpper());
			retVal.AppendLine("Status: " + (this.IsDisabled() ? "**DISABLED**" : "ENABLED"));

            // An empty or null id prints as NONE.
            retVal.AppendLine("Fulfillment ID: " + (string.IsNullOrEmpty(GetFulfillmentId()) ? "NONE" : GetFulfillmentId()));
            retVal.AppendLine("Entitlement ID: " + (string.IsNullOrEmpty(GetEntitlementId()) ? "NONE" : GetEntitlementId()));
            retVal.AppendLine("Product ID: " + (string.IsNullOrEmpty(GetProductId()) ? "NONE" : GetProductId()));
            retVal.AppendLine("Suite ID: " + (string.IsNullOrEmpty(GetSuiteId()) ? "NONE" : GetSuiteId()));

			retVal.Append("Expiration date: ");
			// The permanent check comes first, because GetExpirationDate returns null for
			// permanent records and would otherwise print NONE.
			if (this.IsPermanent())
			{
				retVal.AppendLine("PERMANENT");
			}
			else
			{
				// The MMM month name follows the current thread culture, unlike the fixed en-US
				// culture used for parsing.
				retVal.AppendLine((this.GetExpirationDate() != null ? this.GetExpirationDate().Value.ToString("dd-MMM-yyyy") : "NONE"));
			}
			retVal.AppendLine("Feature line(s):");
			retVal.AppendLine(string.IsNullOrEmpty(this.GetFeatureLines()) ? "NONE" : this.GetFeatureLines());

			retVal.AppendLine("----------------------------------------------------------------------------------------------------------------------------------------");

			return retVal.ToString();
        }
        #endregion
    }
}
