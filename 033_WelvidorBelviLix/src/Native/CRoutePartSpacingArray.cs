// Layout of the BelviLix native core's CRoutePartSpacingArray (C++/CLI): junction spacings by connection point; its functions are in the native core's stand-in, stubs/BelviLixNative.
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential)]
unsafe public struct CRoutePartSpacingArray
{
    public int number;

    public CRoutePartSpacing* array;

    /// <summary>The spacing kept for the connection point, or null.</summary>
    public CRoutePartSpacing* findSpacing(CConnectionId* connection, bool create)
    {
        fixed (CRoutePartSpacingArray* self = &this)
        {
            return NativeModule.findSpacing(self, connection, create ? 1 : 0);
        }
    }
}
