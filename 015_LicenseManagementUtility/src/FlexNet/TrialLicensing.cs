/*
 * Wraps three native trusted-storage operations: adding an ASR from a string buffer, adding ASRs
 * from a path, and repairing local trusted storage. Each method passes the handle it is given to
 * lmgract.dll. When the native call returns BoolToInteger.FALSE, the method throws
 * ActivateTrialLicException with the description of the library's last major error.
 */
using System;
using System.Runtime.InteropServices;

namespace FlexNet
{
    public class ActivateTrialLicException : Exception
    {
        public ActivateTrialLicException()
        {
        }

        public ActivateTrialLicException(string message)
        : base(message)
        {
        }
    }

    class TrialLicensing : FlexObject
    {
        #region Imported methods

        [DllImport("lmgract.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern uint flxActCommonLicSpcAddASRFromBuffer(IntPtr handle, String ASRString);


        [DllImport("lmgract.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern uint flxActCommonLicSpcAddASRs(IntPtr handle, String ASRPath);

        [DllImport("lmgract.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern uint flxActCommonRepairLocalTrustedStorage(IntPtr handle);
        #endregion



        public TrialLicensing(CommonLibrary appLibrary)
            : base(appLibrary, null)
        {
            // The instance reuses the library's own handle, but the methods below call the native
            // functions with the handle passed in as a parameter.
            this.Handle = AppLibrary.Handle;
        }

        public bool RepairLocalTrustedStorage(IntPtr Handle)
        {
            // The method returns true on success and throws on failure, so it never returns false.
            if (flxActCommonRepairLocalTrustedStorage(Handle) == (uint)BoolToInteger.FALSE)
                throw new ActivateTrialLicException(CommonLibrary.GetDescriptionForEnum(AppLibrary.GetLastError().majorError));

            return true;

        }

        public void AddASRFromBuffer(IntPtr Handle, string ASRString)
        {
            if (flxActCommonLicSpcAddASRFromBuffer(Handle, ASRString) == (uint)BoolToInteger.FALSE)
                throw new ActivateTrialLicException(CommonLibrary.GetDescriptionForEnum(AppLibrary.GetLastError().majorError));
        }


        public void AddASR(IntPtr Handle, string ASRPath)
        {
            if (flxActCommonLicSpcAddASRs(Handle, ASRPath) == (uint)BoolToInteger.FALSE)
                throw new ActivateTrialLicException(CommonLibrary.GetDescriptionForEnum(AppLibrary.GetLastError().majorError));

        }

    }
}
