/*
 * Returns feature info taken by reflection from the static FeatureInfo property of the type held
 * in RealType. It falls back to a default object when RealType is null or when the property is
 * absent or holds another type.
 */
using Autodesk.Revit.Attributes;
using DalneNex.Connect.Common.Data;
using System;

namespace DalneNex.Connect.Revit.Extensions.Commands.Proxy
{
    /// <summary>
    /// Manual transaction mode leaves opening and committing transactions to the command. Because
    /// the static RealType belongs to this class alone, each proxy class can point at a different
    /// command type.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class ProxyCommand_047 : ProxyCommandBase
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
