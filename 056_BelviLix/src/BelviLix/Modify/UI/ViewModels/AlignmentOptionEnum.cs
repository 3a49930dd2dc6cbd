using Autodesk.Revit.DB;
using BelviLix.Plugins.Common;
using BelviLix.Plugins.Features1.UI.ViewModels;
using System.Windows.Controls;

namespace BelviLix.Modify.UI.ViewModels
{
    public enum AlignmentOptionEnum
    {
        /// <summary>
        /// Values start at 1, so the default value of 0 matches no named option.
        /// </summary>
        TopAlignment=1,
        CenterAlignment = 2,
        BottomAlignment = 3,
        /// <summary>
        /// The names the segment adjustment command reads for the same options.
        /// </summary>
        Top = TopAlignment,
        CenterLine = CenterAlignment,
        Bottom = BottomAlignment
       }
}
