/*
 * Builds the rows of database updates shown to the user for one program. A caller first calls
 * SetProgramAndReadLocations to pick the program and load its locations. CheckDatabaseUpdates then
 * picks a source location and fills an UpdateCompare with the local database path, program version
 * and disciplines. It runs the comparison and turns the updated, new and replacement file
 * dictionaries into display rows, sorted newest first by available date. The dictionaries and the
 * display list stay on the instance after the call, and an ApplicationException ends in an error
 * dialog and application shutdown.
 */
using CheckForUpdates.Utils;
using CheckForUpdates.ViewModels;
using CheckForUpdates.Views;
using CheckForUpdatesLib;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;

namespace CheckForUpdates.Models
{
    public class DatabaseUpdates
    {
        /// <summary>
        /// Comparer from the most recent CheckDatabaseUpdates call; it is replaced on every call.
        /// </summary>
        public UpdateCompare UpdateCompareDatabases { get; set; }
        /// <summary>
        /// These three dictionaries are copied from the comparer only after both comparison steps
        /// succeed; on a SecurityException they keep the values from the previous call.
        /// </summary>
        public Dictionary<string, FileUpdate> ProductFileUpdateDic { get; set; }
        public Dictionary<string, FileUpdate> ProductFileNewDic { get; set; }
        public Dictionary<string, FileUpdate> ProductFileReplaceDic { get; set; }
        public ObservableCollection<DatabSymbolDisplayModel> ProductFileUpdateDisplayList { get; set; }

        private SettingsStorage settingsStorage;
        private LocationReader locationReader;

        public DatabaseUpdates()
        {
            settingsStorage = new SettingsStorage();
            locationReader = new LocationReader();
        }

        /// <summary>
        /// Must run before CheckDatabaseUpdates, which branches on locationReader.Program
        /// throughout and needs the locations loaded for GetLocation.
        /// </summary>
        public void SetProgramAndReadLocations(string programName)
        {
            locationReader.Program = programName;
            locationReader.ReadLocations();
        }

        public ObservableCollection<DatabSymbolDisplayModel> CheckDatabaseUpdates(
            UpdateItemsVM updateItemsVM)
        {
            string sourceServer = settingsStorage.SourceServer;

            //Get Location
            Location rloc = GetLocation(sourceServer);
            UpdateCompareDatabases = new UpdateCompare();

            // "mcaca" takes path A and "mcbrx" takes path B; every other name, "mcrev" included,
            // falls through to path R.
            if (locationReader.Program == "mcaca")
            {
                UpdateCompareDatabases.PathInUserComputer = updateItemsVM.DatabaseLocationA;
            }
            else if (locationReader.Program == "mcbrx")
            {
                UpdateCompareDatabases.PathInUserComputer = updateItemsVM.DatabaseLocationB;
            }
            else
            {
                UpdateCompareDatabases.PathInUserComputer = updateItemsVM.DatabaseLocationR;
            }

            // Set rest of the information
            UpdateCompareDatabases.Location = rloc;
            UpdateCompareDatabases.SelectedProgram = locationReader.Program;
            UpdateCompareDatabases.Content = "product";
            // The version branches differ from the path branches: "mcrev" is matched explicitly,
            // so any unknown program name gets path R but McBrx.GetVersion.
            if (locationReader.Program == "mcrev")
            {
                // Application-wide properties return null for a missing key, and the cast then
                // yields a null string.
                string mcrevversion = (string)System.Windows.Application.
                    Current.Properties["McrevVersion"];
                string revitversion = (string)System.Windows.Application.
                    Current.Properties["RevitVersion"];
                UpdateCompareDatabases.SelectedProgramVersion =
                    McRev.GetVersion(mcrevversion, revitversion);
            }
            else if (locationReader.Program == "mcaca")
            {
                UpdateCompareDatabases.SelectedProgramVersion = McAca.GetVersion();
            }
            else
            {
                UpdateCompareDatabases.SelectedProgramVersion = McBrx.GetVersion();
            }

            // Set disciplines
            UpdateCompareDatabases.Disciplines = settingsStorage.UsedDisciplines();

            try
            {
                // CompareUpdates runs before UpdateInfo, and the three dictionaries are read only
                // after both return.
                UpdateCompareDatabases.CompareUpdates();
                UpdateCompareDatabases.UpdateInfo();

                ProductFileUpdateDic = UpdateCompareDatabases.FileUpdates;
                ProductFileNewDic = UpdateCompareDatabases.FileNewOnes;
                ProductFileReplaceDic = UpdateCompareDatabases.FileReplacements;
            }
            catch (System.Security.SecurityException ex)
            {
                // We don't have access to subKey.
                Console.WriteLine(ex.Message);
                // Returns null rather than an empty collection, so callers must check for null on
                // this path.
                return null;
            }
            catch (ApplicationException ex)
            {
                string message, stackTrace, source;
                Exception innerEx;
                bool traceLogging = false;

                // Trace logging is on only when this current-user key exists and its "Trace" value
                // parses as true. A missing value makes Parse throw on null, which the empty catch
                // swallows, leaving it false.
                using (RegistryKey cuKey = Registry.CurrentUser.OpenSubKey(
                    @"Software\ExampleSoft\CheckForUpdates"))
                {
                    if (cuKey != null)
                    {
                        try
                        {
                            traceLogging = Boolean.Parse((string)cuKey.GetValue("Trace"));
                        }
                        catch (Exception)
                        {
                            // no need to log this..
                        }
                    }
                }

                message = ex.Message;
                stackTrace = ex.StackTrace;
                source = ex.Source;
                innerEx = ex.InnerException;

                string innerExceptionMessage = string.Empty;

                if (innerEx != null)
                {
                    innerExceptionMessage = innerEx.Message;
                }

                ErrorDialogWPF errorMessage = new ErrorDialogWPF();
                errorMessage.Topmost = true;
                errorMessage.AtTextBox.Text = DateTime.Now.ToString(
                    "dd.MM.yyyy  HH:mm:ss");

                // With tracing on, the message, stack trace, source and inner message are joined
                // with blank lines; otherwise only the message is shown.
                if (traceLogging)
                {
                    errorMessage.MessagetextBlock.Text = message + "\r\n\n"
                        + stackTrace + "\r\n\n" + source + "\r\n\n"
                        + innerExceptionMessage;
                }
                else
                {
                    errorMessage.MessagetextBlock.Text = message;
                }

                // ShowDialog blocks until the dialog closes. Shutdown does not end this method, so
                // it still returns an empty collection.
                errorMessage.ShowDialog();
                System.Windows.Application.Current.Shutdown();

                return new ObservableCollection<DatabSymbolDisplayModel>();
            }

            // A new collection is created on each call, so earlier references keep the old rows.
            ProductFileUpdateDisplayList = new ObservableCollection<DatabSymbolDisplayModel>();

            foreach (string key in ProductFileUpdateDic.Keys)
            {
                FileUpdate update = ProductFileUpdateDic[key];
                DatabSymbolDisplayModel ff = new DatabSymbolDisplayModel();

                // Each row's Install flag starts from the program's selection flag, using the same
                // mapping as the database path.
                if (locationReader.Program == "mcaca")
                {
                    ff.Install = updateItemsVM.IsDatabasesSelectedA;
                }
                else if (locationReader.Program == "mcbrx")
                {
                    ff.Install = updateItemsVM.IsDatabasesSelectedB;
                }
                else
                   {
                    ff.Install = updateItemsVM.IsDatabasesSelectedR;
                }
                ff.DatabaseIcon = LogoLoaderWCI.GetLogo(update.LogoURL);
                ff.Name = update.Name;
                ff.Description = update.Description;
                ff.LogoUrl = update.LogoURL;

                // default(DateTime), year 0001, means no installed date could be found, and the
                // row then shows the Unknown resource text.
                DateTime installedFileDate = UpdateCompareDatabases.InstalledFileDate(key);

               

                if (installedFileDate == default(DateTime) )
                {
                    ff.Installed = CheckForUpdatesLib.Properties.Resources.Unknown;
                }
                else
                {

                    ff.Installed = installedFileDate.ToString("yyyy.MM.dd");
                }
                ff.Available = update.Date.ToString("yyyy.MM.dd");
                // Every row is wired to the same view-model handler.
                ff.SetEventHandler(updateItemsVM.DontAskDBChecking);

                ProductFileUpdateDisplayList.Add(ff);
            }


            // New files have no installed copy, so Installed shows the New resource text instead
            // of a date.
            foreach (string key in ProductFileNewDic.Keys)
            {
                FileUpdate update = ProductFileNewDic[key];
                DatabSymbolDisplayModel fd = new DatabSymbolDisplayModel();
                if (locationReader.Program == "mcaca")
                {
                    fd.Install = updateItemsVM.IsDatabasesSelectedA;
                }
                else if (locationReader.Program == "mcbrx")
                {
                    fd.Install = updateItemsVM.IsDatabasesSelectedB;
                }
                else
                {
                    fd.Install = updateItemsVM.IsDatabasesSelectedR;
                }
                fd.DatabaseIcon = LogoLoaderWCI.GetLogo(update.LogoURL);
                fd.Name = update.Name;
                fd.Description = update.Description;
                fd.LogoUrl = update.LogoURL;
                fd.Installed = CheckForUpdatesLib.Properties.Resources.New;
                fd.Available = update.Date.ToString("yyyy.MM.dd");
                fd.SetEventHandler(updateItemsVM.DontAskDBChecking);

                ProductFileUpdateDisplayList.Add(fd);
            }

            // Replacement rows are built like new ones but are marked with the Replacement
            // resource text.
            foreach (string key in ProductFileReplaceDic.Keys)
            {
                FileUpdate update = ProductFileReplaceDic[key];
                DatabSymbolDisplayModel ge = new DatabSymbolDisplayModel();
                if (locationReader.Program == "mcaca")
                {
                    ge.Install = updateItemsVM.IsDatabasesSelectedA;
                }
                else if (locationReader.Program == "mcbrx")
                {
                    ge.Install = updateItemsVM.IsDatabasesSelectedB;
                }
                else
                {
                    ge.Install = updateItemsVM.IsDatabasesSelectedR;
                }
                ge.DatabaseIcon = LogoLoaderWCI.GetLogo(update.LogoURL);
                ge.Name = update.Name;
                ge.Description = update.Description;
                ge.LogoUrl = update.LogoURL;
                ge.Installed = CheckForUpdatesLib.Properties.Resources.Replacement;
                ge.Available = update.Date.ToString("yyyy.MM.dd");
                ge.SetEventHandler(updateItemsVM.DontAskDBChecking);

                ProductFileUpdateDisplayList.Add(ge);
            }

            // Available holds "yyyy.MM.dd" strings, so sorting the strings orders by date; for
            // example "2024.03.01" comes before "2023.12.31". Clearing and re-adding keeps the
            // same collection instance rather than assigning a new one.
            var list = ProductFileUpdateDisplayList.OrderByDescending(
                db => db.Available).ToList();
            ProductFileUpdateDisplayList.Clear();
            foreach (DatabSymbolDisplayModel db in list)
            {
                ProductFileUpdateDisplayList.Add(db);
            }

            return ProductFileUpdateDisplayList;
        }

        /// <summary>
        /// Prefers the location named by the source server setting, otherwise falls back to the
        /// first listed location, and returns null when the list is empty.
        /// </summary>
        private Location GetLocation(string sourceServer)
        {
            // First we check if there's location 'sourceserver' in
            // the locations file
            Location location = locationReader.GetLocation(sourceServer);

            // If ''sourceServer'' was not found, then use the first location
            // in the locationfile as default
            if (location == null)
            {
                // Get locations
                List<string> locations = locationReader.GetLocations();

                // Check if any locations were found in the file
                if (locations.Count > 0)
                {
                    // For example, if the setting names "backup" but the file lists only "main"
                    // and "mirror", "main" is used.
                    location = locationReader.GetLocation(locations[0]);
                }
            }
            return location;
        }
    }
}
