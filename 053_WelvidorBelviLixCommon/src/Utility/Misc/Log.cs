using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Welvidor.BelviLix.Common.Utility.Misc
{
    /// <summary>
    /// Object used for processing log file.
    /// </summary>
    public class Log : IDisposable
    {
        /// <summary>
        /// Path to file.
        /// </summary>
        private string path;

        /// <summary>
        /// List of messages to save.
        /// </summary>
        private List<string> lineList;

        /// <summary>
        /// Initializes a new instance of the <see cref="Log"/> class.
        /// </summary>
        /// <param name="logFile">Path to file.</param>
        public Log(FileInfo logFile)
        {
            path = logFile.FullName;
            lineList = new List<string>();
        }

        /// <summary>
        /// Reset lines to none.
        /// </summary>
        public void ResetLines()
        {
            lineList.Clear();
        }

        /// <summary>
        /// Adds the line.
        /// </summary>
        /// <param name="l">A specified line to add.</param>
        public void AddLine(string l)
        {
            lineList.Add(l);
        }

        /// <summary>
        /// Adds a new line.
        /// </summary>
        public void AddNewLine()
        {
            lineList.Add(string.Empty);
        }

        /// <summary>
        /// Saves this instance.
        /// </summary>
        /// <returns>Returns whether file save was sucessfull or not.</returns>
        public bool Save()
        {
            try
            {
                if (!Directory.Exists(Path.GetDirectoryName(path)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                }

                // Overwrites the whole file with every buffered line as UTF-8. Lines are kept
                // after saving, so repeated saves rewrite the accumulated content.
                File.WriteAllLines(path, lineList.ToArray());
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Dispose save.
        /// </summary>
        public void Dispose()
        {
            // The result of Save is ignored, so a failed write at the end of a using block goes
            // unnoticed. Each Dispose call writes again.
            Save();
        }
    }
}
