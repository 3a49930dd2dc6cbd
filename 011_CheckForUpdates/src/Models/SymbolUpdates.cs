/*
 * Builds the display rows for 2D symbol file changes that the chosen server offers for the current
 * program. SetProgramAndReadLocations has to run first, because CheckSymbolUpdates reads the
 * program name and locations from the shared LocationReader. A check sets up an UpdateCompare with
 * the local symbol folder, location, program, version and enabled disciplines, runs the comparison
 * and exposes its three result dictionaries as properties. Each entry from the updated, new and
 * replacement dictionaries becomes a DatabSymbolDisplayModel, and the rows are sorted newest
 * first. An ApplicationException shows an error dialog and shuts the application down.
 */
using CheckForUpdates.ViewModels;
using CheckForUpdates.Views;
using CheckForUpdatesLib;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace CheckForUpdates.Models
{
    public class SymbolUpdates
    {
        CheckForUpdatesLib.LocationReader locationReader;
        SettingsStorage settingsStorage;
        public SymbolUpdates()
        {
            this.settingsStorage = new SettingsStorage();
            this.locationReader = new CheckForUpdatesLib.LocationReader();
        }
        public CheckForUpdatesLib.UpdateCompare UpdateCompareSymbols { get; set; }
        /// <summary>
        /// Taken directly from the comparer after a successful check. Its keys are passed back to
        /// InstalledFileDate to look up local dates.
        /// </summary>
        public Dictionary<string, CheckForUpdatesLib.FileUpdate> SymbolFileUpdateDic { get; set; }
        public Dictionary<string, CheckForUpdatesLib.FileUpdate> SymbolFileNewDic { get; set; }
        public Dictionary<string, CheckForUpdatesLib.FileUpdate> SymbolFileReplaceDic { get; set; }
        /// <summary>
        /// Replaced by a new list on every check that gets past the comparison.
        /// </summary>
        public IList<DatabSymbolDisplayModel> SymbolFileUpdateDisplayList { get; set; }
        public void SetProgramAndReadLocations(string programName)
        {
            this.locationReader.Program = programName;
            this.locationReader.ReadLocations();
        }

        /// <summary>
        /// Method for checking Symbol2D updates
        /// </summary>
        /// <param name="updateItemsVM"></param>
        /// <returns></returns>
        public IList<DatabSymbolDisplayModel> CheckSymbolUpdates(UpdateItemsVM updateItemsVM)
        {
            string sourceServer = settingsStorage.SourceServer;
            CheckForUpdatesLib.Location location = this.GetLocation(sourceServer);
            UpdateCompareSymbols = new CheckForUpdatesLib.UpdateCompare();
            // Chooses the local folder: "mcaca" uses the A location, "mcbrx" the B location, and
            // every other program name the R location.
            if (locationReader.Program == "mcaca")
            {
                UpdateCompareSymbols.PathInUserComputer = updateItemsVM.SymbolLocationA;
            }
            else if (locationReader.Program == "mcbrx")
            {
                UpdateCompareSymbols.PathInUserComputer = updateItemsVM.SymbolLocationB;
            }
            else
            {
                UpdateCompareSymbols.PathInUserComputer = updateItemsVM.SymbolLocationR;
            }
            UpdateCompareSymbols.Location = location;
            UpdateCompareSymbols.SelectedProgram = locationReader.Program;
            UpdateCompareSymbols.Content = "symbols";
            // The version is chosen by a separate test: "mcrev" builds it from two application
            // property strings, while "mcbrx" and all other names use their own GetVersion.
            if (locationReader.Program == "mcrev") // M.C. Rev.
            {
                string mcrevVersion = (string)Application.Current.Properties["McrevVersion"];
                string revitVersion = (string)Application.Current.Properties["RevitVersion"];
                UpdateCompareSymbols.SelectedProgramVersion = CheckForUpdatesLib.McRev.GetVersion(mcrevVersion, revitVersion);
            }
            else if(locationReader.Program == "mcbrx") // M.C. Brx.
            {
                UpdateCompareSymbols.SelectedProgramVersion = CheckForUpdatesLib.McBrx.GetVersion();
            }
            else // M.C. A.C.A.
            {
                UpdateCompareSymbols.SelectedProgramVersion = CheckForUpdatesLib.McAca.GetVersion();
            }
            UpdateCompareSymbols.Disciplines = settingsStorage.UsedDisciplines();
            try
            {
                // CompareUpdates runs before UpdateInfo, and the three dictionaries are read only
                // after both have finished, so the properties hold this call's results.
                UpdateCompareSymbols.CompareUpdates();
                UpdateCompareSymbols.UpdateInfo();
                SymbolFileUpdateDic = UpdateCompareSymbols.FileUpdates;
                SymbolFileNewDic = UpdateCompareSymbols.FileNewOnes;
                SymbolFileReplaceDic = UpdateCompareSymbols.FileReplacements;
            }
            catch (System.Security.SecurityException ex)
            {
                // Unlike the error path below, a SecurityException returns null rather than an
                // empty list, so callers have to check for null.
                Console.WriteLine(ex.Message);
                return null;
            }
            catch (ApplicationException ax)
            {
                // Trace stays false unless the root settings key holds a "Trace" string that
                // Boolean.Parse accepts. A missing, non-string or unparsable value is swallowed.
                bool trace = false;
                RegistryKey softKey = Registry.CurrentUser.OpenSubKey(SettingsStorage.SubKeyRoot);
                if (softKey != null)
                {
                    try
                    {
                        trace = Boolean.Parse((string)softKey.GetValue("Trace"));
                    }
                    catch (Exception)
                    {
                    }
                }
                string cord = ax.Message;
                string stack = ax.StackTrace;
                string source = ax.Source;
                Exception inner = ax.InnerException;
                var innerCord = string.Empty;
                if (inner != null)
                {
                    innerCord = inner.Message;
                }
                // The dialog stays on top and shows the current time. With Trace on, it adds the
                // stack trace, the source and the inner exception's message, separated by blank
                // lines.
                var errorDialog = new ErrorDialogWPF();
                errorDialog.Topmost = true; //Use this if the form needs to immediately pop up
                errorDialog.AtTextBox.Text = DateTime.Now.ToString(SettingsStorage.DateFormat);
                if (trace)
                {
                    errorDialog.MessagetextBlock.Text = cord + "\r\n\n" + stack + "\r\n\n" + source + "\r\n\n" + innerCord;
                }
                else
                {
                    errorDialog.MessagetextBlock.Text = cord;
                }
                // ShowDialog blocks until the dialog closes, and only then is the application
                // asked to shut down. The empty list is returned so the caller still gets a
                // non-null value.
                errorDialog.ShowDialog();
                Application.Current.Shutdown();
                return new List<DatabSymbolDisplayModel>();
            }

            SymbolFileUpdateDisplayList = new List<DatabSymbolDisplayModel>();

            // Entries from FileUpdates show the local file date in Installed, or the Unknown
            // resource text when InstalledFileDate returns DateTime.MinValue.
            foreach (var key in SymbolFileUpdateDic.Keys)
            {
                FileUpdate value = SymbolFileUpdateDic[key];
                DatabSymbolDisplayModel databaseSymbolDisplayModel = new DatabSymbolDisplayModel();
                // Install starts from the view model's per-program symbol selection, using the
                // same A, B or R choice as the folder above.
                if (locationReader.Program == "mcaca")
                {
                    databaseSymbolDisplayModel.Install = updateItemsVM.IsSymbolsSelectedA;
                }
                else if (locationReader.Program == "mcbrx")
                {
                    databaseSymbolDisplayModel.Install = updateItemsVM.IsSymbolsSelectedB;
                }
                else
                {
                    databaseSymbolDisplayModel.Install = updateItemsVM.IsSymbolsSelectedR;
                }
                databaseSymbolDisplayModel.Name = value.Name;
                databaseSymbolDisplayModel.Description = value.Description;
                databaseSymbolDisplayModel.LogoUrl = value.LogoURL;
                DateTime installedFileDate = UpdateCompareSymbols.InstalledFileDate(key);
                if (installedFileDate == DateTime.MinValue)
                {
                    databaseSymbolDisplayModel.Installed = CheckForUpdatesLib.Properties.Resources.Unknown;
                }
                else
                {
                    databaseSymbolDisplayModel.Installed = installedFileDate.ToString("yyyy.MM.dd");
                }
                databaseSymbolDisplayModel.Available = value.Date.ToString("yyyy.MM.dd");
                databaseSymbolDisplayModel.SetEventHandler(updateItemsVM.DontAskSymbolChecking);
                SymbolFileUpdateDisplayList.Add(databaseSymbolDisplayModel);
            }

            // Entries from FileNewOnes show the New resource text in Installed, since no local
            // date is looked up for them.
            foreach (var key in SymbolFileNewDic.Keys)
            {
                FileUpdate value = SymbolFileNewDic[key];
                DatabSymbolDisplayModel databaseSymbolDisplayModel = new DatabSymbolDisplayModel();
                if (locationReader.Program == "mcaca")
                {
                    databaseSymbolDisplayModel.Install = updateItemsVM.IsSymbolsSelectedA;
                }
                else if (locationReader.Program == "mcbrx")
                {
                    databaseSymbolDisplayModel.Install = updateItemsVM.IsSymbolsSelectedB;
                }
                else
                {
                    databaseSymbolDisplayModel.Install = updateItemsVM.IsSymbolsSelectedR;
                }
                databaseSymbolDisplayModel.Name = value.Name;
                databaseSymbolDisplayModel.Description = value.Description;
                databaseSymbolDisplayModel.LogoUrl = value.LogoURL;
                databaseSymbolDisplayModel.Installed = CheckForUpdatesLib.Properties.Resources.New;
                databaseSymbolDisplayModel.Available = value.Date.ToString("yyyy.MM.dd");
                databaseSymbolDisplayModel.SetEventHandler(updateItemsVM.DontAskSymbolChecking);
                SymbolFileUpdateDisplayList.Add(databaseSymbolDisplayModel);
            }

            // Entries from FileReplacements show the Replacement resource text in Installed.
            foreach (var key in SymbolFileReplaceDic.Keys)
            {
                FileUpdate value = SymbolFileReplaceDic[key];
                DatabSymbolDisplayModel databaseSymbolDisplayModel = new DatabSymbolDisplayModel();
                if (locationReader.Program == "mcaca")
                {
                    databaseSymbolDisplayModel.Install = updateItemsVM.IsSymbolsSelectedA;
                }
                else if (locationReader.Program == "mcbrx")
                {
                    databaseSymbolDisplayModel.Install = updateItemsVM.IsSymbolsSelectedB;
                }
                else
                {
                    databaseSymbolDisplayModel.Install = updateItemsVM.IsSymbolsSelectedR;
                }
                databaseSymbolDisplayModel.Name = value.Name;
                databaseSymbolDisplayModel.Description = value.Description;
                databaseSymbolDisplayModel.LogoUrl = value.LogoURL;
                databaseSymbolDisplayModel.Installed = CheckForUpdatesLib.Properties.Resources.Replacement;
                databaseSymbolDisplayModel.Available = value.Date.ToString("yyyy.MM.dd");
                databaseSymbolDisplayModel.SetEventHandler(updateItemsVM.DontAskSymbolChecking);
                SymbolFileUpdateDisplayList.Add(databaseSymbolDisplayModel);
            }
            // Available is a "yyyy.MM.dd" string, so descending string order puts the newest
            // first. OrderByDescending is stable, so rows with the same date keep their build
            // order: updates first, then new files, then replacements.
            var temp = SymbolFileUpdateDisplayList.OrderByDescending(db => db.Available).ToList();
            SymbolFileUpdateDisplayList.Clear();
            foreach (var item in temp)
            {
                SymbolFileUpdateDisplayList.Add(item);
            }
            return SymbolFileUpdateDisplayList;
        }

        /// <summary>
        /// Same fallback as in LocalizationUpdates: the stored server name first, then the first
        /// name from GetLocations, otherwise null.
        /// </summary>
        private CheckForUpdatesLib.Location GetLocation(string sourceServer)
        {
            CheckForUpdatesLib.Location location = locationReader.GetLocation(sourceServer);
            if (location == null)
            {  // try finding some location
                List<string> locationNames = locationReader.GetLocations();
                if (locationNames.Count > 0)
                {
                    location = locationReader.GetLocation(locationNames[0]);
                }
            }
            return location;
        }
    }
}
