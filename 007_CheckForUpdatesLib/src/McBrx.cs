/*
 * Reads settings of an installed application from one registry subkey name that every method here
 * shares. The two path lookups try the current user's key first and fall back to the machine key
 * when the user value is missing or blank. IsInstalled and GetVersion read only CurrentVersion in
 * the machine key. Missing keys or values give null or an empty string.
 */
using System;
using Microsoft.Win32;

namespace CheckForUpdatesLib
{
    public static class McBrx
    {
        /// <summary>
        /// Return ProductDataBases path from registry.
        /// </summary>
        /// <returns>The contents of the ProductDataBases registry value, null if not found.</returns>
        public static String FindProductDataBasesPath()
        {
            // HKEY_CURRENT_USER
            String keyUser = @"Software\Welvidor Oy\BelviLix for BricsCAD";
            RegistryKey cuRoot = Registry.CurrentUser;
            RegistryKey cuRegKey = cuRoot.OpenSubKey(keyUser);
            // Stays null unless a value is found; a user value of only whitespace trims to empty
            // and triggers the machine lookup.
            String pdbs = null;
            if (cuRegKey != null)
            {
                String pdb = (String)cuRegKey.GetValue("ProductDataBases");
                if (pdb != null)
                {
                    pdbs = pdb.Trim();
                }
                cuRegKey.Close();
            }
           
            // The machine value is returned even when it trims to empty, so callers can get
            // String.Empty as well as null.
            if (pdbs == null || pdbs.Equals(String.Empty))
            {
                // HKEY_LOCAL_MACHINE
                String keyMachine = @"SOFTWARE\Welvidor Oy\BelviLix for BricsCAD";
                RegistryKey lmRoot = Registry.LocalMachine;
                RegistryKey lmRegKey = lmRoot.OpenSubKey(keyMachine);
                if (lmRegKey != null)
                {
                    String pdb = (String)lmRegKey.GetValue("ProductDataBases");
                    if (pdb != null)
                    {
                        pdbs = pdb.Trim();
                    }
                    lmRegKey.Close();
                }
                lmRoot.Close();
            }
            cuRoot.Close();
            return pdbs;
        }

        /// <summary>
        /// Find BelviLix for BricsCAD's 2D Symbols path from registry.
        /// </summary>
        /// <returns>2D Symbols path String from registry.</returns>
        public static String Find2DSymbolsPath()
        {
            // HKEY_CURRENT_USER
           String keyUser = @"Software\Welvidor Oy\BelviLix for BricsCAD";
            RegistryKey cuRoot = Registry.CurrentUser;
            RegistryKey cuRegKey = cuRoot.OpenSubKey(keyUser);
            // Unlike the data base path, a blank value here leaves symbolPath null, so the machine
            // key is tried.
            String symbolPath = null;
            if (cuRegKey != null)
            {
                String dataPath = (String)cuRegKey.GetValue("LocalDataFolder");
                if (dataPath != null)
                {
                    dataPath = dataPath.Trim();
                    if (!dataPath.Equals(String.Empty))
                    {
                        // A separator is added only when missing: D:\Data and D:\Data\ both give
                        // D:\Data\2DSymbols.
                        if (!dataPath.EndsWith("\\"))
                        {
                            dataPath += "\\";
                        }
                        symbolPath = dataPath + "2DSymbols";
                    }
                }
                cuRegKey.Close();
            } 
            
            if (symbolPath == null)
            {
                // HKEY_LOCAL_MACHINE
                String keyMachine = @"SOFTWARE\Welvidor Oy\BelviLix for BricsCAD";
                RegistryKey lmRoot = Registry.LocalMachine;
                RegistryKey lmRegKey = lmRoot.OpenSubKey(keyMachine);
                if (lmRegKey != null)
                {
                    String dataPath = (String)lmRegKey.GetValue("LocalDataFolder");
                    if (dataPath != null)
                    {
                        dataPath = dataPath.Trim();
                        if (!dataPath.Equals(String.Empty))
                        {
                            if (!dataPath.EndsWith("\\"))
                            {
                                dataPath += "\\";
                            }
                            // The machine folder gets the same trimming and separator handling;
                            // null is returned when neither key has a usable value.
                            symbolPath = dataPath + "2DSymbols";
                        }
                    }
                    lmRegKey.Close();
                } 
                lmRoot.Close();
            }
            cuRoot.Close();
            return symbolPath;
        }

        // Find out if BelviLix for BricsCAD is installed. A 2012 version counts only if it is the compatible 2012.11 port.
        public static Boolean IsInstalled()
        {
            // Requires a CurrentVersion value in the machine key; the user key is not consulted.
            Boolean installed = false;
            
            String key = @"SOFTWARE\Welvidor Oy\BelviLix for BricsCAD";
            RegistryKey lmRoot = Registry.LocalMachine;
            RegistryKey lmRegKey = lmRoot.OpenSubKey(key);
            
            if (lmRegKey != null)
            {
                // The value is cast to String, so it must be stored as a string value.
                String value = (String)lmRegKey.GetValue("CurrentVersion");
                if (value != null)
                {
                    // Check that the available version is a compatible port
                    if (Convert.ToInt32( value.Substring( 0, 4 ) ) == 2012)
                    { 
                        value = value.Trim();
                        if (value.Equals("2012.11"))
                        {
                            installed = true;
                        }
                    }
                    else
                    {
                        installed = true;
                    }
                }
                lmRegKey.Close();
            }
            lmRoot.Close();
            return installed;
        }

        public static String GetVersion()
        {
            // Returns String.Empty rather than null when the key or the CurrentVersion value is
            // missing; the value is not trimmed.
            String version = String.Empty;

            String key = @"SOFTWARE\Welvidor Oy\BelviLix for BricsCAD";
            RegistryKey lmRoot = Registry.LocalMachine;
            RegistryKey lmRegKey = lmRoot.OpenSubKey(key);
            if (lmRegKey != null)
            {
                version = (String)lmRegKey.GetValue("CurrentVersion");
                if (version == null)
                {
                    version = String.Empty;
                }
                lmRegKey.Close();
            }
            lmRoot.Close();
            return version;
        }

    }
}
