/*
 * Derives feature info from whatever command type is placed in RealType, using reflection to read
 * that type's static FeatureInfo property. A null type, a missing property or a
 * non-ConnectFeatureInfo value each produce the default instance.
 */
using Autodesk.Revit.Attributes;
using DalneNex.Connect.Common.Data;
using System;

namespace DalneNex.Connect.Revit.Extensions.Commands.Proxy
{
    /// <summary>
    /// In manual mode, document edits made by the command must run inside transactions it starts
    /// itself. The default is held in a get-only static property, so every fallback returns the
    /// same object.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class ProxyCommand_049 : ProxyCommandBase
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
