using System;
using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// The rigid to flexible pipe settings; OK and cancel run the actions the feature sets.
    /// </summary>
    public class RigidToFlexPipeWindow : ModelessWindowBase
    {
        public Action<object> OkAction { get; set; }

        public Action<object> CancelAction { get; set; }

        protected override void OkClicked()
        {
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
