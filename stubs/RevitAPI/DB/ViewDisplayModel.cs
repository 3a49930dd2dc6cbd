// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.ViewDisplayModel, written from the add-ins' calls.
namespace Autodesk.Revit.DB
{
    /// <summary>A view's graphic display options, read and written as a whole.</summary>
    public class ViewDisplayModel
    {
        public int Transparency { get; set; }
        public bool EnableSilhouettes { get; set; }
        public ShowHiddenLinesValues ShowHiddenLines { get; set; } = ShowHiddenLinesValues.ByDiscipline;
        public ElementId SilhouetteEdgesGStyleId { get; set; } = ElementId.InvalidElementId;
        internal ViewDisplayModel Copy() => (ViewDisplayModel)MemberwiseClone();
    }
}
