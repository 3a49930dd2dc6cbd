using Autodesk.Revit.DB;
using BelviLix.Plugins.Features1.UI.ViewModels;
using System;

namespace NorroVan.Models.ViewManager
{
    /// <summary>
    /// One menu entry with its command, enabled state and a view duplicate option.
    /// </summary>
    public class MenuInfo
    {
        /// <summary>
        /// MenuItem name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Menu item command
        /// </summary>
        public RelayCommand MenuCommand { get; set; }

        /// <summary>
        /// Menu item is enable or not
        /// </summary>
        public bool IsEnabled { get; set; }

        /// <summary>
        /// Dulicate option
        /// </summary>
        public ViewDuplicateOption DuplicateOption { get; set; }
    }

    /// <summary>
    /// Runtime state of a tool button. Buttons start enabled unless IsEnabled is cleared.
    /// </summary>
    public class ToolButtonStatus
    {
        /// <summary>
        /// Button order
        /// </summary>
        public int Order { get; set; }

        /// <summary>
        /// Button name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Button command
        /// </summary>
        public RelayCommand ButtonCommand { get; set; }

        public bool IsEnabled { get; set; } = true;

        public ToolButtonType Type { get; set; }

    }
    /// <summary>
    /// Attribute form of the button settings. IsEnabled here also defaults to true.
    /// </summary>
    public class ToolButtonAttrbute : Attribute
    {
        public int Order { get; set; }

        public string Name { get; set; }

        public bool IsEnabled { get; set; } = true;
    }
}
