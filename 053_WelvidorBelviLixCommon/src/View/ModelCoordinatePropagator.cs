/*
 * Passes screen points on to registered IModelPointFollowUp handlers as model points. Each
 * registration holds a weak reference to its handler plus an optional snapping. OnNewScreenPoint
 * skips dead entries and keeps only points inside the handler's view window. It converts each
 * point to model coordinates and optionally snaps it before notifying the handler. A single shared
 * instance is reached through Default.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.View;

namespace Welvidor.BelviLix.Common.View
{
    public class ModelCoordinatePropagator : IScreenPointFollowUp
    {
        private static ModelCoordinatePropagator defaultInstance;
        /// <summary>
        /// Entries for dead handlers stay in the list until UnRegister runs.
        /// </summary>
        private readonly List<Tuple<WeakReference, ISnapping>> handlers;

        private ModelCoordinatePropagator()
        {
            handlers = new List<Tuple<WeakReference, ISnapping>>();
        }

        /// <summary>
        /// Created lazily on first access; since the constructor is private, this is the only
        /// instance.
        /// </summary>
        public static ModelCoordinatePropagator Default => defaultInstance != null ? defaultInstance : (defaultInstance = new ModelCoordinatePropagator());

        /// <summary>
        /// Returns true if at least one handler received the point.
        /// </summary>
        public bool OnNewScreenPoint(System.Drawing.Point p)
        {
            var res = false;

            handlers.ForEach(tuple =>
            {
                if (tuple.Item1?.IsAlive != true)
                {
                    return;
                }

                var handler = tuple.Item1?.Target as IModelPointFollowUp;

                if (handler == null)
                {
                    return;
                }

                // point inside view portal?
                var portal = handler.UIView.GetWindowRectangle();

                // Bounds are inclusive: for a window from Left 100 to Right 500, an X of 500 is
                // handled and 501 is skipped.
                if ((p.X < portal.Left) ||
                    (p.X > portal.Right) ||
                    (p.Y < portal.Top) ||
                    (p.Y > portal.Bottom))
                {
                    return;
                }

                // calc point on model plane
                var modelPoint = handler.View.ToModelCoordinatesIn(handler.UIView, p);
                // The unsnapped point is used when there is no snapping or when Snap returns null.
                modelPoint = tuple.Item2?.Snap(modelPoint) ?? modelPoint;

                handler.OnNewModelPoint(modelPoint);
                res = true;
            });

            return res;
        }

        public void Register(IModelPointFollowUp handler, ISnapping snapping)
        {
            // prevent leaks, mem/ref wise
            var e = new WeakReference(handler);
            var t = Tuple.Create(e, snapping);
            // There is no duplicate check, so registering the same handler twice makes it receive
            // each point twice; UnRegister later removes both entries.
            handlers.Add(t);
        }

        public void UnRegister(IModelPointFollowUp handler)
        {
            var q = handlers
                    .Where(tuple => tuple.Item1?.IsAlive != true || tuple.Item1.Target == handler);

            // The lazy query is materialized first so the list is not changed while it is being
            // enumerated; dead entries are purged in the same pass.
            q.ToList().ForEach(tuple => handlers.Remove(tuple));
        }

    }
}
