/*
 * Each FeatureInfo read queries the type in RealType for a public static FeatureInfo property. The
 * lookup is not cached, so a later change to RealType is picked up on the next read; a failed
 * lookup gives the default.
 */
using Autodesk.Revit.Attributes;
using DalneNex.Connect.Common.Data;
using System;

namespace DalneNex.Connect.Revit.Extensions.Commands.Proxy
{
    /// <summary>
    /// The Transaction attribute is read by Revit and set to manual here, so transactions are
    /// opened by the command. The as-cast turns a value of the wrong type into null, which also
    /// selects the default.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class ProxyCommand_046 : ProxyCommandBase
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
