/*
 * Downloads files named by a project into a local folder. Each assistant gathers file names from
 * its project and prefixes them with DownloadUri. It queues the resulting URLs and fetches them
 * one at a time with WebClient, saving each under its URL file name. The device variant collects
 * database files and wraps failures with the file name. The AHU variant collects drawing files of
 * each unit and its children and lets errors propagate.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using Welvidor.WPFAPI.ViewModels;
using BelviLix.Plugins.Models.AHU;
using BelviLix.Plugins.Models.Device;

namespace BelviLix.Plugins.Application.Download
{
    public class DownLoadingAssistantForDeviceProject : VMBase
    {
        /// <summary>
        /// This queue is a field: RunDownload fills it and DownloadFile drains it on the calling
        /// thread.
        /// </summary>
        ConcurrentQueue<string> downloadUrls = new ConcurrentQueue<string>();
        public DownLoadingAssistantForDeviceProject()
        {

        }

        public string DownloadUri { get; set; }
        public string DownloadPath { get; set; }
        public DeviceProject Project { get; set; }

        public bool RunDownload()
        {
            // Returns false without downloading if the address, folder or project is missing.
            // Otherwise it returns true after every file is fetched, since any failure throws.
            if (string.IsNullOrEmpty(DownloadUri) || string.IsNullOrEmpty(DownloadPath) || Project == null)
            {
                return false;
            }

            var downloadables = new List<string>();

            foreach (var device in Project.Devices)
            {
                if (string.IsNullOrEmpty(device.DatabaseFileName))
                {
                    continue;
                }

                downloadables.Add(device.DatabaseFileName);
            }

            DownloadFiles(downloadables);
            return true;
        }

        private void DownloadFiles(IEnumerable<string> urls)
        {
            foreach (var url in urls)
            {
                // Plain concatenation, so DownloadUri must already end with any separator that the
                // names need.
                downloadUrls.Enqueue(this.DownloadUri + url);
            }
            DownloadFile();
        }

        private void DownloadFile()
        {
            // Declared outside the loop so that the catch can name the file.
            string url = string.Empty;
            while (downloadUrls.Any())
            {
                try
                {
                    WebClient client = new WebClient();
                    string currentUrl = string.Empty;
                    if (downloadUrls.TryDequeue(out currentUrl))
                    {
                        url = Path.GetFileName(currentUrl);
                        // A backslash is inserted, so DownloadPath is given without a trailing
                        // separator.
                        client.DownloadFile(currentUrl, this.DownloadPath + "\\" + url);
                    }
                }
                catch (Exception ex)
                {
                    // The first failure ends the loop, and the remaining URLs stay queued for the
                    // next DownloadFile call.
                    throw new Exception("Cannot load file: " + url, ex);
                }
            }
        }
    }

    public class DownLoadingAssistant : VMBase
    {
        ConcurrentQueue<string> downloadUrls = new ConcurrentQueue<string>();
        public DownLoadingAssistant()
        {
        }

        public string DownloadUri { get; set; }
        public string DownloadPath { get; set; }
        public AhuProject Project { get; set; }

        public bool RunDownload()
        {
            if (string.IsNullOrEmpty(DownloadUri) || string.IsNullOrEmpty(DownloadPath) || Project==null)
            {
                return false;
            }

            var downloadables = new List<string>();

            foreach (var ahu in Project.Ahus)
            {
                if (string.IsNullOrEmpty(ahu.DxfFileName))
                {
                    continue;
                }

                downloadables.Add(ahu.DxfFileName);
                // Children are gathered only when the parent unit has a drawing name; a unit
                // without one is skipped along with its children.
                ahu.Childs.ForEach(c => { if (!string.IsNullOrEmpty(c.DxfFileName)) downloadables.Add(c.DxfFileName); });
            }

            DownloadFiles(downloadables);
            return true;
        }

        private void DownloadFiles(IEnumerable<string> urls)
        {
            foreach (var url in urls)
            {
                downloadUrls.Enqueue(this.DownloadUri + url);
            }
            DownloadFile();
        }

        private void DownloadFile()
        {
            while (downloadUrls.Any())
            {
                WebClient client = new WebClient();
                string currentUrl = string.Empty;
                if (downloadUrls.TryDequeue(out currentUrl))
                {
                    string url = Path.GetFileName(currentUrl);
                    // No separator is inserted here, so DownloadPath must already end with one.
                    client.DownloadFile(currentUrl, this.DownloadPath + url);
                }
            }
        }
    }
}
