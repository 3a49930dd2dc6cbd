namespace BelviLix.Plugins.SH.UI
{
    /// <summary>The result diagrams of a stress check.</summary>
    public enum CheckResultType
    {
        BendMoment, ShearForce, AxisForce, Deflection, SupportForce
    }
}
