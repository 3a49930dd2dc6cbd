/*
 * Resolves feature info from the command type stored in RealType by reading its public static
 * FeatureInfo property through reflection. When no ConnectFeatureInfo comes back, it returns a
 * default object created once when the class initialises.
 */
using Autodesk.Revit.Attributes;
using DalneNex.Connect.Common.Data;
using System;

namespace DalneNex.Connect.Revit.Extensions.Commands.Proxy
{
    /// <summary>
    /// Revit does not wrap this command in an automatic transaction, so any change to the document
    /// needs one opened in code. A null RealType short-circuits the reflection chain straight to
    /// the default.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class ProxyCommand_048 : ProxyCommandBase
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
