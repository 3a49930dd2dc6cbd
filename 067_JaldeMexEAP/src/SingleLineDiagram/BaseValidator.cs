using Autodesk.AutoCAD.DatabaseServices;

namespace JaldeMex.EAP.SingleLineDiagram
{
    /// <summary>
    /// Base class for validators
    /// </summary>
    internal abstract class BaseValidator
    {
        /// <summary>
        /// AutoCAD Database
        /// </summary>
        internal Database _db = null;

        /// <summary>
        /// Base constructor
        /// </summary>
        /// <param name="db">AutoCAD Database</param>
        public BaseValidator(Database db)
        {
            // Every validator keeps the drawing it checks, used for things such as looking up
            // entity extents.
            _db = db;
        }
    }
}
