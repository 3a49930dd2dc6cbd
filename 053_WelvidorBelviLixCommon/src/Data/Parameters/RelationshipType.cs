namespace Welvidor.BelviLix.Common.Data.Parameters
{
    /// <summary>
    /// How a change of one Ecodial parameter acts on a related one.
    /// </summary>
    public enum RelationshipType
    {
        SetValue,
        Cut,
        CutOffAndRelated,
        Exclusion,
        PPUpdate,
        // The kinds the electrical calculation window (051) acts on.
        DataOverride,
        InstallationMethodUpdate,
        ProductSelection
    }
}
