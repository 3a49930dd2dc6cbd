/*
 * Wraps one native activation object from lmgract.dll, created against the shared library handle
 * in the constructor. Setters fill in entitlement id, product id, an expiration date or a
 * duration, and vendor data. Then CreateRequest turns the object into a request string for offline
 * use, or SendActivationRequest sends it and reads back the product and fulfillment ids. A
 * response obtained elsewhere is fed in through ProcessResponse. Each native call that returns
 * zero is treated as failure and becomes a typed exception carrying the library's error text.
 */
using System;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;

namespace MaintenanceCheck.Flexnet
{
    class ApplicationActivation : FlexObject
    {

        /// <summary>
        /// Library handle, not this object's handle; SendActivationRequest passes it to
        /// GetProductHandle to read the product license specification from the response.
        /// </summary>
        private IntPtr appHandle;

        [DllImport("lmgract.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern UInt32 flxActAppActivationCreate(IntPtr handle, out IntPtr applicationActivation);

        [DllImport("lmgract.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern void flxActAppActivationDelete(IntPtr applicationActivation);

        [DllImport("lmgract.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern UInt32 flxActAppActivationDurationGet(IntPtr applicationActivation);

        [DllImport("lmgract.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern void flxActAppActivationDurationSet(IntPtr applicationActivation, UInt64 duration);

        [DllImport("lmgract.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern IntPtr flxActAppActivationEntitlementIdGet(IntPtr applicationActivation);

        [DllImport("lmgract.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void flxActAppActivationEntitlementIdSet(IntPtr applicationActivation, [MarshalAs(UnmanagedType.LPArray)]byte[] entitlementId);

        [DllImport("lmgract.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern IntPtr flxActAppActivationExpDateGet(IntPtr applicationActivation);

        [DllImport("lmgract.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern void flxActAppActivationExpDateSet(IntPtr applicationActivation, String expDate);

        [DllImport("lmgract.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern IntPtr flxActAppActivationProductIdGet(IntPtr applicationActivation);

        [DllImport("lmgract.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern void flxActAppActivationProductIdSet(IntPtr applicationActivation, String productId);

        [DllImport("lmgract.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern void flxActAppActivationVendorDataSet(IntPtr applicationActivation, String key, String value);

        [DllImport("lmgract.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern IntPtr flxActAppActivationVendorDataGet(IntPtr applicationActivation, String key);

        [DllImport("lmgract.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern UInt32 flxActAppActivationReqSet(IntPtr applicationActivation, out IntPtr xmlString);

        [DllImport("lmgract.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern UInt32 flxActAppActivationSend(IntPtr applicationActivation, out ActivationError error);

        [DllImport("lmgract.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern UInt32 flxActAppActivationRespProcess(IntPtr applicationActivation, String xmlString, out uint isConfig);

        [DllImport("lmgract.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern UInt32 flxActCommonRespProdLicSpcGet(IntPtr applicationActivation,  out IntPtr prodLicenseSpecHandle);


        /// <summary>
        /// The base FlexObject is handed flxActAppActivationDelete together with the library, so
        /// the base holds the function for freeing the native object.
        /// </summary>
        public ApplicationActivation(CommonLibrary appLibrary) : base(appLibrary, flxActAppActivationDelete)
        {
            // The native call writes the new object's handle straight into the inherited Handle
            // field; a zero result means creation failed, and no library handle is stored.
            if (flxActAppActivationCreate(appLibrary.Handle, out this.Handle) == 0)
            {
                throw new CreateClientException(AppLibrary.GetLastErrorDescription());
            }
            // Only set after a successful create, since the failure path throws first.
            appHandle = appLibrary.Handle;
            
        }

        public UInt64 GetDuration()
        {
            return flxActAppActivationDurationGet(this.Handle);
        }

        public void SetDuration(UInt64 duration)
        {
            flxActAppActivationDurationSet(this.Handle, duration);
        }

        public String GetActivationId()
        {
            // PtrToStringAnsi returns null when the native getter gives back a zero pointer, so
            // callers may see null here.
            return Marshal.PtrToStringAnsi(flxActAppActivationEntitlementIdGet(this.Handle));
        }

        public void SetActivationId(String activationId)
        {
            // The id goes to native code as a raw byte array, not a marshalled string, so the
            // terminating zero byte is appended by hand; for example "AB" becomes {0x41, 0x42,
            // 0x00}. A null id makes GetBytes throw ArgumentNullException before the native call.
            byte[] id = Encoding.UTF8.GetBytes(activationId).Concat(new byte[] { 0 }).ToArray();
            flxActAppActivationEntitlementIdSet(this.Handle, id);
        }

        public String GetExpirationDate()
        {
            return Marshal.PtrToStringAnsi(flxActAppActivationExpDateGet(this.Handle));
        }

        public void SetExpirationDate(String expirationDate)
        {
            flxActAppActivationExpDateSet(this.Handle, expirationDate);
        }

        public String GetProductId()
        {
            IntPtr productIdPtr = flxActAppActivationProductIdGet(this.Handle);
            return Marshal.PtrToStringAnsi(productIdPtr);
        }

        public void SetProductId(String productId)
        {
            flxActAppActivationProductIdSet(this.Handle, productId);
        }

        public void SetVendorData(String key, String value)
        {
            flxActAppActivationVendorDataSet(this.Handle, key, value);
        }

        public String GetVendorData(String key)
        {
            return Marshal.PtrToStringAnsi(flxActAppActivationVendorDataGet(this.Handle, key));
        }

        public String CreateRequest()
        {
            IntPtr request;
            // On success the native library fills request with the request text, which is copied
            // into a managed string; a zero result throws CreateRequestException.
            if (flxActAppActivationReqSet(this.Handle, out request) == 0)
            {
                throw new CreateRequestException(AppLibrary.GetLastErrorDescription());
            }
            return Marshal.PtrToStringAnsi(request);
        }

        //Send's client's request to Flexnet and sends back ProductID:Fulfillment ID
        public String SendActivationRequest()
        {
            ActivationError error;
            // The error filled in by the send call is discarded on failure and replaced by the
            // library's last error, which decides the message below.
            if (flxActAppActivationSend(this.Handle, out error) == 0)
            {
                error = AppLibrary.GetLastError();
                // Operations errors carry a server-side description; when that text is empty the
                // fixed fallback message is used instead.
                if (error.majorError == ActivationErrors.operationsError)
                {
                    String operationsError = AppLibrary.GetLastOperationsErrorDescription();
                    if (String.IsNullOrEmpty(operationsError))
                    {
                        throw new SendRequestException("Unknown Operations Error");
                    }
                    else
                    {
                        throw new SendRequestException(operationsError);
                    }
                }
                else
                {
                    // Every other failure is described only by its major error category.
                    throw new SendRequestException(CommonLibrary.GetDescriptionForEnum(error.majorError));
                }
            }

            // Runs only after a successful send, when the response holds a product license
            // specification.
            IntPtr ProductHndl = GetProductHandle(appHandle);
            ProductLicenseSpecification productLicense = new ProductLicenseSpecification(AppLibrary, ProductHndl);

            String ProductID = productLicense.GetProductId();
            String FulfillmentID = productLicense.GetFulfillmentId();

            // The literal pieces add extra spaces; ProductID "P1" and FulfillmentID "F1" give
            // "ProductID -  P1  FulfillmentID -  F1", with two spaces around each value.
            return "ProductID - " + " " + ProductID + " " + " FulfillmentID - " + " " + FulfillmentID;
        }

        public IntPtr GetProductHandle(IntPtr Handle)
        {
            IntPtr prodLicenseSpecHandle;

            // A zero result means no specification could be read, and it is reported as a send
            // failure using the last error's major category.
            if (flxActCommonRespProdLicSpcGet(Handle, out prodLicenseSpecHandle) == 0)
            {
                throw new SendRequestException(CommonLibrary.GetDescriptionForEnum(AppLibrary.GetLastError().majorError));
            }
            return prodLicenseSpecHandle;            
        }


        //Called with response received from Flexnet to process the response received from Flexnet
        public bool ProcessResponse(String response)
        {
            UInt32 isConfig;
            // A zero result throws rather than returning false, so false means only that
            // processing succeeded and isConfig came back zero.
            if (flxActAppActivationRespProcess(this.Handle, response, out isConfig) == 0)
            {
                throw new ProcessResponseException(AppLibrary.GetLastErrorDescription());
            }
            
            // Return trusted storage status.
            return isConfig != 0;
        }

    }
}
