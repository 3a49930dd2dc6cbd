using System;
using System.Runtime.InteropServices;

namespace MaintenanceCheck.Flexnet
{
    /// <summary>
    /// Represents interface to .net to virtualization activation library functionality.
    /// Returns a handle as IntPtr that .net activate can worth with.
    /// </summary>
    class VirtualizationLibrary : FlexObject
    {

        /// <summary>
        /// Returns 0 on failure. On success, bVirtual is nonzero when running on a virtual machine.
        /// </summary>
        [DllImport("lmgract.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern UInt32 flxActCommonVirtualStatusGet(IntPtr Handle, out UInt32 bVirtual);

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="appLibrary">Previously initialized <see cref="CommonLibrary"/> instance.</param>
        public VirtualizationLibrary(CommonLibrary appLibrary)
            : base(appLibrary, null)        
        {
			this.Handle = AppLibrary.Handle;
        } // constructor

        /// <summary>
        /// Get virtualization state
        /// </summary>
        public bool GetVirtualMachineStatus()
        {
            // Starts at 0 so the value is defined before the out call.
            UInt32 isVirtual = 0;
            // A failed native call throws rather than returning false, so false always means the
            // library reported the machine as not virtual.
            if (flxActCommonVirtualStatusGet(this.Handle, out isVirtual) == 0)
            {
                throw new VirtualizationLibraryException(CommonLibrary.GetDescriptionForEnum(AppLibrary.GetLastError().majorError));
            }
               
            // Any nonzero value counts as virtual, not only 1.
            return isVirtual != 0;
        }
    } // class VirtualizationLibrary
}
