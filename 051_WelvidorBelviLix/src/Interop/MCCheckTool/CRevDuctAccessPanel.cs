// BelviLix element and calculation layer (Welvidor.BelviLix.Interop.MCCheckTool): managed code over the Revit API, written from its callers.
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Welvidor.BelviLix.Interop.MCCheckTool
{
    public partial class CRevDuctAccessPanel
    {
    }
}
