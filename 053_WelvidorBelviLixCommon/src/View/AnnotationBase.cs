using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Reflection;
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Geometry;

namespace Welvidor.BelviLix.Common.View
{
    /// <summary>
    /// Parent class for all annotations in the drawing space.
    /// </summary>
    public abstract class AnnotationBase : IDisposable
    {
        /// <summary>
        /// View where the annotations are drawn
        /// </summary>
        public Autodesk.Revit.DB.View View { get; private set; }

        /// <summary>
        /// Object used to create new Revit elements in to the drawing area.
        /// </summary>
        public IAnnotationComponentCreator ComponentCreator { get; set; }

        /// <summary>
        /// Owning override this method: Dispose of the objects of the annotation, e.g. delete elements added into a view.
        /// </summary>
        public abstract void Dispose();

        /// <summary>
        /// Owning override this method: Draw the annotation into a view. 
        /// </summary>
        public abstract void Draw(XYZ p1, XYZ p2);

        /// <summary>
        /// The view may be null; ProjectOnSketchPlane then leaves points unchanged.
        /// </summary>
        protected AnnotationBase(Autodesk.Revit.DB.View v)
        {
            View = v;
        }

        /// <summary>
        /// Check an option presence. Avoid non-existence errors due to dynamic implementation.
        /// </summary>
        /// <typeparam name="T">Te type of the added property</typeparam>
        /// <param name="options">Expando object, dynamic</param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static bool AnnotationOptionExist<T>(dynamic options, string name)
        {
            // ExpandoObject members are not reflected properties, so they are looked up through
            // its dictionary instead.
            if (options is ExpandoObject)
            {
                var dict = (IDictionary<string, object>)options;
                // The runtime type must match T exactly; a derived type or a null value counts as
                // absent.
                return dict.ContainsKey(name) && dict[name]?.GetType() == typeof(T);
            }
            // Null options give a null property and so return false.
            var prop = options?.GetType().GetProperty(name) as PropertyInfo;
            return prop != null && prop.PropertyType == typeof(T);
        }

        /// <summary>
        /// Redraw the annotation with new points.
        /// </summary>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        public virtual void ReDraw(XYZ p1, XYZ p2)
        {
            // Existing elements are removed before drawing so a redraw never leaves the previous
            // shape in the view.
            Dispose();
            var p1Projected = ProjectOnSketchPlane(p1);
            var p2Projected = ProjectOnSketchPlane(p2);
            Draw(p1Projected, p2Projected);
        }

        /// <summary>
        /// Project an XYZ location on sketch plane of the view.
        /// </summary>
        /// <param name="pt"></param>
        /// <returns></returns>
        protected XYZ ProjectOnSketchPlane(XYZ pt)
        {
            if (pt == null)
            {
                return null;
            }

            // Views without a sketch plane use the points as given.
            var plane = View?.SketchPlane?.GetPlane();
            if (plane == null)
            {
                return pt;
            }
            return plane.ProjectTo(pt);
        }

    }
}
