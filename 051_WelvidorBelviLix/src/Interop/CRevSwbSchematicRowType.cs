namespace Welvidor.BelviLix
{
    /// <summary>
    /// The kind of a row of a switchboard schematic sheet: a data row holds one circuit.
    /// </summary>
    public enum CRevSwbSchematicRowType
    {
        None = 0,
        DataRow = 1
    }
}
