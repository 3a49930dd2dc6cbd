/*
 * Wraps another project telemetry provider and writes exception details into the bundle that
 * provider returns, so one bundle collects the properties of the whole chain.
 */
using System;

namespace Welvidor.BelviLix.Telemetry
{
    /// <summary>
    /// Adds an unexpected exception (its type and message) to a project telemetry message.
    /// </summary>
    class ProjectExceptionTelemetry : ProjectTelemetryBase
    {
        private readonly Exception exception;

        public ProjectExceptionTelemetry(IProjectTelemetryProvider decorable, Exception exception) : base(decorable)
        {
            this.exception = exception;
        }

        public override DataBundle GetDataBundle()
        {
            // When nothing is wrapped, the base class supplies the bundle.
            DataBundle bundle = Decorable?.GetDataBundle() ?? base.GetDataBundle();
            // A null exception is recorded as two empty strings.
            bundle.SetProperty(TelemetryProperties.ExceptionName, exception?.GetType().FullName ?? string.Empty);
            bundle.SetProperty(TelemetryProperties.ExceptionInfo, exception?.Message ?? string.Empty);
            return bundle;
        }
    }
}
