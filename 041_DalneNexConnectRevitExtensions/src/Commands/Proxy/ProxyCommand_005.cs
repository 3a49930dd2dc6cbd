using Autodesk.Revit.Attributes;
using DalneNex.Connect.Common.Data;
using System;

namespace DalneNex.Connect.Revit.Extensions.Commands.Proxy
{
    /// <summary>
    /// Static RealType binds this slot once for all uses. FeatureInfo reads the bound type's static
    /// FeatureInfo property by reflection and uses the default when nothing is bound or found.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class ProxyCommand_005 : ProxyCommandBase
    {
        /// <summary>
        /// 真实的命令类型
        /// </summary>
        public static Type RealType { get; set; }

        /// <summary>
        /// 命令的特性信息
        /// </summary>
        public static ConnectFeatureInfo FeatureInfo => RealType?.GetProperty("FeatureInfo")?.GetValue(null) as ConnectFeatureInfo ?? DefaultFeatureInfo;

        /// <summary>
        /// 默认命令特性信息
        /// </summary>
        private static ConnectFeatureInfo DefaultFeatureInfo { get; } = NewDefaultFeatureInfo;
    }
}
