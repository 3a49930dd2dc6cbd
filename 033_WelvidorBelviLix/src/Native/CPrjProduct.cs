// Layout of the BelviLix native core's CPrjProduct (C++/CLI): a product of the project dataset.
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 8)]
public struct CPrjProduct
{
    public enum productParameterFlag
    {
    }

    /// <summary>
    /// This field only pads the struct to the declared 8 bytes.
    /// </summary>
    private long ptr;
}
