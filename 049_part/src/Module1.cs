/*
 * Connects managed code to a native library and to the module's load and unload bookkeeping. It
 * declares native entry points by name and converts native unit codes and UTF-16 strings into
 * settings on CBrowserModule. Loading goes through jo, which keeps a failure message in a GCHandle
 * slot, counts the load in ei, and on failure rolls that count back before raising
 * ModuleLoadException. Unloading goes through jk or jl, which decrement ei, run the exit
 * callbacks, and run jj only when the count reaches zero. Other code reaches shared static state
 * through these helpers: a reference-counted lock object obtained through jw, and exit lists
 * allocated by _initatexit_m and _initatexit_app_domain.
 */
using System.Runtime.InteropServices;

internal partial class Module1 {
    /// <summary>
    /// FixedAddressValueType keeps each static field below at one address for the life of the
    /// domain, so raw pointers to it stay valid. ea is set to 1 by jk's Interlocked.Exchange, so
    /// only the first qualifying unload event proceeds, and iu puts it back to 0.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static int ea;
    /// <summary>
    /// ec, ee, em and eo are reset to default(c.Progress) by ix, iz, iw and iy respectively.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static c.Progress ec;
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static c.Progress ee;
    /// <summary>
    /// jk does nothing while ej is 0, and the method it sets ej back to 0.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static int ej;
    /// <summary>
    /// Cleared by iv.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static bool el;
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static c.Progress em;
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static c.Progress eo;
    /// <summary>
    /// Together with __onexitbegin_app_domain and __exit_list_size_app_domain, this describes the
    /// app-domain exit list set up by _initatexit_app_domain. Begin and end start equal, meaning an
    /// empty list, and both hold EncodePointer output, so they must pass through DecodePointer
    /// before being dereferenced.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static unsafe delegate*<void>* __onexitend_app_domain;
    /// <summary>
    /// Raw GCHandle value read by jt. A null pointer means no handle, and ju clears it before
    /// calling jv.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static unsafe void* fb;
    /// <summary>
    /// Nesting count for jz and ka: jz restarts it at 0 when it creates a new lock object and then
    /// increments it, while ka decrements it and calls jx when it returns to 0.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static int fc;
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static ulong __exit_list_size_app_domain;
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static unsafe delegate*<void>* __onexitbegin_app_domain;

    /// <summary>
    /// Reverses EncodePointer. The exit-list pointers are stored encoded, so any reader must decode
    /// them before use.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("KERNEL32.dll", EntryPoint = "DecodePointer")]
    [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Security.SecurityCritical]
    public static extern unsafe void* DecodePointer(void* _Ptr);

    /// <summary>
    /// Encodes a pointer with a per-process value; the result is only usable as an address after
    /// DecodePointer.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("KERNEL32.dll", EntryPoint = "EncodePointer")]
    [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    [System.Security.SecurityCritical]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void* EncodePointer(void* _Ptr);

    /// <summary>
    /// No EntryPoint is given, so each import binds by its own method name to a cdecl export of the
    /// native library. SetLastError makes the Win32 last-error value readable through
    /// Marshal.GetLastWin32Error after the call, and SuppressUnmanagedCodeSecurity skips the
    /// per-call security stack walk.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("MagiQpdSrv", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int kj(CObjArray* p0);

    [System.Runtime.InteropServices.DllImport("MagiQpdSrv", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe CQpdDuctSize* kk(CQpdDuctSize* p0);

    [System.Runtime.InteropServices.DllImport("MagiQpdSrv", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int kl(CQpdVariableSetItem* p0);

    [System.Runtime.InteropServices.DllImport("MagiQpdSrv", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void km(CQpdVariableSetItem* p0, int p1);

    [System.Runtime.InteropServices.DllImport("MagiQpdSrv", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe char* kn(CQpdVariableSetItem* p0);

    [System.Runtime.InteropServices.DllImport("MagiQpdSrv", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void ko(CQpdVariableSetItem* p0, char* p1);

    [System.Runtime.InteropServices.DllImport("MagiQpdSrv", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe CQpdVariableSet* kp(CQpdVariableSet* p0);

    [System.Runtime.InteropServices.DllImport("MagiQpdSrv", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe CQpdVariableSet* kp(CQpdVariableSet* p0, CQpdVariableSet* p1);

    [System.Runtime.InteropServices.DllImport("MagiQpdSrv", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe CQpdVariableSet* mu(CQpdVariableSet* p0, CQpdVariableSet* p1);

    [System.Runtime.InteropServices.DllImport("MagiQpdSrv", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void kq(CQpdVariableSet* p0);

    [System.Runtime.InteropServices.DllImport("MagiQpdSrv", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe CQpdVariableSet* kr(CQpdVariableSet* p0, CQpdVariableSet* p1);

    [System.Runtime.InteropServices.DllImport("MagiQpdSrv", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe CQpdVariableSet* mv(CQpdVariableSet* p0, CQpdVariableSet* p1);

    [System.Runtime.InteropServices.DllImport("MagiQpdSrv", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe CQpdVariableSetItem* ks(CQpdVariableSet* p0, int p1);

    /// <summary>
    /// UnmanagedType.U1 marshals the return as a single byte to match a native one-byte bool;
    /// without it the runtime would read a four-byte BOOL.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("MagiQpdSrv", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static extern unsafe bool kt(CQpdVariableSet* p0, CQpdVariableSetItem* p1);

    [System.Runtime.InteropServices.DllImport("MagiQpdSrv", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int ku(CWsz* p0);

    [System.Runtime.InteropServices.DllImport("MagiQpdSrv", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe CWsz* kv(CWsz* p0, CWsz* p1);

    [System.Runtime.InteropServices.DllImport("MagiQpdSrv", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static extern unsafe bool kw(CQbase* p0, CQbStreamBuffer* p1);

    [System.Runtime.InteropServices.DllImport("MagiQpdSrv", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void kx(CQbStreamBuffer* p0);

    [System.Runtime.InteropServices.DllImport("MagiQpdSrv", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe CQbStreamBuffer* ky(CQbStreamBuffer* p0);

    [System.Runtime.InteropServices.DllImport("MagiQpdSrv", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static extern unsafe bool kz(CQpdProductSearch.productSelectionType* p0, CWsz* p1, CQbase* p2);

    [System.Runtime.InteropServices.DllImport("MagiQpdSrv", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void la(CQpdVariableSetItem* p0);

    [System.Runtime.InteropServices.DllImport("MagiQpdSrv", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe CQpdVariableSetItem* lb(CQpdVariableSetItem* p0);

    [System.Runtime.InteropServices.DllImport("MagiQpdSrv", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe CWsz* lc(CWsz* p0);

    /// <summary>
    /// Secure wide-string copy: p1 is the destination capacity in characters, including the
    /// terminator, and a nonzero return means the copy did not happen.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("MagiQpdSrv", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int wcscpy_s(char* p0, ulong p1, char* p2);

    [System.Runtime.InteropServices.DllImport("MagiQpdSrv", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void __CxxUnregisterExceptionObject(void* p0, int p1);

    [System.Runtime.InteropServices.DllImport("MagiQpdSrv", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe extern int __CxxQueryExceptionSize();

    [System.Runtime.InteropServices.DllImport("MagiQpdSrv", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int __CxxDetectRethrow(void* p0);

    [System.Runtime.InteropServices.DllImport("MagiQpdSrv", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int __CxxRegisterExceptionObject(void* p0, void* p1);

    [System.Runtime.InteropServices.DllImport("MagiQpdSrv", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int __CxxExceptionFilter(void* p0, void* p1, int p2, void* p3);

    [System.Runtime.InteropServices.DllImport("MagiQpdSrv", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe CQbStreamBuffer* ld(CQbStreamBuffer* p0, CQbStreamBuffer* p1);

    [System.Runtime.InteropServices.DllImport("MagiQpdSrv", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe CQbStreamBuffer* ky(CQbStreamBuffer* p0, CQbStreamBuffer* p1);

    [System.Runtime.InteropServices.DllImport("MagiQpdSrv", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void le(CQbStreamBuffer* p0);

    [System.Runtime.InteropServices.DllImport("MagiQpdSrv", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe CWsz* lf(CWsz* p0, CWsz* p1);

    [System.Runtime.InteropServices.DllImport("MagiQpdSrv", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe CWsz* mw(CWsz* p0, CWsz* p1);

    [System.Runtime.InteropServices.DllImport("MagiQpdSrv", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe CWsz* lc(CWsz* p0, CWsz* p1);

    [System.Runtime.InteropServices.DllImport("MagiQpdSrv", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe CWsz* mx(CWsz* p0, CWsz* p1);

    [System.Runtime.InteropServices.DllImport("MagiQpdSrv", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void lg(CWsz* p0);

    [System.Runtime.InteropServices.DllImport("MagiQpdSrv", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe CWsz* kv(CWsz* p0, sbyte* p1, int p2);

    [System.Runtime.InteropServices.DllImport("MagiQpdSrv", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void lh(CWsz* p0);

    [System.Runtime.InteropServices.DllImport("MagiQpdSrv", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe CWsz* lf(CWsz* p0, char* p1);

    [System.Runtime.InteropServices.DllImport("MagiQpdSrv", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe char* li(CWsz* p0);

    [System.Runtime.InteropServices.DllImport("MagiQpdSrv", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void lj(CObjArray* p0);

    [System.Runtime.InteropServices.DllImport("MagiQpdSrv", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe CWsz* kv(CWsz* p0, char* p1);

    [System.Runtime.InteropServices.DllImport("MagiQpdSrv", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe char* lk(CWsz* p0);

    /// <summary>
    /// Values cross this boundary as 16-bit short, so anything outside -32768 to 32767 cannot be
    /// passed or returned through these calls.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("MagiQpdSrv", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe short ll(CQpdDuctSize* p0);

    [System.Runtime.InteropServices.DllImport("MagiQpdSrv", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void lm(CQpdDuctSize* p0, short p1);

    [System.Runtime.InteropServices.DllImport("MagiQpdSrv", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe short ln(CQpdDuctSize* p0);

    [System.Runtime.InteropServices.DllImport("MagiQpdSrv", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void lo(CQpdDuctSize* p0, short p1);

    [System.Runtime.InteropServices.DllImport("MagiQpdSrv", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe short lp(CQpdDuctSize* p0);

    [System.Runtime.InteropServices.DllImport("MagiQpdSrv", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void lq(CQpdDuctSize* p0, short p1);

    [System.Runtime.InteropServices.DllImport("MagiQpdSrv", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe byte* lr(CQbStreamBuffer* p0);

    [System.Runtime.InteropServices.DllImport("MagiQpdSrv", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int ls(CQbStreamBuffer* p0);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* _getFiberPtrId();

    /// <summary>
    /// Called by ji only while ek is set.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("MagiQpdSrv", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void _cexit();

    [System.Runtime.InteropServices.DllImport("MagiQpdSrv", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void Sleep(uint p0);

    [System.Runtime.InteropServices.DllImport("MagiQpdSrv", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void abort();

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void __security_init_cookie();

    [System.Runtime.InteropServices.DllImport("MagiQpdSrv", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe extern int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);

    /// <summary>
    /// Passes browser to fy after casting it to the base CQpdProductBrowser pointer. The cast
    /// changes only the static type, so the derived struct must begin with its base.
    /// </summary>
    internal static unsafe void gc(QpdBrowserAPI.CQpdDalneNexProductBrowser* browser)
    {
        fy((QpdBrowserAPI.CQpdProductBrowser*)browser);
    }

    /// <summary>
    /// Passes both browsers to ga as base pointers and returns the first one, so calls can be
    /// chained the way an assignment operator returns its target.
    /// </summary>
    internal static unsafe QpdBrowserAPI.CQpdDalneNexProductBrowser* gd(QpdBrowserAPI.CQpdDalneNexProductBrowser* browser, QpdBrowserAPI.CQpdDalneNexProductBrowser* other)
    {
        ga((QpdBrowserAPI.CQpdProductBrowser*)browser, (QpdBrowserAPI.CQpdProductBrowser*)other);
        return browser;
    }

    /// <summary>
    /// Same shape as gd but routed through mo; browser is returned unchanged for chaining.
    /// </summary>
    internal static unsafe QpdBrowserAPI.CQpdDalneNexProductBrowser* mq(QpdBrowserAPI.CQpdDalneNexProductBrowser* browser, QpdBrowserAPI.CQpdDalneNexProductBrowser* other)
    {
        mo((QpdBrowserAPI.CQpdProductBrowser*)browser, (QpdBrowserAPI.CQpdProductBrowser*)other);
        return browser;
    }

    /// <summary>
    /// Writes the class id as a 32-bit int into the first four bytes of properties, so that field
    /// must sit at offset 0 of CQpdProductProperties; no other bytes are touched.
    /// </summary>
    internal static unsafe void ge(QpdBrowserAPI.CQpdProductProperties* properties, CQpd.partClassId pc)
    {
        *((int*)properties) = (int)pc;
    }

    /// <summary>
    /// Maps three native unit codes to unitId and applies them as ventilation presentation units
    /// only if all three map. The &amp;&amp; chain stops at the first failure: if dpUnit cannot be
    /// mapped, veUnit is never tried, nothing is set and false is returned.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool ha(int qvUnit, int dpUnit, int veUnit)
    {
        ElmeTroSrv.unitId qv = default(ElmeTroSrv.unitId);
        ElmeTroSrv.unitId dp = default(ElmeTroSrv.unitId);
        ElmeTroSrv.unitId ve = default(ElmeTroSrv.unitId);
        if (QpdBrowserAPI.Utils.CUnitTypeMapper.tryFromNative(qvUnit, ref qv) && QpdBrowserAPI.Utils.CUnitTypeMapper.tryFromNative(dpUnit, ref dp) && QpdBrowserAPI.Utils.CUnitTypeMapper.tryFromNative(veUnit, ref ve))
        {
            QProductBrowse.Common.CBrowserModule.setVentilationPresentationUnits(qv, dp, ve);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Same all-or-nothing conversion as ha, applied to the piping presentation units.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool hb(int qvUnit, int dpUnit, int veUnit)
    {
        ElmeTroSrv.unitId qv = default(ElmeTroSrv.unitId);
        ElmeTroSrv.unitId dp = default(ElmeTroSrv.unitId);
        ElmeTroSrv.unitId ve = default(ElmeTroSrv.unitId);
        if (QpdBrowserAPI.Utils.CUnitTypeMapper.tryFromNative(qvUnit, ref qv) && QpdBrowserAPI.Utils.CUnitTypeMapper.tryFromNative(dpUnit, ref dp) && QpdBrowserAPI.Utils.CUnitTypeMapper.tryFromNative(veUnit, ref ve))
        {
            QProductBrowse.Common.CBrowserModule.setPipingPresentationUnits(qv, dp, ve);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Converts four codes in the order mass, power, temperature, volume. The first code that fails
    /// ends the chain, and the radiator presentation units keep their previous values.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool hc(int massUnit, int powerUnit, int tempUnit, int volUnit)
    {
        ElmeTroSrv.unitId mass = default(ElmeTroSrv.unitId);
        ElmeTroSrv.unitId power = default(ElmeTroSrv.unitId);
        ElmeTroSrv.unitId temp = default(ElmeTroSrv.unitId);
        ElmeTroSrv.unitId vol = default(ElmeTroSrv.unitId);
        if (QpdBrowserAPI.Utils.CUnitTypeMapper.tryFromNative(massUnit, ref mass) && QpdBrowserAPI.Utils.CUnitTypeMapper.tryFromNative(powerUnit, ref power) && QpdBrowserAPI.Utils.CUnitTypeMapper.tryFromNative(tempUnit, ref temp) && QpdBrowserAPI.Utils.CUnitTypeMapper.tryFromNative(volUnit, ref vol))
        {
            QProductBrowse.Common.CBrowserModule.setRadiatorPresentationUnits(mass, power, temp, vol);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Copies a NUL-terminated UTF-16 string into applicationSymbol. A null pointer stores
    /// string.Empty instead, so this path never assigns null.
    /// </summary>
    internal static unsafe void hf(char* value)
    {
        if (value != null) QProductBrowse.Common.CBrowserModule.applicationSymbol = new string(value);
         else QProductBrowse.Common.CBrowserModule.applicationSymbol = string.Empty;
    }

    /// <summary>
    /// Same null-to-empty copy as hf, targeting clientApplication.
    /// </summary>
    internal static unsafe void hg(char* value)
    {
        if (value != null) QProductBrowse.Common.CBrowserModule.clientApplication = new string(value);
         else QProductBrowse.Common.CBrowserModule.clientApplication = string.Empty;
    }

    /// <summary>
    /// Same null-to-empty copy as hf, targeting clientVersion.
    /// </summary>
    internal static unsafe void hh(char* value)
    {
        if (value != null) QProductBrowse.Common.CBrowserModule.clientVersion = new string(value);
         else QProductBrowse.Common.CBrowserModule.clientVersion = string.Empty;
    }

    /// <summary>
    /// Same null-to-empty copy as hf, targeting clientPlatform.
    /// </summary>
    internal static unsafe void hi(char* value)
    {
        if (value != null) QProductBrowse.Common.CBrowserModule.clientPlatform = new string(value);
         else QProductBrowse.Common.CBrowserModule.clientPlatform = string.Empty;
    }

    /// <summary>
    /// The body is empty; none of the three arguments is read or changed.
    /// </summary>
    internal static unsafe void delete(void* A_0, void* A_1, d.__clr_placement_new_t A_2)
    { }

    /// <summary>
    /// Throws unconditionally, carrying both the error that made the load fail and the one raised
    /// while handling it. jl passes null as nestedException when the caught object is not a
    /// System.Exception.
    /// </summary>
    internal static void ie(System.Exception innerException, System.Exception nestedException)
    {
        throw new c.ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
    }

    /// <summary>
    /// Throws unconditionally. jo uses the two-argument overload below, with the message read back
    /// by jp.
    /// </summary>
    internal static void ig(string errorMessage)
    {
        throw new c.ModuleLoadException(errorMessage);
    }

    internal static void ig(string errorMessage, System.Exception innerException)
    {
        throw new c.ModuleLoadException(errorMessage, innerException);
    }

    /// <summary>
    /// Registers handler with c.ModuleUninitializer; jf uses it to hook up jk.
    /// </summary>
    internal static void ih(System.EventHandler handler)
    {
        c.ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
    }

    /// <summary>
    /// Returns false while __scrt_native_dllmain_reason is 0 or 1, and true for any other value.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool __scrt_is_safe_for_managed_code()
    {
        switch (__scrt_native_dllmain_reason)
        {
            case 0u:
            case 1u:
                return false;
        }

        return true;
    }

    /// <summary>
    /// Ignores cookie and returns 0.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe int il(void* cookie)
    {
        System.GC.KeepAlive(int.MaxValue);
        return 0;
    }

    /// <summary>
    /// True in either of two cases: im() holds and eh is false, or io() holds, en is false and the
    /// native startup state is still uninitialized. Example: with im() false, io() true, en false
    /// and the state uninitialized, the second branch yields true.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool ip()
    {
        return (im() && !eh) || (io() && !en && __scrt_current_native_startup_state == __scrt_native_startup_state.uninitialized);
    }

    /// <summary>
    /// Reports ef unchanged.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool iq()
    {
        return ef;
    }

    internal static void it()
    {
        ej = 0;
    }

    /// <summary>
    /// With ea back at 0, the next jk call that sees a nonzero ej can win the Interlocked.Exchange
    /// and run the unload path again.
    /// </summary>
    internal static void iu()
    {
        ea = 0;
    }

    internal static void iv()
    {
        el = false;
    }

    internal static void iw()
    {
        em = default(c.Progress);
    }

    internal static void ix()
    {
        ec = default(c.Progress);
    }

    internal static void iy()
    {
        eo = default(c.Progress);
    }

    internal static void iz()
    {
        ee = default(c.Progress);
    }

    /// <summary>
    /// Stores the default-domain failure message before calling ir, so any failure reported
    /// afterwards through jp carries this text instead of the generic one.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe void jb(c.LanguageSupport* languageSupport)
    {
        jq((k*)languageSupport, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        ir();
    }

    /// <summary>
    /// Stores the registration failure message, then hooks jk as the unload handler through ih. The
    /// message is set first so that a throw from ih is reported with it through jp.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe void jf(c.LanguageSupport* languageSupport)
    {
        jq((k*)languageSupport, "The C++ module failed to load during registration for the unload events.\n");
        ih(jk);
    }

    /// <summary>
    /// Shared by jk and jl, so both unload routes run the same app exit callback before the
    /// final-unload step.
    /// </summary>
    [System.Security.SecurityCritical]
    internal static void jh()
    {
        _app_exit_callback();
    }

    /// <summary>
    /// Runs _exit_callback, then clears eh. Only when ek is set does it also call _cexit, return
    /// the native startup state to uninitialized and clear ek, so a second call skips that block.
    /// en is cleared either way, and the result is always 0.
    /// </summary>
    [System.Security.SecurityCritical]
    internal static unsafe int ji(void* cookie)
    {
        _exit_callback();
        eh = false;
        if (ek)
        {
            _cexit();
            __scrt_current_native_startup_state = __scrt_native_startup_state.uninitialized;
            ek = false;
        }

        en = false;
        return 0;
    }

    /// <summary>
    /// Unload event handler that acts only when ej is nonzero. Interlocked.Exchange lets exactly
    /// one caller flip ea from 0 to 1, so repeated or concurrent events run the body once. Example:
    /// with ei at 2, this event leaves 1 and skips jj; the call that brings ei to 0 runs jj after
    /// jh.
    /// </summary>
    [System.Runtime.ConstrainedExecution.PrePrepareMethod]
    [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    [System.Security.SecurityCritical]
    internal static void jk(object sender, System.EventArgs e)
    {
        if (ej != 0 && System.Threading.Interlocked.Exchange(ref ea, 1) == 0)
        {
            // Decrementing before jh fixes which caller is the final one atomically, even if
            // another thread is unloading at the same time.
            bool isFinalProcessUnloadEvent = System.Threading.Interlocked.Decrement(ref ei) == 0;
            jh();
            if (isFinalProcessUnloadEvent)
            {
                jj();
            }
        }
    }

    /// <summary>
    /// Rollback for a failed jo that had already counted itself in ei. It undoes that increment and
    /// runs the same exit steps as jk, but without jk's ej and ea guards. Any error raised during
    /// this cleanup is turned by ie into ModuleLoadExceptionHandlerException holding both the
    /// original and the nested error.
    /// </summary>
    [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void jl(c.LanguageSupport* languageSupport, System.Exception innerException)
    {
        try
        {
            bool isFinalProcessUnloadEvent = System.Threading.Interlocked.Decrement(ref ei) == 0;
            jh();
            if (isFinalProcessUnloadEvent)
            {
                jj();
            }
        }
        catch (System.Exception nestedException)
        {
            ie(innerException, nestedException);
        }
        catch
        {
            // Reached for thrown objects that are not System.Exception, so null is passed as the
            // nested error.
            ie(innerException, null);
        }
    }

    /// <summary>
    /// Allocates the message handle slot with js and returns the same pointer, so it must run
    /// before jq, jp or jn use languageSupport.
    /// </summary>
    [System.Security.SecurityCritical]
    internal static unsafe c.LanguageSupport* jm(c.LanguageSupport* languageSupport)
    {
        js((k*)languageSupport);
        return languageSupport;
    }

    /// <summary>
    /// Frees the handle through jr; afterwards the slot holds 0 and must not be used by jp or jq.
    /// </summary>
    [System.Security.SecurityCritical]
    internal static unsafe void jn(c.LanguageSupport* languageSupport)
    {
        jr((k*)languageSupport);
    }

    /// <summary>
    /// Load entry point: stores a generic failure message, counts this load in ei, then runs jg.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    internal static unsafe void jo(c.LanguageSupport* languageSupport)
    {
        // Records whether ei was really incremented, so the catch blocks undo only an increment
        // that happened.
        bool hasFinalProcessUnloadEventBeenAdded = false;
        System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            jq((k*)languageSupport, "The C++ module failed to load.\n");
            // The increment and the flag sit in the finally block of an empty try inside a
            // constrained region, so a thread abort cannot land between them and leave ei counted
            // with the flag unset.
            System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
            try
            { }
            finally
            {
                System.Threading.Interlocked.Increment(ref ei);
                hasFinalProcessUnloadEventBeenAdded = true;
            }

            jg(languageSupport);
        }
        catch (System.Exception ex)
        {
            // Undoes the ei increment before throwing; otherwise the count could not reach zero
            // and jj would not run on the last unload.
            if (hasFinalProcessUnloadEventBeenAdded)
            {
                jl(languageSupport, ex);
            }

            // jp reads whatever message is stored at this moment, so any jq call made after the
            // one above decides the text of the ModuleLoadException.
            ig(jp((k*)languageSupport), ex);
        }
        catch
        {
            // Reached for thrown objects that are not System.Exception, so no inner exception is
            // available and null is passed.
            if (hasFinalProcessUnloadEventBeenAdded)
            {
                jl(languageSupport, null);
            }

            ig(jp((k*)languageSupport), (System.Exception)null);
        }
    }

    /// <summary>
    /// The first eight bytes at handle hold a GCHandle as a 64-bit integer; this turns them back
    /// into a GCHandle and returns its target as a string. If no message was stored, the result is
    /// null.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe string jp(k* handle)
    {
        // Reading the slot as long assumes an 8-byte handle layout at the start of the pointed-to
        // memory.
        System.IntPtr target_ptr = new System.IntPtr(*(long*)handle);
        System.Runtime.InteropServices.GCHandle target_handle = (System.Runtime.InteropServices.GCHandle)target_ptr;
        return (string)target_handle.Target;
    }

    /// <summary>
    /// Replaces the handle's target with message and returns handle, so one GCHandle is reused for
    /// every stage's message instead of allocating a new one each time.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe k* jq(k* handle, string message)
    {
        System.IntPtr target_ptr = new System.IntPtr(*(long*)handle);
        System.Runtime.InteropServices.GCHandle target_handle = (System.Runtime.InteropServices.GCHandle)target_ptr;
        target_handle.Target = message;
        return handle;
    }

    /// <summary>
    /// Frees the GCHandle and then writes 0 into the slot, so later code sees a zero value rather
    /// than the address of a freed handle.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe void jr(k* handle)
    {
        System.IntPtr target_ptr = new System.IntPtr(*(long*)handle);
        System.Runtime.InteropServices.GCHandle target_handle = (System.Runtime.InteropServices.GCHandle)target_ptr;
        target_handle.Free();
        *(long*)handle = 0L;
    }

    /// <summary>
    /// Allocates a normal-strength GCHandle with a null target and stores its IntPtr as 64 bits in
    /// the first eight bytes of handle. jr must free it later, or the handle stays allocated.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecuritySafeCritical]
    internal static unsafe k* js(k* handle)
    {
        System.IntPtr target_ptr = (System.IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(null);
        *(long*)handle = target_ptr.ToInt64();
        return handle;
    }

    /// <summary>
    /// Rebuilds a GCHandle from the raw pointer in fb and returns it boxed as ValueType; a null fb
    /// gives null.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe System.ValueType jt()
    {
        if (fb != null)
        {
            System.IntPtr mt_ptr = new System.IntPtr(fb);
            return System.Runtime.InteropServices.GCHandle.FromIntPtr(mt_ptr);
        }

        return null;
    }

    /// <summary>
    /// Clears fb before passing value to jv, so jt reports no handle until fb is stored again.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe void ju(object value)
    {
        fb = null;
        jv(value);
    }

    /// <summary>
    /// True when jw returns a non-null object; the round trip through a byte does not change the
    /// result.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool jy()
    {
        return (byte)((jw() == null) ? 0 : 1) != 0;
    }

    /// <summary>
    /// Acquire side of the reference count. When jy finds no object, a new one is created through
    /// ju and fc restarts at 0. Example: starting with no object, three calls leave fc at 3.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static void jz()
    {
        if (!jy())
        {
            ju(new object());
            fc = 0;
        }

        fc++;
    }

    /// <summary>
    /// Release side: each call lowers fc, and the call that brings it to 0 runs jx. Calls must pair
    /// one-for-one with jz, because a count that passes 0 on the way down does not trigger jx.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static void ka()
    {
        fc--;
        if (fc == 0)
        {
            jx();
        }
    }

    /// <summary>
    /// Takes the monitor on the object from jw. It must be balanced by kc on the same thread, and
    /// Monitor.Enter throws if jw returns null.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static void kb()
    {
        System.Threading.Monitor.Enter(jw());
    }

    /// <summary>
    /// Releases the monitor taken by kb. Monitor.Exit throws SynchronizationLockException if the
    /// calling thread does not hold it.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static void kc()
    {
        System.Threading.Monitor.Exit(jw());
    }

    /// <summary>
    /// Locks only when jy reports an object and returns whether it did, so the caller knows whether
    /// a matching release through ke is due.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool kd()
    {
        var result = false;
        if (jy())
        {
            kb();
            result = true;
        }

        return result;
    }

    /// <summary>
    /// Mirror of kd: unlocks through kc only when an object exists, and returns true in that case.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool ke()
    {
        var result = false;
        if (jy())
        {
            kc();
            result = true;
        }

        return result;
    }

    /// <summary>
    /// Takes a reference through jz, then reports whether an object is now present. Both exit-list
    /// initializers allocate only when this is true.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool kf()
    {
        jz();
        return jy();
    }

    /// <summary>
    /// Releases the reference taken by kf.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static void kg()
    {
        ka();
    }

    /// <summary>
    /// Allocates an unmanaged list of function pointers for ez and fd, with fa as its capacity.
    /// Returns 1 after setup and 0 when kf reports no object.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe int _initatexit_m()
    {
        var is_managed = true;
        int return_value = 0;
        if (kf() == is_managed)
        {
            // AllocHGlobal throws OutOfMemoryException rather than returning zero when memory runs
            // out.
            var app_ptr = System.Runtime.InteropServices.Marshal.AllocHGlobal(256);
            // Only the encoded form is kept, and fd starts equal to ez, meaning the list is empty.
            ez = (delegate*<void>*)EncodePointer(app_ptr.ToPointer());
            fd = ez;
            // Capacity in entries: with 8-byte function pointers, 32 × 8 = 256 bytes, the size
            // allocated above.
            fa = 32;
            return_value = 1;
        }

        return return_value;
    }

    /// <summary>
    /// Same setup as _initatexit_m, but for the app-domain list fields declared above. Unlike
    /// _initatexit_m, this returns 1 even when kf is false and nothing was allocated.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe int _initatexit_app_domain()
    {
        System.IntPtr app_ptr;
        var is_managed = true;
        if (kf() == is_managed)
        {
            {
                app_ptr = System.Runtime.InteropServices.Marshal.AllocHGlobal(256);
                __onexitbegin_app_domain = (delegate*<void>*)EncodePointer(app_ptr.ToPointer());
                __onexitend_app_domain = __onexitbegin_app_domain;
                __exit_list_size_app_domain = 32;
            }
        }

        return 1;
    }

    /// <summary>
    /// Handle of the module that defines c.ThisModule; ki resolves method tokens against this
    /// module's metadata.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    internal static System.ModuleHandle kh()
    {
        return typeof(c.ThisModule).Module.ModuleHandle;
    }

    /// <summary>
    /// The incoming pointer's numeric value is a metadata method token. It is resolved in this
    /// module to a RuntimeMethodHandle, and that method's native entry address is returned as a
    /// callable pointer.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe delegate*<void*> ki(delegate*<void*> methodToken)
    {
        System.IntPtr function_ptr;
        System.RuntimeMethodHandle method_handle;
        var moduleHandle = kh();
        // Only the low 32 bits of the value survive the cast to int, so the token must fit in
        // them; an unknown token makes ResolveMethodHandle throw.
        method_handle = moduleHandle.ResolveMethodHandle((int)(nint)methodToken);
        function_ptr = method_handle.GetFunctionPointer();
        return (delegate*<void*>)function_ptr.ToPointer();
    }
}
