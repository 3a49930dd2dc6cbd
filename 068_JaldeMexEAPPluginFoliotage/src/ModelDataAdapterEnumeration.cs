namespace JaldeMex.EAP.Plugin.Foliotage
{
    /// <summary>
    /// Kinds of model data adapters
    /// </summary>
    public enum ModelDataAdapterEnumeration
    {
        /// <summary>
        /// The value 0 is the default for this enum, so an uninitialised adapter kind selects
        /// NeutralFile.
        /// </summary>
        NeutralFile = 0
    }
}
