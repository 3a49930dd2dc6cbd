/*
 * Decides whether a cloud tab may be shown in the ribbon by reading the BelviLix preferences
 * stored for the current user in the registry. The constructor turns the add-in file name into a
 * full path for the given platform version. ShowCloudTab proceeds only if MCCRevitUtils reports
 * BelviLix as loaded. It then tries up to three registry key names, checks the stored version and
 * returns one bit of the stored preference value. On any missing data or error it returns true.
 */
using System;
using Microsoft.Win32;

namespace DalneNex.Connect.Revit
{
    public class BelviLixChecker
    {
        private string appName;
        private string platformVersion;
        private string belviLixAddInFile = "BelviLix.addin";

        public BelviLixChecker(string platformVersion, string appName)
        {
            this.appName = appName;
            this.platformVersion = platformVersion;
            // For platformVersion "2019" this yields
            // <CommonApplicationData>\Autodesk\Revit\Addins\2019\BelviLix.addin, replacing the
            // bare file name set by the field initializer.
            belviLixAddInFile = string.Format("{0}\\{1}\\{2}\\{3}\\{4}\\{5}", Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Autodesk", "Revit", "Addins", this.platformVersion, belviLixAddInFile);
        }

        /// <summary>
        /// Checks the value of Updates/Launches LockOut MC Cloud tab in BelviLix Platform application preferences from the registry,
        /// which is the setting to block MC Cloud tab showing in ribbon. Returns if MC Cloud tab can be showing or not.
        /// </summary>
        public bool ShowCloudTab()
        {
            bool showtab = true;
            try
            {
                if (MCCRevitUtils.IsBelviLixLoaded(platformVersion))
                {
                    // Key names are tried in the order version+1, version, version-1, so "2019"
                    // tries 2020_r2019, then 2019_r2019, then 2018_r2019. A non-numeric
                    // platformVersion makes Convert.ToInt32 throw, which the catch turns into the
                    // default true.
                    RegistryKey currentUserKey = Registry.CurrentUser.OpenSubKey(string.Format("{0}{1}_r{2}", "SOFTWARE\\Welvidor Oy\\BelviLix-RS\\", (Convert.ToInt32(platformVersion) + 1).ToString(), platformVersion));
                    if (currentUserKey == null)
                    {
                        currentUserKey = Registry.CurrentUser.OpenSubKey(string.Format("{0}{1}_r{2}", "SOFTWARE\\Welvidor Oy\\BelviLix-RS\\", platformVersion, platformVersion));
                        if (currentUserKey == null)
                        {
                            currentUserKey = Registry.CurrentUser.OpenSubKey(string.Format("{0}{1}_r{2}", "SOFTWARE\\Welvidor Oy\\BelviLix-RS\\", (Convert.ToInt32(platformVersion) - 1).ToString(), platformVersion));
                        }
                    }
                    if (currentUserKey != null)
                    {
                        Object regVersion = currentUserKey.GetValue("CurrentVersion");
                        // The preference value is read from "userPreferences" and, if that is
                        // absent, from "DalneNexSupport".
                        Object regValue = currentUserKey.GetValue("userPreferences");
                        if (regValue == null)
                        {
                            regValue = currentUserKey.GetValue("DalneNexSupport");
                        }
                        if (regVersion != null)
                        {
                            int revitVersion = 0;
                            int.TryParse(platformVersion, out revitVersion);
                            // A platformVersion that does not parse leaves revitVersion at 0, so
                            // the tab stays shown.
                            if (revitVersion > 2016)
                            {
                                string belvilixVersion = Convert.ToString(regVersion);
                                int year = 0;
                                // Substring(0, 4) throws for a version string shorter than four
                                // characters. A string whose first four characters are not a
                                // number leaves year at 0.
                                int.TryParse(belvilixVersion.Substring(0, 4), out year);
                                if (year >= 2017 && belvilixVersion.ToUpper().Contains("UR") && regValue != null)
                                {
                                    int regValue2 = Convert.ToInt32(regValue);
                                    // A zero or negative preference keeps the default of true.
                                    if (regValue2 > 0)
                                    {
                                        // Bit 8 has the value 256, so 256 or 257 gives true and
                                        // 255 gives false.
                                        showtab = IsBitSet(regValue2, 8);
                                    }
                                }
                            }
                        }
                    }
                }    
            }
            catch (Exception e)
            {
                // Any exception is passed to the shared error handler, and true is returned.
                Common.ErrorUtils.HandleError(e);
            }
            return showtab;
        }

        private bool IsBitSet(int value, int pos)
        {
            return (value & (1 << pos)) != 0;
        }
    }
}
