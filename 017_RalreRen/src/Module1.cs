using NativeLayouts;
using ZenvaTo;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;

internal partial class Module1
{
	/// <summary>
	/// FixedAddressValueType keeps this static at one address for the whole AppDomain lifetime, so
	/// native code may hold a pointer to it across garbage collections. Every field below carries
	/// the same attribute for the same reason. Turning any of them into an ordinary static would
	/// leave such a pointer aimed at a moved or stale copy.
	/// </summary>
	[FixedAddressValueType]
	internal static int InitState;

	[FixedAddressValueType]
	internal static k.Progress ExitProgress;

	[FixedAddressValueType]
	internal static k.Progress ProgressTwo;

	[FixedAddressValueType]
	internal static int RegisteredHandlers;

	[FixedAddressValueType]
	internal static bool IsInitialized;

	[FixedAddressValueType]
	internal static k.Progress InitProgress;

	[FixedAddressValueType]
	internal static k.Progress ProgressFour;

	/// <summary>
	/// This field and __onexitbegin_app_domain are typed as pointers into a table of unmanaged
	/// parameterless function pointers. Code that walks the table reads between these two fields,
	/// and __exit_list_size_app_domain holds its size.
	/// </summary>
	[FixedAddressValueType]
	internal unsafe static delegate*<void>* __onexitend_app_domain;

	[FixedAddressValueType]
	internal unsafe static void* ExitListHandle;

	[FixedAddressValueType]
	internal static int InitLockDepth;

	[FixedAddressValueType]
	internal static ulong __exit_list_size_app_domain;

	[FixedAddressValueType]
	internal unsafe static delegate*<void>* __onexitbegin_app_domain;

	/// <summary>
	/// A hook procedure passes every notification on through this call and returns its result, so
	/// that later hooks in the chain still see the message. A negative nCode must always be passed
	/// straight on without processing.
	/// </summary>
	[DllImport("user32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Auto)]
	public static extern int CallNextHookEx([In] int idHook, [In] int nCode, [In] int wParam, [In] IntPtr lParam);

	/// <summary>
	/// Pass exactly the value SetWindowsHookEx returned. Unhook before the hook delegate becomes
	/// unreachable, because notifications can still arrive until this call returns.
	/// </summary>
	[DllImport("user32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Auto)]
	public static extern bool UnhookWindowsHookEx([In] int idHook);

	/// <summary>
	/// The delegate passed as lpfn is marshalled to a native function pointer, and the native side
	/// keeps only that pointer. The caller must keep the delegate instance reachable for as long as
	/// the hook is installed. If the garbage collector reclaims it, the next hook notification
	/// calls into a freed thunk. A return of zero means the hook was not installed, and there is
	/// then nothing to unhook.
	/// </summary>
	[DllImport("user32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Auto)]
	public static extern int SetWindowsHookEx([In] int idHook, [In][MarshalAs(UnmanagedType.FunctionPtr)] RalreRen.HookProc lpfn, [In] IntPtr hInstance, [In] int threadId);

	/// <summary>
	/// This only undoes EncodePointer from the same process. Decoding a raw pointer that was never
	/// encoded yields an unusable address, so every stored pointer must go through the same encode
	/// and decode pair.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[SecurityCritical]
	[DllImport("KERNEL32.dll", EntryPoint = "DecodePointer")]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	public unsafe static extern void* DecodePointer(void* _Ptr);

	/// <summary>
	/// The encoded value is meaningful only to DecodePointer in this same process, so it must never
	/// be stored anywhere another process reads it. The reliability contract lets this be called
	/// inside constrained execution regions, such as exit-time cleanup, without being rejected
	/// there.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[SecurityCritical]
	[DllImport("KERNEL32.dll", EntryPoint = "EncodePointer")]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	public unsafe static extern void* EncodePointer(void* _Ptr);

	/// <summary>
	/// This is marked Unmanaged with no DllImport, so its body is native code inside this module
	/// rather than an export of another DLL. Renaming or re-signing it breaks the binding to that
	/// body. The same applies to every other declaration here that lacks a DllImport.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[DllImport("RalreRenNative", EntryPoint = "AllocateHandle")]
	internal unsafe static extern uint AllocateHandle(ulong param0);

	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "NativePointNext", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern CGmPoint* NativePointNext(CGmPoint* param0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "PointAdd", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	internal unsafe static extern CGmPoint* PointAdd(CGmPoint* param0, CGmPoint* param1);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "VectorNormalize", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern CGmVector* VectorNormalize(CGmVector* param0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "VectorAdd", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	internal unsafe static extern CGmVector* VectorAdd(CGmVector* param0, CGmVector* param1);

	/// <summary>
	/// Must pair with an earlier __CxxRegisterExceptionObject using the same exception-object
	/// storage.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "__CxxUnregisterExceptionObject", ExactSpelling = true, PreserveSig = true, SetLastError = true)]
	internal unsafe static extern void __CxxUnregisterExceptionObject(void* param0, int param1);

	/// <summary>
	/// Gives the size of the per-exception storage that the register and unregister calls work on.
	/// Allocate at least this many bytes.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "__CxxQueryExceptionSize", ExactSpelling = true, PreserveSig = true, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern int __CxxQueryExceptionSize();

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "__CxxDetectRethrow", ExactSpelling = true, PreserveSig = true, SetLastError = true)]
	internal unsafe static extern int __CxxDetectRethrow(void* param0);

	/// <summary>
	/// Registering and unregistering bracket the handling of one caught C++ exception. Every exit
	/// path from that handling must reach the matching __CxxUnregisterExceptionObject.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "__CxxRegisterExceptionObject", ExactSpelling = true, PreserveSig = true, SetLastError = true)]
	internal unsafe static extern int __CxxRegisterExceptionObject(void* param0, void* param1);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "__CxxExceptionFilter", ExactSpelling = true, PreserveSig = true, SetLastError = true)]
	internal unsafe static extern int __CxxExceptionFilter(void* param0, void* param1, int param2, void* param3);

	/// <summary>
	/// With the last argument zero, a failed cast returns null. A nonzero value asks for
	/// reference-cast semantics, which throw instead of returning null.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "__RTDynamicCast", ExactSpelling = true, PreserveSig = true, SetLastError = true)]
	internal unsafe static extern void* __RTDynamicCast(void* param0, int param1, void* param2, void* param3, int param4);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "ReportError", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern void ReportError(sbyte* param0);

	/// <summary>
	/// Never returns. It is reached on invalid arguments and ends the process through the runtime's
	/// invalid-parameter handling.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "_invalid_parameter_noinfo_noreturn", ExactSpelling = true, PreserveSig = true, SetLastError = true)]
	internal static extern void _invalid_parameter_noinfo_noreturn();

	/// <summary>
	/// The leading @ lets C# use the keyword as a method name. Memory from this call must go back
	/// through delete below, with the same size, and never through free or ReleaseBlock.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("RalreRenNative", EntryPoint = "new")]
	internal unsafe static extern void* @new(ulong size);

	/// <summary>
	/// Throws a C++ exception and never returns. The second argument describes the thrown type, so
	/// it must match the object passed first.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "_CxxThrowException", ExactSpelling = true, PreserveSig = true, SetLastError = true)]
	internal unsafe static extern void _CxxThrowException(void* param0, _s__ThrowInfo* param1);

	/// <summary>
	/// Every copy made here must later be released with __ExceptionPtrDestroy, or the copied
	/// exception object is never freed.
	/// </summary>
	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "__ExceptionPtrCopy", ExactSpelling = true, PreserveSig = true, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void __ExceptionPtrCopy(void* param0, void* param1);

	/// <summary>
	/// Call this exactly once for each copy made by __ExceptionPtrCopy.
	/// </summary>
	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "__ExceptionPtrDestroy", ExactSpelling = true, PreserveSig = true, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void __ExceptionPtrDestroy(void* param0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[DllImport("RalreRenNative", EntryPoint = "ReleaseBlock")]
	internal unsafe static extern void ReleaseBlock(void* param0, ulong param1);

	/// <summary>
	/// Frees only what __std_exception_copy placed in this structure. Calling it twice on the same
	/// data frees the message twice.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "__std_exception_destroy", ExactSpelling = true, PreserveSig = true, SetLastError = true)]
	internal unsafe static extern void __std_exception_destroy(__std_exception_data* param0);

	/// <summary>
	/// The first argument is the source and the second the destination. The destination receives
	/// its own copy of the message, so each destination needs its own __std_exception_destroy.
	/// </summary>
	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "__std_exception_copy", ExactSpelling = true, PreserveSig = true, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern void __std_exception_copy(__std_exception_data* param0, __std_exception_data* param1);

	/// <summary>
	/// Unlike memcpy, the source and destination ranges may overlap. The count is in bytes, not
	/// elements, and the return value is the destination pointer.
	/// </summary>
	[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "memmove", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern void* memmove(void* dest, void* src, ulong size);

	/// <summary>
	/// Rounds toward positive infinity, so ceilf(2.1f) is 3 and ceilf(-2.1f) is -2, not -3.
	/// </summary>
	[DllImport("msvcrt.dll", EntryPoint = "ceilf", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern float ceilf(float value);

	/// <summary>
	/// param0 is storage supplied by the caller, which the constructor fills with the three
	/// coordinates. The returned pointer is that same storage.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "NativePointFromCoords", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	internal unsafe static extern CGmPoint* NativePointFromCoords(CGmPoint* param0, double param1, double param2, double param3);

	/// <summary>
	/// The C++ result is a one-byte bool, so the return is marshalled as I1. The default four-byte
	/// BOOL would read three bytes of garbage along with it. Every bool parameter and return in
	/// this file uses I1 for the same reason. good() is true only while none of the stream's error
	/// bits are set.
	/// </summary>
	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "StreamIsGood", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[return: MarshalAs(UnmanagedType.I1)]
	internal unsafe static extern bool StreamIsGood(NativeLayouts.ios_base* param0);

	/// <summary>
	/// Returns the stream it was given, so writes can be chained. Check StreamIsGood afterwards,
	/// because a failed write only sets the stream's error state and raises nothing here.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "StreamWriteDouble", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	internal unsafe static extern NativeLayouts.OutputStream* StreamWriteDouble(NativeLayouts.OutputStream* param0, double param1);

	/// <summary>
	/// Writes the value as unsigned decimal text. Like the double overload, it returns the same
	/// stream for chaining.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "StreamWriteUInt", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	internal unsafe static extern NativeLayouts.OutputStream* StreamWriteUInt(NativeLayouts.OutputStream* param0, uint param1);

	/// <summary>
	/// Pushes buffered output to the underlying device. Without it, text written above may not
	/// appear until the stream is flushed or destroyed.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "StreamFlush", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern void StreamFlush(NativeLayouts.OutputStream* param0);

	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "WideStreamClose", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern void WideStreamClose(NativeLayouts.WideOutputStream* param0);

	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "StringBufferRelease", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern void StringBufferRelease(NativeLayouts.StringBuffer* param0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "StreamWriteBuffer", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	internal unsafe static extern NativeLayouts.OutputStream* StreamWriteBuffer(NativeLayouts.OutputStream* param0, NativeLayouts.StringBuffer* param1, [MarshalAs(UnmanagedType.I1)] bool param2, int param3);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "WideStreamFlush", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern NativeLayouts.WideOutputStream* WideStreamFlush(NativeLayouts.WideOutputStream* param0);

	/// <summary>
	/// The returned pointer is null-terminated and points into the string's own storage. It stays
	/// valid only until the string is changed, resized or destroyed, so copy the text out before
	/// any further call on the same buffer.
	/// </summary>
	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "StringBufferData", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern sbyte* StringBufferData(NativeLayouts.StringBuffer* param0);

	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "StringBufferAssignRange", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern void StringBufferAssignRange(NativeLayouts.StringBuffer* param0, sbyte* param1, sbyte* param2, sbyte* param3);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "StringBufferBegin", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	internal unsafe static extern sbyte* StringBufferBegin(NativeLayouts.StringBuffer* param0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "StringBufferAppendRange", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	internal unsafe static extern void StringBufferAppendRange(NativeLayouts.StringBuffer* param0, sbyte* param1, sbyte* param2, sbyte* param3);

	/// <summary>
	/// Resizing to a larger length pads with null characters, and resizing to a shorter one
	/// truncates. Either way, pointers obtained earlier from the buffer may no longer be valid.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "StringBufferResize", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern void StringBufferResize(NativeLayouts.StringBuffer* param0, int param1);

	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "StringBufferEnd", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern sbyte* StringBufferEnd(NativeLayouts.StringBuffer* param0);

	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "StringBufferCapacity", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern sbyte* StringBufferCapacity(NativeLayouts.StringBuffer* param0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "StringBufferCursor", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	internal unsafe static extern sbyte* StringBufferCursor(NativeLayouts.StringBuffer* param0);

	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "StringBufferTail", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern sbyte* StringBufferTail(NativeLayouts.StringBuffer* param0);

	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "StringBufferAssign", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern void StringBufferAssign(NativeLayouts.StringBuffer* param0, sbyte* param1, sbyte* param2);

	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "StringBufferSelf", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern NativeLayouts.StringBuffer* StringBufferSelf(NativeLayouts.StringBuffer* param0);

	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "StringBufferPeek", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern sbyte* StringBufferPeek(NativeLayouts.StringBuffer* param0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("Winmm", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "timeGetTime", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	internal static extern uint timeGetTime();

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[DllImport("RalreRenNative", EntryPoint = "AllocateBlock")]
	internal unsafe static extern void* AllocateBlock(ulong param0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("RalreRenNative", EntryPoint = "ReleaseHandle")]
	internal unsafe static extern void ReleaseHandle(void* param0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "PointSetCoordinates", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void PointSetCoordinates(CGmPoint* param0, double param1, double param2, double param3);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "VectorSetCoordinates", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern CGmVector* VectorSetCoordinates(CGmVector* param0, double param1, double param2, double param3);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "VectorSetComponents", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern void VectorSetComponents(CGmVector* param0, double param1, double param2, double param3);

	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "VectorBlend", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern CGmVector* VectorBlend(CGmVector* param0, CGmVector* param1, double param2);

	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "PointTranslate", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern CGmPoint* PointTranslate(CGmPoint* param0, CGmPoint* param1, CGmVector* param2);

	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "PointOffset", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern CGmPoint* PointOffset(CGmPoint* param0, CGmPoint* param1, CGmVector* param2);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "ColorSetRgb", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern CGmColor* ColorSetRgb(CGmColor* param0, byte param1, byte param2, byte param3);

	/// <summary>
	/// The result is a count of bytes held by the buffer.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "BufferSize", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int BufferSize(CByteBuffer* param0);

	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "GeometryModel", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern CGmModel* GeometryModel(CQ3dGeometry* param0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "GeometrySetFlag", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void GeometrySetFlag(CQ3dGeometry* param0, [MarshalAs(UnmanagedType.I1)] bool param1);

	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "ModelAddTriangle", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[return: MarshalAs(UnmanagedType.I1)]
	internal unsafe static extern bool ModelAddTriangle(CGmModel* param0, CGmPoint* param1, short param2, CGmPoint* param3, short param4, CGmPoint* param5, short param6);

	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "ModelAddEdge", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.I1)]
	internal unsafe static extern bool ModelAddEdge(CGmModel* param0, CGmPoint* param1, CGmPoint* param2, double param3, short param4, int param5);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "ModelAddSurface", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[return: MarshalAs(UnmanagedType.I1)]
	internal unsafe static extern bool ModelAddSurface(CGmModel* param0, CGmPoint* param1, CGmVector* param2, CGmVector* param3, double param4, double param5, double param6, short param7, int param8);

	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "BufferClone", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern CByteBuffer* BufferClone(CByteBuffer* param0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "GeometryLoadBuffer", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[return: MarshalAs(UnmanagedType.I1)]
	internal unsafe static extern bool GeometryLoadBuffer(CQ3dGeometry* param0, CByteBuffer* param1, int param2, int param3);

	/// <summary>
	/// Runs the destructor only. The memory holding the CByteBuffer itself stays with the caller,
	/// and calling this twice on one buffer destroys it twice.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "BufferRelease", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern void BufferRelease(CByteBuffer* param0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "ModelContainsVector", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[return: MarshalAs(UnmanagedType.I1)]
	internal unsafe static extern bool ModelContainsVector(CGmModel* param0, CGmVector* param1);

	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "ModelContainsEdge", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[return: MarshalAs(UnmanagedType.I1)]
	internal unsafe static extern bool ModelContainsEdge(CGmModel* param0, CGmPoint* param1, CGmPoint* param2, [MarshalAs(UnmanagedType.I1)] bool param3);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "ModelSetPoint", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[return: MarshalAs(UnmanagedType.I1)]
	internal unsafe static extern bool ModelSetPoint(CGmModel* param0, short param1, double param2, double param3, double param4);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "ModelSetColor", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[return: MarshalAs(UnmanagedType.I1)]
	internal unsafe static extern bool ModelSetColor(CGmModel* param0, CGmColor* param1, short param2);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "GeometrySetFace", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[return: MarshalAs(UnmanagedType.I1)]
	internal unsafe static extern bool GeometrySetFace(CQ3dGeometry* param0, short param1, short param2, short param3, [MarshalAs(UnmanagedType.I1)] bool param4, short param5, short param6, short param7);

	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "GeometryTransform", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern void GeometryTransform(CQ3dGeometry* param0, CGmVector* param1);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "GeometrySetSize", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern void GeometrySetSize(CQ3dGeometry* param0, short param1, short param2, short param3);

	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "GeometryRelease", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void GeometryRelease(CQ3dGeometry* param0);

	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "GeometryClone", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern CQ3dGeometry* GeometryClone(CQ3dGeometry* param0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "CopyNativePoint", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	internal unsafe static extern CGmPoint* CopyNativePoint(CGmPoint* param0, CGmPoint* param1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "VectorIsScaled", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[return: MarshalAs(UnmanagedType.I1)]
	internal unsafe static extern bool VectorIsScaled(CGmVector* param0, double param1);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "VectorSubtract", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	internal unsafe static extern CGmVector* VectorSubtract(CGmVector* param0, CGmVector* param1);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "BufferReset", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern void BufferReset(CByteBuffer* param0);

	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "BufferAssign", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern void BufferAssign(CByteBuffer* param0, CByteBuffer* param1);

	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "StringRelease", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void StringRelease(sbyte* param0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "PointVectorOffset", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	internal unsafe static extern CGmVector* PointVectorOffset(CGmPoint* param0, CGmVector* param1, CGmPoint* param2);

	/// <summary>
	/// The dot product of the two vectors. For (1, 2, 3) and (4, 5, 6) it is 4 + 10 + 18 = 32.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "VectorDot", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	internal unsafe static extern double VectorDot(CGmVector* param0, CGmVector* param1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "PointArrayConcat", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern CGmPointArray* PointArrayConcat(CGmPointArray* param0, CGmPointArray* param1);

	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "VectorsAreClose", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.I1)]
	internal unsafe static extern bool VectorsAreClose(CGmVector* param0, CGmVector* param1, double param2);

	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "VectorCross", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern CGmVector* VectorCross(CGmVector* param0, CGmVector* param1, CGmVector* param2);

	/// <summary>
	/// Changes the vector in place and returns nothing. Take any copy of the original before this
	/// call.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "VectorNormalizeInPlace", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern void VectorNormalizeInPlace(CGmVector* param0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "PointArrayContainsRange", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[return: MarshalAs(UnmanagedType.I1)]
	internal unsafe static extern bool PointArrayContainsRange(CGmPointArray* param0, CGmPoint* param1, CGmPoint* param2);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "PointArrayContains", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[return: MarshalAs(UnmanagedType.I1)]
	internal unsafe static extern bool PointArrayContains(CGmPointArray* param0, CGmPoint* param1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "PointArrayIndexOf", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	internal unsafe static extern int PointArrayIndexOf(CGmPointArray* param0, CGmPoint* param1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "PointArrayUnion", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	internal unsafe static extern CGmPointArray* PointArrayUnion(CGmPointArray* param0, CGmPointArray* param1);

	/// <summary>
	/// Empties the array in place. Point pointers obtained from it earlier must not be used
	/// afterwards.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "PointArrayClear", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	internal unsafe static extern void PointArrayClear(CGmPointArray* param0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "PointArrayCopy", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	internal unsafe static extern CGmPointArray* PointArrayCopy(CGmPointArray* param0);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "PointDistance", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern double PointDistance(CGmPoint* param0, CGmPoint* param1);

	/// <summary>
	/// This is a block from the msvcrt heap. It returns null when the allocation fails, so check
	/// the result before writing through it. Release it only with free from the same DLL, never
	/// with delete or another runtime's free.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "malloc", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	internal unsafe static extern void* malloc(ulong size);

	/// <summary>
	/// Accepts only pointers from the msvcrt malloc declared above. Passing null does nothing.
	/// Freeing the same block twice corrupts the heap.
	/// </summary>
	[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "free", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern void free(void* ptr);

	/// <summary>
	/// DoubleVector128 holds two 64-bit doubles. The magnitude is the square root of the squared
	/// length, so for (3, 4) this gives 5.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("RalreRenNative", EntryPoint = "Vector2dMagnitude")]
	internal unsafe static extern double Vector2dMagnitude(DoubleVector128* param0);

	/// <summary>
	/// This skips the square root, so for (3, 4) it gives 25. Compare the result against a squared
	/// tolerance, not the plain tolerance.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[DllImport("RalreRenNative", EntryPoint = "Vector2dSquaredLength")]
	internal unsafe static extern double Vector2dSquaredLength(DoubleVector128* param0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("RalreRenNative", EntryPoint = "EigenMatrixDot")]
	internal unsafe static extern double EigenMatrixDot(Eigen.EigenMatrixData* param0, Eigen.@internal.EigenProductData* param1);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[DllImport("RalreRenNative", EntryPoint = "EigenMatrixNorm")]
	internal unsafe static extern double EigenMatrixNorm(Eigen.EigenMatrixData* param0, Eigen.@internal.EigenNormData* param1);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "PointToHandle", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	internal unsafe static extern g.GeomHandle* PointToHandle(CGmPoint* param0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "VectorToHandle", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	internal unsafe static extern g.GeomHandle* VectorToHandle(CGmVector* param0);

	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "PointScaleRef", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern CGmPoint* PointScaleRef(CGmPoint* param0, double* param1);

	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "VectorScaleRef", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern CGmVector* VectorScaleRef(CGmVector* param0, double* param1);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "VectorLerp", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern CGmVector* VectorLerp(CGmVector* param0, CGmVector* param1, double param2);

	/// <summary>
	/// The count is unsigned on the native side. Valid element indices run from 0 to this value
	/// minus 1.
	/// </summary>
	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "PointArraySize", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int PointArraySize(CGmPointArray* param0);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "PointArrayArraySize", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern int PointArrayArraySize(CGmPointArrayArray* param0);

	/// <summary>
	/// Valid indices run from 0 to PointArrayArraySize minus 1. The result refers to an element
	/// held inside the outer array, so it follows that array's lifetime.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "PointArrayArrayItem", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern CGmPointArray* PointArrayArrayItem(CGmPointArrayArray* param0, int param1);

	/// <summary>
	/// Fills an existing plane from a point on it and its normal vector. The plane must already be
	/// constructed before this is called.
	/// </summary>
	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "PlaneSetFromPointNormal", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern void PlaneSetFromPointNormal(CGmPlane* param0, CGmPoint* param1, CGmVector* param2);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "PointArrayArrayConcat", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	internal unsafe static extern CGmPointArrayArray* PointArrayArrayConcat(CGmPointArrayArray* param0, CGmPointArrayArray* param1);

	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "PointArrayArrayUnion", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern CGmPointArrayArray* PointArrayArrayUnion(CGmPointArrayArray* param0, CGmPointArrayArray* param1);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "LineIntersect", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern CGmLine* LineIntersect(CGmLine* param0, CGmLine* param1);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "PointArrayArrayDifference", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern CGmPointArrayArray* PointArrayArrayDifference(CGmPointArrayArray* param0, CGmPointArrayArray* param1);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "PointArrayIntersect", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	internal unsafe static extern CGmPointArray* PointArrayIntersect(CGmPointArray* param0, CGmPointArray* param1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "PointLineDistance", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	internal unsafe static extern double PointLineDistance(CGmPoint* param0, CGmLine* param1);

	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "CoordSystemRelease", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void CoordSystemRelease(CGmCoordSystem* param0);

	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "LineContains", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.I1)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern bool LineContains(CGmLine* param0, CGmPoint* param1, CGmPoint* param2);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "PointArrayInsert", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	internal unsafe static extern CGmPoint* PointArrayInsert(CGmPointArray* param0, CGmPoint* param1, int param2);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "PointArrayArrayContains", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[return: MarshalAs(UnmanagedType.I1)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern bool PointArrayArrayContains(CGmPointArrayArray* param0, CGmPointArray* param1);

	/// <summary>
	/// Empties the outer array in place. Point arrays obtained from it earlier must not be used
	/// afterwards.
	/// </summary>
	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "PointArrayArrayClear", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void PointArrayArrayClear(CGmPointArrayArray* param0);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "PointArrayArrayCopy", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern CGmPointArrayArray* PointArrayArrayCopy(CGmPointArrayArray* param0);

	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "PointArrayTransform", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern void PointArrayTransform(CGmPointArray* param0, CGmCoordSystem* param1);

	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "CoordSystemSetAxes", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void CoordSystemSetAxes(CGmCoordSystem* param0, CGmPoint* param1, CGmVector* param2, CGmVector* param3);

	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "CoordSystemClone", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern CGmCoordSystem* CoordSystemClone(CGmCoordSystem* param0);

	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "VectorAngle", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern double VectorAngle(CGmVector* param0, CGmVector* param1);

	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "VectorProject", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern CGmVector* VectorProject(CGmVector* param0, CGmVector* param1);

	/// <summary>
	/// Constructs the segment in place in the storage at param0 from the two end points. The result
	/// is that same storage.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "LineSegmentSetEndpoints", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern CGmLineSegment* LineSegmentSetEndpoints(CGmLineSegment* param0, CGmPoint* param1, CGmPoint* param2);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "PlaneDistanceTo", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	internal unsafe static extern double PlaneDistanceTo(CGmPlane* param0, CGmPoint* param1);

	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "PlaneSignedDistance", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern double PlaneSignedDistance(CGmPlane* param0, CGmPoint* param1);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "VectorsEqualWithin", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[return: MarshalAs(UnmanagedType.I1)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern bool VectorsEqualWithin(CGmVector* param0, CGmVector* param1, double param2);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "VectorsOrthogonal", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[return: MarshalAs(UnmanagedType.I1)]
	internal unsafe static extern bool VectorsOrthogonal(CGmVector* param0, CGmVector* param1, double param2);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "LineOffset", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	internal unsafe static extern CGmLine* LineOffset(CGmLine* param0, CGmPoint* param1, CGmVector* param2);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "PlaneContainsLine", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[return: MarshalAs(UnmanagedType.I1)]
	internal unsafe static extern bool PlaneContainsLine(CGmPlane* param0, CGmLine* param1, CGmPoint* param2);

	/// <summary>
	/// Replaces the end points of an existing segment, which must already be constructed.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "LineSegmentCopyEndpoints", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	internal unsafe static extern void LineSegmentCopyEndpoints(CGmLineSegment* param0, CGmPoint* param1, CGmPoint* param2);

	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "PlaneContainsPoints", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[return: MarshalAs(UnmanagedType.I1)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern bool PlaneContainsPoints(CGmPlane* param0, CGmPoint* param1, CGmPoint* param2);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "PlaneTranslate", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	internal unsafe static extern CGmPlane* PlaneTranslate(CGmPlane* param0, CGmPoint* param1, CGmVector* param2);

	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "PointArrayFind", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern CGmPoint* PointArrayFind(CGmPointArray* param0, CGmPoint* param1, int param2);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "PointArrayOffsetSearch", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[return: MarshalAs(UnmanagedType.I1)]
	internal unsafe static extern bool PointArrayOffsetSearch(CGmPointArray* param0, CGmPoint* param1, double param2, CGmVector* param3, int param4);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "PointMidpoint", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern void PointMidpoint(CGmPoint* param0, CGmPoint* param1, CGmPoint* param2);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "PointArrayAppend", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern CGmPointArray* PointArrayAppend(CGmPointArray* param0, CGmPointArray* param1);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "PointTransform", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern void PointTransform(CGmPoint* param0, CGmCoordSystem* param1);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "VectorTransform", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern void VectorTransform(CGmVector* param0, CGmCoordSystem* param1);

	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "PointInverseTransform", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern void PointInverseTransform(CGmPoint* param0, CGmCoordSystem* param1);

	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "VectorZero", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void VectorZero(CGmVector* param0);

	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "VectorDifference", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern CGmVector* VectorDifference(CGmVector* param0, CGmVector* param1);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "VectorsParallel", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[return: MarshalAs(UnmanagedType.I1)]
	internal unsafe static extern bool VectorsParallel(CGmVector* param0, CGmVector* param1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "PointArraysEqual", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[return: MarshalAs(UnmanagedType.I1)]
	internal unsafe static extern bool PointArraysEqual(CGmPointArray* param0, CGmPointArray* param1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "BufferData", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern byte* BufferData(CByteBuffer* param0);

	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "PointArrayLength", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern double PointArrayLength(CGmPointArray* param0);

	/// <summary>
	/// This is a static member, so neither line acts as this. param2 is written with the computed
	/// point, so it must point to a constructed CGmPoint.
	/// </summary>
	[DllImport("RalreRenNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "LinesIntersectAt", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[return: MarshalAs(UnmanagedType.I1)]
	internal unsafe static extern bool LinesIntersectAt(CGmLine* param0, CGmLine* param1, CGmPoint* param2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("RalreRenNative", EntryPoint = "_getFiberPtrId")]
	internal unsafe static extern void* _getFiberPtrId();

	/// <summary>
	/// Runs the registered exit handlers and flushes C runtime streams, but leaves the process
	/// running. Anything that needs those handlers must already be torn down correctly beforehand.
	/// </summary>
	[DllImport("api-ms-win-crt-runtime-l1-1-0", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "_cexit", ExactSpelling = true, PreserveSig = true, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void _cexit();

	/// <summary>
	/// The argument is in milliseconds. A value of zero gives up the rest of the current time slice
	/// without waiting further.
	/// </summary>
	[DllImport("api-ms-win-core-synch-l1-1-0", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "Sleep", ExactSpelling = true, PreserveSig = true, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void Sleep(uint milliseconds);

	/// <summary>
	/// Ends the process at once and never returns. Exit handlers and stream flushing do not run.
	/// </summary>
	[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "abort", ExactSpelling = true, PreserveSig = true, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void abort();

	/// <summary>
	/// Sets up the value checked by stack-protection code. It must run before any function that
	/// uses that check returns, otherwise the check compares against the wrong value.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("RalreRenNative", EntryPoint = "__security_init_cookie")]
	internal static extern void __security_init_cookie();

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("*", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "__FrameUnwindFilter", ExactSpelling = true, PreserveSig = true, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int __FrameUnwindFilter(_EXCEPTION_POINTERS* param0);

	/// <summary>
	/// Returns the address of a per-thread slot. The slot holds meaningful data only while an
	/// exception is being handled on this thread.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "__current_exception_context", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	internal unsafe static extern void** __current_exception_context();

	/// <summary>
	/// Never returns. It ends the process through the installed terminate handler.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("*", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "terminate", ExactSpelling = true, PreserveSig = true, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void terminate();

	/// <summary>
	/// Like __current_exception_context, this gives the address of a per-thread slot that is valid
	/// only during exception handling on the calling thread.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.None, EntryPoint = "__current_exception", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	internal unsafe static extern void** __current_exception();
}
