using System;
using DalneNex.Connect.Common.Enums;
using DalneNex.Connect.Common.Interfaces;
using DalneNex.Connect.Common.Product;

namespace DalneNex.Connect.Common.Data
{
    /// <summary>
    /// Base of the commands that run a Connect feature. Each one announces itself once made
    /// (OnFeatureCreated) and reports its steps through OnFeatureInvoked; with no listener it runs
    /// on its own (stand-alone).
    /// </summary>
    public abstract class ConnectFeatureBase
    {
        public static event Action<IConnectFeature> OnFeatureCreated;

        public event FeatureInvokeHandler OnFeatureInvoked;

        /// <summary>A Connect application listens to the features as they are made.</summary>
        public static bool HasFeatureListener => OnFeatureCreated != null;

        public virtual ConnectFeatureInfo Info { get; set; }

        public bool IsEnabled => Info?.IsEnabled ?? false;

        public bool IsStandAlone => OnFeatureInvoked == null;

        public virtual bool HideBrowserDuringStartPreOperation => false;

        /// <summary>
        /// True while a command of Connect is running.
        /// </summary>
        public static bool IsInsideConnectCode { get; set; }

        public abstract bool TryStartPreOperation(params object[] parameters);

        public abstract bool TryStartOperation(params object[] parameters);

        public abstract bool TryStartPostOperation(params object[] parameters);

        public abstract bool StartPreOperation(params object[] parameters);

        public abstract bool StartOperation(params object[] parameters);

        public abstract bool StartPostOperation(params object[] parameters);

        /// <summary>The product selection the feature works with; none unless a command has one.</summary>
        public virtual ProductSelectionBase GetProductSelectionBase() => null;

        public T GetProductSelection<T>() where T : ProductSelectionBase => GetProductSelectionBase() as T;

        protected void InvokeOnFeatureCreated() => OnFeatureCreated?.Invoke(this as IConnectFeature);

        protected void InvokeOnFeatureInvoked(FeatureInvokeEventArgs args) => OnFeatureInvoked?.Invoke(this as IConnectFeature, args);

        protected void HandleError(Exception exception, ConnectErrorLevel level = ConnectErrorLevel.Error, ConnectErrorCode errorCode = ConnectErrorCode.Cmd, bool throwErrorException = false) =>
            ErrorUtils.HandleError(exception, level, errorCode, throwErrorException);
    }
}
