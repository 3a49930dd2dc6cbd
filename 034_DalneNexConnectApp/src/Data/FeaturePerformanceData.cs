/*
 * Holds how long a feature run took in total and in each of its pre, main and post steps.
 */
using System;

namespace DalneNex.Connect.App.Data
{
    internal class FeaturePerformanceData
    {
        public TimeSpan TotalDuration { get; set; }
        public TimeSpan PreStepDuration { get; set; }
        public TimeSpan MainStepDuration { get; set; }
        public TimeSpan PostStepDuration { get; set; }
    }
}
