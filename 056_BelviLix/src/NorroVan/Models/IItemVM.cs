/*
 * Contract for an item view model: a numeric id, active, selected, highlighted and visible flags,
 * and four text fields.
 */
using System.Linq.Expressions;
using ModelGroup = Autodesk.Revit.DB.Element;
namespace NorroVan.Models
{
    public interface IItemVM
    {
        bool IsActive { get; set; }
        long Id { get; set; }
        bool IsSelected { get; set; }

        bool IsHighlighted { get; set; }

        bool IsVisible { get; set; }
        string Text1 { get; set; }

        string Text2 { get; set; }

        string Text3 { get; set; }

        string Text4 { get; set; }
    }
}
