/*
 * Message kinds numbered zero to five, from ViewName through IsHaveChild.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace NorroVan.Utils
{
    public enum MessageEnum
    {
        ViewName=0,
        UpdateCheckbox = 1,
        UpdateEditStatus=2,
        UpdateDependency=3,
        MultipleRowUpdate = 4,
        IsHaveChild=5,
    }
}
