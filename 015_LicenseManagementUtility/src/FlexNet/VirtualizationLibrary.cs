/*
 * Asks the native activation library whether the process is running in a virtual machine. A failed
 * query throws VirtualizationLibraryException carrying the description of the library's last major
 * error.
 */
using log4net;
using System;
using System.Runtime.InteropServices;

namespace FlexNet
{
    public class VirtualizationLibraryException : Exception
    {
        public VirtualizationLibraryException()
        {
        }


        public VirtualizationLibraryException(string message)
        : base(message)
        {
        }
    }

    class VirtualizationLibrary : FlexObject
    {
        #region Imported methods

        [DllImport("lmgract.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern uint flxActCommonVirtualStatusGet(IntPtr handle, out uint bVirtual);

        #endregion

        public VirtualizationLibrary(CommonLibrary appLibrary)
            : base(appLibrary, null)
        {
            // The query runs against the library's own handle.
            this.Handle = AppLibrary.Handle;
        }

        /// <summary>
        /// Get virtual machine status
        /// </summary>
        /// <returns></returns>
        public bool GetVirtualMachineStatus()
        {
            uint isVirtual = 0;

            if (flxActCommonVirtualStatusGet(Handle, out isVirtual) == (uint)BoolToInteger.FALSE)
                throw new VirtualizationLibraryException(CommonLibrary.GetDescriptionForEnum(AppLibrary.GetLastError().majorError));

            // Any nonzero output value counts as virtual, not only the exact value of TRUE.
            return isVirtual != (uint)BoolToInteger.FALSE;
        }
    }
}
