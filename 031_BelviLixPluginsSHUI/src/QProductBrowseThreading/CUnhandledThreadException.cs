using System;

namespace BelviLix.Plugins.SH.UI.QProductBrowseThreading
{
    /// <summary>
    /// Thread exceptions which cannot be handled properly.
    /// It will be triggered when a QPD thread has thrown an exception.
    /// </summary>
	internal class CUnhandledThreadException : Exception
	{
        #region Constructors
        public CUnhandledThreadException()
        {
        }
        public CUnhandledThreadException(string message) : base(message)
        {
        }
        /// <summary>
        /// CThreadOperation passes the worker's thread name in the message and the original
        /// exception as inner.
        /// </summary>
        public CUnhandledThreadException (string message, Exception inner) : base (message, inner)
        {
        }
        #endregion        	
	}
}
