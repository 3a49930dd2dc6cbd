using System.Collections.Generic;
using System.Linq;
using JaldeMex.EAP.FunctionalBlockBuilder;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using JaldeMex.EAP.Plugin.Resources;

namespace JaldeMex.EAP.SingleLineDiagram
{
    /// <summary>
    /// Validates Duplicate Termnals
    /// </summary>
    class DuplicateTerminalsValidator : BaseValidator
    {
        /// <summary>
        /// ctor
        /// </summary>
        public DuplicateTerminalsValidator(Database db) : base(db)
        {
        }

        readonly double _tolerance = 0.001;

        /// <summary>
        /// validate, synchronized list is on every terminal
        /// </summary>
        public List<Defect> Validate(List<ComponentInfo> syncronizedList)
        {
            // synchronized list from topology
            var result = new List<Defect>();

            var ctr = 0;

            for (int i = 1; i < syncronizedList.Count; i++)
            {
                
                var point1 = syncronizedList[i - 1].Terminal.Point;
                var point2 = syncronizedList[i].Terminal.Point;
                double distance = point1.DistanceTo(point2);
                

                // Points closer than 0.001 drawing units count as one point.
                if (distance < _tolerance)
                {
                    // The counter holds the number of close consecutive pairs, which is one less
                    // than the number of stacked terminals.
                    ctr++;
                }
                else
                {
                    // When a run ends, three or more stacked terminals (at least two close pairs)
                    // produce one defect. The defect is placed at the first terminal after the
                    // run.
                    if (ctr >= 2)
                    {
                        result.Add(  new DuplicateTerminalsError(point2,syncronizedList[i].Handle,  "Duplicate terminals"));
                    }
                    ctr = 0;
                }

                // A run that reaches the end of the list never gets closed by a distant point, so
                // it is checked here, with the same threshold.
                if (i == syncronizedList.Count - 1)
                {
                    if (ctr >= 2)
                    {
                        result.Add(new DuplicateTerminalsError(point2, syncronizedList[i].Handle, "Duplicate terminals"));
                    }
                }

            }

            return result;
        }
    }
}
