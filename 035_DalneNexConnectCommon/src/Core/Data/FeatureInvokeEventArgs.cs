using System;
using DalneNex.Connect.Common.Enums;
using RenriRix.Data.Cloud;

namespace DalneNex.Connect.Common.Data
{
    /// <summary>
    /// A feature's report to the feature hub: the step to run next, the status, the command's
    /// parameters and, on a switch, the feature to switch to.
    /// </summary>
    public class FeatureInvokeEventArgs : EventArgs
    {
        public FeatureInvokeEventArgs(FeatureStep step, FeatureStatus status, params object[] parameters)
            : this(step, status, null, parameters)
        {
        }

        public FeatureInvokeEventArgs(FeatureStep step, FeatureStatus status, OperationSwitchInfo switchInfo, params object[] parameters)
        {
            Step = step;
            Status = status;
            SwitchInfo = switchInfo;
            Parameters = parameters;
        }

        public FeatureStep Step { get; }

        public FeatureStatus Status { get; }

        public object[] Parameters { get; }

        public OperationSwitchInfo SwitchInfo { get; }

        public ConnectFeatureInfo SwitchedFromInfo { get; set; }

        public bool IsFinal => Step == FeatureStep.PostFinalStep;
    }
}
