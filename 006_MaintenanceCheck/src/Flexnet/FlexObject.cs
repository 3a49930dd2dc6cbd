using System;
using System.Runtime.InteropServices;

namespace MaintenanceCheck.Flexnet
{
    /// <summary>
    /// FlexObject is the base object type for all Flex*** objects. 
    /// It provides a cleanup method using the callback and disposes the native handle.
    /// </summary>
    abstract class FlexObject : IDisposable
    {
        /// <summary>
        /// Cdecl delegate type. Subclasses pass their native delete function through it.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void CleanupDelegate(IntPtr handle);

        /// <summary>
        /// The subclass constructor sets this after the base constructor has run. Zero means there
        /// is nothing to release.
        /// </summary>
        protected IntPtr Handle = IntPtr.Zero;
        protected CommonLibrary AppLibrary;
        protected bool Disposed = false;
        protected FlexObject.CleanupDelegate HandleDelete;

        //Constructor
        //param: appLibrary - the library whose handle is used
        //param: cleanup - the cleanup function
        public FlexObject(CommonLibrary appLibrary, FlexObject.CleanupDelegate cleanup)
        {
            this.AppLibrary = appLibrary;
            this.HandleDelete = cleanup;
        }

        /// <summary>
        /// Return the underlying IntPtr handle
        /// </summary>
        public IntPtr GetHandle()
        {
            return Handle;
        }

        #region IDisposable Members

        // Implement IDisposable.
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        // Finalizer, used when Dispose was not called.
        ~FlexObject()
        {
            Dispose(false);
        }

        // Explicit dispose
        protected virtual void Dispose(bool disposing)
        {
            if (this.Disposed)
                return;

            // This runs from both Dispose and the finalizer, so the delete callback may run on the
            // finalizer thread. Zeroing the field stops a second free. With no callback, the
            // handle is left alone but still marked disposed.
            if (this.Handle != IntPtr.Zero && this.HandleDelete != null)
            {
                this.HandleDelete(this.Handle);
                this.Handle = IntPtr.Zero;
            }
            this.Disposed = true;
        }
        #endregion IDisposable Members

    }//FlexObject
}
