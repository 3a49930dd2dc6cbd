namespace Welvidor.BelviLix.Modify.Part
{
    /// <summary>
    /// The integer part types that the modify tools' own fitting families carry: a cap tee or cap cross is joined with its branch
    /// turned to the main run's side.
    /// </summary>
    public enum ModifyFamTypeItegerValue
    {
        CapTeeBranch = 1,
        CapCrossBranch = 2
    }
}
