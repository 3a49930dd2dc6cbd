using System;

namespace Welvidor.BelviLix.Common.Utility.Misc
{
    public static class Processes
    {
        /// <summary>
        /// Start a process.
        /// </summary>
        /// <param name="file"> Path to file to be opened with default application </param>
        /// <returns> System.Diagnostics.Process </returns>
        public static System.Diagnostics.Process StartAndOpenFile(string file)
        {
            return StartAndOpenFile(file, string.Empty);
        }

        /// <summary>
        /// Start a process.
        /// </summary>
        /// <param name="file"> Path to file to be opened with default application. </param>
        /// <param name="verb"> "edit" or "open" </param>
        /// <returns> System.Diagnostics.Process </returns>
        public static System.Diagnostics.Process StartAndOpenFile(string file, string verb)
        {
            if (string.IsNullOrEmpty(file))
            {
                throw new ArgumentException("file is null or empty");
            }

            System.Diagnostics.Process process = new System.Diagnostics.Process();
            process.StartInfo.FileName = file;
            // Shell execute lets a non-executable file open in its associated program, and is
            // required for Verb to take effect.
            process.StartInfo.UseShellExecute = true;
            if (!string.IsNullOrEmpty(verb))
            {
                process.StartInfo.Verb = verb;
            }

            // When an existing program instance handles the file, no new process may start.
            // Reading the returned object's process properties then throws.
            process.Start();

            return process;
        }
    }
}
