/*
 * Looks up feature info through reflection on the command type stored in RealType. A null type, a
 * missing FeatureInfo property, or a value that is not a ConnectFeatureInfo each yield the default
 * object instead.
 */
using Autodesk.Revit.Attributes;
using DalneNex.Connect.Common.Data;
using System;

namespace DalneNex.Connect.Revit.Extensions.Commands.Proxy
{
    /// <summary>
    /// Revit starts no transaction automatically in manual mode, so the command has to manage its
    /// own. The fallback object is built once from NewDefaultFeatureInfo and the same instance is
    /// returned every time.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class ProxyCommand_045 : ProxyCommandBase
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
