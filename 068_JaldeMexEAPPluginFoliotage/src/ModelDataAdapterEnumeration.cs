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
        NeutralFile = 0,

        /// <summary>
        /// The Revit add-in's (054) name for the same adapter: the engine result's neutral file.
        /// </summary>
        ATOMIC = NeutralFile
    }
}
