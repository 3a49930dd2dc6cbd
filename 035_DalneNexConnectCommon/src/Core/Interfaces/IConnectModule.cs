using System.Collections.Generic;
using DalneNex.Connect.Common.Data;

namespace DalneNex.Connect.Common.Interfaces
{
    /// <summary>
    /// A Connect module: loads its settings, lists its features and takes the configuration's
    /// feature changes.
    /// </summary>
    public interface IConnectModule
    {
        string Key { get; }

        bool IsLoaded { get; }

        void LoadModule<T>(bool checkForUpdates, out T appSettings, params object[] parameters) where T : class;

        bool TryUpdateModuleFeaturesAndUI(List<ConnectFeatureInfo> featureInfos);

        bool IsRibbonTabVisible();
    }
}
