// BelviLix element and calculation layer (Welvidor.BelviLix): how a selection treats what the user had selected before the command.
namespace Welvidor.BelviLix
{
    public enum PreSelectionMode
    {
        /// <summary>The elements selected beforehand that pass the filter are taken; else the user picks.</summary>
        AllowFilter = 0,
        /// <summary>The selection made beforehand is ignored; the user picks.</summary>
        NoPreSel = 1,
        /// <summary>As AllowFilter, limited to the active view's elements.</summary>
        ActiveView = 2,
        /// <summary>As AllowFilter; elements of the filter's classes that are parts of others are taken too.</summary>
        ACCEPT_CLASSES_PART_OF = 3,
    }
}
