// BelviLix element and calculation layer (Welvidor.BelviLix): managed code over the Revit API, written from its callers.
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Welvidor.BelviLix
{
    public class CRevContextualTabConfig
    {
        /// <summary>The configuration saved in the file, else (no file, or one that does not read) the default one.</summary>
        public static CRevContextualTabConfig fromFileOrDefault(string path)
        {
            try
            {
                if (System.IO.File.Exists(path))
                {
                    return CRevSerializeXmlBase.fromXmlFile<CRevContextualTabConfig>(path) ?? new CRevContextualTabConfig();
                }
            }
            catch (InvalidOperationException)
            {
            }
            return new CRevContextualTabConfig();
        }
    }
}
