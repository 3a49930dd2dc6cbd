using System;

namespace MaintenanceCheck.Flexnet
{
    /// <summary>
    /// Thrown when the error occurs for VirtualizationLibrary wrapper class
    /// </summary>
    public class VirtualizationLibraryException : Exception
    {
        /// <summary>
        /// Thrown by VirtualizationLibrary when the native status query fails.
        /// </summary>
        public VirtualizationLibraryException()
            : base() { }
        
        /// <summary>
        /// The message is the Description text of the library's last major error.
        /// </summary>
        public VirtualizationLibraryException(string message)
            : base(message) { }
    }
} // namespace Flexnet
