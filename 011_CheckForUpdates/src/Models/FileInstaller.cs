/*
 * Downloads and installs the database and symbol files the user ticked, reporting progress and
 * errors through the shared UpdateItemsVM. The constructor copies the current solution, the
 * settings and the two update catalogues from that view model, plus the "Issue" application
 * property. InstallSelectedFiles then runs two phases, databases first and symbols second. Each
 * phase runs only when the solution, the issue and the matching settings flag and checkbox allow
 * it. It counts the ticked rows for the progress bar and downloads every catalogue entry filed
 * under each ticked row's lowercased name. Failures are collected in Errors rather than stopping
 * the run.
 */
using CheckForUpdates.ViewModels;
using CheckForUpdatesLib;
using System;
using System.Collections.Generic;
using System.Windows;
using CheckForUpdatesLib.Properties;

namespace CheckForUpdates.Models
{
    public class FileInstaller
    {
        private UpdateItemsVM updateItems;
        private SettingsStorage settingsStorage;
        private string currentSolution;
        /// <summary>
        /// Reset at the start of each InstallSelectedFiles call and shared by both phases. Each
        /// entry reads "name: last error, " followed by the URL label and the file's URL.
        /// </summary>
        public IList<string> Errors { get; set; }
        private string currentIssue;
        private DatabaseUpdates databaseUpdates;
        private SymbolUpdates symbolUpdates;
        public FileInstaller(UpdateItemsVM updateItems)
        {
            this.updateItems = updateItems;
            this.currentSolution = this.updateItems.CurrentSolution;
            this.settingsStorage = this.updateItems.SettingsStorage;
            this.databaseUpdates = this.updateItems.DatabaseUpdates;
            this.symbolUpdates = this.updateItems.SymbolUpdates;
            // Read once here, so a later change to the "Issue" property does not affect this
            // instance.
            this.currentIssue = Application.Current.Properties["Issue"] as string;
        }
        public void InstallSelectedFiles()
        {
            // progressCount counts ticked rows, while filesDone counts download attempts; they end
            // equal only when every ticked name appears in exactly one catalogue.
            int progressCount = 0;
            long filesDone = 0;
            this.Errors = new List<string>();
            bool copyDatabases = false;
            // The issue must be "all_issues" or "productdatabases", and the current solution's
            // settings flag must be on. The last branch uses the R flag for any solution other
            // than "mcaca" and "mcbrx".
            if (this.currentSolution == "mcaca")
            {
                if ((currentIssue == "all_issues" || currentIssue == "productdatabases") && this.settingsStorage.ProductDatabasesA)
                {
                    copyDatabases = true;
                }
            }
            else if (this.currentSolution == "mcbrx")
            {
                if ((currentIssue == "all_issues" || currentIssue == "productdatabases") && this.settingsStorage.ProductDatabasesB)
                {
                    copyDatabases = true;
                }
            }
            else
            {
                if (currentIssue == "all_issues" || currentIssue == "productdatabases")
                {
                    if (this.settingsStorage.ProductDatabasesR)
                    {
                        copyDatabases = true;
                    }
                }
            }
            // The solution must also match the ticked checkbox, so a solution other than the three
            // named ones never installs databases, even when the R flag set copyDatabases.
            if ((updateItems.DatabaseChA && this.currentSolution == "mcaca" && copyDatabases) || (updateItems.DatabaseChB && this.currentSolution == "mcbrx" && copyDatabases) || (updateItems.DatabaseChR && this.currentSolution == "mcrev" && copyDatabases))
            {
                foreach (DatabSymbolDisplayModel databases in updateItems.Databases)
                {
                    if (databases.Install)
                    {
                        progressCount++;
                    }
                }
                // With no ticked rows, the progress bar is left untouched and nothing is
                // downloaded.
                if (progressCount > 0)
                {
                    updateItems.LProgressMin = 0;
                    updateItems.LProgressMax = progressCount;
                    updateItems.CurrentProgressStatus(0);
                    foreach (DatabSymbolDisplayModel item in updateItems.Databases)
                    {
                        if (item.Install)
                        {
                            // Catalogue keys are looked up by the lowercased display name. A
                            // ticked row whose name is in none of the catalogues is skipped
                            // silently and does not advance the progress bar.
                            string tempDir = item.Name.ToLower();
                            if (databaseUpdates.ProductFileUpdateDic.ContainsKey(tempDir))
                            {
                                // The label shows the next position: with 5 ticked rows and 2
                                // done, it reads "3/5" followed by two spaces and the name.
                                updateItems.CurrentlyLoadingLabel = Resources.InstallingDatabases + (filesDone + 1) + "/" + progressCount + "  " + tempDir;
                                FileUpdate fileUpdate = databaseUpdates.ProductFileUpdateDic[tempDir];
                                if (databaseUpdates.UpdateCompareDatabases.DownloadUpdate(fileUpdate))
                                {
                                    Console.WriteLine(Resources.InstallingDatabases + (filesDone + 1) + "/" + progressCount + "  " + tempDir);
                                }
                                else
                                {
                                    Console.WriteLine("ERROR: " + tempDir + ": " + databaseUpdates.UpdateCompareDatabases.LastError + ", " + Resources.URL + fileUpdate.URL);
                                    this.Errors.Add(tempDir + ": " + databaseUpdates.UpdateCompareDatabases.LastError + ", " + Resources.URL + fileUpdate.URL);
                                }
                                // UpdateInfo runs after every attempt, failed or not, and the
                                // counter advances, so one failed download does not stop the rest.
                                databaseUpdates.UpdateCompareDatabases.UpdateInfo();
                                filesDone++;
                                updateItems.CurrentProgressStatus(filesDone);
                            }
                            // The three catalogues are checked independently, so a name found in
                            // several of them is downloaded once per catalogue and advances the
                            // progress each time.
                            if (databaseUpdates.ProductFileNewDic.ContainsKey(tempDir))
                            {
                                updateItems.CurrentlyLoadingLabel = Resources.InstallingDatabases + (filesDone + 1) + "/" + progressCount + "  " + tempDir;
                                FileUpdate fileUpdate = databaseUpdates.ProductFileNewDic[tempDir];
                                if (databaseUpdates.UpdateCompareDatabases.DownloadUpdate(fileUpdate))
                                {
                                    Console.WriteLine(Resources.InstallingDatabases + (filesDone + 1) + "/" + progressCount + "  " + tempDir);
                                }
                                else
                                {
                                    Console.WriteLine("ERROR: " + tempDir + ": " + databaseUpdates.UpdateCompareDatabases.LastError + ", " + Resources.URL + fileUpdate.URL);
                                    this.Errors.Add(tempDir + ": " + databaseUpdates.UpdateCompareDatabases.LastError + ", " + Resources.URL + fileUpdate.URL);
                                }
                                databaseUpdates.UpdateCompareDatabases.UpdateInfo();
                                filesDone++;
                                updateItems.CurrentProgressStatus(filesDone);
                            }
                            if (databaseUpdates.ProductFileReplaceDic.ContainsKey(tempDir))
                            {
                                updateItems.CurrentlyLoadingLabel = Resources.InstallingDatabases + (filesDone + 1) + "/" + progressCount + "  " + tempDir;
                                FileUpdate fileUpdate = databaseUpdates.ProductFileReplaceDic[tempDir];
                                // Only replacements take the DeleteOldVersions choice; updates and
                                // new files use the single-argument download.
                                if (databaseUpdates.UpdateCompareDatabases.DownloadUpdate(fileUpdate, updateItems.DeleteOldVersions))
                                {
                                    Console.WriteLine(Resources.InstallingDatabases + (filesDone + 1) + "/" + progressCount + "  " + tempDir);
                                }
                                else
                                {
                                    Console.WriteLine("ERROR: " + tempDir + ": " + databaseUpdates.UpdateCompareDatabases.LastError + ", " + Resources.URL + fileUpdate.URL);
                                    this.Errors.Add(tempDir + ": " + databaseUpdates.UpdateCompareDatabases.LastError + ", " + Resources.URL + fileUpdate.URL);
                                }
                                databaseUpdates.UpdateCompareDatabases.UpdateInfo();
                                filesDone++;
                                updateItems.CurrentProgressStatus(filesDone);
                            }
                        }
                    }
                }
            }
            // The same flag is reset and reused to gate the symbol phase, this time with the
            // "2dsymbols" issue and the symbol settings flags.
            copyDatabases = false;
            if (this.currentSolution == "mcaca")
            {
                if ((currentIssue == "all_issues" || currentIssue == "2dsymbols") && this.settingsStorage.TwoDDrawingSymbolsA)
                {
                    copyDatabases = true;
                }
            }
            else if (this.currentSolution == "mcbrx")
            {
                if ((currentIssue == "all_issues" || currentIssue == "2dsymbols") && this.settingsStorage.TwoDDrawingSymbolsB)
                {
                    copyDatabases = true;
                }
            }
            else
            {
                if (currentIssue == "all_issues" || currentIssue == "2dsymbols")
                {
                    if (this.settingsStorage.TwoDDrawingSymbolsR)
                    {
                        copyDatabases = true;
                    }
                }
            }
            // As for databases, the solution has to be one of the three named ones for its
            // checkbox to count.
            if ((updateItems.SymbolChA && this.currentSolution == "mcaca" && copyDatabases) || (updateItems.SymbolChB && this.currentSolution == "mcbrx" && copyDatabases) || (updateItems.SymbolChR && this.currentSolution == "mcrev" && copyDatabases))
            {
                // Both counters are reset, so the symbol phase drives the progress bar from zero
                // with its own total.
                progressCount = 0;
                foreach (DatabSymbolDisplayModel symbols in updateItems.Symbols)
                {
                    if (symbols.Install)
                    {
                        progressCount++;
                    }
                }
                if (progressCount > 0)
                {
                    updateItems.LProgressMin = 0;
                    updateItems.LProgressMax = progressCount;
                    updateItems.CurrentProgressStatus(0);
                    filesDone = 0;

                    foreach (DatabSymbolDisplayModel item in updateItems.Symbols)
                    {
                        if (item.Install)
                        {
                            string tempDir = item.Name.ToLower();
                            // The symbol phase looks only in the update and new catalogues; it has
                            // no replacement step and so never uses DeleteOldVersions.
                            if (symbolUpdates.SymbolFileUpdateDic.ContainsKey(tempDir))
                            {
                                updateItems.CurrentlyLoadingLabel = Resources.InstallingSymbols + (filesDone + 1) + "/" + progressCount + "  " + tempDir;
                                FileUpdate fileUpdate = symbolUpdates.SymbolFileUpdateDic[tempDir];
                                if (symbolUpdates.UpdateCompareSymbols.DownloadUpdate(fileUpdate))
                                {
                                    Console.WriteLine(Resources.InstallingSymbols + (filesDone + 1) + "/" + progressCount + "  " + tempDir);
                                }
                                else
                                {
                                    Console.WriteLine("ERROR: " + tempDir + ": " + symbolUpdates.UpdateCompareSymbols.LastError + ", " + Resources.URL + fileUpdate.URL);
                                    this.Errors.Add(tempDir + ": " + symbolUpdates.UpdateCompareSymbols.LastError + ", " + Resources.URL + fileUpdate.URL);
                                }
                                symbolUpdates.UpdateCompareSymbols.UpdateInfo();
                                filesDone++;
                                updateItems.CurrentProgressStatus(filesDone);
                            }
                            if (symbolUpdates.SymbolFileNewDic.ContainsKey(tempDir))
                            {
                                updateItems.CurrentlyLoadingLabel = Resources.InstallingSymbols + (filesDone + 1) + "/" + progressCount + "  " + tempDir;
                                FileUpdate fileUpdate = symbolUpdates.SymbolFileNewDic[tempDir];
                                if (symbolUpdates.UpdateCompareSymbols.DownloadUpdate(fileUpdate))
                                {
                                    Console.WriteLine(Resources.InstallingSymbols + (filesDone + 1) + "/" + progressCount + "  " + tempDir);
                                }
                                else
                                {
                                    Console.WriteLine("ERROR: " + tempDir + ": " + symbolUpdates.UpdateCompareSymbols.LastError + ", " + Resources.URL + fileUpdate.URL);
                                    this.Errors.Add(tempDir + ": " + symbolUpdates.UpdateCompareSymbols.LastError + ", " + Resources.URL + fileUpdate.URL);
                                }
                                symbolUpdates.UpdateCompareSymbols.UpdateInfo();
                                filesDone++;
                                updateItems.CurrentProgressStatus(filesDone);
                            }
                        }
                    }
                }
            }
            // Clears the label once both phases finish, including when neither phase ran.
            updateItems.CurrentlyLoadingLabel = string.Empty;
        }
    }
}
