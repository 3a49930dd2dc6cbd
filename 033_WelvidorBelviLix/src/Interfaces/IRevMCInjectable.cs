using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Interfaces
{
    /// <summary>
    /// Data (a duct or pipe series) that a data injection command writes into a target element.
    /// </summary>
    public interface IRevMCInjectable
    {
        /// <summary>Writes the data into the element inside the command's open transaction; false when nothing was written.</summary>
        bool injectTo(Element target);
    }
}
