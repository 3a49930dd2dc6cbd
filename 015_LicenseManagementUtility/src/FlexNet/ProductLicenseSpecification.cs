/*
 * Reads one product license specification from the native activation library, given a handle
 * supplied by the caller. Each getter calls a cdecl export of lmgract.dll with that handle and
 * converts the result: ANSI string pointers become .NET strings, and unsigned integers become
 * TrustFlags or FulfillmentTypes or are compared with BoolToInteger.TRUE. GetExpirationDate and
 * IsPermanent read the same native date string and split it into the dated case and the
 * "permanent" case. ToString builds a delimited text block with trust, type, status, IDs,
 * expiration and feature lines. Its labels and the dd-MMM-yyyy date form match what
 * NetworkProduct's dump constructor searches for.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace FlexNet
{
    class ProductLicenseSpecification : FlexObject
    {


        /// <summary>
        /// The native getters return pointers to ANSI text, and Marshal.PtrToStringAnsi turns a
        /// zero pointer into null. The string getters below can therefore return null as well as
        /// empty.
        /// </summary>
        [DllImport("lmgract.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr flxActCommonProdLicSpcFeatureLineGet(IntPtr prodLicenseSpecHandle);

        [DllImport("lmgract.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr flxActCommonProdLicSpcFulfillmentIdGet(IntPtr prodLicenseSpecHandle);

        [DllImport("lmgract.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern uint flxActCommonProdLicSpcTrustFlagsGet(IntPtr prodLicenseSpecHandle);

        [DllImport("lmgract.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern uint flxActCommonProdLicSpcFulfillmentTypeGet(IntPtr prodLicenseSpecHandle);

        [DllImport("lmgract.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr flxActCommonProdLicSpcProductIdGet(IntPtr prodLicenseSpecHandle);

        [DllImport("lmgract.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr flxActCommonProdLicSpcEntitlementIdGet(IntPtr prodLicenseSpecHandle);

        [DllImport("lmgract.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr flxActCommonProdLicSpcSuiteIdGet(IntPtr prodLicenseSpecHandle);

        [DllImport("lmgract.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr flxActCommonProdLicSpcExpDateGet(IntPtr prodLicenseSpecHandle);

        [DllImport("lmgract.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern uint flxActCommonProdLicSpcIsDisabled(IntPtr prodLicenseSpecHandle);

        /// <summary>
        /// With no CharSet given, the license server string is marshalled as ANSI.
        /// </summary>
        [DllImport("lmgract.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern uint flxActCommonProdLicSpcPopulateFRFromServerTS(IntPtr prodLicenseSpecHandle, string LicenseServer);


        /// <summary>
        /// The base class is given no handle. The caller's handle is stored afterwards, and every
        /// getter in this class reads it.
        /// </summary>
        public ProductLicenseSpecification(CommonLibrary appLibrary, IntPtr handle)
            : base(appLibrary, null)
        {
            this.Handle = handle;
        }



        /// <summary>
        /// Get the fulfillment id
        /// </summary>
        /// <returns></returns>
        public string GetFulfillmentId()
        {
            return Marshal.PtrToStringAnsi(flxActCommonProdLicSpcFulfillmentIdGet(this.Handle));
        }

        /// <summary>
        /// Get the feature line(s) of the product
        /// </summary>
        /// <returns></returns>
        public string GetFeatureLines()
        {
            return Marshal.PtrToStringAnsi(flxActCommonProdLicSpcFeatureLineGet(this.Handle));
        }

        /// <summary>
        /// Check the trust flags
        /// </summary>
        /// <returns></returns>
        public TrustFlags GetTrustFlags()
        {
            // The raw unsigned value is cast to the TrustFlags bit set unchanged. Unknown bits are
            // kept.
            return (TrustFlags)flxActCommonProdLicSpcTrustFlagsGet(this.Handle);
        }

        /// <summary>
        /// Get the fulfillment type
        /// </summary>
        /// <returns></returns>
        public FulfillmentTypes GetFulfillmentType()
        {
            return (FulfillmentTypes)flxActCommonProdLicSpcFulfillmentTypeGet(this.Handle);
        }

        /// <summary>
        /// Get the product identifier
        /// </summary>
        /// <returns></returns>
        public string GetProductId()
        {
            string pid = Marshal.PtrToStringAnsi(flxActCommonProdLicSpcProductIdGet(this.Handle));

            // Unlike the other string getters, an empty product ID is normalised to null.
            if (string.IsNullOrEmpty(pid))
                return null;

            return pid;
        }

        public string GetEntitlementId()
        {
            return Marshal.PtrToStringAnsi(flxActCommonProdLicSpcEntitlementIdGet(this.Handle));
        }

        /// <summary>
        /// Get the suite id
        /// </summary>
        /// <returns></returns>
        public string GetSuiteId()
        {
            return Marshal.PtrToStringAnsi(flxActCommonProdLicSpcSuiteIdGet(this.Handle));
        }

        /// <summary>
        /// Get the expiration date
        /// </summary>
        /// <returns></returns>
        public DateTime? GetExpirationDate()
        {
            string exp_str = Marshal.PtrToStringAnsi(flxActCommonProdLicSpcExpDateGet(this.Handle));

            // Null covers two cases: no expiration text, and a permanent license. Use IsPermanent
            // to tell them apart.
            if (string.IsNullOrEmpty(exp_str) || exp_str == "permanent")
                return null;

            // Parsing uses en-US conventions so that month names such as "dec" are read the same
            // way on any machine. Text that cannot be parsed makes DateTime.Parse throw
            // FormatException.
            DateTimeFormatInfo dtFormatInfo = new CultureInfo("en-US", false).DateTimeFormat;
            return DateTime.Parse(exp_str, dtFormatInfo);
        }

        /// <summary>
        /// Check if it's a permanent license
        /// </summary>
        /// <returns></returns>
        public bool IsPermanent()
        {
            string exp_str = Marshal.PtrToStringAnsi(flxActCommonProdLicSpcExpDateGet(this.Handle));
            // The match is exact and case-sensitive. "Permanent" would not count and would instead
            // go to DateTime.Parse in GetExpirationDate.
            return !string.IsNullOrEmpty(exp_str) && exp_str == "permanent";
        }

        public bool PopulateFRFromServerTS(string LicenseServer)
        {
            // Only the value of BoolToInteger.TRUE counts as success. Any other return value gives
            // false.
            return flxActCommonProdLicSpcPopulateFRFromServerTS(this.Handle, LicenseServer) == (uint)BoolToInteger.TRUE;
        }

        /// <summary>
        /// Check if it's a disabled license
        /// </summary>
        /// <returns></returns>
        public bool IsDisabled()
        {
            return flxActCommonProdLicSpcIsDisabled(this.Handle) == (uint)BoolToInteger.TRUE;
        }


        public override string ToString()
        {
            StringBuilder resultBuilder = new StringBuilder();

            resultBuilder.AppendLine("----------------------------------------------------------------------------------------------------------------------------------------");

            TrustFlags flags = GetTrustFlags();

            resultBuilder.Append("Trust Flags: ");

            // Equality here means every trust bit is set. Any missing bit goes to the broken
            // branch.
            if (flags == TrustFlags.fullyTrusted)
                resultBuilder.AppendLine("FULLY TRUSTED");
            else
            {
                // first tracks whether a name has been written yet, so that ", " goes only between
                // names. For example, flags lacking only trustHost and trustTime append "HOST",
                // then ", TIME".
                bool first = true;
                resultBuilder.Append("**BROKEN**");
                // A name is appended when its bit is absent, so the list names the trust aspects
                // that failed, not those that hold.
                if ((flags & TrustFlags.trustRestore) != TrustFlags.trustRestore)
                {
                    resultBuilder.Append("RESTORE");
                    first = false;
                }

                if ((flags & TrustFlags.trustHost) != TrustFlags.trustHost)
                {
                    if (!first)
                        resultBuilder.Append(", ");

                    resultBuilder.Append("HOST");
                    first = false;
                }

                if ((flags & TrustFlags.trustTime) != TrustFlags.trustTime)
                {
                    if (!first)
                        resultBuilder.Append(", ");

                    resultBuilder.Append("TIME");
                    first = false;
                }

                resultBuilder.AppendLine();
            }


            FulfillmentTypes type = GetFulfillmentType();

            // Values above the highest member become unknown, so GetDescriptionForEnum always gets a named
            // member.
            if (type > FulfillmentTypes.syn)
                type = FulfillmentTypes.unknown;

            // The enum's description text is upper-cased for the report.
            resultBuilder.AppendLine("Fulfillment Type: " + CommonLibrary.GetDescriptionForEnum(type).ToUpper());
            resultBuilder.AppendLine("Status: " + (IsDisabled() ? "**DISABLED**" : "ENABLED"));
            // Each getter is called once to test for emptiness and again to print, so every field
            // is read from the native handle twice.
            resultBuilder.AppendLine("Fulfillment ID: " + (!string.IsNullOrEmpty(GetFulfillmentId()) ? GetFulfillmentId() : "NONE"));
            resultBuilder.AppendLine("Entitlement ID: " + (!string.IsNullOrEmpty(GetEntitlementId()) ? GetEntitlementId() : "NONE"));
            resultBuilder.AppendLine("Product ID: " + (!string.IsNullOrEmpty(GetProductId()) ? GetProductId() : "NONE"));
            resultBuilder.AppendLine("Suite ID: " + (!string.IsNullOrEmpty(GetSuiteId()) ? GetSuiteId() : "NONE"));
            resultBuilder.Append("Expiration date: ");

            // IsPermanent is checked first because GetExpirationDate returns null for permanent
            // licenses too, which would otherwise print "NONE".
            if (IsPermanent())
                resultBuilder.AppendLine("PERMANENT");
            else
                resultBuilder.AppendLine(GetExpirationDate() != null ? GetExpirationDate().Value.ToString("dd-MMM-yyyy") : "NONE");

            resultBuilder.AppendLine("Feature line(s):");
            // The feature text is appended as it is and may span several lines.
            resultBuilder.AppendLine(!string.IsNullOrEmpty(GetFeatureLines()) ? GetFeatureLines() : "NONE");

            resultBuilder.AppendLine("----------------------------------------------------------------------------------------------------------------------------------------");


            return resultBuilder.ToString();
        }
    }
}
