/*
 * Static wrappers over the native FNP_ licensing calls in lmgract.dll cover handle setup, job
 * creation, the license path, feature checkout and checkin, and version and error text. The class
 * keeps no state of its own, so any order needed between InitializeHandle, CreateJob,
 * SetAttribute, CheckOut, CheckIn, FreeJob and CleanupHandle is up to the native side and the
 * caller. Most wrappers turn a non-success ReturnValues into an APIError whose message is that
 * value's Description text. CheckOut instead hands the status back, and FreeJob and CleanupHandle
 * discard theirs.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace MaintenanceCheck.Flexnet
{
    public class Feature
    {
        /// <summary>
        /// Both shorter CheckOut overloads use this, so CheckOut("x") becomes CheckOut("x", "1.0",
        /// 1).
        /// </summary>
        public const string DefaultVersion = "1.0";
        public const int DefaultQuantity = 1;

        /// <summary>
        /// The native result is matched to these members by number, so their declaration order
        /// fixes the values: success 0, failed 1, jobhandleNull 2 and pointerNull 3. A result
        /// outside 0 to 3 has no named field, so GetDescriptionForEnum returns "Unknown Error" for
        /// it.
        /// </summary>
        public enum ReturnValues
        {
            [Description("Success")]
            success = 0,                    // API Call Success
            [Description("Routine failed")]
            failed,                               // API Call failed
            [Description("Invalid handler")]
            jobhandleNull,                  // job handle is NULL
            [Description("Null pointer")]
            pointerNull,                    // NULL Pointer
        }

        // Extern Functions from Feature API
        [DllImport("lmgract.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern ReturnValues FNP_checkout(string FeatureName, string FeatureVersion, int NumberOfLicenses);

        [DllImport("lmgract.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern ReturnValues FNP_checkin(string FeatureName);

        [DllImport("lmgract.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern ReturnValues FNP_heartbeat();

        [DllImport("lmgract.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr FNP_errstring();

        [DllImport("lmgract.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern ReturnValues FNP_perror(string szErrStr);

        [DllImport("lmgract.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern ReturnValues FNP_InitHandle();

        [DllImport("lmgract.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern ReturnValues FNP_CreateJob();

        [DllImport("lmgract.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern ReturnValues FNP_SetAttr(string LicPath);

		[DllImport("lmgract.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
		private static extern ReturnValues FNP_CleanupHandle();

        [DllImport("lmgract.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern ReturnValues FNP_FreeJob();

        [DllImport("lmgract.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr FNP_GetVersion();

        // Feature Checkout with Default Feature Version (1.0) and Default Quantity of 1
        public static ReturnValues CheckOut(string feature)
        {
            return CheckOut(feature, Feature.DefaultVersion, Feature.DefaultQuantity);
        }

        // Feature Checkout with Default Feature Version (1.0) and Quantity parameter
        public static ReturnValues CheckOut(string feature, int quantity)
        {
            return CheckOut(feature, Feature.DefaultVersion, quantity);
        }
        
        public static void InitializeHandle()
        {
            ReturnValues retVal = FNP_InitHandle();
            // Any value but success throws, including values outside the enum; for example, 2
            // gives an APIError with the message "Invalid handler".
            if (retVal != ReturnValues.success)
                throw new APIError(CommonLibrary.GetDescriptionForEnum(retVal));
        }
        public static void CreateJob()
        {
            ReturnValues retVal = FNP_CreateJob();
            if (retVal != ReturnValues.success)
                throw new APIError(CommonLibrary.GetDescriptionForEnum(retVal));
        }

        /// <summary>
        /// Set the default path to the license file to the current directory.
        /// </summary>
        public static void SetAttribute()
        {
            // The relative path "." depends on the process working directory at the time the
            // native library resolves it.
            ReturnValues retVal = FNP_SetAttr(".");
            if (retVal != ReturnValues.success)
                throw new APIError(CommonLibrary.GetDescriptionForEnum(retVal));
        }

        public static string GetVersion()
        {
            // A zero pointer is not checked here, so it reaches Marshal.PtrToStringAnsi, which
            // returns null for it.
            return Marshal.PtrToStringAnsi(FNP_GetVersion());
        }

        public static void FreeJob()
        {
            // The native return value is dropped, so a failure here raises nothing.
            FNP_FreeJob();
        }

		public static void CleanupHandle()
		{
			FNP_CleanupHandle();
		}

		// Feature Checkout with custom options
		public static ReturnValues CheckOut(string feature, string version, int quantity)
        {
            // Unlike CheckIn, this never throws on a failed status, so the caller must test the
            // returned value, for example against ReturnValues.success.
            return FNP_checkout(feature, version, quantity);
        }

        // Feature CheckIn 
        public static void CheckIn(string feature)
        {
            ReturnValues retVal = FNP_checkin(feature);
            if (retVal != ReturnValues.success)
                throw new APIError(CommonLibrary.GetDescriptionForEnum(retVal));
        }

        // Get String Value of last encountered error
        public static string GetErrorString()
        {
            // A zero pointer is reported as "Invalid Handle" instead of being passed to
            // Marshal.PtrToStringAnsi, which would turn it into null.
            IntPtr temp = FNP_errstring();
            if (temp == IntPtr.Zero)
                return "Invalid Handle";

            return Marshal.PtrToStringAnsi(temp);
        }

        //Custom exception class
        public class APIError : System.Exception
        {
            /// <summary>
            /// APIError is nested in Feature, so callers catch it as Feature.APIError; it does not
            /// derive from CommonLibraryException.
            /// </summary>
            public APIError() { }
            public APIError(string message) : base(message) { }
        }
    }
}
