using System;
using System.Runtime.InteropServices;

namespace MaintenanceCheck.Flexnet
{
    /// <summary>
    /// Trial license operations that run against the library's own handle. Failures surface as
    /// ActivateTrialLicException carrying the description of the library's last major error.
    /// </summary>
    class TrialLicensing : FlexObject
    {
        /// <summary>
        /// Adds an ASR supplied as text rather than as a file path. A native result of 0 means
        /// failure.
        /// </summary>
        [DllImport("lmgract.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern UInt32 flxActCommonLicSpcAddASRFromBuffer(IntPtr handle, string ASRString);

        [DllImport("lmgract.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern UInt32 flxActCommonLicSpcAddASRs(IntPtr handle, string ASRPath);

        /// <summary>
        /// Repairs local trusted storage. A native result of 0 means failure.
        /// </summary>
        [DllImport("lmgract.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern UInt32 flxActCommonRepairLocalTrustedStorage(IntPtr handle);
        
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="appLibrary">Previously initialized <see cref="CommonLibrary"/> instance.</param>
        public TrialLicensing(CommonLibrary appLibrary) : base(appLibrary, null)
		{
			// Shares the library's handle instead of creating its own. The public methods still
			// take a handle argument, and that argument is the one passed to the native call.
			this.Handle = AppLibrary.Handle;
        }
         
        /// <summary>
        /// Calls the activation library flxActCommonRepairLocalTrustedStorage function
        /// to repair the more recent of A- and B-copy of trusted storage based on their
        /// individual hashes. This should be called before calling AddASR or AddASRFromBuffer
        /// (depending on activation library version)
        /// </summary>
        /// <param name="Handle">IntPtr Handle returned by the 'Initialize' method</param>
        /// <returns>True if succeed.</returns>
        public bool RepairLocalTrustedStorage(IntPtr Handle)
        {
            // Repair local Trusted storage
            if (flxActCommonRepairLocalTrustedStorage(Handle) == 0)
            {
                // Throw exception
                throw new ActivateTrialLicException(CommonLibrary.GetDescriptionForEnum(AppLibrary.GetLastError().majorError));
            }

            // This method never returns false; a failed repair throws instead.
            return true;
        }

        /// <summary>
        /// Calls the activation library flxActCommonLicSpcAddASRFromBuffer function
        /// to add an asr to the local trusted storage
        /// </summary>
        /// <param name="ASRString">String contain contains the ASR to place in trusted storage</param>
        public void AddASRFromBuffer(IntPtr Handle, string ASRString)
        {
            // Add ASR to Trusted Storage
            if (flxActCommonLicSpcAddASRFromBuffer(Handle, ASRString) == 0)
            {
                // Throw exception
                throw new ActivateTrialLicException(CommonLibrary.GetDescriptionForEnum(AppLibrary.GetLastError().majorError));
            }
        }

        /// <summary>
        /// Calls the activation library flxActCommonLicSpcAddASRs function
        /// to add an asr to the local trusted storage
        /// </summary>
        /// <param name="ASRPath">ASRPath to file that contains the file to add to trusted storage</param>
        public void AddASR(IntPtr Handle, string ASRPath)
        {
            // Add ASR to Trusted Storage
            if (flxActCommonLicSpcAddASRs(Handle, ASRPath) == 0)
            {
                // Throw exception
                throw new ActivateTrialLicException(CommonLibrary.GetDescriptionForEnum(AppLibrary.GetLastError().majorError));
            }
        }

    }
}
