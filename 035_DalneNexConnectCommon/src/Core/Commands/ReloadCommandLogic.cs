using System;

namespace DalneNex.Connect.Common.Commands
{
    /// <summary>
    /// The hooks that join the Reload command to the application without either knowing the
    /// other: the application reloads the configuration and the ribbon, the module shows or hides
    /// its Reload button.
    /// </summary>
    public static class ReloadCommandLogic
    {
        public static Action ReloadConfig { get; set; }

        public static Action ReloadRibbonAfterChange { get; set; }

        public static Action<bool> ToggleReloadButton { get; set; }

        public static Func<bool> IsReloadEnabledAndVisible { get; set; }
    }
}
