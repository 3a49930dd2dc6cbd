/*
 * Shared telemetry names and process-wide telemetry settings. Event names, command (button) names
 * and property keys are kept as static strings, and SHTelemetrySettings holds the global switch
 * and identity values. Every field is static and not readonly, so any code can reassign it at
 * runtime. The classes carry no instance state, and each has only an empty public constructor.
 */
namespace BrabeRex
{
    public class SHTelemetryEventName
    {
        public SHTelemetryEventName()
        {

        }
        /// <summary>
        /// Each event-name string is spelled the same as its field identifier.
        /// </summary>
        public static string SH_Launch_Event = "SH_Launch_Event";                   // 发起支吊架命令事件
        public static string Install_SH_Event = "Install_SH_Event";                 // 安装支吊架事件
        public static string Report_BOM_Event = "Report_BOM_Event";                 // 生成支吊架报表事件
        public static string Modify_SH_Event = "Modify_SH_Event";                    // 修改支吊架事件
        public static string DXF_Export_Event = "DXF_Export_Event";                 // 生成支吊架图纸事件
        public static string IFC_Exchanger_Event = "IFC_Exchanger_Event";
        public static string ExportInstallPoints_Event = "ExportInstallPoints_Event";
        public static string Calculate_Event = "Calculate_Event";
        public static string HelpDocument_Event = "HelpDocument_Event";               // 帮助文档事件
        public static string Calculate_Event_UI = "Calculate_Event_UI";               // 计算事件UI
    }

    public class SHTelemetryCmdName
    {
        public SHTelemetryCmdName()
        {

        }

        /// <summary>
        /// Button names add a "_Button" suffix, for example DiagramsBtn becomes "Diagrams_Button".
        /// </summary>
        public static string DiagramsBtn = "Diagrams_Button";                    // 导出图纸的"生成"按钮
        public static string ExportBtn = "Export_Button";                        // 导出按钮
        public static string CodeSettingBtn = "CodeSetting_Button";              // 规范设置按钮
        public static string ApplyToModelBtn = "ApplyToModel_Button";            // 应用至模型按钮
        public static string SpecificationOptimitionBtn = "SpecificationOptimition_Button";    // 规格优化
    }

    public class SHTelemetryPropertyName
    {
        public SHTelemetryPropertyName()
        {

        }
        /// <summary>
        /// CheckCode and ManufacturerCode use the lower-case keys "checkCode" and "compCode"; the
        /// other property keys are spelled the same as their field names.
        /// </summary>
        public static string CheckCode = "checkCode";                           // 计算验证规范代码
        public static string ManufacturerCode = "compCode";                     // 计算厂家规范代码
        public static string ConstantLoadFactor = "ConstantLoadFactor";          // 恒载分项系数
        public static string JointCoeff = "JointCoeff";                          // 螺栓最大荷载系数
        public static string SlenderValuePull = "SlenderValuePull";              // 杆件长细比限值-受拉
        public static string SlenderValuePush = "SlenderValuePush";              // 杆件长细比限值-受压
        public static string DeflectionValue = "DeflectionValue";                // 支吊架挠度限值
        public static string SafetyFactor = "SafetyFactor";                      // 支吊架抗倾覆安全系数
        public static string StrengthReductFactor = "StrengthReductFactor";      // 支吊架抗拉强度折减系数
        public static string NetSectCoeff = "NetSectCoeff";                      // 支吊架净截面系数
    }

    /// <summary>
    /// These statics are shared by the whole process; the telemetry flag starts at 1, which is on,
    /// and CurrentCommandName starts as None until a command sets it.
    /// </summary>
    public class SHTelemetrySettings
    {
        public SHTelemetrySettings()
        {

        }

        /* 遥测开关。0-关闭；1-打开 */
        public static int sTelemetryFlag = 1;

        /* 标识唯一用户的MAC地址与账户信息的hashCode */
        public static int sMACHashCode = 0;

        /* 版本 */
        public static string sVersion = "";

        /* 是否是发起命令事件 */
        public static bool sLaunchCommand = false;

        /* 当前正在执行的主要命令名称 */
        public static SHCommandName CurrentCommandName = SHCommandName.None;
    }

    /// <summary>
    /// Has no fields or behaviour beyond its empty constructor.
    /// </summary>
    public class TelemetryBaseInfo
    {
        public TelemetryBaseInfo()
        {
        }
    }
}
