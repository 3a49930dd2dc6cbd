using System.Collections.Generic;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using Laf.Model;

namespace JaldeMex.EAP.SingleLineDiagram
{
    /// <summary>
    /// Validate the terminal positions defined in the symbol block
    /// </summary>
    internal class TerminalPositionValidator : BaseValidator
    {

        /// <summary>
        /// Create an instance of TerminalValidator
        /// </summary>
        /// <param name="db">AutoCAD DB same as conducting failure DB</param>
        public TerminalPositionValidator(Database db) : base(db) { }

        /// <summary>
        /// Validate the synchronized terminals and their positions defined in AutoCAD block.
        /// For components with two terminals, the second terminal must not lie above the first.
        /// </summary>
        /// <param name="syncronizedList">The synchronized terminal List.</param>
        public List<Defect> Validate(List<ComponentInfo> syncronizedList)
        {
            var defects = new List<Defect>();
            // Terminal points grouped by component, then by terminal number.
            var handlepont3d = new Dictionary<ObjectId,Dictionary<int, Point3d>>();
            foreach (var c in syncronizedList)
            {

                //Ignoring busbar validation
                if (c.ComponentName == NetBlockNameEnumerator.ZConnector.ToString())
                {
                    continue;
                }

                if (handlepont3d.ContainsKey(c.ComponentId))
                {
                    var v = handlepont3d[c.ComponentId];
                    // Dictionary.Add throws if the same component lists one terminal number twice.
                    v.Add(c.Terminal.TerminalNumber, c.Terminal.Point);
                }
                else
                {
                    var d = new Dictionary<int, Point3d>();
                    d.Add(c.Terminal.TerminalNumber, c.Terminal.Point);
                    handlepont3d.Add(c.ComponentId, d);
                }
            }

            foreach (var k in handlepont3d)
            {
                var v = k.Value;
                // Only components with exactly two terminals are checked; both are read by key 1
                // and 2, so they must be numbered that way.
                if (v.Count == 2)
                {
                    var p3d = k.Value[1];

                    //Terminal 2 should not have greater y position than terminal 1
                    if (k.Value[2].Y > p3d.Y)
                    {
                        // The defect is placed at terminal 1.
                        var defect = new TerminalPositionError(p3d, k.Key.Handle, "Invalid terminal position");
                        defects.Add(defect);
                    }
                }
            }
            return defects;
        }
    }
}
