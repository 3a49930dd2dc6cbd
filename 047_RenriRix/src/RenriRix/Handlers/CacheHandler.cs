/*
 * Deletes cached browser-engine data under the engine's configured cache path: every directory
 * whose name ends in "cache" and every file named "visited links", at any depth. ClearCache does
 * the work under a lock and raises failures as an MCCException, while TryClearCache turns any
 * failure into a logged warning and a false result.
 */
using System;
using EO.WebEngine;
using System.IO;
using System.Linq;
using RenriRix.Enums;
using RenriRix.Factories;
using RenriRix.Exceptions;
using RenriRix.Utils;

namespace RenriRix.Handlers
{
    public static class CacheHandler
    {
        /// <summary>
        /// Clear the chached files.
        /// </summary>
        internal static bool TryClearCache()
        {
            try
            {
                ClearCache();
                return true;
            }
            catch (Exception ex)
            {
                ErrorHandler.LogError(ResourceCode.WarningCacheClearFailed, ex);
                return false;
            }
        }

        internal static void ClearCache()
        {
            try
            {
                // The lock keeps two concurrent clears in this process from working on the same
                // tree at the same time.
                lock (CacheLock)
                {
                    // A missing cache folder counts as already cleared, so the method returns
                    // without error.
                    if (!Directory.Exists(EOEngine.Options.CachePath))
                    {
                        return;
                    }

                    var cacheDirs = Directory.GetDirectories(EOEngine.Options.CachePath, "*cache", SearchOption.AllDirectories).ToList();
                    foreach (string cacheDir in cacheDirs)
                    {
                        DirectoryInfo di = new DirectoryInfo(cacheDir);
                        // The recursive delete removes each matched directory together with all of
                        // its contents.
                        di.Delete(true);
                    }

                    var erDataFiles = Directory.GetFiles(EOEngine.Options.CachePath, "visited links", SearchOption.AllDirectories).ToList();
                    foreach (string erDataFile in erDataFiles)
                    {
                        if (File.Exists(erDataFile))
                        {
                            File.Delete(erDataFile);
                        }
                    }
                }
            }
            catch (MCCException)
            {
                // MCCExceptions pass through unchanged; every other exception is wrapped with the
                // cache-clear warning code.
                throw;
            }
            catch (Exception ex)
            {
                throw MCCExceptionFactory.CreateMCCException(ResourceCode.WarningCacheClearFailed, ex);
            }
        }

        #region Private members

        private static readonly object CacheLock = new object();

        #endregion


        public static Engine EOEngine => EssentialObjectsHandler.EOEngine;
    }
}
