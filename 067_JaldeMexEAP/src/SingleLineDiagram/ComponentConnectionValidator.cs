/*
 * Checks that each diagram component in a connection map has an allowed number of connected
 * terminals, and reports each violation as a ComponentConnectionError placed in the drawing. The
 * constructor fills a map from component type to a rule on the terminal count. Validate looks up
 * each component's exact runtime type in that map; types not in the map must have exactly two
 * terminals. The drawing given to the base constructor is where extents are read, so it must
 * contain the object ids used as keys.
 */
using JaldeMex.EAP.FunctionalBlockBuilder;
using System.Collections.Generic;

namespace JaldeMex.EAP.SingleLineDiagram
{
    /// <summary>
    /// Describes methods to valide component and the number of connections
    /// </summary>
    internal class ComponentConnectionValidator : BaseValidator
    {
        /// <summary>
        /// Map of the allowed terminals for a given component type
        /// </summary>
        private readonly Dictionary<System.Type, System.Func<int, bool>> _terminalMap = new Dictionary<System.Type, System.Func<int, bool>>();

        /// <summary>
        /// Create a new instance of the validator
        /// </summary>
        /// <param name="db">dwg</param>
        public ComponentConnectionValidator(Autodesk.AutoCAD.DatabaseServices.Database db)
            : base(db)
        {
            // Lookup uses the exact runtime type, so a subclass of a mapped type is not matched
            // here and falls back to the two-terminal rule.
            _terminalMap.Add(
                typeof(SLDLvNetworkFeeder),
                x => x == 1);

            // Sources, feeders, generators, loads and motors are end points: a count of 0 or 2
            // fails, only 1 passes.
            _terminalMap.Add(
                typeof(SLDSource),
                x => x == 1);

            _terminalMap.Add(
                typeof(SLDSynchronousGenerator),
                x => x == 1);

            _terminalMap.Add(
                typeof(SLDLoad),
                x => x == 1);

            _terminalMap.Add(
                typeof(SLDSocketLoad),
                x => x == 1);

            // Busbars, distribution and riser types need at least two terminals and capacitors at
            // least one, with no upper limit.
            _terminalMap.Add(
                typeof(SLDBusbar),
                x => x >= 2);

            _terminalMap.Add(
                typeof(SLDCapacitor),
                x => x >= 1);

            _terminalMap.Add(
                typeof(SLDBtsDistribution),
                x => x >= 2);

            _terminalMap.Add(
                typeof(SLDBtsRiser),
                x => x >= 2);

            _terminalMap.Add(
                typeof(SLDAsynchronousMotor),
                x => x == 1);
        }

        /// <summary>
        /// Validates components
        /// </summary>
        /// <param name="connections">List of connections</param>
        /// <returns>List of errors</returns>
        public List<Defect> Validate(Dictionary<Autodesk.AutoCAD.DatabaseServices.ObjectId, SLDComponent> connections)
        {
            List<Defect> result = new List<Defect>();

            foreach (var item in connections)
            {
                SLDComponent comp = item.Value;
                // Extents are read for every entry before any check, so each key must be
                // resolvable in the drawing even when the component passes.
                Autodesk.AutoCAD.DatabaseServices.Extents3d ext = Utils.Instance.Dwg.GetExtent(_db, item.Key);

                //check for componnets which when connected
                //will be connected only to one connection point
                if (_terminalMap.ContainsKey(comp.GetType()))
                {
                    //check for the count of terminals
                    int totalConnections = comp.Terminals.Count;

                    //validate the total number of connections
                    if (!_terminalMap[comp.GetType()](totalConnections))
                    {
                        var error = string.Format(Plugin.Resources.CompositeApplicationResource.resInvalidNetworkConnection);
                        // The defect sits at the midpoint of the extents with z fixed at zero,
                        // e.g. min (0,0) and max (10,4) give (5,2,0).
                        Autodesk.AutoCAD.Geometry.Point3d location = new Autodesk.AutoCAD.Geometry.Point3d((ext.MaxPoint.X + ext.MinPoint.X) / 2, (ext.MaxPoint.Y + ext.MinPoint.Y) / 2, 0);
                        Autodesk.AutoCAD.DatabaseServices.Handle handle = item.Key.Handle;
                        NetworkError defect = new ComponentConnectionError(location, handle, error);
                        result.Add(defect);
                    }
                }
                else
                {
                    //validate per component definition
                    if (comp.Terminals.Count != 2)
                    {
                        // The fallback message includes the full type name so unmapped types can
                        // be told apart.
                        var error = string.Format(Plugin.Resources.CompositeApplicationResource.resInvalidComponentConnection, item.Value.GetType().ToString());
                        Autodesk.AutoCAD.Geometry.Point3d location = new Autodesk.AutoCAD.Geometry.Point3d((ext.MaxPoint.X + ext.MinPoint.X) / 2, (ext.MaxPoint.Y + ext.MinPoint.Y) / 2, 0);
                        Autodesk.AutoCAD.DatabaseServices.Handle handle = item.Key.Handle;
                        NetworkError defect = new ComponentConnectionError(location, handle, error);
                        result.Add(defect);
                    }
                }
            }

            // One defect per failing component; an empty dictionary yields an empty list.
            return result;
        }
    }
}
