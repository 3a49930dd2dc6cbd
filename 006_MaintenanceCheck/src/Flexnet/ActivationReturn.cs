/*
 * Wraps a native activation return object in a managed class, with exception types for failures in
 * creating and sending it. The constructor creates the native object from the application
 * library's handle into the inherited Handle, which every later call reuses. Setters fill in
 * vendor data, the product license specification and the fulfillment ID. The return is then either
 * sent directly with SendActivationReturn, or exchanged as text through CreateRequest and
 * ProcessResponse. Native calls that report failure are turned into exceptions built from the
 * library's error text.
 */
using System;
using System.Runtime.InteropServices;

namespace MaintenanceCheck.Flexnet
{
    public class CreateActReturnException : Exception
    {
        public CreateActReturnException()
        {
        }

        public CreateActReturnException(string message) : base(message)
        {
        }
    }

    public class SendActReturnException : Exception
    {
        public SendActReturnException()
        {
        }

        public SendActReturnException(string message) : base(message)
        {
        }
    }

    class ActivationReturn : FlexObject
    {
        /// <summary>
        /// Every import uses the C calling convention and ANSI strings; a uint result of 0 means
        /// the native call failed.
        /// </summary>
        [DllImport("lmgract.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern uint flxActAppReturnCreate(IntPtr handle, out IntPtr returnHandle);

        [DllImport("lmgract.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern void flxActAppReturnDelete(IntPtr returnHandle);

        [DllImport("lmgract.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern void flxActAppReturnVendorDataSet(IntPtr returnHandle, string key, string value);

        [DllImport("lmgract.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern void flxActAppReturnProdLicSpcSet(IntPtr returnHandle, IntPtr prodLicenseSpec);

        [DllImport("lmgract.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern uint flxActAppReturnSend(IntPtr returnHandle, out ActivationError error);
        
        [DllImport("lmgract.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern uint flxActAppReturnRespProcess(IntPtr returnHandle, string xmlString, out uint isConfig);

        [DllImport("lmgract.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern uint flxActAppReturnReqSet(IntPtr returnHandle, out IntPtr xmlString);
        
        [DllImport("lmgract.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern void flxActAppReturnFRIdSet(IntPtr returnHanlde, string fulfillmentId);

        /// <summary>
        /// Passes the native delete function to the FlexObject base together with the library. If
        /// create returns 0, CreateActReturnException is thrown with the last error description.
        /// </summary>
        public ActivationReturn(CommonLibrary appLibrary) : base(appLibrary, flxActAppReturnDelete)
        {
            if (flxActAppReturnCreate(AppLibrary.Handle, out Handle) == 0)
                throw new CreateActReturnException(appLibrary.GetLastErrorDescription());
        }

        public void SetVendorData(string key, string value)
        {
            // These setters ignore any native failure, because the imported functions return
            // nothing.
            flxActAppReturnVendorDataSet(Handle, key, value);
        }

        public void SetProductLicenseSpecification(ProductLicenseSpecification prodLicenseSpec)
        {
            flxActAppReturnProdLicSpcSet(Handle, prodLicenseSpec.GetHandle());
        }

        public void SetFulfillmentId(string fulfillmentId)
        {
            flxActAppReturnFRIdSet(Handle, fulfillmentId);
        }

        public void SendActivationReturn()
        {
            ActivationError error;
            // Send activation to server.
            if (flxActAppReturnSend(Handle, out error) == 0)
            {
                // The out error is overwritten by the library's last error before its major code
                // is examined. For an operations error the operations error text is used, falling
                // back to "Unknown Operations Error" when that text is empty. For any other code
                // the enum description is used.
                error = AppLibrary.GetLastError();
                if (error.majorError == ActivationErrors.operationsError)
                {
                    string opsError = AppLibrary.GetLastOperationsErrorDescription();

                    if (string.IsNullOrEmpty(opsError))
                    {
                        throw new SendActReturnException("Unknown Operations Error");
                    }

                    throw new SendActReturnException(opsError);
                }

                throw new SendActReturnException(CommonLibrary.GetDescriptionForEnum(error.majorError));
            }
        }

        public bool ProcessResponse(string response)
        {
            uint isConfig;
            if (flxActAppReturnRespProcess(Handle, response, out isConfig) == 0)
            {
                throw new ProcessResponseException(AppLibrary.GetLastErrorDescription());
            }
            
            // A nonzero configuration flag from the native side becomes true; zero becomes false.
            return isConfig != 0;
        }

        public string CreateRequest()
        {
            IntPtr returnData;
            if (flxActAppReturnReqSet(Handle, out returnData) == 0)
            {
                throw new CreateRequestException(AppLibrary.GetLastErrorDescription());
            }
            
            // The native pointer is read as an ANSI string into a managed copy; IntPtr.Zero gives
            // null.
            return Marshal.PtrToStringAnsi(returnData);
        }
    }
}
