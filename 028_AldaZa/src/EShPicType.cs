namespace AldaZa
{
    /// <summary>The kinds of picture the automatic test compares: the support, its calculation model and its diagrams.</summary>
    public enum EShPicType
    {
        SHModel,
        CalculationModel,
        BendMoment,
        ShearForce,
        AxisForce,
        Deflection,
        SupportReaction,
    }
}
