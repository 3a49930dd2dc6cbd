/*
 * Reads registry values, folder paths and machine data when the plugin starts, and stores them in
 * the static settings classes (SHCommonSettings and SHTelemetrySettings) that the rest of the
 * plugin reads. Initilize runs a fixed chain of steps and stops at the first one that reports
 * false. It sets a static flag once the whole chain succeeds, so later calls return at once. Most
 * steps find their data through getSHRegistryKey, which opens a machine-wide key for the current
 * Revit version. That key's MCLanguageRefRegPath value names a sub-key under BelviLix-RS, and the
 * tab check, the language step and the data-folder step all read that sub-key.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Net.NetworkInformation;
using BrabeRex;

namespace AlveVia
{
    /// <summary>
    /// Static only: it keeps no instance state, and every result is written into shared static
    /// settings classes.
    /// </summary>
    public class SHInitilize
    {
        /// <summary>
        /// Set only after every step of Initilize succeeds. A failed run leaves it false, so the
        /// next call repeats the whole chain from the first step, including steps that already ran.
        /// </summary>
        static private bool m_isInit = false;
        /// <summary>
        /// Machine-wide base key. getSHRegistryKey appends a version segment such as "\R2020" to
        /// it, and the cloud and auto-test flags are read from it directly.
        /// </summary>
        static private string m_SHREVRegisteryPath = "Software\\Welvidor Oy\\SHREV";
        /// <summary>
        /// Per-user vendor key, read only for the telemetry opt-in value.
        /// </summary>
        static private string m_WelvidorOyRegisteryPath = "Software\\Welvidor Oy";

        static public bool Initilize()
        {
            // Once a previous call has completed, this returns true without reading anything
            // again.
            if (m_isInit)
                return m_isInit;

            // The tab check comes first. When it fails, initialization stops here and nothing else
            // is loaded.
            if (!SHInitilize.showSHTab())
                return false;

            // Must run before initInstallPath, because that step formats its write-access warning
            // with strings from SHResourceManager.
            if (SHInitilize.initResourceManager() == false)
                return false;

            if (SHInitilize.initLanguage() == false)
                return false;

            if (SHInitilize.initInstallPath() == false)
                return false;

            if (SHInitilize.initDataPath() == false)
                return false;

            if (SHInitilize.initBelviLixData() == false)
                return false;

            if (SHInitilize.initTelemetryInfo()==false)
                return false;

            // The auto-test and cloud steps run unconditionally, and their return values are not
            // checked.
            SHInitilize.initAutoTestFlag();

            initSupportCloudCalculate();

            m_isInit = true;

            return true;
        }
        static public bool initSupportCloudCalculate()
        {
            // Reset to 0 so that the flag stays 0 when the value is absent. A value that is
            // present is unboxed straight to int, which succeeds only for a DWORD value.
            SHCommonSettings.CloudCalculateFlag = 0;
            RegistryKey _OyKey = Registry.LocalMachine.OpenSubKey(m_SHREVRegisteryPath);

            object rSupport = _OyKey.GetValue("SupportCloudCalculate");
            if (rSupport != null)
            {
                SHCommonSettings.CloudCalculateFlag = (int)rSupport;
            }

            return true;
        }
        /// <summary>
        /// Resolves the interface language. The per-user InterfaceLng value under the referenced
        /// BelviLix-RS key wins, and the machine-wide value is the fallback. English is used when
        /// neither exists or when the code is not one of the listed ones.
        /// </summary>
        static private bool initLanguage()
        {
            string language = null;
            string defaultLanguageRegPath = null;
            RegistryKey _registryKey = SHInitilize.getSHRegistryKey();

            if (_registryKey !=null)
            {
                object refPath = _registryKey.GetValue("MCLanguageRefRegPath");

                if (refPath != null)
                {
                    defaultLanguageRegPath = refPath.ToString();
                }

                if (defaultLanguageRegPath != null)
                {
                    string Oy_BelviLix_LRS =
                    "Software\\Welvidor Oy\\BelviLix-RS\\" + defaultLanguageRegPath;
                    RegistryKey _OyKey = Registry.CurrentUser.OpenSubKey(Oy_BelviLix_LRS);

                    if (_OyKey != null)
                    {
                        object rLanguage = _OyKey.GetValue("InterfaceLng");

                        if (rLanguage != null)
                        {
                            language = rLanguage.ToString();
                        }
                    }
                    // The machine hive is read only when the user hive gave no value, so a user
                    // value is never overridden.
                    if(language==null)
                    {
                        RegistryKey _OyKey2 = Registry.LocalMachine.OpenSubKey(Oy_BelviLix_LRS);
                        if (_OyKey2 != null)
                        {
                            object rLanguage = _OyKey2.GetValue("InterfaceLng");

                            if (rLanguage != null)
                            {
                                language = rLanguage.ToString();
                            }
                        }
                    }
                }
                else
                {
                    // Returns without setting any language when the reference value is absent, and
                    // that stops Initilize.
                    return false;
                }

                // English is set first, so a missing or unlisted code such as "9999" leaves
                // English in place.
                SHCommonSettings.CurrentLanguage = Language.ENGLISH;

                if (language != null)
                {
                    // Codes are compared as exact strings. For example, "1539" selects GERMAN,
                    // while " 1539" with a leading space falls through to the English default.
                    if (language == "1512")
                        SHCommonSettings.CurrentLanguage = Language.ENGLISH;
                    else if (language == "1539")
                        SHCommonSettings.CurrentLanguage = Language.GERMAN;
                    else if (language == "1513")
                        SHCommonSettings.CurrentLanguage = Language.DANISH;
                    else if (language == "1515")
                        SHCommonSettings.CurrentLanguage = Language.FINNISH;
                    else if (language == "1528")
                        SHCommonSettings.CurrentLanguage = Language.NORWEGIAN;
                    else if (language == "1516")
                        SHCommonSettings.CurrentLanguage = Language.FRANCAIS;
                    else if (language == "1517")
                        SHCommonSettings.CurrentLanguage = Language.SWEDISH;
                }

                // Runs once CurrentLanguage holds its final value for this call.
                SHCommonSettings.setCurrentLngId();
                return true;
            }

            Debug.Assert(false, "Failed to get SH registry key");
            return false;    
        }

        /// <summary>
        /// Creates the temp and application-data folders for the current host. On Revit it also
        /// records the install folder as the folder of this assembly. It returns false for Revit
        /// 2016 and earlier, for any exception, and for any platform other than Revit or AutoCAD.
        /// </summary>
        static private bool initInstallPath()
        {
            try
            {
                // affix1 starts as the temp root and affix2 as the roaming application-data root.
                // On Revit R2020, for example, they become <temp>SH\Revit\R2020\ and
                // <AppData>\...\SH\Revit\.
                string affix1 = System.IO.Path.GetTempPath() + 
                    "SH\\";
                string specialFolder = 
                    System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                string affix2 = string.Format("{0}\\Welvidor Oy\\SH\\", 
                    specialFolder);
                string datatemp = null;

                if (SHInteractionManager.GetInstance().Platform == PlatformType.Revit)
                {
                    affix1 += "Revit\\";
                    affix2 += "Revit\\";
                    // Relies on the order of the RevitVersion enum, so R2015 and R2016 are
                    // rejected here even though getSHRegistryKey has keys for them.
                    if (SHInteractionManager.GetInstance().RevitVer <= 
                        RevitVersion.R2016)
                        return false;

                    string path = Assembly.GetExecutingAssembly().Location;
                    // Keeps everything up to and including the last backslash, so a location of
                    // C:\X\a.dll gives C:\X\.
                    SHCommonSettings.SHInstallPath = path.Substring(0,
                        path.LastIndexOf("\\") + 1);

                    // RevitVer.ToString() yields the enum member name, for example "R2020", which
                    // becomes the last folder name.
                    affix1 = affix1 + SHInteractionManager.GetInstance().RevitVer.ToString() + "\\";
                    SHCommonSettings.SHTempPath = affix1;
                    try
                    {
                        // The Revit temp folder is deleted and recreated on every initialization
                        // that reaches this point, so nothing stored in it survives a restart of
                        // the plugin.
                        if (Directory.Exists(SHCommonSettings.SHTempPath))
                            Directory.Delete(SHCommonSettings.SHTempPath, true);
                        Directory.CreateDirectory(SHCommonSettings.SHTempPath);
                    }
                    catch (Exception)
                    {
                        // A failure to delete or create the folder shows a localized warning but
                        // does not stop this method, which still goes on to return true.
                        ResourceManager rm = SHCommonSettings.SHResourceManager;
                        string strMessage = string.Format(rm.GetString("Warning_NoWriteAccess"), SHCommonSettings.SHTempPath);
                        MessageBox.Show(strMessage, rm.GetString("UI_WaringTitle"));
                    }

                    // Creates a fixed "4.0" folder and a second folder named after
                    // SHCommonSettings.SHVersion. Only the first is stored in the settings.
                    SHCommonSettings.SHAppDataPath = affix2 + "4.0\\";
                    if(!Directory.Exists(SHCommonSettings.SHAppDataPath))
                        Directory.CreateDirectory(SHCommonSettings.SHAppDataPath);
                    datatemp = affix2 + SHCommonSettings.SHVersion + "\\";
                    if (!Directory.Exists(datatemp))
                        Directory.CreateDirectory(datatemp);


                    return true;
                }
                else if (SHInteractionManager.GetInstance().Platform == PlatformType.AutoCAD)
                {
                    // AutoCAD gets only a temp folder, which is kept if it already exists rather
                    // than wiped. The install and app-data paths are left unset.
                    affix1 += "AutoCAD\\";
                    SHCommonSettings.SHTempPath = affix1;
                    if (!Directory.Exists(SHCommonSettings.SHTempPath))
                    {
                        Directory.CreateDirectory(SHCommonSettings.SHTempPath);
                    }

                    return true;
                }
            }
            catch (Exception)
            {
            }

            return false;
        }

        /// <summary>
        /// Reads four folder values from the SH key and appends a backslash to each one that ends
        /// with neither slash. It then derives the Qmd3d folder from the product folder.
        /// </summary>
        static private bool initDataPath()
        {
            RegistryKey _registryKey = SHInitilize.getSHRegistryKey();

            if (_registryKey != null)
            {
                // A missing value makes ToString throw, and an empty string makes the
                // last-character index throw. Neither exception is caught in this method.
                SHCommonSettings.SHDataProductPath =
                    _registryKey.GetValue("ContentsFolder").ToString();
                if (SHCommonSettings.SHDataProductPath[SHCommonSettings.SHDataProductPath.Length - 1] != '\\' &&
                    SHCommonSettings.SHDataProductPath[SHCommonSettings.SHDataProductPath.Length - 1] != '/')
                {
                    SHCommonSettings.SHDataProductPath += "\\";
                }

                SHCommonSettings.SHDataFamilyTemplatePath =
                    _registryKey.GetValue("TemplatesFolder").ToString();
                if (SHCommonSettings.SHDataFamilyTemplatePath[SHCommonSettings.SHDataFamilyTemplatePath.Length - 1] != '\\' &&
                    SHCommonSettings.SHDataFamilyTemplatePath[SHCommonSettings.SHDataFamilyTemplatePath.Length - 1] != '/')
                {
                    SHCommonSettings.SHDataFamilyTemplatePath += "\\";
                }

                SHCommonSettings.SHConfigurationsPath =
                   _registryKey.GetValue("ConfigurationsFolder").ToString();
                if (SHCommonSettings.SHConfigurationsPath[SHCommonSettings.SHConfigurationsPath.Length - 1] != '\\' &&
                    SHCommonSettings.SHConfigurationsPath[SHCommonSettings.SHConfigurationsPath.Length - 1] != '/')
                {
                    SHCommonSettings.SHConfigurationsPath += "\\";
                }

                SHCommonSettings.SHFamilyRFAPath =
                    _registryKey.GetValue("Rfa3dFolder").ToString();
                if (SHCommonSettings.SHFamilyRFAPath[SHCommonSettings.SHFamilyRFAPath.Length - 1] != '\\' &&
                    SHCommonSettings.SHFamilyRFAPath[SHCommonSettings.SHFamilyRFAPath.Length - 1] != '/')
                {
                    SHCommonSettings.SHFamilyRFAPath += "\\";
                }

                // Applies Directory.GetParent twice to the product folder, which ends with a
                // separator by this point, and appends "\Qmd3d\". If either call returns null, for
                // example at a drive root, FullName throws.
                SHCommonSettings.SHQmd3dPath =
                    System.IO.Directory.GetParent(
                       System.IO.Directory.GetParent(
                           SHCommonSettings.SHDataProductPath).FullName).FullName + "\\Qmd3d\\";

                return true;
            }

            Debug.Assert(false, "Failed to get SH registry key");
            return false;
        }

        static private bool initResourceManager()
        {
            // Assembly.Load throws when the resource assembly cannot be found, and that exception
            // is not caught here.
            Assembly assembly = Assembly.Load("BelviLix.Plugins.SH.Res");
            SHCommonSettings.SHResourceManager = new ResourceManager("BelviLix.Plugins.SH.Res.SHRes", assembly);

            Debug.Assert(SHCommonSettings.SHResourceManager != null, "Can't find BelviLix.Plugins.SH.Res.SHRes.dll!");

            return SHCommonSettings.SHResourceManager != null;
        }

        /// <summary>
        /// Fills the telemetry settings: the opt-in flag from the per-user key, the version string
        /// from the SH key, and a hash of a network interface's physical address.
        /// </summary>
        static private bool initTelemetryInfo()
        {
            //default enabled
            SHTelemetrySettings.sTelemetryFlag = 1;

            RegistryKey _OyKey = Registry.CurrentUser.OpenSubKey(m_WelvidorOyRegisteryPath);
            object telemetry = _OyKey.GetValue("TelemetryEnabled");
            if (telemetry != null)
            {
                // Convert.ToInt32 accepts a DWORD or a numeric string value, unlike the unboxing
                // casts used elsewhere in this class.
                SHTelemetrySettings.sTelemetryFlag = Convert.ToInt32(telemetry);
            }

            RegistryKey _SHRegistryKey = getSHRegistryKey();
            if (_SHRegistryKey != null)
            {
                object version = _SHRegistryKey.GetValue("CurrentVersion");
                if (version != null)
                {
                    // A direct cast, so CurrentVersion must be stored as a string value.
                    SHTelemetrySettings.sVersion =(string)version;
                }
            }
           
            //hash of the first active physical address
            SHTelemetrySettings.sMACHashCode = 0;

            // Interfaces are checked in the order the system reports them. The first one that is
            // up and returns an address sets the hash and ends the loop, so the hash stays 0 when
            // no interface is up.
            NetworkInterface[] networkInterfaces = NetworkInterface.GetAllNetworkInterfaces();
            for (int i =0; i< networkInterfaces.Length; ++i)
            {
                NetworkInterface currentInterface = networkInterfaces[i];
                if (currentInterface.OperationalStatus == OperationalStatus.Up)
                {
                    System.Net.NetworkInformation.PhysicalAddress physicalAddress = currentInterface.GetPhysicalAddress();
                    if (physicalAddress != null)
                    {
                        SHTelemetrySettings.sMACHashCode = physicalAddress.GetHashCode();
                        break;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Leaves SHAutoTestFlag unchanged when the value is absent, whereas the cloud flag is
        /// reset to 0 first. A present value must be a DWORD for the unboxing cast.
        /// </summary>
        static private bool initAutoTestFlag()
        {
            RegistryKey _OyKey = Registry.LocalMachine.OpenSubKey(m_SHREVRegisteryPath);

            object ClientAuto_Flag = _OyKey.GetValue("S&HAutoTestFlag");
            if (ClientAuto_Flag != null)
            {
                SHCommonSettings.SHAutoTestFlag = (int) ClientAuto_Flag;
            }

            return true;
        }

        /// <summary>
        /// Stores LocalDataFolder with a backslash always appended, so "C:\Data" becomes
        /// "C:\Data\". Returns false when the key or the value is absent, and that stops Initilize.
        /// </summary>
        static private bool initBelviLixData()
        {
            RegistryKey _registryKey = SHInitilize.getBelviLixRegistryKey();
            if (_registryKey !=null)
            {
                object rLocalDataFolder = _registryKey.GetValue("LocalDataFolder");
                if (rLocalDataFolder != null)
                {
                    SHCommonSettings.BelviLixDataPath = rLocalDataFolder.ToString()+ "\\";
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Opens the per-Revit-version key under HKLM, for example "Software\Welvidor
        /// Oy\SHREV\R2020". Returns null for unlisted Revit versions and always returns null on
        /// AutoCAD, which makes the steps that depend on this key fail there.
        /// </summary>
        static private RegistryKey getSHRegistryKey()
        {
            RegistryKey _registryKey = null;
            
            if (SHInteractionManager.GetInstance().Platform == PlatformType.Revit)
            {
                String _SHRegKeyPath;
                // Each listed version maps to a sub-key with the same name as its enum member. Any
                // other version returns before a key is opened.
                if(SHInteractionManager.GetInstance().RevitVer == RevitVersion.R2015 )
                {
                    _SHRegKeyPath = m_SHREVRegisteryPath + "\\R2015";
                }
                else if(SHInteractionManager.GetInstance().RevitVer == RevitVersion.R2016)
                {
                    _SHRegKeyPath = m_SHREVRegisteryPath + "\\R2016";
                }
                else if(SHInteractionManager.GetInstance().RevitVer == RevitVersion.R2017)
                {
                    _SHRegKeyPath = m_SHREVRegisteryPath + "\\R2017";
                }
                else if(SHInteractionManager.GetInstance().RevitVer == RevitVersion.R2018)
                {
                    _SHRegKeyPath = m_SHREVRegisteryPath + "\\R2018";
                }
                else if(SHInteractionManager.GetInstance().RevitVer == RevitVersion.R2019)
                {
                    _SHRegKeyPath = m_SHREVRegisteryPath + "\\R2019";
                }
                else if(SHInteractionManager.GetInstance().RevitVer == RevitVersion.R2020)
                {
                    _SHRegKeyPath = m_SHREVRegisteryPath + "\\R2020";
                }
                else if(SHInteractionManager.GetInstance().RevitVer == RevitVersion.R2021)
                {
                    _SHRegKeyPath = m_SHREVRegisteryPath + "\\R2021";
                }
                else if(SHInteractionManager.GetInstance().RevitVer == RevitVersion.R2022)
                {
                    _SHRegKeyPath = m_SHREVRegisteryPath + "\\R2022";
                }
                else if(SHInteractionManager.GetInstance().RevitVer == RevitVersion.R2023)
                {
                    _SHRegKeyPath = m_SHREVRegisteryPath + "\\R2023";
                }
                else if(SHInteractionManager.GetInstance().RevitVer == RevitVersion.R2024)
                {
                    _SHRegKeyPath = m_SHREVRegisteryPath + "\\R2024";
                }
                else
                {
                    return null;
                }
                // OpenSubKey opens the key read-only and returns null when the version key does
                // not exist. Callers treat that the same way as an unsupported version.
                _registryKey = Registry.LocalMachine.OpenSubKey(_SHRegKeyPath);

            }
            else if (SHInteractionManager.GetInstance().Platform == PlatformType.AutoCAD)
            {
            }

            return _registryKey;
        }

        /// <summary>
        /// Opens the machine-wide key named by MCLanguageRefRegPath under "BelviLix-RS". Returns
        /// null when the reference value or that key is absent.
        /// </summary>
        static private RegistryKey getBelviLixRegistryKey()
        {
            RegistryKey _registryKey = SHInitilize.getSHRegistryKey();
            
            if (_registryKey != null)
            {
                string defaultLanguageRegPath = null;
                object refPath = _registryKey.GetValue("MCLanguageRefRegPath");

                if (refPath != null)
                {
                    defaultLanguageRegPath = refPath.ToString();
                }

                if (defaultLanguageRegPath != null)
                {
                    string Oy_BelviLix_LRS =
                    "Software\\Welvidor Oy\\BelviLix-RS\\" + defaultLanguageRegPath;
                    // Only the machine hive is read here, unlike initLanguage and showSHTab, so a
                    // per-user copy of this key is ignored.
                    return  Registry.LocalMachine.OpenSubKey(Oy_BelviLix_LRS);

                }

                return null;
            }

            Debug.Assert(false, "Failed to get SH registry key");
            return null;   
        }

        /// <summary>
        /// Decides whether initialization proceeds at all. It returns true only when the referenced
        /// per-user key holds a userPreferences DWORD with bit value 32 set. For example, 97 (0x61)
        /// passes and 65 (0x41) does not. A missing key or value returns false, with no
        /// machine-wide fallback.
        /// </summary>
        static private bool showSHTab()
        {
            RegistryKey _registryKey = SHInitilize.getSHRegistryKey();

            if (_registryKey != null)
            {
                string defaultLanguageRegPath = null;
                object _refPath = _registryKey.GetValue("MCLanguageRefRegPath");

                if (_refPath != null)
                {
                    defaultLanguageRegPath = _refPath.ToString();
                }

                if (defaultLanguageRegPath != null)
                {
                    string Oy_BelviLix_LRS =
                    "Software\\Welvidor Oy\\BelviLix-RS\\" + defaultLanguageRegPath;
                    RegistryKey _OyKey = Registry.CurrentUser.OpenSubKey(Oy_BelviLix_LRS);

                    if (_OyKey != null)
                    {
                        object userPreferences = _OyKey.GetValue("userPreferences");

                        if (userPreferences != null)
                        {
                            if (((int)userPreferences & 32) != 0)
                                return true;
                            else
                                return false;
                        }
                    }
                }

                return false;
            }

            Debug.Assert(false, "Failed to get SH registry key");
            return false;
        }

        /// <summary>
        /// Copies srcPath into aimPath recursively and overwrites files of the same name. Each
        /// entry that Directory.Exists reports as a folder is copied by a recursive call. A failure
        /// inside a subfolder is swallowed by that recursive call, so the parent loop moves on to
        /// its next entry and a partial copy can remain.
        /// </summary>
        static private void CopyDir(string srcPath, string aimPath)
        {
            try
            {
                // 检查目标目录是否以目录分割符结束，如果不是则添加之
                if (aimPath[aimPath.Length - 1] != System.IO.Path.DirectorySeparatorChar)
                    aimPath += System.IO.Path.DirectorySeparatorChar;
                // 判断目标目录是否存在，如果不存在则新建之
                if (!System.IO.Directory.Exists(aimPath))
                    System.IO.Directory.CreateDirectory(aimPath);
                // 得到源目录的文件列表，该列表包含源文件夹下的文件名和文件夹名
                string[] fileList = System.IO.Directory.GetFileSystemEntries(srcPath);
                // 遍历所有的文件和目录
                foreach (string file in fileList)
                {
                    // 先当作目录处理如果存在这个目录就递归Copy该目录下面的文件
                    if (System.IO.Directory.Exists(file))
                        CopyDir(file, aimPath + System.IO.Path.GetFileName(file));
                    // 否则直接Copy文件
                    else
                        System.IO.File.Copy(file, aimPath + System.IO.Path.GetFileName(file), true);
                }
            }
            catch (Exception)
            {
            }
        }

    }
}
