/*
 * Builds the list of install packs offered for update. A caller first sets the program name and
 * loads the locations, then calls CheckBelviLixUpdates. That method picks a server location from
 * the stored settings, configures an InstallPackCompare with the program, its version and the used
 * disciplines, and runs the comparison. Each updated or new pack it reports becomes a
 * LocalizationDisplayModel with a logo, a formatted date and a size in megabytes. The combined
 * list is published in BelviLixAvailableDisplayList, with updated packs first.
 */
using CheckForUpdates.Utils;
using CheckForUpdatesLib;
using System.Linq;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Security;

namespace CheckForUpdates.Models
{
    public class BelviLixUpdates
    {
        private LocationReader locationReader;
        private SettingsStorage settingsStorage;
        private InstallPackCompare installPackCompareBatches;
        private IList<InstallPack> belviLixUpdateList;
        private IList<InstallPack> belviLixAvailableList;
        /// <summary>
        /// Rebuilt on each check that gets far enough: entries from updated packs, with IsReplace
        /// true, come first, then new packs sorted newest first.
        /// </summary>
        public List<LocalizationDisplayModel> BelviLixAvailableDisplayList { get; set; }

        public BelviLixUpdates()
        {
            this.settingsStorage = new SettingsStorage();
            this.locationReader = new LocationReader();
        }

        /// <summary>
        /// Must run before CheckBelviLixUpdates, which reads the program name and the locations
        /// loaded here.
        /// </summary>
        public void SetProgramAndReadLocations(string programName)
        {
            this.locationReader.Program = programName;
            this.locationReader.ReadLocations();
        }
       
        /// <summary>
        /// Precondition: SetProgramAndReadLocations has run. Only a SecurityException is caught;
        /// its message goes to the console. If it is thrown before the public list is reassigned,
        /// the list keeps its earlier contents, which are null before the first success. Other
        /// exceptions reach the caller.
        /// </summary>
        public void CheckBelviLixUpdates()
        {
            string sourceServer = this.settingsStorage.SourceServer;
            Location tempLocation = GetLocation(sourceServer);
            this.installPackCompareBatches = new InstallPackCompare();
            this.installPackCompareBatches.Location = tempLocation;
            this.installPackCompareBatches.SelectedProgram = this.locationReader.Program;
            // The version source depends on the program: "mcrev" combines two values kept in the
            // application properties, "mcbrx" asks McBrx, and every other name, including an
            // unknown one, falls through to McAca.
            if (this.locationReader.Program == "mcrev")
            {
                var mcrevVersion = (string)Application.Current.Properties["McrevVersion"];
                var revitVersion = (string)Application.Current.Properties["RevitVersion"];
                this.installPackCompareBatches.SelectedProgramVersion = McRev.GetVersion(mcrevVersion, revitVersion);
            }
            else if (this.locationReader.Program == "mcbrx")
            {
                this.installPackCompareBatches.SelectedProgramVersion = McBrx.GetVersion();
            }
            else
            {
                this.installPackCompareBatches.SelectedProgramVersion = McAca.GetVersion();
            }
            this.installPackCompareBatches.Disciplines = settingsStorage.UsedDisciplines();

            try
            {
                this.installPackCompareBatches.CheckBelviLixUpdates();
                this.belviLixAvailableList = this.installPackCompareBatches.AvailableUpdates;
                List<LocalizationDisplayModel> tempBelviLixAvailableDisplayList = new List<LocalizationDisplayModel>();
                
                foreach (InstallPack batch in this.belviLixAvailableList)
                {
                    LocalizationDisplayModel tempPluginPayLoad = new LocalizationDisplayModel();
                    tempPluginPayLoad.LocalizationIcon = LogoLoaderWCI.GetLogo(batch.LogoURL);
                    tempPluginPayLoad.Name = batch.PluginName;
                    tempPluginPayLoad.Description = batch.Description;
                    tempPluginPayLoad.Date = batch.Date.ToString("yyyy.MM.dd");
                    tempPluginPayLoad.CPU = batch.CpuArchitecture;
                    // Converts bytes to decimal megabytes, rounded to whole units by the "0"
                    // format: 2,600,000 bytes gives 2.6 and shows "3 MB", while 400,000 bytes
                    // shows "0 MB".
                    double d = (double)((batch.FileSize) / 1000000.0);
                    string s = string.Format("{0:0}", d);
                    tempPluginPayLoad.Size = s + " MB";
                    tempPluginPayLoad.LocalizationInstallPack = batch;
                    tempBelviLixAvailableDisplayList.Add(tempPluginPayLoad);
                }
                // The public list is replaced rather than appended to, so repeated checks do not
                // accumulate entries.
                this.BelviLixAvailableDisplayList = new List<LocalizationDisplayModel>();
                this.belviLixUpdateList = this.installPackCompareBatches.UpdatedUpdates;
                foreach (InstallPack batch in this.belviLixUpdateList)
                {
                    LocalizationDisplayModel tempPluginPayLoad = new LocalizationDisplayModel();
                    tempPluginPayLoad.LocalizationIcon = LogoLoaderWCI.GetLogo(batch.LogoURL);
                    tempPluginPayLoad.Name = batch.PluginName;
                    tempPluginPayLoad.Description = batch.Description;
                    tempPluginPayLoad.Date = batch.Date.ToString("yyyy.MM.dd");
                    tempPluginPayLoad.CPU = batch.CpuArchitecture;
                    double d = (double)((batch.FileSize) / 1000000.0);
                    string s = string.Format("{0:0}", d);
                    tempPluginPayLoad.Size = s + " MB";
                    tempPluginPayLoad.LocalizationInstallPack = batch;
                    tempPluginPayLoad.IsReplace = true;
                    this.BelviLixAvailableDisplayList.Add(tempPluginPayLoad);
                }
                // Dates are compared as the yyyy.MM.dd strings built above; the year comes first
                // and every part is zero-padded, so text order matches time order and "2021.03.05"
                // sorts before "2020.12.31".
                foreach (var item in tempBelviLixAvailableDisplayList.OrderByDescending(pl => pl.Date).ToList())
                {
                    item.IsReplace = false;
                    this.BelviLixAvailableDisplayList.Add(item);
                }
            }
            catch (SecurityException ex)
            {
                Console.WriteLine(ex.Message);
                return;
            }
        }

        /// <summary>
        /// Falls back to the first listed location when the configured server name has no match. It
        /// returns null when that name is unknown and no locations were read, and the null is
        /// handed on to the comparer.
        /// </summary>
        private Location GetLocation(string sourceServer)
        {
            Location location = this.locationReader.GetLocation(sourceServer);
            if (location == null)
            {
                List<string> locations = this.locationReader.GetLocations();
                if (locations.Count > 0)
                {
                    location = this.locationReader.GetLocation(locations[0]);
                }
            }
            return location;
        }
    }
}
