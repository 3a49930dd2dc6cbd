/*
 * Declares a callback taking a string id, returning bool marshaled as one byte.
 */
using System.Runtime.InteropServices;

namespace AlveVia
{
    [return: MarshalAs(UnmanagedType.U1)]
    public delegate bool AdditionalOperation(string id);
}
