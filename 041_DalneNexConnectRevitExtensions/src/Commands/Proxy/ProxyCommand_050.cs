/*
 * Reads feature info through reflection from the static FeatureInfo property of the command type
 * stored in RealType. When that yields no ConnectFeatureInfo, it returns a default object built
 * once from NewDefaultFeatureInfo.
 */
using Autodesk.Revit.Attributes;
using DalneNex.Connect.Common.Data;
using System;

namespace DalneNex.Connect.Revit.Extensions.Commands.Proxy
{
    /// <summary>
    /// Manual transaction mode means Revit supplies no transaction, so the command opens its own.
    /// RealType is static and can be reassigned at any time, and the next FeatureInfo read then
    /// reflects the new type.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class ProxyCommand_050 : ProxyCommandBase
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
