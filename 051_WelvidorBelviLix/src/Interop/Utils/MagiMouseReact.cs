// BelviLix element and calculation layer (Welvidor.BelviLix.Interop.Utils): managed code over the Revit API, written from its callers.
using System;
using System.Drawing;
using System.Windows.Forms;
using Welvidor.RevitAPI.View;

namespace Welvidor.BelviLix.Interop.Utils
{
    /// <summary>
    /// Passes the cursor's screen point of the thread hook's mouse messages on to a follower
    /// while it lives; a point equal to the last one passed is skipped unless forceUpdateOnce is set.
    /// </summary>
    public class MagiMouseReact : IDisposable
    {
        private readonly IScreenPointFollowUp followUp;
        private readonly MagiThreadHook hook;
        private Point? lastPoint;

        /// <summary>When set, the next message is passed on even where the point did not change.</summary>
        public bool forceUpdateOnce { get; set; }

        private MagiMouseReact(IScreenPointFollowUp followUp, MagiThreadHook hook)
        {
            this.followUp = followUp;
            this.hook = hook;
        }

        /// <summary>Starts the hook and follows its messages of the given type.</summary>
        public static MagiMouseReact start(IScreenPointFollowUp followUp, MagiThreadHook hook, MouseReactType type)
        {
            var react = new MagiMouseReact(followUp, hook);
            if (type == MouseReactType.MouseMove)
                hook.OnMouseMove += react.OnMouse;
            hook.Start();
            return react;
        }

        private void OnMouse(object sender, MouseEventArgs e)
        {
            var point = new Point(e.X, e.Y);
            if (!forceUpdateOnce && lastPoint == point)
                return;
            forceUpdateOnce = false;
            lastPoint = point;
            followUp?.OnNewScreenPoint(point);
        }

        public void Dispose()
        {
            hook.OnMouseMove -= OnMouse;
        }
    }
}
