/*
 * Mirrors the 16-byte native exception_ptr layout so it can be handled by pointer. Copy and
 * Destroy pass their pointers straight to native helper functions.
 */
using System.Runtime.InteropServices;

namespace std
{
    /// <summary>
    /// 这是C++标准库std::exception_ptr的C#重映射
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    unsafe internal struct exception_ptr
    {
        public static void Copy(exception_ptr *p_left, exception_ptr* p_right)
        {
            MeldaBex_RC.Core.Graphics_ManagedInterfaceHelper.__ExceptionPtrCopy(p_left, p_right);
        }

        public static void Destroy(exception_ptr* p_this)
        {
            MeldaBex_RC.Core.Graphics_ManagedInterfaceHelper.__ExceptionPtrDestroy(p_this);
        }

        private long ptr;
    }
};
