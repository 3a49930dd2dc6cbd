/*
 * Holds a Revit family together with the list of parameters to add to it.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace BelviLix.Plugins.Revit
{
    /// <summary>Parameters to add to a family.</summary>
    public class RevitParameterSet
    {
        public Family Family { get; set; }
    
        /// <summary>
        /// Starts as an empty list rather than null, so parameters can be added right away.
        /// </summary>
        public List<RevitParameter> Parameters { get; set; } = new List<RevitParameter>();
    }
}
