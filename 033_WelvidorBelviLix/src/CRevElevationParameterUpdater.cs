/*
 * Parameter updater that hands each element to its own updateElevation and reports fixed text and
 * group ids, with no errors or warnings.
 */
namespace Welvidor.BelviLix
{
    using Autodesk.Revit.DB;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;

    public class CRevElevationParameterUpdater : IRevParameterUpdater
    {
        public virtual int getActionTextId() =>
            0xf508;

        public virtual int getResultTextId() =>
            0xf508;

        public virtual int getParameterGroupId() =>
            4;

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool updateParameters(CRevElement elem, Document document) =>
            elem.updateElevation();

        /// <summary>
        /// A new empty dictionary is returned on each call, as getWarnings also does.
        /// </summary>
        public virtual Dictionary<string, string> getErrors() =>
            new Dictionary<string, string>();

        public virtual Dictionary<string, string> getWarnings() =>
            new Dictionary<string, string>();
    }
}
