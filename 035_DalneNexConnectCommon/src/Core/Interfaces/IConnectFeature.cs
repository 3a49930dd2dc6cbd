using DalneNex.Connect.Common.Data;

namespace DalneNex.Connect.Common.Interfaces
{
    /// <summary>
    /// A feature's report of a finished step to the feature hub.
    /// </summary>
    public delegate void FeatureInvokedEventHandler(IConnectFeature sender, FeatureInvokeEventArgs args);

    /// <summary>
    /// A feature that the feature hub runs step by step.
    /// </summary>
    public interface IConnectFeature
    {
        event FeatureInvokedEventHandler OnFeatureInvoked;

        ConnectFeatureInfo Info { get; set; }

        bool IsEnabled { get; }

        bool HideBrowserDuringStartPreOperation { get; }

        bool TryStartPreOperation(params object[] parameters);

        bool TryStartOperation(params object[] parameters);

        bool TryStartPostOperation(params object[] parameters);
    }
}
