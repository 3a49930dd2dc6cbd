/*
 * Wraps a native activation repair object in a managed class, with two exception types for
 * failures in creating and sending it. The constructor creates the native object from the
 * application library's handle and stores it in the inherited Handle, which every later call
 * passes back. After the setters describe the repair, it is completed in one of two ways:
 * SendActivationRepair sends it through the native library, or CreateRequest and ProcessResponse
 * pass request and response text across the native boundary. Failures are raised as exceptions
 * that carry the library's error text.
 */
using System;
using System.Runtime.InteropServices;

namespace MaintenanceCheck.Flexnet
{
    public class CreateActRepairException : Exception
    {
        public CreateActRepairException()
        {
        }

        public CreateActRepairException(string message) : base(message)
        {
        }
    }

    public class SendActRepairException : Exception
    {
        public SendActRepairException()
        {
        }

        public SendActRepairException(string message) : base(message)
        {
        }
    }

    class ActivationRepair : FlexObject
    {
        /// <summary>
        /// Every import uses the C calling convention and marshals strings as ANSI; the functions
        /// that return uint report failure as 0, which is what the callers below check.
        /// </summary>
        [DllImport("lmgract.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern uint flxActAppRepairCreate(IntPtr handle, out IntPtr repairHandle);

        [DllImport("lmgract.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern void flxActAppRepairDelete(IntPtr repairHandle);

        [DllImport("lmgract.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern void flxActAppRepairProdLicSpcSet(IntPtr repairHandle, IntPtr prodLicenseSpec);

        [DllImport("lmgract.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern void flxActAppRepairVendorDataSet(IntPtr repairHandle, string key, string value);

        [DllImport("lmgract.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern uint flxActAppRepairSend(IntPtr repairHandle, out ActivationError error);
        
        [DllImport("lmgract.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern uint flxActAppRepairReqSet(IntPtr repairHandle, out IntPtr xmlString);
        
        [DllImport("lmgract.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern uint flxActAppRepairRespProcess(IntPtr repairHandle, string xmlString, out uint isConfig);
        
        [DllImport("lmgract.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern void flxActAppRepairFRIdSet(IntPtr repairHandle, string fulfillmentId);

        /// <summary>
        /// Gives the FlexObject base the library and the native delete function. A zero result from
        /// create throws CreateActRepairException with the library's last error description, so a
        /// constructed object always holds a handle the native side accepted.
        /// </summary>
        public ActivationRepair(CommonLibrary appLibrary) : base(appLibrary, flxActAppRepairDelete)
        {
            if (flxActAppRepairCreate(AppLibrary.Handle, out Handle) == 0)
                throw new CreateActRepairException(appLibrary.GetLastErrorDescription());
        }

        /// <summary>
        /// None of the setters returns a status, so a native failure while setting vendor data, the
        /// license specification or the fulfillment ID is not detected here.
        /// </summary>
        public void SetVendorData(string key, string value)
        {
            flxActAppRepairVendorDataSet(Handle, key, value);
        }

        public void SetProductLicenseSpecification(ProductLicenseSpecification prodLicenseSpec)
        {
            flxActAppRepairProdLicSpcSet(Handle, prodLicenseSpec.GetHandle());
        }

        public void SetFulfillmentId(string fulfillmentId)
        {
            flxActAppRepairFRIdSet(Handle, fulfillmentId);
        }

        public void SendActivationRepair()
        {
            ActivationError error;
            // Send activation to server.
            if (flxActAppRepairSend(Handle, out error) == 0)
            {
                // The error written to the out parameter is replaced by the library's last error,
                // and only its major code picks the message. Operations errors use the operations
                // error text, or the fixed text "Unknown Operations Error" when that is null or
                // empty. Every other major code uses its enum description.
                error = AppLibrary.GetLastError();
                if (error.majorError == ActivationErrors.operationsError)
                {
                    string opsError = AppLibrary.GetLastOperationsErrorDescription();

                    if (string.IsNullOrEmpty(opsError))
                    {
                        throw new SendActRepairException("Unknown Operations Error");
                    }

                    throw new SendActRepairException(opsError);
                }

                throw new SendActRepairException(CommonLibrary.GetDescriptionForEnum(error.majorError));
            }
        }

        public bool ProcessResponse(string response)
        {
            uint isConfig;
            if (flxActAppRepairRespProcess(Handle, response, out isConfig) == 0)
            {
                throw new ProcessResponseException(AppLibrary.GetLastErrorDescription());
            }
            // Returns true when the native side sets the configuration flag to any nonzero value.
            return isConfig != 0;
        }

        public string CreateRequest()
        {
            IntPtr returnData;
            if (flxActAppRepairReqSet(Handle, out returnData) == 0)
            {
                throw new CreateRequestException(AppLibrary.GetLastErrorDescription());
            }

            // Copies the native ANSI string into a new managed string; a zero pointer yields null.
            return Marshal.PtrToStringAnsi(returnData);
        }
    }
}
