/*
 * Wraps a native license-specification object that is created from a CommonLibrary's open
 * activation handle and filled from local or server trusted storage. The constructor creates the
 * native object and passes its delete function to FlexObject, whose Dispose or finalizer hands the
 * handle back to that function. After a Populate call, GetNumberProducts and GetProduct read the
 * products the native object holds. Every failure raises an exception whose message is the shared
 * CommonLibrary handle's last error description.
 */
using System;
using System.Runtime.InteropServices;

namespace MaintenanceCheck.Flexnet
{
    /// <summary>
    /// The LicenseSpecification is used to get products (ProductLicenseSpecification objects).
    /// It takes the CommonLibrary as an argument.
    /// </summary>
    class LicenseSpecification : FlexObject
    {
        //Import the API calls
        [DllImport("lmgract.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern uint flxActCommonLicSpcCreate(IntPtr handle, out IntPtr licenseSpecHandle);
        [DllImport("lmgract.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern void flxActCommonLicSpcDelete(IntPtr licenseSpecHandle);
        [DllImport("lmgract.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern uint flxActCommonLicSpcPopulateFromTS(IntPtr licenseSpecHandle);
        [DllImport("lmgract.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern uint flxActCommonLicSpcPopulateAllFromTS(IntPtr licenseSpecHandle);
        [DllImport("lmgract.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern uint flxActCommonLicSpcPopulateFromServerTS(IntPtr licenseSpecHandle, string EntitlementID, string ProductID, string LicenseServer);
        [DllImport("lmgract.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern uint flxActCommonLicSpcPopulateAllFromServerTS(IntPtr licenseSpecHandle, string EntitlementID, string ProductID, string LicenseServer);
        [DllImport("lmgract.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern uint flxActCommonLicSpcGetNumberProducts(IntPtr licenseSpecHandle);
        [DllImport("lmgract.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr flxActCommonLicSpcGet(IntPtr licenseSpecHandle, int index);

        /// <summary>
        /// The base constructor runs first and stores appLibrary and the native delete function, so
        /// AppLibrary is already set for the create call below. Dispose later passes the new handle
        /// to flxActCommonLicSpcDelete.
        /// </summary>
        public LicenseSpecification(CommonLibrary appLibrary) : base(appLibrary, flxActCommonLicSpcDelete)
        {
            // The native call writes the new handle straight into the inherited Handle field. Only
            // FlexFalse (0) counts as failure, so any other result is taken as a created handle.
            if (flxActCommonLicSpcCreate(this.AppLibrary.Handle, out this.Handle) == CommonLibrary.FlexFalse)
                throw new CreateLicenseSpecException(this.AppLibrary.GetLastErrorDescription());
        }
        public void PopulateFromTrustedStorage()
        {
            // As in each wrapper here, only an exact 0 is a failure, and any nonzero result is
            // accepted. The error text comes from the shared CommonLibrary handle, so it shows
            // that handle's last error.
            if (flxActCommonLicSpcPopulateFromTS(Handle) == CommonLibrary.FlexFalse)
                throw new LicenseSpecPopulateFromTSException(AppLibrary.GetLastErrorDescription());
        }
        public void PopulateAllFromTrustedStorage()
        {
            if (flxActCommonLicSpcPopulateAllFromTS(Handle) == CommonLibrary.FlexFalse)
                throw new LicenseSpecPopulateAllFromTSException(AppLibrary.GetLastErrorDescription());
        }
        public void PopulateFromServerTrustedStorage(string EntitlementID, string ProductID, string LicenseServer)
        {
            if (flxActCommonLicSpcPopulateFromServerTS(Handle, EntitlementID, ProductID, LicenseServer) == CommonLibrary.FlexFalse)
                throw new LicSpcPopulateFromServerTSException(AppLibrary.GetLastErrorDescription());
        }

        public void PopulateAllFromServerTrustedStorage(string EntitlementID, string ProductID, string LicenseServer)
        {
            if (flxActCommonLicSpcPopulateAllFromServerTS(Handle, EntitlementID, ProductID, LicenseServer) == CommonLibrary.FlexFalse)
                throw new LicSpcPopulateAllFromServerTSException(AppLibrary.GetLastErrorDescription());
        }

        /// <summary>
        /// The count is returned as a uint, but GetProduct takes an int index, so a loop over the
        /// products needs a cast.
        /// </summary>
        public uint GetNumberProducts()
        {
            return flxActCommonLicSpcGetNumberProducts(Handle);
        }
        public ProductLicenseSpecification GetProduct(int index)
        {
            // The index is passed to native code unchecked. A zero pointer coming back becomes a
            // LicenseSpecGetException carrying the library's last error text.
            IntPtr tempProdSpec = flxActCommonLicSpcGet(Handle, index);
            if (tempProdSpec == IntPtr.Zero)
                throw new LicenseSpecGetException(AppLibrary.GetLastErrorDescription());

            // The product wrapper is given the same CommonLibrary and the raw product pointer
            // obtained through this specification's handle.
            return new ProductLicenseSpecification(this.AppLibrary, tempProdSpec);
        }
    }

    /// <summary>
    /// These exceptions derive from System.Exception, not CommonLibraryException, so a catch for
    /// CommonLibraryException does not catch them.
    /// </summary>
    public class CreateLicenseSpecException : System.Exception
    {
        public CreateLicenseSpecException() { }
        public CreateLicenseSpecException(string message) : base(message) { }
    }
    public class LicenseSpecPopulateFromTSException : System.Exception
    {
        public LicenseSpecPopulateFromTSException() { }
        public LicenseSpecPopulateFromTSException(string message) : base(message) { }
    }

    public class LicenseSpecPopulateAllFromTSException : System.Exception
    {
        public LicenseSpecPopulateAllFromTSException() { }
        public LicenseSpecPopulateAllFromTSException(string message) : base(message) { }
    }
    public class LicSpcPopulateFromServerTSException : System.Exception
    {
        public LicSpcPopulateFromServerTSException() { }
        public LicSpcPopulateFromServerTSException(string message) : base(message) { }
    }

    public class LicSpcPopulateAllFromServerTSException : System.Exception
    {
        public LicSpcPopulateAllFromServerTSException() { }
        public LicSpcPopulateAllFromServerTSException(string message) : base(message) { }
    }
    public class LicenseSpecGetException : System.Exception
    {
        public LicenseSpecGetException() { }
        public LicenseSpecGetException(string message) : base(message) { }
    }
}
