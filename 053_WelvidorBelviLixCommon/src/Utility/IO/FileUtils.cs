/*
 * Static helpers that check paths and files before use: whether a path has a root and a directory,
 * whether a file is locked by another process, and a combined status check that maps the first
 * failing condition to a FileStatus value.
 */
using System;
using System.IO;
using System.Linq;

namespace Welvidor.BelviLix.Common.Utility.IO
{
    public class FileUtils
    {
        public static Boolean IsFileLocked( FileInfo file )
        {
            if ( !file.Exists )
            {
                return false;
            }

            FileStream stream = null;
            try
            {
                // A missing file was already reported as unlocked. Opening for read-write with no
                // sharing fails with IOException while another handle is open; other exceptions,
                // such as UnauthorizedAccessException, propagate to the caller.
                stream = file.Open( FileMode.Open, FileAccess.ReadWrite, FileShare.None );
            }
            catch ( IOException )
            {
                return true;
            }
            finally
            {
                if ( stream != null )
                    stream.Close();
            }
            return false;
        }

        public static Boolean ValidateFilePath(String path, Boolean requireDirectory, Boolean includeFileName, Boolean requireFileName = false)
        {
            if (String.IsNullOrEmpty(path))
            {
                return false;
            }
            
            String pathRoot = null;
            String pathDirectory = null;
            String pathFileName = null;
            
            try
            {
                pathRoot = Path.GetPathRoot(path);
                pathDirectory = Path.GetDirectoryName(path);

                if (includeFileName)
                {
                    pathFileName = Path.GetFileName(path); 
                }
            }
            catch (ArgumentException)
            {
                return false;
            }

            // Example: data\a.txt has no root and fails here; C:\ has a root but GetDirectoryName
            // returns null, so it fails at the next check; C:\data\a.txt passes both.
            if (String.IsNullOrEmpty(pathRoot))
            {
                return false;
            }

            if (String.IsNullOrEmpty(pathDirectory))
            {
                return false;
            }

            // pathFileName is filled only when includeFileName is true, so requireFileName without
            // it returns false.
            if (requireFileName)
            {
                if (String.IsNullOrEmpty(pathFileName))
                {
                    return false;
                }

                if (pathFileName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                {
                    return false;
                }
            }

            return true;
        }

        public static FileStatus GetFileStatus(string filePath)
        {
            var invalidFileChars = new[] { '<', '>', '"', '|', '?', '*' };

            // Any of these characters rejects the path before any disk access.
            foreach (var invalidChar in invalidFileChars)
            {
                if (filePath.Contains(invalidChar))
                {
                    return FileStatus.LocationInaccessible;
                }
            }

            var fileInfo = new FileInfo(filePath);
            try
            {
                if (!fileInfo.Directory.Exists)
                {
                    return FileStatus.LocationInaccessible;
                }

                if (!fileInfo.Exists)
                {
                    return FileStatus.LocationInaccessible;
                }

                // Checked before the lock test, so a read-only file reports ReadOnly without a
                // read-write open being tried.
                if (fileInfo.IsReadOnly)
                {
                    return FileStatus.ReadOnly;
                }

                if (FileUtils.IsFileLocked(fileInfo))
                {
                    return FileStatus.Locked;
                }
            }
            catch (UnauthorizedAccessException)
            {
                // Reached, for example, when the lock test's read-write open is denied.
                return FileStatus.AccesNotAuthorized;
            }
            catch (Exception)
            {
                return FileStatus.Unknown;
            }

            return FileStatus.Success;
        }

    }
}
