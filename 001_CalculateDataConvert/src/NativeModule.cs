using System;
using System.Runtime.InteropServices;

namespace CalculateDataConvert
{
    /// <summary>
    /// Managed replacement of the native helpers AnalysisSapData calls to allocate, construct,
    /// destruct and free its CImportData block.
    /// </summary>
    internal static unsafe class NativeModule
    {
        public static void* New(ulong size)
        {
            return (void*)Marshal.AllocHGlobal((IntPtr)(long)size);
        }

        public static void Delete(void* ptr)
        {
            Marshal.FreeHGlobal((IntPtr)ptr);
        }

        public static CImportData* ConstructImportData(CImportData* ptr)
        {
            *ptr = new CImportData();
            return ptr;
        }

        public static void DestructImportData(CImportData* ptr)
        {
        }
    }
}
