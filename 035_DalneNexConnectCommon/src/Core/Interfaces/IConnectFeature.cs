using DalneNex.Connect.Common.Data;
using DalneNex.Connect.Common.Product;

namespace DalneNex.Connect.Common.Interfaces
{
    /// <summary>
    /// A feature's report of a finished step to the feature hub.
    /// </summary>
    public delegate void FeatureInvokeHandler(IConnectFeature sender, FeatureInvokeEventArgs args);

    /// <summary>
    /// A feature that the feature hub runs step by step.
    /// </summary>
    public interface IConnectFeature
    {
        event FeatureInvokeHandler OnFeatureInvoked;

        ConnectFeatureInfo Info { get; }

        bool IsEnabled { get; }

        bool HideBrowserDuringStartPreOperation { get; }

        bool StartPreOperation(params object[] parameters);

        bool StartOperation(params object[] parameters);

        bool StartPostOperation(params object[] parameters);

        bool TryStartPreOperation(params object[] parameters);

        bool TryStartOperation(params object[] parameters);

        bool TryStartPostOperation(params object[] parameters);

        /// <summary>The feature's product selection as T; null when it has none of that kind.</summary>
        T GetProductSelection<T>() where T : ProductSelectionBase;
    }
}
