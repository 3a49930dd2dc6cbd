namespace DalneNex.Connect.Common.Interfaces
{
    /// <summary>
    /// A Connect module: loads its settings and lists its features.
    /// </summary>
    public interface IConnectModule
    {
        bool IsLoaded { get; }

        void LoadModule<T>(bool checkForUpdates, out T appSettings, params object[] parameters) where T : class;

        bool IsRibbonTabVisible();
    }
}
