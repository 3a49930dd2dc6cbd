namespace BelviLix.Plugins.Revit.SH.Commands
{
    using System.IO;

    /// <summary>
    /// Simple file utilities.
    /// </summary>
    public class FileUtils
    {
        /// <summary>
        /// Returns true if the file is in use.
        /// </summary>
        /// <param name="file">The file to check</param>
        /// <returns>True if the file is being used by some other process</returns>
        public static bool IsFileLocked(FileInfo file)
        {
            // A missing file counts as not locked.
            if (!file.Exists)
            {
                return false;
            }

            FileStream stream = null;

            try
            {
                // Opening for read/write with no sharing fails with IOException while any other
                // handle is open. Only IOException counts as locked; other exceptions, such as
                // UnauthorizedAccessException, reach the caller.
                stream = file.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.None);
            }
            catch (IOException)
            {
                return true;
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                }
            }

            return false;
        }
    }
}
