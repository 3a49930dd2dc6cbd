/*
 * Creates line annotations for a Revit view from a dynamic options object through one lazily
 * created shared factory instance. The options must carry a "shape" value of type
 * AnnotationComponentShape. Each annotation it returns gets a fresh line component creator
 * attached.
 */
using Autodesk.Revit.DB;
using System;



namespace Welvidor.BelviLix.Common.View
{
    public class AnnotationFactoryLine : IAnnotationFactory
    {
        private static AnnotationFactoryLine instance = null;
        private AnnotationFactoryLine() { }

        public static AnnotationFactoryLine Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new AnnotationFactoryLine();
                }

                return instance;
            }
        }

        public T CreateAnnotation<T>(Autodesk.Revit.DB.View v, dynamic options) where T : AnnotationBase
        {
            Type type = typeof(T);
            T component = null;
            // Only an exact match on LineAnnotation is handled, so any other T, including a
            // subclass, leaves component null.
            if (type == typeof(LineAnnotation))
            {
                component = CreateLineAnnotation(v, options) as T;
            }

            // A null component reaches the exception below rather than being returned.
            if (component != null)
            {
                component.ComponentCreator = new AnnotationLineComponentCreator();
                return component as T;
            }
            else
                throw new InvalidOperationException("Annotation type not supported");
        }
         

        private static LineAnnotation CreateLineAnnotation(Autodesk.Revit.DB.View v, dynamic options)
        {
            // The option is checked before options.shape is read, so a missing shape gives the
            // message below.
            if (AnnotationBase.AnnotationOptionExist<AnnotationComponentShape>(options, "shape"))
            {
                return new LineAnnotation(v, options.shape);
            }
            else
                throw new InvalidOperationException("Shape not defined for LineAnnotation.");

        }        
        
    } 
}
