/*
 * Mirrors a 16-byte native exception pointer so managed code can hold one; copying and destruction
 * go through two static helpers that forward to Module1.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace std
{
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    internal struct exception_ptr
    {
        private long __ptr_;
        [SpecialName]
        public static unsafe void _m_assign(exception_ptr* A_0, exception_ptr* A_1)
        {
            Module1.__ExceptionPtrCopy(A_0, A_1);
        }

        [SpecialName]
        public static unsafe void _m_destroy(exception_ptr* A_0)
        {
            Module1.__ExceptionPtrDestroy(A_0);
        }
    }
}
