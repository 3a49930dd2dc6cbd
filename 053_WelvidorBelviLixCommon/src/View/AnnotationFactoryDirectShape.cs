/*
 * Builds view annotations whose parts are created as direct shapes in one Revit built-in category.
 * ForCategory hands out one shared factory per category from a static dictionary and creates it on
 * first request. CreateAnnotation picks a private builder by the exact requested type and passes
 * it the dynamic options bag. It then attaches a component creator bound to the factory's category
 * before returning. Unsupported types and missing required options end in
 * InvalidOperationException.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Common.View
{
    public class AnnotationFactoryDirectShape : IAnnotationFactory
    {
        /// <summary>
        /// Category handed to every component creator this factory attaches.
        /// </summary>
        private readonly Autodesk.Revit.DB.BuiltInCategory cat;
        private AnnotationFactoryDirectShape( Autodesk.Revit.DB.BuiltInCategory dscat )
        {
            cat = dscat;
        }

        /// <summary>
        /// Repeated calls with the same category return the same instance, and the private
        /// constructor makes this the only way to get one.
        /// </summary>
        public static AnnotationFactoryDirectShape ForCategory(Autodesk.Revit.DB.BuiltInCategory cat)
        {
            if ( ! instances.ContainsKey(cat) )
            {
                instances.Add( cat, new AnnotationFactoryDirectShape(cat) );
            }

            return instances[cat];
        }

        /// <summary>
        /// Keyed by category, filled lazily by ForCategory and never cleared.
        /// </summary>
        private static Dictionary<Autodesk.Revit.DB.BuiltInCategory, AnnotationFactoryDirectShape> instances =
            new Dictionary<Autodesk.Revit.DB.BuiltInCategory, AnnotationFactoryDirectShape>();

        /// <summary>
        /// Matching uses type equality, so a subclass of a supported annotation type reaches no
        /// branch and throws. Crosshair annotations ignore the options.
        /// </summary>
        public T CreateAnnotation<T>(Autodesk.Revit.DB.View v, dynamic options) where T : AnnotationBase
        {
            Type annotationType = typeof(T);
            T ret = null;
            if ( annotationType == typeof(DimensionAnnotation) )
            {
                ret = CreateDimensionAnnotation(v, options) as T;
            } else if (annotationType == typeof(DistanceMeasureAnnotation))
            {
                ret = CreateDistanceAnnotation(v, options) as T;
            } else if (annotationType == typeof(CrosshairAnnotation) )
            {
                ret = CreateCrosshairAnnotation(v) as T;
            }
            else if (annotationType == typeof(LineIntersectAnnotation))
            {
                ret = CreateLineIntersectAnnotation(v, options) as T;
            }
            else if (annotationType == typeof(LineAnnotation))
            {
                ret = CreateLineAnnotation(v, options) as T;
            }

            // A null here means no branch matched, or a builder returned something the cast to T
            // rejected.
            if (ret != null )
            {
                ret.ComponentCreator = new AnnotationDirectShapeComponentCreator(cat);
                return ret;
            } else
            {
                throw new InvalidOperationException("Annotation type not supported");
            }
        }

        private static DimensionAnnotation CreateDimensionAnnotation(Autodesk.Revit.DB.View v, dynamic options)
        {
            // isAngular wins over endMarkLen. For example, {isAngular=true, endMarkLen=3} gives an
            // angular dimension. {isAngular=false} falls through to the end mark check, and with
            // no endMarkLen the segment uses 2.00.
            if ( AnnotationBase.AnnotationOptionExist<bool>(options, "isAngular") && options.isAngular )
            {
                return DimensionAnnotation.AngularDimension(v);
            } else
            if ( AnnotationBase.AnnotationOptionExist<double>(options, "endMarkLen") )
            {
                return DimensionAnnotation.SegmentDimension(v, options.endMarkLen);
            }
            else
            {
                return DimensionAnnotation.SegmentDimension(v, 2.00);
            }
        }

        private static DistanceMeasureAnnotation CreateDistanceAnnotation(Autodesk.Revit.DB.View v, dynamic options)
        {
            // Without showAngular the distance measure defaults to true.
            if ( AnnotationBase.AnnotationOptionExist<bool>(options, "showAngular") )
            {
                return new DistanceMeasureAnnotation(v, (bool)options.showAngular);
            }

            return new DistanceMeasureAnnotation(v, true);
        }

        private static CrosshairAnnotation CreateCrosshairAnnotation(Autodesk.Revit.DB.View v)
        {
            return new CrosshairAnnotation(v);
        }

        private static LineIntersectAnnotation CreateLineIntersectAnnotation(Autodesk.Revit.DB.View v, dynamic options)
        {
            // The line has no default, so options that lack it stop creation here.
            if (AnnotationBase.AnnotationOptionExist<Line>(options, "line"))
            {
                return new LineIntersectAnnotation(v, (Line)options.line);
            } else
            {
                throw new InvalidOperationException("Line not defined for LineIntersectAnnotation.");
            }
        }

        private static LineAnnotation CreateLineAnnotation(Autodesk.Revit.DB.View v, dynamic options)
        {
            // The shape has no default, so options that lack it stop creation here.
            if ( AnnotationBase.AnnotationOptionExist<AnnotationComponentShape>(options, "shape") )
            {
                return new LineAnnotation(v, (AnnotationComponentShape)options.shape);
            } else
            {
                throw new InvalidOperationException("Shape not defined for LineAnnotation.");
            }
        }

    }
}
