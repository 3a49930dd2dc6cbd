// Layout of the BelviLix native core's CMrvFloorHeatCircuit (C++/CLI); its functions are in the native core's stand-in, stubs/BelviLixNative.
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 8)]
unsafe public partial struct CMrvFloorHeatCircuit
{
    /// <summary>
    /// This field only pads the struct to the declared 8 bytes.
    /// </summary>
    private long ptr;

    /// <summary>The native object's deleting destructor: frees the object and gives back its address.</summary>
    public void* _vtype(uint flags)
    {
        fixed (CMrvFloorHeatCircuit * self = &this)
        {
            return NativeModule.deleteObject(self, flags);
        }
    }
}
