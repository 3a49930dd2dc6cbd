using System;

namespace JaldeMex.EAP.SingleLineDiagram.Model.Composites
{
    /// <summary>
    /// To be implemented by SLD block which listens to all downstream traced comopnents.
    /// </summary>
    internal interface ITraceListner
    {
        /// <summary>
        /// stopperNetCompType is the component type where tracing stops; bInitTracedList controls
        /// whether the list of traced components is cleared first.
        /// </summary>
        void Trace(SLDComponent comp, Type stopperNetCompType, bool bInitTracedList);
    }

    /// <summary>
    /// Types of streams in operations
    /// Upstream, Downstream, Both
    /// </summary>
    internal enum StreamTypeEnumeration
    {
        /// <summary>
        /// The tracer's dir parameter takes this type, so Both is a valid value there.
        /// </summary>
        Upstream,
        Downstream,
        Both
    }

    /// <summary>
    /// Trace direction.
    /// </summary>
    internal enum TraceDirection
    {
        /// <summary>
        /// A second direction type apart from StreamTypeEnumeration; it has no Both member.
        /// </summary>
        Forward,
        Backward
    }

    /// <summary>
    /// Determines what the status of the tracing is.
    /// </summary>
    internal enum TraceStatus
    {
        /// <summary>
        /// Each member names how one trace step ended; Trace returns one of these values.
        /// </summary>
        DeadEnd,

        Success,

        AllDone,

        StepBack
    }
}
