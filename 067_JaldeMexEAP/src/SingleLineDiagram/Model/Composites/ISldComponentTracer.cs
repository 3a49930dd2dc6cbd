namespace JaldeMex.EAP.SingleLineDiagram.Model.Composites
{
    /// <summary>
    /// To be implemented by SLD block which can do upstream or downstream traces.
    /// </summary>
    internal interface ISldComponentTracer
    {
        /// <summary>
        /// Returns how the step ended; tracedComp is the component reached in direction dir.
        /// </summary>
        TraceStatus Trace(StreamTypeEnumeration dir, out SLDComponent tracedComp);
    }
}
