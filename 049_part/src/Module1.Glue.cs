using System.Runtime.InteropServices;

/// <summary>
/// The rest of the C++/CLI module glue that Module1.cs uses and declares nowhere: the start-up flags,
/// the exit lists and the module lock, and the native product-browser copy and destruction.
/// </summary>
internal partial class Module1
{
    // Process exit list: begin and end (stored encoded, like the app-domain list) and its capacity.
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static unsafe delegate*<void>* ez;
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static unsafe delegate*<void>* fd;
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static ulong fa;

    // eh: the default-domain start-up ran; en: native start-up is running or done; ek: this module
    // ran the native C runtime's start-up; ef: the module is initialised; ei: users of the final
    // process unload.
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static bool eh;
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static bool en;
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static bool ek;
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static bool ef;
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static int ei;

    internal static uint __scrt_native_dllmain_reason = uint.MaxValue;
    internal static __scrt_native_startup_state __scrt_current_native_startup_state;

    [DllImport("MagiQpdSrv", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void fy(QpdBrowserAPI.CQpdProductBrowser* p0);

    [DllImport("MagiQpdSrv", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe QpdBrowserAPI.CQpdProductBrowser* ga(QpdBrowserAPI.CQpdProductBrowser* p0, QpdBrowserAPI.CQpdProductBrowser* p1);

    [DllImport("MagiQpdSrv", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe QpdBrowserAPI.CQpdProductBrowser* mo(QpdBrowserAPI.CQpdProductBrowser* p0, QpdBrowserAPI.CQpdProductBrowser* p1);

    /// <summary>True when the module runs in the default application domain.</summary>
    internal static bool im()
    {
        return System.AppDomain.CurrentDomain.IsDefaultAppDomain();
    }

    /// <summary>True when native code may call into managed code (not inside DllMain).</summary>
    internal static bool io()
    {
        return __scrt_is_safe_for_managed_code();
    }

    /// <summary>Start-up of the default domain: marks it done so ip no longer asks for it.</summary>
    internal static void ir()
    {
        eh = true;
    }

    /// <summary>The module's start-up steps, each storing its failure message first.</summary>
    internal static unsafe void jg(c.LanguageSupport* languageSupport)
    {
        if (ip())
        {
            jb(languageSupport);
        }

        jf(languageSupport);
        ej = 1;
        ef = true;
    }

    /// <summary>Process-wide teardown, run once by the last unload event.</summary>
    internal static unsafe void jj()
    {
        ji(null);
    }

    internal static unsafe void _app_exit_callback()
    {
        RunExitList(ref __onexitbegin_app_domain, ref __onexitend_app_domain);
    }

    internal static unsafe void _exit_callback()
    {
        RunExitList(ref ez, ref fd);
    }

    /// <summary>Calls the registered functions, the last first, then frees the list.</summary>
    private static unsafe void RunExitList(ref delegate*<void>* begin, ref delegate*<void>* end)
    {
        if (begin == null)
        {
            return;
        }

        var first = (delegate*<void>*)DecodePointer(begin);
        var last = (delegate*<void>*)DecodePointer(end);
        while (--last >= first)
        {
            if (*last != null)
            {
                (*last)();
            }
        }

        Marshal.FreeHGlobal(new System.IntPtr(first));
        begin = null;
        end = null;
    }

    /// <summary>The module lock object, or null when none is stored.</summary>
    internal static object jw()
    {
        var handle = jt();
        return handle == null ? null : ((GCHandle)handle).Target;
    }

    internal static unsafe void jv(object value)
    {
        fb = GCHandle.ToIntPtr(GCHandle.Alloc(value)).ToPointer();
    }

    /// <summary>Frees the module lock object's handle.</summary>
    internal static unsafe void jx()
    {
        var handle = jt();
        if (handle != null)
        {
            ((GCHandle)handle).Free();
            fb = null;
        }
    }
}
