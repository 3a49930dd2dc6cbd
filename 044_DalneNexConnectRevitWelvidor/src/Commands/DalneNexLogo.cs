/*
 * A ribbon command whose Execute does nothing and reports success, leaving the document, message
 * and elements untouched.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using DalneNex.Connect.Common.Data;
using DalneNex.Connect.Common.Interfaces;

namespace DalneNex.Connect.Revit.Welvidor
{
    /// <summary>
    /// The logo on the ribbon; pressing it does nothing.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class DalneNexLogo : IExternalCommand, IIgnoreFeature
    {
        /// <summary>
        /// Static, so one value is shared by every use of the command; this class never reads or
        /// sets it.
        /// </summary>
        public static ConnectFeatureInfo FeatureInfo { get; set; }

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements) => Result.Succeeded;
    }
}
