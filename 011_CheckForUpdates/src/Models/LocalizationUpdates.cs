/*
 * Builds the list of localization packs that the chosen server offers for the current program,
 * ready for display. SetProgramAndReadLocations has to run first, because CheckLocalizationUpdates
 * reads the program name and the known server locations from the shared LocationReader. A check
 * takes the stored server name from SettingsStorage and resolves it to a location through
 * GetLocation. It then sets up an InstallPackCompare with that location, the program, its version
 * and the enabled disciplines. Each InstallPack it returns becomes a LocalizationDisplayModel, and
 * the rows come back newest first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
namespace CheckForUpdates.Models
{
    public class LocalizationUpdates
    {
        /// <summary>
        /// Set up by SetProgramAndReadLocations and read by both CheckLocalizationUpdates and
        /// GetLocation, so a check made before that call has no program name or locations to work
        /// with.
        /// </summary>
        CheckForUpdatesLib.LocationReader locationReader;
        SettingsStorage settingsStorage;
        /// <summary>
        /// Raw packs from the last check; each display row keeps a reference to its own pack in
        /// LocalizationInstallPack.
        /// </summary>
        IList<CheckForUpdatesLib.InstallPack> localizationUpdateList;
        List<LocalizationDisplayModel> localizationUpdateDisplayList;
        CheckForUpdatesLib.InstallPackCompare installPackCompareLocalizations;
        public LocalizationUpdates()
        {
            this.settingsStorage = new SettingsStorage();
            this.locationReader = new CheckForUpdatesLib.LocationReader();
        }
        public void SetProgramAndReadLocations(string programName)
        {
            this.locationReader.Program = programName;
            this.locationReader.ReadLocations();
        }
        /// <summary>
        /// Method for checking Localization updates
        /// </summary>
        /// <returns></returns>
        public IList<LocalizationDisplayModel> CheckLocalizationUpdates()
        {
            string sourceServer = settingsStorage.SourceServer;
            CheckForUpdatesLib.Location location = this.GetLocation(sourceServer);

            // A new comparer is built on every call, so no results from an earlier check carry
            // over into this one.
            installPackCompareLocalizations = new CheckForUpdatesLib.InstallPackCompare();
            installPackCompareLocalizations.Location = location;

            installPackCompareLocalizations.SelectedProgram = locationReader.Program;
            // How the version is found depends on the program name: "mcrev" combines two strings
            // stored in the application properties, while "mcbrx" and every other name call their
            // own GetVersion.
            if (locationReader.Program == "mcrev") // M.C. Rev.
            {
                string mcrevVersion = (string)Application.Current.Properties["McrevVersion"];
                string revitVersion = (string)Application.Current.Properties["RevitVersion"];
                installPackCompareLocalizations.SelectedProgramVersion = CheckForUpdatesLib.McRev.GetVersion(mcrevVersion, revitVersion);
            }
            else if (locationReader.Program == "mcbrx") // M.C. Brx.
            {
                installPackCompareLocalizations.SelectedProgramVersion = CheckForUpdatesLib.McBrx.GetVersion();
            }
            else // M.C. A.C.A.
            {
                installPackCompareLocalizations.SelectedProgramVersion = CheckForUpdatesLib.McAca.GetVersion();
            }
            installPackCompareLocalizations.Disciplines = settingsStorage.UsedDisciplines();
            // The list is created before the try block, so a SecurityException still leads to a
            // list being returned, possibly part-filled, never null.
            localizationUpdateDisplayList = new List<LocalizationDisplayModel>();
            try
            {
                //  checking available Localizations
                installPackCompareLocalizations.CheckLocalizations();
                localizationUpdateList = installPackCompareLocalizations.AvailableLocalizations;

                //  if Localization file exists on server 
                foreach (CheckForUpdatesLib.InstallPack localizationUpdate in localizationUpdateList)
                {
                    LocalizationDisplayModel localizationDisplayModel = new LocalizationDisplayModel();
                    localizationDisplayModel.LocalizationIcon = CheckForUpdates.Utils.LogoLoaderWCI.GetLogo(localizationUpdate.LogoURL);
                    localizationDisplayModel.Name = localizationUpdate.PluginName;
                    localizationDisplayModel.Description = localizationUpdate.Description;
                    localizationDisplayModel.Date = localizationUpdate.Date.ToString("yyyy.MM.dd");
                    localizationDisplayModel.CPU = localizationUpdate.CpuArchitecture;
                    // Size is in decimal megabytes, and "{0:0}" rounds to a whole number:
                    // 2,600,000 bytes gives 2.6 and shows as "3 MB", while 400,000 bytes shows as
                    // "0 MB".
                    double sizeInMB = localizationUpdate.FileSize / 1000000.0;
                    string sizeInMBString = String.Format("{0:0}", sizeInMB);
                    localizationDisplayModel.Size = sizeInMBString + " MB";
                    localizationDisplayModel.LocalizationInstallPack = localizationUpdate;
                    localizationUpdateDisplayList.Add(localizationDisplayModel);
                }
            }
            catch (System.Security.SecurityException ex)
            {
                Console.WriteLine(ex.Message);
            }
            // Date is a "yyyy.MM.dd" string, so plain string order matches date order and
            // descending order puts the newest first. Clearing and refilling keeps the same list
            // instance in the field and in the return value.
            var temp = localizationUpdateDisplayList.OrderByDescending(pl => pl.Date).ToList();
            localizationUpdateDisplayList.Clear();
            foreach (var item in temp)
            {
                localizationUpdateDisplayList.Add(item);
            }
            return localizationUpdateDisplayList;
        }
        private CheckForUpdatesLib.Location GetLocation(string sourceServer)
        {
            // When the stored server name is null or not known, this falls back to the first name
            // from GetLocations. If there are no locations at all, the result is null and is
            // passed on as the comparer's Location.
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
