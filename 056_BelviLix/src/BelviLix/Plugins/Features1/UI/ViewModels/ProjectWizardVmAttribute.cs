/*
 * Metadata placed on page view models: title, style key, level, navigation order, and whether the
 * apply button shows (true by default).
 */
using System;

namespace BelviLix.Plugins.Features1.UI.ViewModels
{
    public class ProjectWizardVmAttribute : Attribute
    {
        public bool IsApplyButtonVisibile { get; set; } = true;
        public ProjectWizardVmAttribute() { }
        public string Name { get; set; }
        public string StyleName { get; set; }
        public int Level { get; set; }
        public int Order { get; set; }
    }
}
