using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace JaldeMex.EAP.SingleLineDiagram
{
    /// <summary>
    /// This class will hold minimal information of a single component in the electrical network.
    /// </summary>
    public class ComponentInfo : IComparable<ComponentInfo>
    {
        public ObjectId ComponentId { get; set; }
        public Handle Handle { get; set; }
        public ObjectId AttributeId { get; set; }
        public TerminalInfo Terminal { get; set; }
        public string ComponentName { get; set; }

        /// <summary>
        /// Tolerance in drawing units, used only to decide whether two terminals share the same X.
        /// </summary>
        private readonly double _tolerance = 0.001;

        /// <summary>
        /// Overriden toString method for writting a ComponentInfo object with useful information.
        /// </summary>
        /// <returns>The information of the component.</returns>
        public override string ToString()
        {
            var result =
                string.Format(Plugin.Resources.CompositeApplicationResource.resId0Handle1Attid2Terminal3,
                    ComponentId, Handle, AttributeId, Terminal.ToString());

            return result;
        }

        public ComponentInfo()
        {
            
        }

        public ComponentInfo(ObjectId compId, Handle handle, ObjectId attId, TerminalInfo terminal,  string compName)
        {
            this.ComponentId = compId;
            this.Handle = handle;
            this.AttributeId = attId;
            this.Terminal = terminal;
            this.ComponentName = compName;
        }

        public int CompareTo(ComponentInfo other)
        {
            // Terminals whose X values differ by no more than the tolerance count as one column,
            // so the sort orders them by Y; otherwise it orders by X.
            var xDifference = Math.Abs(Terminal.Point.X - other.Terminal.Point.X);
            if (xDifference <= _tolerance)
            {
                // The comparison uses the sign of the difference, so points less than one drawing
                // unit apart still compare correctly. For example, Y values 3.0 and 2.4 give a
                // positive result.
                return Terminal.Point.Y.CompareTo(other.Terminal.Point.Y);
            }

            return Terminal.Point.X.CompareTo(other.Terminal.Point.X);
        }
    }    
}
