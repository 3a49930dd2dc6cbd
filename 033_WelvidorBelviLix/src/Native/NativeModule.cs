// The BelviLix native core's helper functions (C++/CLI) that the commands and layouts call; they reach the native core's stand-in, stubs/BelviLixNative.
using System.Runtime.InteropServices;

internal static unsafe partial class NativeModule
{
    /// <summary>Text id of the connection wizard's title: the stand-in has no text table, so the default text shows.</summary>
    internal const int connectionWizardTextId = 0;

    [DllImport("BelviLixNative", CallingConvention = CallingConvention.Cdecl, EntryPoint = "clearRoutes")]
    internal static extern void clearRoutes(CRouteWizard* wizard);

    /// <summary>The code of a symbol model (UTF-16).</summary>
    [DllImport("BelviLixNative", CallingConvention = CallingConvention.Cdecl, EntryPoint = "getSymbolCode")]
    internal static extern char* getSymbolCode(CMcSymbolModel* symbol);

    /// <summary>The system classification of a dataset system type, 0 when it has none.</summary>
    [DllImport("BelviLixNative", CallingConvention = CallingConvention.Cdecl, EntryPoint = "mapSectypeIdToClassificationId")]
    internal static extern int mapSectypeIdToClassificationId(int systemTypeId);

    [DllImport("BelviLixNative", CallingConvention = CallingConvention.Cdecl, EntryPoint = "findSpacing")]
    internal static extern CRoutePartSpacing* findSpacing(CRoutePartSpacingArray* array, CConnectionId* connection, int create);

    /// <summary>A native object's deleting destructor.</summary>
    [DllImport("BelviLixNative", CallingConvention = CallingConvention.Cdecl, EntryPoint = "deleteObject")]
    internal static extern void* deleteObject(void* obj, uint flags);
}
