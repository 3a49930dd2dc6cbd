using System;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// What a selection condition looks at; combined as flags.
    /// </summary>
    [Flags]
    public enum CRevSelectionCriteria
    {
        FirstCriteria = 1,
        ContainsMCProduct = 2,
        ContainsCategory = 4,
        ContainsOnlyCategory = 8,
        CustomCriteria = 16,
        IsMulti = 32,
        IsMultiOrSingle = 64,
    }
}
