/*
 * Opens a Win32 console for the process and sends Console output to it, or detaches the process
 * from it. CreateConsole allocates the console, wraps the standard output handle in a FileStream,
 * and installs a UTF-8 StreamWriter as Console.Out. CloseConsole only frees the console.
 */
using Microsoft.Win32.SafeHandles;
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace RenriRix.Utils
{
    public static class ConsoleUtils
    {
        [DllImport("kernel32.dll",
            EntryPoint = "GetStdHandle",
            SetLastError = true,
            CharSet = CharSet.Auto,
            CallingConvention = CallingConvention.StdCall)]
        private static extern IntPtr GetStdHandle(int nStdHandle);

        [DllImport("kernel32.dll",
            EntryPoint = "AllocConsole",
            SetLastError = true,
            CharSet = CharSet.Auto,
            CallingConvention = CallingConvention.StdCall)]
        private static extern int AllocConsole();

        [DllImport("kernel32.dll", EntryPoint = "FreeConsole", SetLastError = true)]
        private static extern bool FreeConsole();

        [DllImport("kernel32")]
        private static extern bool SetConsoleCtrlHandler(HandlerRoutine HandlerRoutine, bool Add);

        private delegate bool HandlerRoutine(uint dwControlType);
        private const int STD_INPUT_HANDLE = -11;
        private const int STD_OUTPUT_HANDLE = -11;
        private const int STD_ERROR_HANDLE = -11;

        private const int MY_CODE_PAGE = 65001; //UTF-8

        public static void CreateConsole()
        {
            // The result is not checked. If the process already has a console, AllocConsole fails
            // and the current output handle is used.
            AllocConsole();
            IntPtr stdHandle = GetStdHandle(STD_OUTPUT_HANDLE);
            // ownsHandle is true, so releasing the SafeFileHandle closes the output handle.
            var safeFileHandle = new SafeFileHandle(stdHandle, true);
            var fileStream = new FileStream(safeFileHandle, FileAccess.Write);
            var encoding = System.Text.Encoding.GetEncoding(MY_CODE_PAGE);
            // AutoFlush makes each write appear in the console immediately, with no explicit
            // Flush.
            var standardOutput = new StreamWriter(fileStream, encoding) { AutoFlush = true };
            Console.SetOut(standardOutput);
        }

        public static void CloseConsole()
        {
            FreeConsole();
        }
    }
}
