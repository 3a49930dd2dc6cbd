// Stand-in for MeldaBex_RC.Core.Graphics_ManagedInterfaceHelper (the native core's copy helpers): plain managed copies of the fixed layouts.
using System;

namespace MeldaBex_RC.Core
{
    public static unsafe class Graphics_ManagedInterfaceHelper
    {
        public static void CGmPointCopy(void* left, void* right) => Buffer.MemoryCopy(right, left, 24, 24);

        public static void CGmVectorCopy(void* left, void* right) => Buffer.MemoryCopy(right, left, 24, 24);

        public static void CGmLineCopy(void* left, void* right) => Buffer.MemoryCopy(right, left, 48, 48);

        /// <summary>The stand-in keeps no reference count: an exception_ptr is copied as its 16 bytes.</summary>
        public static void __ExceptionPtrCopy(void* left, void* right) => Buffer.MemoryCopy(right, left, 16, 16);

        public static void __ExceptionPtrDestroy(void* ptr) => *(long*)ptr = 0;
    }
}
