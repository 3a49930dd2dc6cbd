using System;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Diagnostics;
using System.ComponentModel;

namespace MaintenanceCheck.Flexnet
{
    /// <summary>
    /// Wraps one activation library handle. Dispose closes that handle and then runs Cleanup.
    /// Cleanup takes no handle, so it acts on the whole native library and not just on this
    /// instance.
    /// </summary>
    class CommonLibrary : IDisposable
    {
        /// <summary>
        /// Native calls return these as uint. Some checks here test == FlexFalse, where any
        /// non-zero value passes. Others test != FlexTrue, where only exactly 1 passes.
        /// </summary>
        internal const uint FlexFalse = 0;
        internal const uint FlexTrue = 1;

        private bool disposed = false;

        /// <summary>
        /// Cdecl matches the native imports. The caller must keep a reference to a delegate passed
        /// to SetStatusCallback for as long as the handle can call it, or the garbage collector may
        /// free it.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate uint StatusCallback(IntPtr userData, uint oldStatus, uint newStatus);

        //Import the API calls
        [DllImport("lmgract.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern InitReturnValues flxActCommonLibraryInit(string runtimepath);
        [DllImport("lmgract.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern uint flxActCommonHandleOpen(out IntPtr handle, ActivationModes mode, out ActivationError error);
        [DllImport("lmgract.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern uint flxActCommonHandleClose(IntPtr handle);
        [DllImport("lmgract.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern void flxActCommonLibraryCleanup();
        [DllImport("lmgract.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern uint flxActCommonGetFRCountFromServerTS(IntPtr handle, string EntitlementID, string ProductID, string LicenseServer, out uint TrustedFRCount, out uint TotalFRCount);
        [DllImport("lmgract.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern void flxActCommonHandleGetError(IntPtr handle, out ActivationError error);
        [DllImport("lmgract.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern uint flxActCommonHandleSetRemoteServer(IntPtr handle, string targetServer);
        [DllImport("lmgract.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr flxActCommonHandleGetRemoteServer(IntPtr handle);
        [DllImport("lmgract.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern uint flxActCommonHandleSetCommType(IntPtr handle, CommunicationTypes communicationType);
        [DllImport("lmgract.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern CommunicationTypes flxActCommonHandleGetCommType(IntPtr handle);
        [DllImport("lmgract.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern uint flxActCommonHandleSetStatusCallback(IntPtr handle, StatusCallback callback, IntPtr callerData);
        [DllImport("lmgract.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern uint flxActCommonHandleSetProxyDetails(IntPtr handle, ulong port, string host, string userid, string password);
        [DllImport("lmgract.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr flxActCommonHandleGetLastOpsErrorString(IntPtr handle);

        /// <summary>
        /// Zero means no handle is open, and Dispose uses that to decide whether to close it. The
        /// public setter lets outside code replace it.
        /// </summary>
        IntPtr _handle = IntPtr.Zero;
        public IntPtr Handle
        {
            get { return this._handle; }
            set { this._handle = value; }
        } //IntPtr

        /// <summary>
        /// This is a convenience method for initializing the common library and activation library handle for
        /// Application Activation. This will initialize the library and open the handle.
        /// </summary>
        public static CommonLibrary CreateApplicationLibrary()
        {
            CommonLibrary acom = new CommonLibrary();

            // The library must be initialized before OpenHandle. Because alreadyLoaded counts as
            // success, calling this factory more than once does not throw on init.
            acom.InitializeLibrary();
            acom.OpenHandle(ActivationModes.application);
            return acom;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public CommonLibrary()
        {
        }

        /// <summary>
        /// Initialize the activation library using the default runtime path
        /// </summary>
        public void InitializeLibrary()
        {
            // Passing null selects the default runtime path.
            InitReturnValues retVal = flxActCommonLibraryInit(null);
            switch (retVal)
            {
                // A library already loaded by an earlier call is accepted, so repeated
                // initialization is allowed.
                case InitReturnValues.alreadyLoaded:
                case InitReturnValues.success:
                    break;
                default:
                    {
                        //Every other return value is an error
                        throw new InitException(CommonLibrary.GetDescriptionForEnum(retVal));
                    }
            }
        }

        /// <summary>
        /// Open an activation library handle
        /// </summary>
        /// <param name="activationMode">
        /// activationMode - The mode for the open operation
        /// </param>
        public void OpenHandle(ActivationModes activationMode)
        {
            ActivationError error;
            uint result;
            IntPtr h;
            // Handle is assigned only on success. On failure it keeps its earlier value, and the
            // message comes from the major error in the out parameter rather than from the handle.
            result = flxActCommonHandleOpen(out h, activationMode, out error);
            if (result == FlexFalse)
                throw new OpenHandleException(CommonLibrary.GetDescriptionForEnum(error.majorError));
            Handle = h;
        }
        /// <summary>
        /// Close an activation library handle
        /// </summary>
        public void CloseHandle()
        {
            // Only an exact FlexTrue counts as closed. Handle is reset to zero afterwards.
            if (flxActCommonHandleClose(Handle) != FlexTrue)
                throw new CloseHandleException("Failed to close activation handle.");
            Handle = IntPtr.Zero;
        }

        /// <summary>
        /// Cleanup the activation library memory
        /// </summary>	
        public void Cleanup()
        {
            flxActCommonLibraryCleanup();
        }

        /// <summary>
        /// Report how many fulfillment records are in use by a given set of inputs on a given server
        /// </summary>
        /// <param name="EntitlementID">
        /// An Entitlement ID to search for on the activation server
        /// </param>
        /// <param name="ProductID">
        /// A Product ID to search for on the activation server.
        /// The Product ID must be included in the EntitlementID.
        /// </param>	
        /// <param name="LicenseServer">
        /// The License Server from which to retrieve fulfillment records.
        /// This can also be NULL, in which case the default is used.
        /// </param>
        /// <param name="TrustedFRCount">
        /// The number of fulfillment records the present handle can export
        /// </param>
        /// <param name="TotalFRCount">
        /// The total number of fulfillment records in use, including by local trusted storage
        /// </param>
        public uint GetFRCountFromServerTS(string EntitlementID, string ProductID, string LicenseServer, ref uint TrustedFRCount, ref uint TotalFRCount)
        {
            // The native call overwrites both ref counts, whatever they held before. Any other
            // result throws, so this method only ever returns FlexTrue.
            uint retVal = flxActCommonGetFRCountFromServerTS(Handle, EntitlementID, ProductID, LicenseServer, out TrustedFRCount, out TotalFRCount);
            if (retVal != FlexTrue)
                throw new GetFRCountFromServerTSException(GetLastErrorDescription());
            return retVal;
        }

        public ActivationError GetLastError()
        {
            ActivationError error;
            // Reads the error state kept on this handle. Only the major code is turned into text
            // by GetLastErrorDescription.
            flxActCommonHandleGetError(Handle, out error);
            return error;
        }
        public string GetLastErrorDescription()
        {
            return CommonLibrary.GetDescriptionForEnum(GetLastError().majorError);
        }
        public string GetLastOperationsErrorDescription()
        {
            // Gives null when the native pointer is zero.
            return Marshal.PtrToStringAnsi(flxActCommonHandleGetLastOpsErrorString(Handle));
        }

        /// <summary>
        /// Common helper function for getting the Description of an enum
        /// </summary>
        /// <param name="value">Enum that has a Description attribute </param>
        /// <returns>The string within the Description attribute</returns>
        public static string GetDescriptionForEnum(Enum value)
        {
            // Get the Description attribute value for the enum value
            FieldInfo fi = value.GetType().GetField(value.ToString());
            // GetField finds nothing when the value matches no named member. One case is a number
            // cast to the enum, where ToString gives digits. Another is a flags combination such
            // as "A, B".
            if (fi == null)
                return "Unknown Error";
            DescriptionAttribute[] attributes = (DescriptionAttribute[])fi.GetCustomAttributes(typeof(DescriptionAttribute), false);

            // A member without a Description falls back to its own name.
            if (attributes.Length == 0)
                return value.ToString();
            else
                return attributes[0].Description;
        }
        public void SetActivationServer(string serverAddress)
        {
            // Any non-zero result counts as success here.
            if (flxActCommonHandleSetRemoteServer(Handle, serverAddress) == FlexFalse)
                throw new SetServerException(GetLastErrorDescription());
        }
        /// <summary>
        /// Get the current activation server address for contacting licensing/activation servers
        /// </summary>
        /// <returns>The activation server address in use.</returns>
        public string GetActivationServer()
        {
            // Gives null when the native pointer is zero.
            return Marshal.PtrToStringAnsi(flxActCommonHandleGetRemoteServer(Handle));
        }

        /// <summary>
        /// Set the communication type that is to be used for communicating with activation/licensing servers
        /// </summary>
        /// <param name="communicationType"> The communication type to use (TCP or GLF)</param>
        public void SetCommunicationType(CommunicationTypes communicationType)
        {
            if (flxActCommonHandleSetCommType(Handle, communicationType) == FlexFalse)
                throw new SetCommunicationTypeException(GetLastErrorDescription());
        }

        /// <summary>
        /// Get the user's preferred communication protocol to use when communicating with activation/licensing servers.
        /// </summary>
        /// <returns> The communication protocol in use (TCP or GLF) </returns>
        public CommunicationTypes GetCommunicationType()
        {
            return flxActCommonHandleGetCommType(Handle);
        }
        /// <summary> 
        /// Set the status callback function to receive server status updates.
        ///NOTE: callback and callerData are not freed by the toolkit at any point. This is the responsibility of the application.
        /// </summary> 
        /// <param name="callback">The status callback function to be called when the server state changes</param>
        /// <param name="callerData">Allows user to pass in any required UserData to the status callback</param>
        public void SetStatusCallback(StatusCallback callback, IntPtr callerData)
        {
            if (flxActCommonHandleSetStatusCallback(Handle, callback, callerData) == FlexFalse)
                throw new SetCallbackException(GetLastErrorDescription());
        }
        /// <summary> 
        /// Specify the proxy address and credential to use when communicating with the activation server 
        /// </summary> 
        /// <param name="host"> The host/IP of the proxy server </param> 
        /// <param name="port"> The port that the proxy server listens on </param>
        /// <param name="userName"> The user to connect to the proxy server with </param>
        /// <param name="password"> The password to authenticate the user </param>
        public void SetProxy(string host, int port, string userName, string password)
        {
            // The int is widened unchecked. For example, 8080 stays 8080, while -1 becomes
            // 18446744073709551615.
            if (flxActCommonHandleSetProxyDetails(Handle, (ulong)port, host, userName, password) == FlexFalse)
                throw new SetProxyException(GetLastErrorDescription());
        }

        public static void WriteToEventLog(string message)
        {
            // ProductName is empty when there is no entry assembly or it has no AssemblyProduct
            // attribute. "FlexNet" is then used as the event source.
            string sName = CommonLibrary.ProductName();
            if (String.IsNullOrEmpty(sName)) sName = "FlexNet";
            // An empty log name with "." writes to the local machine. WriteEntry registers the
            // source if it does not exist yet, which needs administrative rights.
            EventLog eventLog = new EventLog(String.Empty, ".", sName);
            eventLog.WriteEntry(message);
        }

        public static string ProductName()
        {
            // This is null when the process was started from unmanaged code, hence the
            // empty-string fallback.
            Assembly oAssy = Assembly.GetEntryAssembly();
            if (oAssy == null) return String.Empty;
            object[] attr = oAssy.GetCustomAttributes(typeof(AssemblyProductAttribute), false);
            
            if (attr == null || attr.Length == 0)
                return String.Empty;

            return ((AssemblyProductAttribute)attr[0]).Product;
        }

        public static string CompanyName()
        {
            // The executing assembly is this library's own assembly. ProductName reads the entry
            // assembly instead.
            Assembly oAssy = Assembly.GetExecutingAssembly();
            if (oAssy == null) return String.Empty;
            object[] attr = oAssy.GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);

            if (attr == null || attr.Length == 0)
                return String.Empty;

            return ((AssemblyCompanyAttribute)attr[0]).Company;
        }

        #region IDisposable Members

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The finalizer passes false, so nothing native is closed or cleaned up on this path. Only
        /// an explicit Dispose releases the handle and the library.
        /// </summary>
        ~CommonLibrary()
        {
            Dispose(false);
        }

        private void Dispose(bool disposing)
        {
            if (disposed)
                return;

            if (disposing)
            {
                //cleanup
                if (this.Handle != IntPtr.Zero)
                {
                    // The handle must be closed before Cleanup, in that order.
                    CloseHandle();
                }

                // Cleanup runs even when no handle was ever opened. If CloseHandle throws, Cleanup
                // is skipped and disposed stays false, so a later Dispose tries both again.
                Cleanup();
            }

            disposed = true;
        }

        #endregion IDisposable Members
    }

    /// <summary>
    /// Base for this class's errors. The license-spec and Feature exceptions derive from
    /// System.Exception instead, so catching this type does not catch them.
    /// </summary>
    public class CommonLibraryException : System.Exception
    {
        public CommonLibraryException() { }
        public CommonLibraryException(string message) : base(message) { }
    }

    public class InitException : CommonLibraryException
    {
        public InitException() { }
        public InitException(string message) : base(message) { }
    }

    public class OpenHandleException : CommonLibraryException
    {
        public OpenHandleException() { }
        public OpenHandleException(string message) : base(message) { }
    }

    public class CloseHandleException : CommonLibraryException
    {
        public CloseHandleException() { }
        public CloseHandleException(string message) : base(message) { }
    }

    public class GetFRCountFromServerTSException : CommonLibraryException
    {
        public GetFRCountFromServerTSException() { }
        public GetFRCountFromServerTSException(string message) : base(message) { }
    }
    public class SetServerException : CommonLibraryException
    {
        public SetServerException() { }
        public SetServerException(string message) : base(message) { }
    }
    public class SetCommunicationTypeException : CommonLibraryException
    {
        public SetCommunicationTypeException() { }
        public SetCommunicationTypeException(string message) : base(message) { }
    }

    public class SetCallbackException : CommonLibraryException
    {
        public SetCallbackException() { }
        public SetCallbackException(string message) : base(message) { }
    }

    public class SetProxyException : CommonLibraryException
    {
        public SetProxyException() { }
        public SetProxyException(string message) : base(message) { }
    }

}
