namespace RenriRix.Enums
{
    /// <summary>
    /// The discipline of a product as the catalogue numbers it.
    /// </summary>
    public enum DisciplineType
    {
        Unknown = 0,
        Ventilation = 1,
        Piping = 2,
        Electrical = 3,
    }
}
