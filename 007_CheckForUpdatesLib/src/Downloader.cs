/*
 * Downloads an install pack into a directory and checks the result against the pack's size.
 * Download demands write access and picks a file name that does not overwrite an existing file. It
 * copies the HTTP response to disk through StreamCopy and then compares the file length with
 * InstallPack.FileSize. Failures are not thrown: Download returns false and leaves a message in
 * LastError.
 */
using System;
using System.IO;
using System.Net;
using System.Security.Permissions;
using Microsoft.Win32;

using System.Security.Principal;

namespace CheckForUpdatesLib
{
    public class Downloader
    {
        private long fileSize;
        /// <summary>
        /// Set by a failed Download and not cleared by a successful one.
        /// </summary>
        public string LastError { get; set; }
        public IDownloadProgressListener ProgressListener { get; set; }

        public bool Download(InstallPack pack, string path)
        {
            bool ok = false;
            using (WebClient client = new WebClient())
            {
                try
                {
                    AccessCheck.CheckWriteAccess(path);

                    client.Headers.Add(Commons.UserAgent, Commons.UserAgentValue);
                    string fileName = System.IO.Path.GetFileNameWithoutExtension(pack.FileName);
                    string extension = System.IO.Path.GetExtension(pack.FileName);
                    string filePath;

                    // Numbering starts at 2: if setup.msi exists, the next tries are setup
                    // (2).msi, then setup (3).msi, until a free name is found.
                    int testCounter = 2;
                    filePath = path + "\\" + fileName + extension;
                    while (File.Exists(filePath))
                    {
                        filePath = path + "\\" + fileName + " (" + testCounter + ")" + extension;
                        testCounter++;
                    }

                    Stream read = client.OpenRead(pack.URL);
                    FileStream write = File.Open(filePath, FileMode.Create);

                    fileSize = pack.FileSize;

                    StreamCopy(read, write);

                    read.Close();
                    write.Flush();
                    write.Close();

                    FileInfo info = new FileInfo(filePath);

                    if (info.Length != 0)
                    {
                        // A FileSize of 0 means the size is unknown, so any non-empty file is
                        // accepted.
                        if (pack.FileSize == 0 || info.Length == pack.FileSize)
                        {
                            ok = true;
                        }
                    }
                    if (!ok)
                    {
                        if (info.Length != 0)
                        {
                            LastError = string.Format(Properties.Resources.FileSizeNotMatch, info.Length, pack.FileSize);
                        }
                        else
                        {
                            LastError = Properties.Resources.DownloadedFileSizeZero;
                        }
                    }
                }
                catch (Exception error)
                {

                    // Any exception, including a denied permission or a failed request, ends as a
                    // false result that keeps its message.
                    LastError = error.Message;
                }
            }

            return ok;
        }

        /// <summary>
        /// Copies in 4096-byte blocks and, after each block, reports the running byte total to
        /// ProgressListener; the total is a byte count, not a percentage.
        /// </summary>
        private void StreamCopy(Stream input, Stream output)
        {
            long readTotal = 0;

            Int32 count = 0;
            Byte[] buffer = new Byte[4096];
            while ((count = input.Read(buffer, 0, 4096)) > 0)
            {
                output.Write(buffer, 0, count);
                readTotal += count;
                if (ProgressListener != null)
                {
                    ProgressListener.CurrentProgressStatus(readTotal);
                }
            }
        }
    }
}
