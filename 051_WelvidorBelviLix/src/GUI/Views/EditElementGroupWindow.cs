/*
 * Keeps the group manager passed to its constructor; when OK or cancel is pressed, the window's
 * current data context goes to the matching action, and the base window's own handling runs after
 * it.
 */
using System;
using Welvidor.BelviLix.Features.Common;
using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// Edits one element group; OK and cancel run the actions the group manager sets.
    /// </summary>
    public class EditElementGroupWindow : ModelessWindowBase
    {
        public EditElementGroupWindow(ManageElementGroups manager)
        {
            Manager = manager;
        }

        public ManageElementGroups Manager { get; }

        public Action<object> OkAction { get; set; }

        public Action<object> CancelAction { get; set; }

        protected override void OkClicked()
        {
            // An action left unset is skipped, and the base handling still runs.
            OkAction?.Invoke(DataContext);
            base.OkClicked();
        }

        protected override void CancelClicked()
        {
            CancelAction?.Invoke(DataContext);
            base.CancelClicked();
        }
    }
}
