/*
 * Holds the plugin's process-wide settings in public static fields: language and culture, report
 * precision, install and data folder paths, file extensions, manufacturer lookup tables and cloud
 * login state. Many small helpers join those folder fields with fixed file names or extensions to
 * build full paths, so the folder fields must be assigned before any helper is called. Choosing a
 * language goes in a set order: set CurrentLanguage, call setCurrentLngId to derive CurrentLngId
 * and the default check material, then call setCurrentCulture, and later restoreOldCulture. The
 * same file holds plain data holders for section, mechanical, material, steel and load values,
 * plus shared parameter-key strings.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Resources;

namespace BrabeRex
{
    /// <summary>
    /// Every member is static, so all callers in the process share one copy of each value; a change
    /// made anywhere is seen everywhere, with no locking.
    /// </summary>
    public class SHCommonSettings
    {
        public static int SHAutoTestFlag = 0;
        public static string SHVersion = "6.0";                                     //插件版本号
        public static string SHModelVersion = "5.0";                                  //模型版本号
        public static Language CurrentLanguage = Language.LNGENGLISH;
        public static string CurrentLngId = "en";
        public static string LngEn = "en";
        public static string LngZhCN = "zh-CN";
        public static string LngDe = "de";
        public static string LngFr = "fr";
        public static string LngRu = "ru";
        public static string LngES = "es";
        public static string LngIT = "it";

        /// <summary>
        /// Integer settings read as decimal-place counts by their users; nothing in this class
        /// checks their range.
        /// </summary>
        public static int MMPrecInBom = 1;
        public static int MPrecInBom = 3;
        public static int MMPrecInUI = 1;
        public static int OtherPrecInBom = 1;
        public static int WEIKgPrecInBom = 3;
        public static bool IsOriginalRootInfo = false;
        public static double CaptureDistToBeam = 1000;
        public static double CaptureDistToCol = 1000;
        public static double RootPlaneOffset = 500;
        public static int CloudCalculateFlag = 0;
        /// <summary>
        /// Maps CurrentLanguage to a culture id and picks a default check material in the same
        /// step, so changing the language here also overwrites any material chosen earlier. The
        /// returned string is the updated CurrentLngId, and setCurrentCulture builds its
        /// CultureInfo from that id.
        /// </summary>
        public static string setCurrentLngId()
        {
            // Each known language sets both CurrentLngId and CurrentCheckMaterial; the order of
            // the two assignments inside a case does not matter. For example, LNGCHINESE gives
            // "zh-CN" and "Q235", and LNGRUSSIAN gives "ru" and "CT3-3".
            switch (CurrentLanguage)
            {
                case Language.LNGENGLISH:
                    CurrentLngId = LngEn;
                    SHCommonSettings.CurrentCheckMaterial = "S235JR";
                    break;
                case Language.LNGCHINESE:
                    CurrentLngId = LngZhCN;
                    SHCommonSettings.CurrentCheckMaterial = "Q235";
                    break;
                case Language.LNGGERMANY:
                    CurrentLngId = LngDe;
                    SHCommonSettings.CurrentCheckMaterial = "S235JR";
                    break;
                case Language.LNGFRENCH:
                    CurrentLngId = LngFr;
                    SHCommonSettings.CurrentCheckMaterial = "S235JR";
                    break;
                case Language.LNGRUSSIAN:
                    CurrentCheckMaterial = "CT3-3";
                    CurrentLngId = LngRu;
                    break;
                case Language.LNGSPANISH:
                    CurrentCheckMaterial = "S235JR";
                    CurrentLngId = LngES;
                    break;
                case Language.LNGITALIAN:
                    CurrentCheckMaterial = "S235JR";
                    CurrentLngId = LngIT;
                    break;
                // An unlisted language only resets the material to "Q235" and leaves CurrentLngId
                // at whatever value it had before, so the returned id may belong to an earlier
                // language.
                default:
                    SHCommonSettings.CurrentCheckMaterial = "Q235";
                    break;
            }
            return CurrentLngId;
        }//end func

        /// <summary>
        /// Initial value before setCurrentLngId first runs; setCurrentLngId overwrites it on every
        /// call.
        /// </summary>
        public static string CurrentCheckMaterial = "Q235";                 //当前进度减荷验算材料选择
        public static int CurrentCheckCode = 4;                             //当前减荷验算设计条款规范选择
        public static bool SeismicCalculate = true;                         //是否进行抗震计算
        public static bool ConnectCloud = false;                             //是否联网,跟管线云端浏览那边同步，是那边登陆成功还是失败
        public static string CloudTokenID=null;                             //云端临时口令
        public static string CloudUserID = null;                             //云端用户ID
        public static string CloudUserName = null;                             //云端用户名
        /// <summary>
        /// Joins SHInstallPath and the file name with no separator, so SHInstallPath must already
        /// end with a path separator: "D:\SH\" gives "D:\SH\Magiqpd.ddq". If SHInstallPath is still
        /// null, string.Format puts an empty string in its place and the result is the bare file
        /// name.
        /// </summary>
        public static string MagiqpdDdqFullName()
        {
            return string.Format( "{0}Magiqpd.ddq" , SHInstallPath );
        }//end func
        public static string SHPluginDdqFullName()
        {
            return string.Format("{0}SHPlugin.ddq", SHInstallPath);
        }//end func
        public static string MagiqlgDdqFullName()
        {
            return string.Format( "{0}Magiqlg.ddq" , SHInstallPath );
        }//end func
        public static string SHSteelDdqFullName()
        {
            return string.Format("{0}SHSteel.ddq", SHInstallPath);
        }//end func
        /// <summary>
        /// Builds product-folder path + name + ".qpd"; the caller passes the name without its
        /// extension, and SHDataProductPath must end with a separator.
        /// </summary>
        public static string SHQPDFullName(string qpdFileName)
        {
            return string.Format("{0}{1}{2}", SHDataProductPath, qpdFileName, QPDEXT);
        }//end func
        public static string SHQSHFullName(string qpdFileName)
        {
            return string.Format("{0}{1}{2}", SHDataProductPath, qpdFileName, QSHEXT);
        }//end func
        public static string SHQLGProductFullName(string qpdFileName)
        {
            return string.Format("{0}{1}{2}", SHDataProductPath, qpdFileName, QLGEXT);
        }//end func
        /// <summary>
        /// Unlike SHQLGProductFullName, this variant puts the .qlg file in SHTempPath rather than
        /// the product data folder, so the same name can resolve to two different files.
        /// </summary>
        public static string SHQLGFullName(string qpdFileName)
        {
            return string.Format("{0}{1}{2}", SHTempPath, qpdFileName, QLGEXT);
        }//end func
        public static string SHQSTLFullName(string qstlFileName)
        {
            return string.Format("{0}{1}{2}", SHDataProductPath, qstlFileName, QSTLEXT);
        }//end func

        /// <summary>
        /// Each config helper below comes as a pair, a main file and an "_bak" copy with the same
        /// extension, all in SHConfigurationsPath, which must end with a separator.
        /// </summary>
        public static string SHBomConfigFileName()
        {
            return string.Format("{0}SH.bomcfg", SHConfigurationsPath);
        }//end func

        public static string SHBomConfigBakFileName()
        {
            return string.Format("{0}SH_bak.bomcfg", SHConfigurationsPath);
        }//end func
        public static string SHDensitylConfigFileName()
        {
            return string.Format("{0}SH.dencfg", SHConfigurationsPath);
        }//end func

        public static string SHDensitylConfigBakFileName()
        {
            return string.Format("{0}SH_bak.dencfg", SHConfigurationsPath);
        }//end func
        public static string SHElectricalUnitConfigFileName()
        {
            return string.Format("{0}SH.eleunitcfg", SHConfigurationsPath);
        }//end func

        public static string SHElectricalUnitConfigBakFileName()
        {
            return string.Format("{0}SH_bak.eleunitcfg", SHConfigurationsPath);
        }//end func
        public static string SHDuctThicknessConfigFileName()
        {
            return string.Format("{0}SH.ductthickcfg", SHConfigurationsPath);
        }//end func

        public static string SHDuctThicknessConfigBakFileName()
        {
            return string.Format("{0}SH_bak.ductthickcfg", SHConfigurationsPath);
        }//end func
        public static string SHPListConfigFileName()
        {
            return string.Format("{0}SH.plistcfg", SHConfigurationsPath);
        }//end func

        public static string SHPListConfigBakFileName()
        {
            return string.Format("{0}SH_bak.plistcfg", SHConfigurationsPath);
        }//end func
        public static string SHConfigFileName()
        {
            return string.Format("{0}SH.config", SHConfigurationsPath);
        }//end func

        public static string SHConfigBakFileName()
        {
            return string.Format("{0}SH_bak.config", SHConfigurationsPath);
        }//end func
        /// <summary>
        /// Only the clamp config has no matching "_bak" name helper.
        /// </summary>
        public static string SHClampConfigFileName()
        {
            return string.Format("{0}SH.clampcfg", SHConfigurationsPath);
        }//end func

        public static double MaxClampDistToCrossArm = 100.0;                //卡箍到横担列表中中梁最大距离
        public static double LenForNoSegRootRange = 300.0;                      //根段合并时的管节长度范围

        public static bool SupportUploadCloud = false;                          //如果联网登陆成功以后，一次安装过程中就都固定的上传云端，知道重启管线，重新登陆以后,新项目上传至云端让厂家协同设计

        /// <summary>
        /// These lookup tables start as null and are filled elsewhere; the lookup helpers below
        /// treat null as "not loaded" and return null instead of throwing.
        /// </summary>
        public static Dictionary<string, SHManufacturer> ManuCodeToManufacturerData = null;              //BelviLix管线库厂商列表
        public static Dictionary<string, string> LocalManufacturerToCode =null;                          //本地厂商列表
        public static Dictionary<string, string> SteelManuCodeToQSTLName = null;                         //钢材厂商码到qstl文件名的对应
        /// <summary>
        /// Returns the FileName of the manufacturer entry for manuCode, or null when the table is
        /// unset or has no such key; callers must handle null before passing the result on to
        /// SHQPDFullName.
        /// </summary>
        public static string GetQPDNameByManufacturer( string manuCode )
        {
            if (ManuCodeToManufacturerData != null && ManuCodeToManufacturerData.ContainsKey(manuCode))
            {
                return ManuCodeToManufacturerData[manuCode].FileName;
            }
            return null;
        }//end func
        /// <summary>
        /// Same pattern for steel: returns the .qstl name for manuCode, or null when the table is
        /// unset or the code is not present.
        /// </summary>
        public static string GetQSTLNameByManufacturer(string manuCode)
        {
            if (SteelManuCodeToQSTLName != null && SteelManuCodeToQSTLName.ContainsKey(manuCode))
                return SteelManuCodeToQSTLName[manuCode];
            return null;
        }//end func

        public static Dictionary<string, string> SteelManuCodeToName = null;

        /// <summary>
        /// Folder roots used by the path helpers; all are null until set, and most helpers append
        /// file names straight after them.
        /// </summary>
        public static string SHInstallPath = null;
        public static string SHDataProductPath = null;
        public static string SHDataFamilyTemplatePath = null;
        public static string SHConfigurationsDataPath = null;
        public static string SHConfigurationsPath = null;
        public static string SHFamilyRFAPath = null;
        public static string SHAppDataPath = null;
        public static string SHQmd3dPath = null;
        public static string SHTempPath = null;

        /// <summary>
        /// CurrentSteelStandard starts with the same value as GBSteelCode; ENSteelCode holds the
        /// other value it can be compared with.
        /// </summary>
        public static string CurrentSteelStandard = "100D05F76A15436BB94433EE933B87";
        public static string GBSteelCode = "100D05F76A15436BB94433EE933B87";
        public static string ENSteelCode = "E3C6C9323185485D94B0490A3F543C";
        /// <summary>
        /// Extensions keep their leading dot, so the path helpers append them directly after the
        /// bare file name.
        /// </summary>
        public static string QSTLEXT = ".qstl";
        public static string QSHEXT = ".qsh";
        public static string QPDEXT = ".qpd";
        public static string QLGEXT = ".qlg";

        public static string DistanceName = "Distance";
        public static string NormalName = "Normal";
        public static string RootDirection = "RootDirection";

        /// <summary>
        /// Shared resource manager, null until assigned; code reading localized strings through it
        /// needs setCurrentCulture to have run for the chosen language to apply.
        /// </summary>
        public static ResourceManager SHResourceManager = null;

        public static bool CanChangeManuSpec = true;                            //用户是否可以更改厂家规格，为true的时候为是
        public static bool SHUpdateAuto = false;
        public static bool SHContinuouslyInstall = false;                       //卡箍、吊杆连续安装
        public static bool EnableTruncatePipe = false;                          //删除支架时可截断管道
        public static bool InsulationCanBeIgnored = false;                      //支架放置时保温可以忽略干涉
        public static bool InstallClampsAutomatically = true;                          //安装时自动创建锚杆
        public static bool IsConvertingFamily = false;                          //正在转换族文件
        public static bool PickAssemblySHWhole = true;                          //挑选部件一定需要选择SH整体部件           
        /// <summary>
        /// Null means no authorization result is held; a non-null list holds the authorized
        /// manufacturer codes.
        /// </summary>
        public static List<string> ManuCodeAuthorized = null;                   //用于厂家授权管线认证，当管线认证通过时不为null，返回厂家的代码list
        public static bool IsLogIn = false;                                     //判断是否已经登陆BelviLix在线数据库
        public static string BelviLixDataPath = null;
        //get Help document Path
        public static string SHHelpDocumentFullPath()
        {
            // Built from SHDataProductPath, so that field must be set first; Directory.GetParent
            // throws on a null path.
            string documentFullPath;
            // Two GetParent steps climb from the product data folder to a shared root, and a
            // Documents folder under it holds the help files.
            string documentPath = Directory.GetParent(Directory.GetParent(SHDataProductPath).FullName) + @"\Documents\";
            // Only Chinese picks the CHS guide; every other language, including German or Russian,
            // falls back to the English guide.
            if (CurrentLanguage == Language.LNGCHINESE)
            {
                documentFullPath = documentPath + "BelviLix SH for Revit User Guide_CHS.chm";
            }
            else
            {
                documentFullPath = documentPath + "BelviLix SH for Revit User Guide_EN.chm";
            }
            // Returns null when the chosen guide is missing, so callers must check before opening
            // it; there is no fallback from CHS to EN.
            if (!File.Exists(documentFullPath))
            {
                return null;
            }
            return documentFullPath;
        }//end func


        /// <summary>
        /// Holds the UI culture that was active before setCurrentCulture swapped it, so
        /// restoreOldCulture can put it back.
        /// </summary>
        private static System.Globalization.CultureInfo m_oldCulture = null;
        /// <summary>
        /// Changes only the calling thread's UI culture, built from CurrentLngId, so
        /// setCurrentLngId should run first. Calling this twice before restoring replaces the saved
        /// culture with the already-changed one, and the first culture is then lost.
        /// </summary>
        public static void setCurrentCulture()
        {
            m_oldCulture = System.Threading.Thread.CurrentThread.CurrentUICulture;
            // The CultureInfo constructor throws if CurrentLngId is not a culture name it knows;
            // all the ids set by setCurrentLngId are standard names.
            System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(CurrentLngId);
        }//end func

        /// <summary>
        /// Does nothing if setCurrentCulture was never called. It does not clear m_oldCulture, so a
        /// second call restores the same culture again.
        /// </summary>
        public static void restoreOldCulture()
        {
            if (m_oldCulture != null)
            {
                System.Threading.Thread.CurrentThread.CurrentUICulture = m_oldCulture;
            }
        }//end func

        /// <summary>
        /// Created on first use and then shared by every caller of dotDecimalSeparator.
        /// </summary>
        private static System.Globalization.NumberFormatInfo m_dotNumFormat = null;
        /// <summary>
        /// Returns one shared NumberFormatInfo; because every caller gets the same object, changing
        /// it changes number parsing for all of them.
        /// </summary>
        public static System.Globalization.NumberFormatInfo dotDecimalSeparator()
        {
            // The null check creates the object only once; it has no lock, so two threads arriving
            // together may each create one, and the last assignment wins.
            if (m_dotNumFormat == null)
            {
                m_dotNumFormat = new System.Globalization.NumberFormatInfo();
                m_dotNumFormat.CurrencyDecimalSeparator = ".";
            }
            return m_dotNumFormat;
        }//end func

        /// <summary>
        /// Climbs the same two GetParent levels as SHHelpDocumentFullPath and appends a Design
        /// folder with a trailing separator, so file names can be joined straight onto it.
        /// </summary>
        public static string SHDataDesignPath()
        {
            return Directory.GetParent(Directory.GetParent(SHDataProductPath).FullName)+ @"\Design\";
        }
    }//end class

    /// <summary>
    /// Fixed key strings under which support design conditions are stored and read; both sides must
    /// use these exact strings.
    /// </summary>
    public class SHConditionKey //管线支架设计参数
    {
        public static string SYTEMTYPEKEY = "SystemType";
        public static string SYTEMSHAPETYPEKEY = "SystemShapeType";
        public static string SYSTEMDIRTYPEKEY = "SystemDirType";
        public static string MEPCOUNTKEY = "MEPCount";
        public static string LAYERSKEY = "LayerNum";
        public static string INSTALLMODEKEY = "InstallMode";
        public static string WITHINSULATIONKEY = "WithInsulation";
        public static string RODNUMBERKEY = "RodNum";
        public static string CONNECTTYPE = "ConnectType";
        public static string CROSSARMMATID = "CrossArmMat";
        public static string SUSPENDERMATID = "SuspenderMat";
        public static string PrivateFlag = "PrivateFlag";
        public static string FunctionSupportFlag = "FunctionSupportFlag";
        public static string SupportSeismic = "SupportSeismic";
        public static string IsContainSubPart = "IsContainSubPart";
        public static string IsInstalledToSteel = "IsInstalledToSteel";
        public static string PERLAYERMEPCOUNTKEY = "PerLayerMEPCount";
        public static string FAMILYPRODUCTCODEKEY = "FamilyProductCodeAll";
        public static string RootCountKEY = "RootCount";
        public static string AUTOINTEGRATEMODEKEY = "AUTOINTEGRATEMODE";
        public static string USAGEFLAGKEY = "UsageFlag";
        public static string WIDTHKEY = "width";
        public static string HEIGHTKEY = "height";
        public static string THICKNESSKEY = "thickness";
        public static string SPACEKEY = "space";
        public static string WEIGHTKEY = "weight";
        public static string DNKEY = "dn";
        public static string OuterDiaKey = "outerdia";
        public static string CURRENTKEY = "current";
        public static string INSUTHICKKEY = "insuthickness";
        public static string LongSideKEY = "longside";
    }
    //管线类型、部件保温类型、介质类型
    public class TemplateNames
    {
        /// <summary>
        /// Key strings for the material groups of pipes, ducts, insulation, piping systems and
        /// electrical items.
        /// </summary>
        public static string PipeTypes = "PipeMaterialKey";
        public static string PipeInsulations = "PipeInsulationMaterialKey";
        public static string PipingSystems = "PipeMediumMaterialKey";
        public static string DuctTypes = "DuctMaterialKey";
        public static string DuctInsulations = "DuctInsulationMaterialKey";
        public static string Electrical = "Electrical";
    }
    /// <summary>
    /// A material's name, unique id and density; the parameterless constructor gives empty strings
    /// and density 0 instead of nulls.
    /// </summary>
    public class MaterialProperty
    {
        string m_MaterialName;
        string m_MaterialID;
        double m_Density;
        public MaterialProperty(string Name, string UniqueID, double Density)
        {
            m_MaterialName = Name;
            m_MaterialID = UniqueID;
            m_Density = Density;
        }
        /// <summary>
        /// Empty-string defaults let callers compare or concatenate the values without null checks.
        /// </summary>
        public MaterialProperty()
        {
            m_MaterialName = m_MaterialID = "";
            m_Density = 0;
        }
        public string Name { get { return m_MaterialName; } set { m_MaterialName = value; } }
        public string UniqueID { get { return m_MaterialID; } set { m_MaterialID = value; } }
        public double Density { get { return m_Density; } set { m_Density = value; } }
    }
    //管线的类型ID\保温ID\介质ID
    public class MepPropertyIDs
    {
        string m_TypeID;//管子型式ID
        string m_InsulationID;// 隔热等级ID
        string m_SystemID;// 站系统ID
        /// <summary>
        /// Groups the three ids that describe an MEP element: its type, its insulation and its
        /// system.
        /// </summary>
        public MepPropertyIDs(string typeID, string insulationID, string systemID)
        {
            m_TypeID = typeID;
            m_InsulationID = insulationID;
            m_SystemID = systemID;
        }
        /// <summary>
        /// All three ids start as empty strings, not null.
        /// </summary>
        public MepPropertyIDs()
        {
            m_TypeID = m_InsulationID = m_SystemID = "";
        }
        public string TypeID { get { return m_TypeID; } set { m_TypeID = value; } }
        public string InsulationID { get { return m_InsulationID; } set { m_InsulationID = value; } }
        public string SystemID { get { return m_SystemID; } set { m_SystemID = value; } }
    }
    //荷载计算传递数据
    public class LoadUnitMass
    {
        /// <summary>
        /// Material references start as null and must be assigned before a load calculation reads
        /// their density.
        /// </summary>
        public MaterialProperty MepMaterial;
        public MaterialProperty MediumMaterial;
        public MaterialProperty InsulationMaterial;
        public MEPSystem MepType;
        public double Parameter1;
        public double Parameter2;
        /// <summary>
        /// UnitMass is the computed value; UserDefUnitMass overrides it when positive, and its
        /// default of -1.0 marks "not set by the user".
        /// </summary>
        public double UnitMass;
        public double UserDefUnitMass;
        public LoadUnitMass()
        {
            MepMaterial = null;
            InsulationMaterial = null;
            MediumMaterial = null;
            UnitMass = 0.0;
            UserDefUnitMass = -1.0;
        }
        /// <summary>
        /// Returns the user value when it is greater than zero, else the computed one. With
        /// UserDefUnitMass 12.5 and UnitMass 8.0 it returns 12.5; with -1.0, or with exactly 0, it
        /// returns 8.0.
        /// </summary>
        public double GetUnitMass()
        {
            double selfDefRet = UserDefUnitMass;
            if (selfDefRet > 0)
            {
                return selfDefRet;
            }
            return UnitMass;
        }//end func
        /// <summary>
        /// Uses the same "greater than zero" test as GetUnitMass, so the two always agree on which
        /// value is in force.
        /// </summary>
        public bool IsUserDefined()
        {
            if (UserDefUnitMass > 0)
                return true;
            return false;
        }
    }
    /// <summary>
    /// 预定义参数，命名规范：通常用参数的首字母组合
    /// </summary>
    public class SHPredefinedParam
    {
        /// <summary>
        /// Base names of family parameters; the numbered helpers below build the layered variants
        /// from these prefixes.
        /// </summary>
        public static string pB = "B";	        ///支架根部宽度
        public static string pH = "H";	        ///支架根部高度
        public static string pBIn = "BIN";
        public static string pHIn = "HIN";
        public static string pVT = "VT";          ///垂直距离
        public static string pLT = "LT";          ///左侧垂直距离
        public static string pRT = "RT";          ///右侧垂直距离
        public static string pLH = "LH";          ///左侧水平距离
        public static string pRH = "RH";          ///右侧水平距离
        //用于简化支架族参数
        public static string pFH = "FH";          ///悬挂高度
        public static string pFH0 = "FH0";          ///悬挂高度
        public static string pFH1 = "FH1";          ///悬挂高度

        public static string pHorAngle = "HANG";    //水平偏角
        public static string pVerAngle = "VANG";    //上下偏角

        public static string pLTDis = "LT_D";
        public static string pRTDis = "RT_D";
        public static string pB_W0 = "B_W0";
        public static string pB_H0 = "B_H0";
        public static string pB_W1 = "B_W1";
        public static string pB_H1 = "B_H1";
        public static string pB_D0 = "B_D0";
        public static string pB_D1 = "B_D1";
        public static string pB_T = "B_T";        ///横担厚度
        public static string pB_W = "B_W";
        public static string pWT = "WT";
        public static string pCPL = "CPL";
        public static string pB_H = "B_H";
        public static string pC_W = "C_W";
        public static string pC_H = "C_H";
        public static string pC_T = "C_T";              ///卡箍厚度
        public static string pC_W0 = "C_W0";
        public static string pC_H0 = "C_H0";
        public static string pC_W1 = "C_W1";
        public static string pC_H1 = "C_H1";
        public static string pDC = "DC";                ///管线支架方向
        public static string pRO = "RO";
        public static string pLDC = "LDC";              ///左侧管线支架方向
        public static string pRDC = "RDC";              ///右侧管线支架方向

        public static string pLED = "LED";
        public static string pRED = "RED";
        public static string pED = "ED";
        public static string pEND = "END";
        public static string pWEI = "WEI";
        public static string pHT = "HT";                ///管线实体高度
        public static string pLL = "LL";                ///吊点左侧距离
        public static string pLR = "LR";                ///吊点右侧距离
        public static string pHB = "HB";
        public static string pCTH1 = "CTH1";          ///层类型一厚度
        public static string pCFT1 = "CFT1";          ///层类型一第一块板厚
        public static string pSTH1 = "STH1";        //增加钢板厚度参数
        public static string pLTH1 = "LTH1";          ///层类型一拉片/肋板厚度
        public static string pITH1 = "ITH1";          ///层类型一I型钢厚度
        public static string pIFT1 = "IFT1";          ///层类型一I型钢法兰厚度
        public static string pL = "L";
        public static string pTH = "TH";
        public static string pLS = "LS";
        /// <summary>
        /// Joins prefix, floor and index as decimal digits with no separator: floor 2, index 13
        /// gives "B213". The B, H, LT, VT and IN builders follow the same pattern.
        /// </summary>
        public static string pBFloorNo(int floor, int no) {return "B" + Convert.ToString(floor) + Convert.ToString(no);}
        public static string pHFloorNo(int floor, int no) {return "H" + Convert.ToString(floor) + Convert.ToString(no);}
        public static string pLTFloorNo(int floor, int no) {return "LT" + Convert.ToString(floor) + Convert.ToString(no);}
        public static string pVTFloorNo(int floor, int no) {return "VT" + Convert.ToString(floor) + Convert.ToString(no);}
        public static string pFHFloor(int floor) {return "FH" + Convert.ToString(floor);}
        /// <summary>
        /// Overload with one number: the clamp number alone, so clamp 3 gives "IN3".
        /// </summary>
        public static string pInsulateFloorNo(int clampNo) { return "IN" + Convert.ToString(clampNo); }
        public static string pInsulateFloorNo(int floor ,int no){ return "IN" + Convert.ToString(floor) + Convert.ToString(no); }
        /// <summary>
        /// Steel-plate names use the same digit-joining rule: plate 4 gives "SL4", "SW4" and
        /// "STH4".
        /// </summary>
        public static string pSteelPlateLength(int no) { return "SL" + Convert.ToString(no); }
        public static string pSteelPlateWidth(int no) { return "SW" + Convert.ToString(no); }
        public static string pSteelPlateThickness(int no) { return "STH" + Convert.ToString(no); }
        /// <summary>
        /// Builds a new list on each call, with 20 fixed names followed by, for each floor 0 to 10,
        /// "FH" plus the floor and then B, H, LT and VT names for indexes 0 to 20. That gives 20 +
        /// 11 × (1 + 21 × 4) = 955 entries.
        /// </summary>
        public static List<string> GetAllPredefinedParams()        ///获取所有的预定义参数
        {
            List<string> paramList = new List<string>();
            paramList.Add(pB);
            paramList.Add(pH);	        ///支架根部高度
            paramList.Add(pVT);          ///垂直距离
            paramList.Add(pLT);          ///左侧垂直距离
            paramList.Add(pRT);          ///右侧垂直距离
            paramList.Add(pLH);
            paramList.Add(pRH);          ///右侧水平距离
            paramList.Add(pBIn);
            paramList.Add(pHIn);
            paramList.Add(pB_T);        ///横担厚度
            paramList.Add(pB_W);
            paramList.Add(pB_H);	
            paramList.Add(pDC);                ///管线支架方向
            paramList.Add(pRO);
            paramList.Add(pLDC);              ///左侧管线支架方向
            paramList.Add(pRDC);              ///右侧管线支架方向
            paramList.Add(pLED);
            paramList.Add(pRED);
            paramList.Add(pC_W);
            paramList.Add(pC_H);
            // Both bounds are inclusive, so floor 10 and index 20 are included; parameters beyond
            // them are not listed.
            for (int i = 0; i <= 10; i++)
            {
                // Builds the same string pFHFloor(i) returns.
                string ot = "FH" + Convert.ToString(i);
                paramList.Add(ot);
                for (int j = 0; j <= 20; j++)
                {
                    paramList.Add(pBFloorNo(i, j));
                    paramList.Add(pHFloorNo(i, j));
                    paramList.Add(pLTFloorNo(i, j));
                    paramList.Add(pVTFloorNo(i, j));
                }
            }
            return paramList;
        }
        /// <summary>
        /// Lists the names hidden in the UI: 11 fixed names, the same 11 × 21 × 4 = 924 B/H/LT/VT
        /// names as above, and steel plates 1 to 10, for 965 in total. Unlike
        /// GetAllPredefinedParams it has no FH entries and adds the width/height variants with 0
        /// and 1 suffixes.
        /// </summary>
        public static List<string> GetUIHidePredefinedParams()        ///获取所有的预定义参数
        {
            List<string> paramList = new List<string>();
            paramList.Add(pB);
            paramList.Add(pH);	        ///支架根部高度
            paramList.Add(pB_W0);
            paramList.Add(pB_H0);
            paramList.Add(pB_W1);
            paramList.Add(pB_H1);	
            paramList.Add(pC_W0);
            paramList.Add(pC_H0);
            paramList.Add(pC_W1);
            paramList.Add(pC_H1);
            paramList.Add(pRO);
            for (int i = 0; i <= 10; i++)
            {
                for (int j = 0; j <= 20; j++)
                {
                    paramList.Add(pBFloorNo(i, j));
                    paramList.Add(pHFloorNo(i, j));
                    paramList.Add(pLTFloorNo(i, j));
                    paramList.Add(pVTFloorNo(i, j));
                }
            }
            // Plate numbering starts at 1 here, and these strings equal pSteelPlateLength,
            // pSteelPlateWidth and pSteelPlateThickness for the same number.
            for (int i = 1; i <= 10; i++)
            {
                string sl = "SL"+ Convert.ToString(i);
                paramList.Add(sl);
                string sw = "SW" + Convert.ToString(i);
                paramList.Add(sw);
                string storg = "STH" + Convert.ToString(i);
                paramList.Add(storg);
            }
            return paramList;
        }
    }

    //尺寸或形状截面属性
    public class SectionProperty
    {
        /// <summary>
        /// Geometric values start at 0, while the lazily derived values (W1y … Rz) and Sy, Sz, Tw,
        /// Tf start at -1.0, which marks "not yet set". mI1 and mI2 keep the language default of 0.
        /// </summary>
        public SectionProperty()
        {
            m_Area = 0.0;
            m_Iy = 0.0;
            m_Iz = 0.0;
            m_SW = 0.0;
            m_SH = 0.0;
            m_CToL = m_CToB = 0.0;
            // -1.0 makes the W and R getters compute their values on first read.
            m_W1y = m_W2y = m_W1z = m_W2z = m_Ry = m_Rz = -1.0;
            m_Sy = m_Sz = m_Tw = m_Tf = -1.0;
        }
        /// <summary>
        /// Sets every geometric value from its arguments but forces the derived W and R values to
        /// -1.0, so they are always computed from Iy, Iz, Area and the centroid offsets instead of
        /// being passed in.
        /// </summary>
        public SectionProperty(string uniqueHashCode, double areaValue, double IyValue, double IzValue, double mI1Value, double mI2Value,
            double SWValue, double SHValue, double CToLValue, double CToBValue,
            double SyValue, double SzValue, double TwValue, double TfValue)
        {
            m_UniqueHashCode = uniqueHashCode;
            m_Area = areaValue;
            m_Iy = IyValue;
            m_Iz = IzValue;
            m_mI1 = mI1Value;
            m_mI2 = mI2Value;
            m_SW = SWValue;
            m_SH = SHValue;
            m_CToL = CToLValue;
            m_CToB = CToBValue;
            m_Sy = SyValue;
            m_Sz = SzValue;
            m_Tw = TwValue;
            m_Tf = TfValue;
            m_W1y = m_W2y = m_W1z = m_W2z = m_Ry = m_Rz = -1.0;
        }
        private string m_UniqueHashCode;            ///唯一的哈希码
        private double m_Area;
        private double m_Iy;
        /// <summary>
        /// Returns a new (0, 1, 0) vector on each read; it is fixed and does not depend on the
        /// section's values.
        /// </summary>
        public Vector3D LocalIyDirection
        {
            get
            {
                Vector3D iLocalDirection = new Vector3D(0, 1.0, 0);
                return iLocalDirection;
            }
        }
        private double m_Iz;
        private double m_mI1;
        private double m_mI2;
        private double m_SW;
        private double m_SH;
        private double m_CToL;                      ///中心到左侧
        private double m_CToB;                      ///中心到下边
        /// <summary>
        /// Public fields that back the lazy getters; writing a negative value here or through a
        /// setter makes the next read compute the value again.
        /// </summary>
        public double m_W1y = -1.0;
        public double m_W2y = -1.0;
        public double m_W1z = -1.0;
        public double m_W2z = -1.0;
        public double m_Ry = -1.0;
        public double m_Rz = -1.0;
        private double m_Sy = -1.0;
        private double m_Sz = -1.0;
        private double m_Tw = -1.0;                 ///网厚
        private double m_Tf = -1.0;                 ///法兰厚


        public string UniqueHashCode { get { return m_UniqueHashCode; } set { m_UniqueHashCode = value; } }
        public double Area { get { return m_Area; } set { m_Area = value; } }
        public double Iy { get { return m_Iy; } set { m_Iy = value; } }
        public double Iz { get { return m_Iz; } set { m_Iz = value; } }
        public double mI1 { get { return m_mI1; } set { m_mI1 = value; } }
        public double mI2 { get { return m_mI2; } set { m_mI2 = value; } }
        public double SW { get { return m_SW; } set { m_SW = value; } }
        public double SH { get { return m_SH; } set { m_SH = value; } }
        public double CToL { get { return m_CToL; } set { m_CToL = value; } }
        public double CToB { get { return m_CToB; } set { m_CToB = value; } }
        /// <summary>
        /// Cached on first read when negative: with Iy = 200 and CToB = 5, W1y = 40. Later changes
        /// to Iy or CToB do not update a value already cached.
        /// </summary>
        public double W1y { get { if (m_W1y < 0.0) { m_W1y = m_Iy / CToB; } return m_W1y; } set { m_W1y = value; } }
        /// <summary>
        /// Uses the distance from the centroid to the far edge: with Iy = 200, SH = 15, CToB = 5,
        /// W2y = 200 / 10 = 20.
        /// </summary>
        public double W2y { get { if (m_W2y < 0.0) { m_W2y = m_Iy / (SH-CToB); } return m_W2y; } set { m_W2y = value; } }
        /// <summary>
        /// Same scheme about z, using CToL and SW - CToL in place of the vertical offsets.
        /// </summary>
        public double W1z { get { if (m_W1z < 0.0) { m_W1z = m_Iz / CToL; } return m_W1z; } set { m_W1z = value; } }
        public double W2z { get { if (m_W2z < 0.0) { m_W2z = m_Iz / (SW - CToL); } return m_W2z; } set { m_W2z = value; } }
        /// <summary>
        /// Radius of gyration sqrt(I / A), cached when first read: Iy = 200 and Area = 8 give Ry =
        /// 5.
        /// </summary>
        public double Ry { get { if (m_Ry < 0.0) { m_Ry = Math.Sqrt(m_Iy / m_Area); } return m_Ry; } set { m_Ry = value; } }
        public double Rz { get { if (m_Rz < 0.0) { m_Rz = Math.Sqrt(m_Iz / m_Area); } return m_Rz; } set { m_Rz = value; } }
        public double Sy { get { return m_Sy; } set { m_Sy = value; } }
        public double Sz { get { return m_Sz; } set { m_Sz = value; } }
        public double Tw { get { return m_Tw; } set { m_Tw = value; } }
        public double Tf { get { return m_Tf; } set { m_Tf = value; } }
    }
    //机械属性
    public class MechanicalProperty
    {
        /// <summary>
        /// Every strength, modulus and allowable value starts at -1.0, which marks "not provided",
        /// and IsDefinedInDB starts false.
        /// </summary>
        public MechanicalProperty()
        {
            m_IsDefinedInDB = false;
            m_AllowableAxisStress = -1.0;
            m_AllowableBendMoment = -1.0;
            m_AllowableShearStress = -1.0;
            m_ElasticityModulus = -1.0;
            m_ShearModulus = -1.0;
            m_ShearStrength = -1.0;
            m_TensionString = -1.0;
            m_YieldStrength = -1.0;
        }
        /// <summary>
        /// The argument order (yield, tension, shear, moduli, allowables) differs from the order of
        /// the field assignments below, so callers must follow the parameter list.
        /// </summary>
        public MechanicalProperty(double yieldStrength, double tensionStrength, double shearStrength, double elasticityModulus, double shearModulus,
                                    double allowableAxisStress, double allowableBendMoment, double allowableShearStress, bool isDefinedInDB)
        {
            m_ElasticityModulus = elasticityModulus;
            m_ShearModulus = shearModulus;
            m_YieldStrength = yieldStrength;
            m_TensionString = tensionStrength;
            m_ShearStrength = shearStrength;
            m_AllowableAxisStress = allowableAxisStress;
            m_AllowableShearStress = allowableShearStress;
            m_AllowableBendMoment = allowableBendMoment;
            m_IsDefinedInDB = isDefinedInDB;
        }
        /// <summary>
        /// 碳钢性质中材料库数据是否标定->在数据库中定义
        /// </summary>
        private bool m_IsDefinedInDB;//材料库中属性数据-材料是否被定义  用于校核碳钢属性
        public bool IsDefinedInDB { get { return m_IsDefinedInDB; } set { m_IsDefinedInDB = value; } }

        private double m_ElasticityModulus;
        public double ElasticityModulus { get { return m_ElasticityModulus; } set { m_ElasticityModulus = value; } }
        private double m_ShearModulus;
        public double ShearModulus { get { return m_ShearModulus; } set { m_ShearModulus = value; } }
        private double m_YieldStrength;
        public double YieldStrength { get { return m_YieldStrength; } set { m_YieldStrength = value; } }
        private double m_TensionString;
        public double TensionStrength { get { return m_TensionString; } set { m_TensionString = value; } }
        private double m_ShearStrength;
        public double ShearStrength { get { return m_ShearStrength; } set { m_ShearStrength = value; } }
        //允许轴向应力
        private double m_AllowableAxisStress;
        public double AllowableAxisStress { get { return m_AllowableAxisStress; } set { m_AllowableAxisStress = value; } }
        //允许剪切力
        private double m_AllowableShearStress;
        public double AllowableShearStress { get { return m_AllowableShearStress; } set { m_AllowableShearStress = value; } }
        //允许弯矩
        private double m_AllowableBendMoment;
        public double AllowableBendMoment { get { return m_AllowableBendMoment; } set { m_AllowableBendMoment = value; } }
    }
    /// <summary>
    /// Data for one steel family: manufacturer source and names plus two binary model buffers of
    /// different detail.
    /// </summary>
    public class SHSteelFamilyProperty
    {
        private string m_ID;//厂家ID
        private string m_Code;//厂家代码
        public SHSourceType SourceType;//厂家类型
        public string ManufacturerCode;//厂家代码
        public string ManufacturerName;//厂家名称
        /// <summary>
        /// Both buffers start as empty lists, not null, so callers can add bytes straight away; the
        /// setters can still replace them with null.
        /// </summary>
        private List<byte> m_QmodelBufferFine;
        private List<byte> m_QmodelBufferCoarse;
        public SHSteelFamilyProperty()
        {
            m_QmodelBufferFine = new List<byte>();
            m_QmodelBufferCoarse = new List<byte>();
        }
        public string ID { get { return m_ID; } set { m_ID = value; } }
        public string Code { get { return m_Code; } set { m_Code = value; } }
        public List<byte> QmodelBufferFine { get { return m_QmodelBufferFine; } set { m_QmodelBufferFine = value; } }//魔构件二进制数据
        public List<byte> QmodelBufferCoarse { get { return m_QmodelBufferCoarse; } set { m_QmodelBufferCoarse = value; } }//魔构件二进制数据
    }
    //钢材库中钢材构件信息
    public class SHSteelSymbolProperty
    { 
        /// <summary>
        /// ParaValues starts as an empty dictionary, while MechanicalData starts as null and
        /// SectionData is left unset, so callers must check both before using them.
        /// </summary>
        public SHSteelSymbolProperty()
        {
            m_ParaValues = new Dictionary<string, double>();
            m_MechanicalData = null;
        }
        private string m_ID;//规格ID
        public string ID { get { return m_ID; } set { m_ID = value; } }
        private string m_Specification;//规格
        public string Specification { get { return m_Specification; } set { m_Specification = value; } }
        private double m_UnitWeight;//线密度
        public double UnitWeight { get { return m_UnitWeight; } set { m_UnitWeight = value; } }
        /// <summary>
        /// Parameter names mapped to numeric values for this specification.
        /// </summary>
        private Dictionary<string, double> m_ParaValues;//魔构件参数列表
        public Dictionary<string, double> ParaValues { get { return m_ParaValues; } set { m_ParaValues = value; } }
        private SectionProperty m_SectionData;//截面信息
        public SectionProperty SectionData { get { return m_SectionData; } set { m_SectionData = value; } }
        private MechanicalProperty m_MechanicalData;//机械信息
        public MechanicalProperty MechanicalData { get { return m_MechanicalData; } set { m_MechanicalData = value; } }
    }
    /// <summary>
    /// Pairs one family record with one specification; both are created empty by the constructor.
    /// </summary>
    public class SHSteel
    {
        public SHSteel()
        {
            FamilyData = new SHSteelFamilyProperty();
            SymbolData = new SHSteelSymbolProperty();
        }
        public SHSteelFamilyProperty FamilyData;//folder
        public SHSteelSymbolProperty SymbolData;//file
    }
    /// <summary>
    /// One family with many specifications in a dictionary that starts empty.
    /// </summary>
    public class SHSteelFamily
    {
        public SHSteelFamily()
        {
            FamilyData = new SHSteelFamilyProperty();
            SymbolDataList = new Dictionary<string, SHSteelSymbolProperty>();
        }
        public SHSteelFamilyProperty FamilyData;//folder
        public Dictionary<string, SHSteelSymbolProperty> SymbolDataList;//file
    }
    //应力计算程序公共参数
    public class SHStressCommanData
    {
        /// <summary>
        /// Gravity taken as a round 10 m/s²; MEPBasicLoad multiplies mass by this to get force.
        /// </summary>
        public static double gValue = 10;//m/s2
    }
    //管道、风管、桥架的荷载值
    public class MEPBasicLoad
    {
        /// <summary>
        /// LoadSpace and LoadDir are not set by the constructor and must be filled by the caller.
        /// </summary>
        public double LoadMass;//荷载值
        public double LoadSpace;
        public Vector3D LoadDir;//荷载方向 向下
        /// <summary>
        /// Starts at 1.0, a neutral factor.
        /// </summary>
        public double LoadFactor;
        public MEPBasicLoad()
        {
            LoadFactor = 1.0;
        }
        /// <summary>
        /// Force in N as mass × 10: a LoadMass of 50 gives 500.
        /// </summary>
        public double LoadValue
        {
            get { return (LoadMass * SHStressCommanData.gValue); }
        }
        /// <summary>
        /// Always returns true; the result is in the ref arguments. With no positive range it gives
        /// the total force in "N"; otherwise a per-length value in "N/m".
        /// </summary>
        public bool GetLoadValue(double LoadRange, ref double loadVal,ref string loadUnit)
        {
            double dLoadValue = LoadMass * SHStressCommanData.gValue;
            loadVal = dLoadValue;
            loadUnit = "N";
            // A zero or negative LoadRange keeps the total force, so no division by zero happens.
            if (LoadRange > 0)
            {
                // Divides by the range, then scales by 1000: LoadMass 50 gives 500 N, and with
                // LoadRange 2000 the result is 500 / 2000 × 1000 = 250 N/m.
                loadVal = (dLoadValue / LoadRange) * 1000;//线载荷(N/m)
                loadUnit = "N/m";
            }
            return true;
        }
    }
}
