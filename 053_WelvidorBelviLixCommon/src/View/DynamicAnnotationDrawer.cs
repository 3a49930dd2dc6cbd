/*
 * Redraws a set of fixed-start annotations whenever a ModelCoordinatePropagator reports a new
 * model point under the cursor. Start registers the drawer with a propagator and a snapping, and
 * Stop unregisters it. Dispose also removes the drawn annotations.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Welvidor.BelviLix.Common.View
{
    /// <summary>
    /// Draws annotations that follow cursor
    /// </summary>
    public class DynamicAnnotationDrawer : IModelPointFollowUp, System.IDisposable
    {
        private readonly IEnumerable<AnnotationBase> annotations;
        private ModelCoordinatePropagator runningPropagator;

        public DynamicAnnotationDrawer(FixedStartAnnotationDecorator annotation, UIView uiv)
        {
            annotations = new List<AnnotationBase>{ annotation };
            UIView = uiv;
            runningPropagator = null;
        }

        /// <summary>
        /// The sequence is stored as given and enumerated again on every new point and on Dispose.
        /// </summary>
        public DynamicAnnotationDrawer(IEnumerable<FixedStartAnnotationDecorator> annotations, UIView uiv)
        {
            this.annotations = annotations;
            UIView = uiv;
            runningPropagator = null;
        }

        /// <summary>
        /// Taken from the first annotation; it is null when the collection is empty.
        /// </summary>
        public Autodesk.Revit.DB.View View => annotations.FirstOrDefault()?.View;

        public UIView UIView { get; private set; }

        public bool IsRunning => runningPropagator != null;

        /// <summary>
        /// Each annotation receives the point with a null second point; null entries are skipped.
        /// </summary>
        public void OnNewModelPoint(XYZ pt)
        {
            annotations.ToList().ForEach(a => a?.ReDraw(pt, null));
        }

        public void Start(ModelCoordinatePropagator propagator, ISnapping sn)
        {
            if (runningPropagator != null)
            {
                throw new System.InvalidOperationException("Already started.");
            }

            // The propagator keeps only a weak reference to this drawer, so the caller must hold a
            // reference for updates to keep arriving.
            propagator.Register(this, sn);
            runningPropagator = propagator;
        }

        public void Stop()
        {
            runningPropagator?.UnRegister(this);
            runningPropagator = null;
        }

        /// <summary>
        /// Besides the propagator passed to Start, any registration of this drawer on the Default
        /// propagator is removed as well.
        /// </summary>
        public void Dispose()
        {
            Stop();
            ModelCoordinatePropagator.Default.UnRegister(this);
            annotations?.ToList().ForEach(a => a?.Dispose());
        }
    }
}
