// BelviLix element and calculation layer (Welvidor.BelviLix): managed code over the Revit API, written from its callers.
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Welvidor.BelviLix
{
    public partial class CRevAngleToHorizontal
    {
    }
}
