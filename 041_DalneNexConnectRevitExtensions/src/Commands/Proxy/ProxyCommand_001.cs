using Autodesk.Revit.Attributes;
using DalneNex.Connect.Common;
using DalneNex.Connect.Common.Data;
using DalneNex.Connect.Extension.Data;
using DalneNex.Connect.Revit.Commands;
using DalneNex.Connect.Revit.Extensions.Settings;
using DalneNex.Connect.Integration.Data;
using System;
using System.Reflection;
using System.Windows;

namespace DalneNex.Connect.Revit.Extensions.Commands.Proxy
{
    /// <summary>
    /// Proxy_001  Command Class
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class ProxyCommand_001 : ProxyCommandBase
    {
        #region DalneNex.Connect

        /// <summary>
        /// The real command type of this proxy
        /// </summary>
        public static Type RealType { get; set; }

        /// <summary>
        /// <inheritdoc cref="ConnectFeatureBase.Info"/>
        /// <br/>Getting <see cref="FeatureInfo"/> of the real type, or the default feature info when the real type has none
        /// </summary>
        public static ConnectFeatureInfo FeatureInfo => RealType?.GetProperty("FeatureInfo")?.GetValue(null) as ConnectFeatureInfo ?? DefaultFeatureInfo;

        /// <summary>
        /// Default feature info of this proxy, used when the real type provides none
        /// </summary>
        private static ConnectFeatureInfo DefaultFeatureInfo { get; } = NewDefaultFeatureInfo;
        #endregion
    }
}
