/*
 * Exception TrialLicensing throws when repairing trusted storage or adding an ASR returns zero.
 */
using System;

namespace MaintenanceCheck.Flexnet
{
    public class ActivateTrialLicException : Exception
    {
        public ActivateTrialLicException()
            : base() { }
        
        /// <summary>
        /// TrialLicensing passes the description of the last major activation error here.
        /// </summary>
        public ActivateTrialLicException(string message)
            : base(message) { }
    }
}
