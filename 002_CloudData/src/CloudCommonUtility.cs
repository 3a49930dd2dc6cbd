/*
 * Holds process-wide settings for the cloud data layer and turns ids into file locations under
 * SHServerDataPath. Shared files live under PublicData, per-user folders under UserData, and model
 * files are found through a model-id map. Helpers without an id argument read the current thread's
 * Name, which should be "ModelId=<id>" or "UserId=<id>", so a worker thread must be named before
 * it calls them. SHServerDataPath must be set first, and for model lookups so must the map passed
 * to SetModelIdToModelDataPath; until then most helpers return null or build paths on an empty
 * prefix. The XML classes give the on-disk shape of the model and user path lists and of each
 * user's SH.config.
 */
using System;
using System.IO;
using System.Collections.Generic;
using BrabeRex;
using System.Xml;
using System.Xml.Serialization;
using System.Globalization;
using System.Threading;
using System.Resources;

namespace CloudData
{
    /// <summary>
    /// Every member is static, so all threads and callers share one copy of each setting and map.
    /// </summary>
    public class CloudCommonSettings
    {
        static public string SHModelVersion = "5.0";
        /// <summary>
        /// Culture names that ConvertCultureInfoToLanguage compares exactly and setCurrentCulture
        /// passes to CultureInfo; InitUserConfig and XMLCheckMaterial.ConvertToLandId also produce
        /// or test these values.
        /// </summary>
        static public string LngEn = "en";
        static public string LngZhCN = "zh-CN";
        static public string LngDe = "de";
        static public string LngFr = "fr";
        static public string LngRu = "ru";

        /// <summary>
        /// Prefixes of the thread Name read by the parameterless path helpers; the id is the text
        /// after the first '=', so a thread named "ModelId=42" gives "42" from Split('=')[1].
        /// </summary>
        static public string ModelThreadName = "ModelId=";
        static public string UserThreadName = "UserId=";
        
        /// <summary>
        /// Manufacturer lookups used by GetQPDNameByManufacturer and GetQSTLNameByManufacturer;
        /// they start null, and those lookups return null until the dictionaries are assigned.
        /// </summary>
        static public Dictionary<string, SHManufacturer> ManuCodeToManufacturerData = null;
        static public Dictionary<string, string> LocalManufacturerToCode = null;
        static public Dictionary<string, string> SteelManuCodeToQSTLName = null;
        static public Dictionary<string, string> SteelManuCodeToName = null;
        /// <summary>
        /// Root of all server data, concatenated with no separator added, so it must end with a
        /// backslash: with "D:\SH\", SHInstallPath gives "D:\SH\PublicData\".
        /// </summary>
        static public string SHServerDataPath = null;
        static public string SHTempPath = null;
        /// <summary>
        /// Starts equal to GBSteelCode; these codes are stored and compared as they are, for
        /// example as CurrentSteelStd by InitUserConfig.
        /// </summary>
        static public string CurrentSteelStandard = "100D05F76A15436BB94433EE933B87";
        static public string GBSteelCode = "100D05F76A15436BB94433EE933B87";
        static public string ENSteelCode = "E3C6C9323185485D94B0490A3F543C";
        /// <summary>
        /// Extensions appended by the SH*FullName helpers, dot included, so callers pass bare file
        /// names.
        /// </summary>
        static public string QSTLEXT = ".qstl";
	    static public string QSHEXT = ".qsh";
	    static public string QPDEXT = ".qpd";
        static public string QLGEXT = ".qlg";
        static public string DistanceName = "Distance";
        static public string NormalName = "Normal";

        /// <summary>
        /// The check-config Serialize methods read this before writing, so it must be assigned
        /// before they are called.
        /// </summary>
        static public System.Resources.ResourceManager SHResourceManager = null;
        static public List<string> ManuCodeAuthorized = null;

        /// <summary>
        /// Chains UserUniqueId into GetUserData, so the thread-name rules of UserDataPath() decide
        /// whose config is read.
        /// </summary>
        public static object CurrentUserData()
        {
            string userId = UserUniqueId();
            return GetUserData(userId);
        }

        /// <summary>
        /// Returns the loaded CloudUserConfig typed as object, or null when no config file exists
        /// in that user's folder; the file name comes from CloudUserConfig.FileName, the same name
        /// Serialize writes.
        /// </summary>
        public static object GetUserData(string userId)
        {
            string userConfigFileName = string.Format("{0}\\{1}", UserDataPath(userId), CloudUserConfig.FileName());
            CloudUserConfig config = null;

            if (File.Exists(userConfigFileName))
            {
                config = CloudUserConfig.Deserialize(userConfigFileName);
            }
            return config;
        }

        // 安装路径
        public static string SHInstallPath()
        {
            // Shared data root, SHServerDataPath plus "PublicData\"; the ddq files, Products,
            // Qmd3d and the *.pathcfg files all build on it.
            string path = string.Format("{0}PublicData\\", SHServerDataPath);
            return path;
        }

        // product 产品文件所在的目录
        public static string SHDataProductPath()
        {
            // The SH*FullName helpers rebuild this same Products string inline instead of calling
            // here, so a change to the folder name must be made in both places.
            string shInstallPath = SHInstallPath();
            string path = string.Format("{0}Products\\", shInstallPath);
            return path;
        }

        public static string SHQmd3dPath()
        {
            string shInstallPath = SHInstallPath();
            string path = string.Format("{0}Qmd3d\\", shInstallPath);
            return path;
        }

        public static string ModelDataPath(string modelId)
        {
            // Map values are relative to SHServerDataPath and are appended directly, so root
            // "D:\SH\" and value "A\B\m.json" give "D:\SH\A\B\m.json". Returns null when the map
            // is unset, the id is null or the id is not in the map.
            string modelFullPath = null;

            if (ModelIdToModelDataPath != null && modelId != null &&
                ModelIdToModelDataPath.ContainsKey(modelId))
            {
                modelFullPath = SHServerDataPath + ModelIdToModelDataPath[modelId];
            }

            return modelFullPath;
        }
	
        public static string ModelTempDataPath(string modelId)
        {
            // A null model path comes back as null without touching the disk.
            string modelDataPath = ModelDataPath(modelId);
            if (modelDataPath == null)
            {
                return null;
            }

            // The temp copy sits beside the model file with ".json" replaced by ".tmp", so
            // "A\B\m.json" becomes "A\B\m.tmp"; Replace changes every occurrence, not only the
            // extension.
            string tempDataPath = modelDataPath.Replace(".json", ".tmp");
            // If temp file not exist, copy model data file to temp file.
            if (!File.Exists(tempDataPath) && File.Exists(modelDataPath))
            {
                // Reached only when the temp file is absent, so an existing temp file is left
                // unchanged and returned.
                File.Copy(modelDataPath, tempDataPath, true);
            }
            // Returned even when neither file exists, so callers must check existence themselves.
            return tempDataPath;
        }

        //pathname = Model folder pathname + "\\SH.lodcfg"
        public static string SHHistoryMaterialConfigFileName()
        {
            // Needs a named thread; only a "ModelId=" name yields a path, and any other name
            // returns null.
            string modelId = Thread.CurrentThread.Name;
            string modelIndex = null;
            if (modelId.Contains(ModelThreadName))
            {
                modelIndex = modelId.Split('=')[1];
            }
            if (modelIndex != null)
            {
                string modelPath = ModelDataPath(modelIndex);
                
                // The config sits in the model file's own folder, so "A\B\m.json" gives
                // "A\B\SH.lodcfg".
                String destDir = Path.GetDirectoryName(modelPath) + "\\";
                
                return String.Format("{0}SH.lodcfg", destDir);
            }
            return null;
        }

        public static string UserDataPath(string userId)
        {
            string userDataPath = null;

            // Resolves to "<root>UserData\<id>\" only when that folder already exists; a null id
            // or an absent folder gives null, which the config-name helpers then format as an
            // empty prefix.
            if (userId != null)
            {
                string tempDataPath = SHServerDataPath + "UserData\\" + userId + "\\";
                if (Directory.Exists(tempDataPath))
                {
                    userDataPath = tempDataPath;
                }
            }
            return userDataPath;
        }

        public static string UserDataPath()
        {
            string userId = Thread.CurrentThread.Name;
            string userIndex = null;
            string modelIndex = null;

            // Model threads are checked first, so a name holding both prefixes counts as a model
            // thread; a name with neither prefix returns null.
            if (userId.Contains(ModelThreadName))
            {
                modelIndex = userId.Split('=')[1];
            }
            else if (userId.Contains(UserThreadName))
            {
                userIndex = userId.Split('=')[1];
            }

            if (modelIndex != null)
            {
                // A model's user folder is the parent of the folder holding the model file, so
                // "X\A\B\m.json" gives "X\A\"; unlike UserDataPath(userId), the folder's existence
                // is not checked.
                DirectoryInfo info = new DirectoryInfo(Path.GetDirectoryName(CloudCommonSettings.ModelDataPath(modelIndex)));
                return info.Parent.FullName + "\\";
            }
            else if (userIndex != null)
            {
                return UserDataPath(userIndex);
            }
            return null;
        }

        public static string UserUniqueId()
        {
            // The id is the last folder name of the resolved user path: for a user thread, the id
            // in the thread name; for a model thread, the name of the model folder's parent.
            string userPath = UserDataPath();
            if (userPath != null)
            {
                DirectoryInfo info = new DirectoryInfo(userPath);
                return info.Name;
            }
            return null;
        }

        public static string GetUserId(string modelId)
        {
            string userId = null;

            if (modelId != null)
            {
                // Same folder rule as UserDataPath(): for "X\A\B\m.json" the user id is "A".
                DirectoryInfo info = new DirectoryInfo(Path.GetDirectoryName(ModelDataPath(modelId)));
                userId = info.Parent.Name;
            }
            return userId;
        }

        public static string ModelTempPath(string modelId)
        {
            string modelDataPath = ModelDataPath(modelId);
            string split = "\\";
            // The per-model temp folder is a subfolder named after the model id beside the model
            // file, so "X\A\m.json" with id "7" gives "X\A\7\"; it is not created here.
            return Path.GetDirectoryName(modelDataPath) + split + modelId + split;
        }

        // 返回模型文件所在的目录
        public static string ModelTempPath()
        {
            string modelId = Thread.CurrentThread.Name;
            string modelIndex = null;
            string userPath = null;
            if (modelId.Contains(ModelThreadName))
            {
                modelIndex = modelId.Split('=')[1];
            }

            // Model threads get the per-model folder; any other thread falls back to the user's
            // "Temp\" subfolder, such as "X\A\Temp\", or null when no user folder resolves.
            if (modelIndex != null)
            {
                return ModelTempPath(modelIndex);
            }
            else
            {
                if (userPath == null)
                {
                    userPath = UserDataPath();
                    if (userPath != null)
                    {
                        return string.Format("{0}Temp\\", userPath);
                    }
                }
            }
            return null;
        }
       
        /// <summary>
        /// The four ddq helpers name fixed files in the shared root and differ only in the file
        /// name.
        /// </summary>
        public static string MagiqpdDdqFullName()
        {
            string ddqPathName = string.Format("{0}Magiqpd.ddq", SHInstallPath());
            return ddqPathName;
        }

        public static string SHPluginDdqFullName()
        {
            string ddqPathName = string.Format("{0}SHPlugin.ddq", SHInstallPath());
            return ddqPathName;
        }

        public static string MagiqlgDdqFullName()
        {
            string ddqPathName = string.Format("{0}Magiqlg.ddq", SHInstallPath());
            return ddqPathName;
        }

        public static string SHSteelDdqFullName()
        {
            string ddqPathName = string.Format("{0}SHSteel.ddq", SHInstallPath());
            return ddqPathName;
        }

        /// <summary>
        /// Callers pass the name without extension: "abc" gives
        /// "&lt;root&gt;PublicData\Products\abc.qpd". The QSH, QLG and QSTL helpers follow the same
        /// pattern with their own extension.
        /// </summary>
        public static string SHQPDFullName(string qpdFileName)
        {
            string productDataPath = string.Format("{0}Products\\", SHInstallPath());

            string qpdPathName = string.Format("{0}{1}{2}", productDataPath, qpdFileName, QPDEXT);
            return qpdPathName;
        }

        public static string SHQSHFullName(string qpdFileName)
        {
            string productDataPath = string.Format("{0}Products\\", SHInstallPath());

            string qpdPathName = string.Format("{0}{1}{2}", productDataPath, qpdFileName, QSHEXT);
            return qpdPathName;
        }

        public static string SHQLGFullName(string qpdFileName)
        {
            string productDataPath = string.Format("{0}Products\\", SHInstallPath());

            string qpdPathName = string.Format("{0}{1}{2}", productDataPath, qpdFileName, QLGEXT);
            return qpdPathName;
        }

        public static string SHQSTLFullName(string qstlFileName)
        {
            string productDataPath = string.Format("{0}Products\\", SHInstallPath());

            string qstlPathName = string.Format("{0}{1}{2}", productDataPath, qstlFileName, QSTLEXT);
            return qstlPathName;
        }

        /// <summary>
        /// Per-user config names are built on the user folder resolved from the thread name;
        /// SHMaterialConfigFileName takes the id instead. When no folder resolves, the null prefix
        /// formats as empty and only the bare file name comes back.
        /// </summary>
        public static string SHBomConfigFileName()
        {
            string path = string.Format("{0}SH.bomcfg", UserDataPath());
            return path;
        }

        public static string SHMaterialConfigFileName(string userId)
        {
            string path = string.Format("{0}SH.dencfg", UserDataPath(userId));
            return path;
        }

        public static string SHPListConfigFileName()
        {
            string path = string.Format("{0}SH.plistcfg", UserDataPath());
            return path;
        }

        /// <summary>
        /// This is the file CloudUserConfig reads and writes; its Serialize builds the same path
        /// inline rather than calling here.
        /// </summary>
        public static string SHConfigFileName()
        {
            string path = string.Format("{0}SH.config", UserDataPath());
            return path;
        }

        public static string GetQPDNameByManufacturer(string manuCode)
        {
            // Null when the map is unset or the code is not in it; otherwise the manufacturer
            // entry's FileName.
            if (ManuCodeToManufacturerData != null && ManuCodeToManufacturerData.ContainsKey(manuCode))
            {
                return ManuCodeToManufacturerData[manuCode].FileName;
            }
            return null;
        }

        /// <summary>
        /// Same lookup against the steel map.
        /// </summary>
        public static string GetQSTLNameByManufacturer(string manuCode)
        {
            if (SteelManuCodeToQSTLName != null && SteelManuCodeToQSTLName.ContainsKey(manuCode))
            {
                return SteelManuCodeToQSTLName[manuCode];
            }
            return null; 
        }
        public static void setCurrentCulture(string curLngId)
        {
            // Changes only the calling thread's UI culture, which CurrentLanguage reads back;
            // other threads keep their own. The id must be a culture name CultureInfo accepts,
            // such as the Lng* values.
            System.Threading.Thread.CurrentThread.CurrentUICulture = new CultureInfo(curLngId);
        }
        public static Language CurrentLanguage()
        {
            return ConvertCultureInfoToLanguage(System.Threading.Thread.CurrentThread.CurrentUICulture.Name);
        }

        public static Language ConvertCultureInfoToLanguage(string culInfoName)
        {
            // Matching is exact and case-sensitive against the Lng* names; anything else,
            // including "en-US" or "zh-TW", falls through to English.
            Language language = Language.Language_English;
            if (culInfoName == LngZhCN)
            {
                language = Language.Language_Chinese;
            }
            else if (culInfoName == LngDe)
            {
                language = Language.Language_German;
            }
            else if (culInfoName == LngFr)
            {
                language = Language.Language_French;
            }
            else if (culInfoName == LngRu)
            {
                language = Language.Language_Russian;
            }

            return language;
        }

        static NumberFormatInfo m_dotNumFormat = null;

        public static NumberFormatInfo dotDecimalSeparator()
        {
            // Built once and then shared. Only CurrencyDecimalSeparator is set explicitly; a new
            // NumberFormatInfo is invariant, so its number decimal separator is already ".". The
            // instance is not read-only, so a caller that changes it changes it for every later
            // caller.
            if (m_dotNumFormat == null)
            {
                m_dotNumFormat = new NumberFormatInfo();
                m_dotNumFormat.CurrencyDecimalSeparator = ".";
            }
            return m_dotNumFormat;
        }

        /// <summary>
        /// Overwrites both ref arguments with fixed values; whatever the caller passed in is
        /// ignored.
        /// </summary>
        public static void GetLibXLNameKey(ref string libxlName, ref string libxlKey)
        {
            libxlName = "Example Licensee";
            libxlKey = "<LIBXL_LICENSE_KEY>";
        }

        public static void SaveModelPaths()
        {
            XMLModelPath aModelPath;
            // Copies the model map into XML entries in dictionary enumeration order and writes
            // them to shModel.pathcfg in the shared root; with no map set, an empty list is
            // written.
            XMLModelPaths modelPaths = new XMLModelPaths();

            if (ModelIdToModelDataPath != null)
            {
                foreach (KeyValuePair<string, string> pair in ModelIdToModelDataPath)
                {
                    aModelPath = new XMLModelPath();
                    aModelPath.ModelId = pair.Key;
                    aModelPath.ModelPath = pair.Value;

                    modelPaths.ModelPaths.Add(aModelPath);
                }
            }
            XMLModelPaths.Serialize(modelPaths);
        }

        public static void SaveUserPaths()
        {
        }

        /// <summary>
        /// Maps each model id to a path relative to SHServerDataPath. SetModelIdToModelDataPath
        /// stores the caller's dictionary itself, so later changes on either side are shared, and
        /// that same object is the lock for Add and Remove.
        /// </summary>
        static Dictionary<string, string> ModelIdToModelDataPath = null;

        public static void SetModelIdToModelDataPath(Dictionary<string, string> strModelDataPath)
        {
            ModelIdToModelDataPath = strModelDataPath;
        }

        public static void AddModelIdToModelDataPath(string modelId, string modelPath)
        {
            // Until a map is set, adds are dropped without notice.
            if (ModelIdToModelDataPath != null)
            {
                bool lockTaken = false;
                try
                {
                    // The ref lockTaken form of Enter ensures Exit runs only if the lock was actually
                    // taken. Adding an id that is already present is ignored, so the first path
                    // wins.
                    System.Threading.Monitor.Enter(ModelIdToModelDataPath, ref lockTaken);
                    if (!ModelIdToModelDataPath.ContainsKey(modelId))
                    {
                        ModelIdToModelDataPath.Add(modelId, modelPath);
                    }
                }
                finally
                {
                    if (lockTaken)
                    {
                        System.Threading.Monitor.Exit(ModelIdToModelDataPath);
                    }
                }
            }
        }

        public static void RemoveModelIdToModelDataPath(string modelId)
        {
            // An id that is not present is ignored; the lock is the same dictionary object Add
            // uses, so the two cannot interleave.
            if (ModelIdToModelDataPath != null)
            {
                bool lockTaken = false;
                try
                {
                    System.Threading.Monitor.Enter(ModelIdToModelDataPath, ref lockTaken);
                    if (ModelIdToModelDataPath.ContainsKey(modelId))
                    {
                        ModelIdToModelDataPath.Remove(modelId);
                    }
                }
                finally
                {
                    if (lockTaken)
                    {
                        System.Threading.Monitor.Exit(ModelIdToModelDataPath);
                    }
                }
            }
        }
    }

    /// <summary>
    /// One entry of shModel.pathcfg; it serializes as a ModelPath element with ModelId and
    /// ModelPath attributes, inside a ModelPaths element under the Models root.
    /// </summary>
    public class XMLModelPath
    {
        /// <summary>
        /// XmlSerializer needs this public parameterless constructor to create entries while
        /// reading.
        /// </summary>
        public XMLModelPath()
        {

        }

        [XmlAttribute(AttributeName = "ModelId")]
        public string ModelId { get; set; }

        [XmlAttribute(AttributeName = "ModelPath")]
        public string ModelPath { get; set; }
    }

    [XmlRoot("Models")]
    public partial class XMLModelPaths
    {
        private List<XMLModelPath> mModelPaths;

        public XMLModelPaths()
        {
            mModelPaths = new List<XMLModelPath>();
        }

        [XmlArray("ModelPaths")]
        [XmlArrayItem("ModelPath")]
        public List<XMLModelPath> ModelPaths
        {
            get
            {
                return mModelPaths;
            }
            set
            { 
                mModelPaths = value;
            }
        }

        /// <summary>
        /// Deserialize, Serialize and FilePath each rebuild the same shModel.pathcfg path from
        /// their own format string, so renaming the file means changing all three.
        /// </summary>
        public static XMLModelPaths Deserialize()
        {
            string settingPath = string.Format("{0}shModel.pathcfg", CloudCommonSettings.SHInstallPath());
            return XMLModelPaths.Deserialize(settingPath);
        }

        public static bool Serialize(XMLModelPaths config)
        {
            string settingPath = string.Format("{0}shModel.pathcfg", CloudCommonSettings.SHInstallPath());
            return XMLModelPaths.Serialize(config, settingPath);
        }

        public static string FilePath()
        {
            return string.Format("{0}shModel.pathcfg", CloudCommonSettings.SHInstallPath());
        }
    }

    /// <summary>
    /// Same shape as XMLModelPath, for users, stored under a Users root in shUser.pathcfg.
    /// </summary>
    public class XMLUserPath
    {
        public XMLUserPath()
        {

        }

        [XmlAttribute(AttributeName = "UserId")]
        public string UserId { get; set; }

        [XmlAttribute(AttributeName = "UserPath")]
        public string UserPath { get; set; }
    }

    [XmlRoot("Users")]
    public partial class XMLUserPaths
    {
        private List<XMLUserPath> mUserPaths;

        public XMLUserPaths()
        {
            mUserPaths = new List<XMLUserPath>();
        }

        [XmlArrayItem("UserPath")]
        [XmlArray("UserPaths")]
        public List<XMLUserPath> UserPaths
        {
            get
            {
                return mUserPaths;
            }
            set
            {
                mUserPaths = value;
            }
        }

        /// <summary>
        /// As with the model list, the shUser.pathcfg format string appears in Deserialize,
        /// Serialize and FilePath and must stay identical in all three.
        /// </summary>
        public static XMLUserPaths Deserialize()
        {
            string settingPath = string.Format("{0}shUser.pathcfg", CloudCommonSettings.SHInstallPath());
            return XMLUserPaths.Deserialize(settingPath);
        }

        public static bool Serialize(XMLUserPaths config)
        {
            string settingPath = string.Format("{0}shUser.pathcfg", CloudCommonSettings.SHInstallPath());
            return XMLUserPaths.Serialize(config, settingPath);
        }

        public static string FilePath()
        {
            return string.Format("{0}shUser.pathcfg", CloudCommonSettings.SHInstallPath());
        }
    }

    public class XMLSetting
    {
        /// <summary>
        /// The two-argument constructor is for code; XmlSerializer uses the empty one.
        /// </summary>
        public XMLSetting(string name, string value)
        {
            this.Name = name;
            this.Value = value;
        }

        public XMLSetting()
        {

        }

        [XmlAttribute(AttributeName = "Name")]
        public string Name { get; set; }

        [XmlAttribute(AttributeName = "Value")]
        public string Value { get; set; }
    }

    [XmlRoot("Settings")]
    public class XMLSettings
    {
        private List<XMLSetting> mList;

        public XMLSettings()
        {
            mList = new List<XMLSetting>();
        }

        /// <summary>
        /// XmlElement on a list writes each item as a Setting element directly under the Settings
        /// root, with no wrapper element, unlike the XmlArray lists above.
        /// </summary>
        [XmlElement(ElementName = "Setting")]
        public List<XMLSetting> SettingList
        {
            get
            {
                return mList;
            }
            set
            {
                mList = value;
            }
        }
    }

    [XmlRoot("Settings")]
    public partial class CloudUserConfig
    {
        private string mCurrentLngId;
        private string mCurrentSteelStd;
        private int mCurrentCheckCode;
        private string mCurrentCheckMaterial;
        private bool mSeismicCalculate;
        private string mCloudTokenID;
        private string mConcreteGrade;
        private int mBlotGrade;
        private int mWeldQuality;

        /// <summary>
        /// These values also fill any element absent from a loaded SH.config, because XmlSerializer
        /// runs this constructor and then sets only the elements it finds: English, no steel
        /// standard or check material, check code 4, seismic on, concrete "C20", BlotGrade and
        /// WeldQuality 2.
        /// </summary>
        public CloudUserConfig()
        {
            mCurrentLngId = CloudCommonSettings.LngEn;
            mCurrentSteelStd = null;
            mCurrentCheckCode = 4;
            mCurrentCheckMaterial = null;
            mSeismicCalculate = true;
            mCloudTokenID = null;
            CloudUserName = null;
            mConcreteGrade = "C20";
            mBlotGrade = 2;
            mWeldQuality = 2;
        }

        [XmlElement(ElementName = "CurrentLngId")]
        public string CurrentLngId
        {
            get
            {
                return mCurrentLngId;
            }
            set
            {
                mCurrentLngId = value;
            }
        }

        [XmlElement(ElementName = "CurrentSteelStd")]
        public string CurrentSteelStd
        {
            get
            {
                return mCurrentSteelStd;
            }
            set
            {
                mCurrentSteelStd = value;
            }
        }

        [XmlElement(ElementName = "CurrentCheckCode")]
        public int CurrentCheckCode
        {
            get
            {
                return mCurrentCheckCode;
            }
            set
            {
                mCurrentCheckCode = value;
            }
        }

        [XmlElement(ElementName = "CurrentCheckMaterial")]
        public string CurrentCheckMaterial
        {
            get
            {
                return mCurrentCheckMaterial;
            }
            set
            {
                mCurrentCheckMaterial = value;
            }
        }

        [XmlElement(ElementName = "SeismicCalculate")]
        public bool SeismicCalculate
        {
            get
            {
                return mSeismicCalculate;
            }
            set
            {
                mSeismicCalculate = value;
            }
        }

        [XmlElement(ElementName = "CloudTokenID")]
        public string CloudTokenID
        {
            get
            {
                return mCloudTokenID;
            }
            set
            {
                mCloudTokenID = value;
            }
        }

        /// <summary>
        /// A public field rather than a property with a backing field, but XmlSerializer still
        /// writes it as an element.
        /// </summary>
        [XmlElement(ElementName = "CloudUserName")]
        public string CloudUserName;

        [XmlElement(ElementName = "ConcreteGrade")]
        public string ConcreteGrade
        {
            get
            {
                return mConcreteGrade;
            }
            set
            {
                mConcreteGrade = value;
            }
        }

        [XmlElement(ElementName = "BlotGrade")]
        public int BlotGrade
        {
            get
            {
                return mBlotGrade;
            }
            set
            {
                mBlotGrade = value;
            }
        }

        [XmlElement(ElementName = "WeldQuality")]
        public int WeldQuality
        {
            get
            {
                return mWeldQuality;
            }
            set
            {
                mWeldQuality = value;
            }
        }

        public static CloudUserConfig Deserialize()
        {
            // Reads SH.config from the folder UserDataPath() resolves for the current thread, so
            // it must run on a named user or model thread.
            string settingPath = CloudCommonSettings.SHConfigFileName();
            return CloudUserConfig.Deserialize(settingPath);
        }

        public static bool Serialize(CloudUserConfig config)
        {
            // Writes to the same location Deserialize reads, but builds the path inline instead of
            // through SHConfigFileName.
            string settingPath = string.Format("{0}SH.config", CloudCommonSettings.UserDataPath());
            return CloudUserConfig.Serialize(config, settingPath);
        }

        public static CloudUserConfig InitUserConfig(string landId)
        {
            CloudUserConfig cloudUserConfig = new CloudUserConfig();
            cloudUserConfig.CurrentLngId = landId;
            // zh-CN gets the GB steel code with Q235; every other language id, null included, gets
            // the EN code with S235JR. Concrete grade is C20 either way, the given id is stored as
            // is, and all other fields keep the constructor defaults.
            if (landId == CloudCommonSettings.LngZhCN)
            {
                string steelStandard = CloudCommonSettings.GBSteelCode;
                cloudUserConfig.CurrentSteelStd = steelStandard;

                cloudUserConfig.CurrentCheckMaterial = "Q235";
                cloudUserConfig.ConcreteGrade = "C20";
            }
            else
            {
                 string steelStandard =CloudCommonSettings.ENSteelCode;
                 cloudUserConfig.CurrentSteelStd = steelStandard;

                 cloudUserConfig.CurrentCheckMaterial = "S235JR";
                 cloudUserConfig.ConcreteGrade = "C20";
            }

            return cloudUserConfig;
        }

        public static string FileName()
        {
            // Bare name that GetUserData joins to a user folder; it matches the literal used by
            // SHConfigFileName and Serialize.
            return "SH.config";
        }
    }
}
