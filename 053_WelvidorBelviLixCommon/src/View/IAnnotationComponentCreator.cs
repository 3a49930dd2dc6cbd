using System.Collections.Generic;

namespace Welvidor.BelviLix.Common.View
{
    /// <summary>
    /// Makes the Revit elements that an annotation is drawn with.
    /// </summary>
    public interface IAnnotationComponentCreator
    {
        Autodesk.Revit.DB.Element CreateComponent(Autodesk.Revit.DB.View v, AnnotationComponentShape shape, AnnotationComponentPoints points);
        Autodesk.Revit.DB.Element CreateComponents(Autodesk.Revit.DB.View v, AnnotationComponentShape shape, List<AnnotationComponentPoints> points);
    }
}
