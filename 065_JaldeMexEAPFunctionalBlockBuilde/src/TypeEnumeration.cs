namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    /// <summary>
    /// Starts at 1, so default(TypeEnumeration) is 0, which matches no member.
    /// </summary>
    public enum TypeEnumeration
    {
        Sizing = 1,
        Discrimination = 2,
        Cascading = 3,
        // Names the calculation engine (063) reads.
        Network,
        Panel,
        Switchboard,
        // The Revit add-in's (054) type of a modelling rule check.
        ModelingRuleValidation,
    }
}
