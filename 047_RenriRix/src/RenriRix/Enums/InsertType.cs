namespace RenriRix.Enums
{
    /// <summary>
    /// Represents the type of insert that the user will perform.
    /// </summary>
    public enum InsertType
    {
        /// <summary>
        /// The variant and family types each come with and without LOD.
        /// </summary>
        Unknown = 0,
        QpdVariant = 1,
        QpdVariantWithLod = 2,
        QpdFamily = 3,
        QpdFamilyWithLod = 4,
        RfaToProject = 5
    }
}
