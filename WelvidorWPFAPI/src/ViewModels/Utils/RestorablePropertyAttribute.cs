using System;

namespace Welvidor.WPFAPI.ViewModels.Utils
{
    /// <summary>
    /// Marks a view model property whose value is stored and restored; a nested one is a view model
    /// whose own restorable properties are stored as a group.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class RestorablePropertyAttribute : Attribute
    {
        public bool IsNested { get; set; }
    }
}
