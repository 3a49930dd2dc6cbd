/*
 * Finds the parent of a process through Windows performance counters and brings a process window
 * to the front. Parent first finds the counter instance name for the process ID, then reads that
 * instance's "Creating Process ID" counter and opens that process. The name and title helpers
 * build on these calls.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace RenriRix.Utils
{
    public static class ProcessUtils
    {
        [DllImport("User32.dll")]
        private static extern bool SetForegroundWindow(System.IntPtr handle);
        [DllImport("User32.dll")]
        private static extern bool ShowWindow(System.IntPtr handle, int nCmdShow);
        [DllImport("User32.dll")]
        private static extern bool IsIconic(System.IntPtr handle);
        [DllImport("User32.dll")]
        private static extern bool AllowSetForegroundWindow(int procID);

        private const int SW_RESTORE = 9;

        /// <summary>
        /// Counter instances of same-named processes are named "name", "name#1", "name#2" and so
        /// on. Each one's "ID Process" value is read until it equals pid; if none does, the last
        /// name tried is returned.
        /// </summary>
        private static string FindIndexedProcessName(int pid)
        {
            var processName = Process.GetProcessById(pid).ProcessName;
            var processesByName = Process.GetProcessesByName(processName);
            string processIndexdName = null;

            for (var index = 0; index < processesByName.Length; index++)
            {
                processIndexdName = index == 0 ? processName : processName + "#" + index;
                var processId = new PerformanceCounter("Process", "ID Process", processIndexdName);
                if ((int)processId.NextValue() == pid)
                {
                    return processIndexdName;
                }
            }

            return processIndexdName;
        }

        private static Process FindPidFromIndexedProcessName(string indexedProcessName)
        {
            // The counter value is the parent's process ID. GetProcessById throws
            // ArgumentException if that process is no longer running.
            var parentId = new PerformanceCounter("Process", "Creating Process ID", indexedProcessName);
            return Process.GetProcessById((int)parentId.NextValue());
        }

        public static string CurrentProcessNameAndTitle()
        {
            var process = Process.GetCurrentProcess();
            string res = process.ProcessName + " " + process.MainWindowTitle;
            return res;
        }

        public static string ParentProcessNameAndTitle()
        {
            var parent = ProcessUtils.Parent();
            string res = parent.ProcessName + " " + parent.MainWindowTitle;
            return res;
        }

        public static Process Parent()
        {
            return Parent(Process.GetCurrentProcess());
        }

        public static Process Parent(this Process process)
        {
            return FindPidFromIndexedProcessName(FindIndexedProcessName(process.Id));
        }

        public static void BringProcessToFront(Process process)
        {
            IntPtr handle = process.MainWindowHandle;
            // A minimized window is restored first, then the process may take the foreground and
            // its window is activated.
            if (IsIconic(handle))
            {
                ShowWindow(handle, SW_RESTORE);
            }
            AllowSetForegroundWindow(process.Id);
            SetForegroundWindow(handle);
        }
    }
}
