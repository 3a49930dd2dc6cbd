using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Modify
{
    /// <summary>
    /// One rule of a pick filter: whether an element may be picked.
    /// </summary>
    public interface IElementValidation
    {
        bool IsValid(Element element);
    }
}
