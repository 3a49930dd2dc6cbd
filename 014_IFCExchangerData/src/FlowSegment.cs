/*
 * Holds the data for one straight MEP segment: its id, storey, center point, direction, length, a
 * string property map, system type, curve type and insulation details. The parameterless
 * constructor fills the reference members with empty defaults, while the copy constructor copies
 * every property from another instance. Dispose follows the standard dispose pattern, but the
 * managed cleanup step it reaches is empty, so disposing currently releases nothing.
 */
using System;
using System.Collections.Generic;

namespace IFCExchangerData
{
    public class FlowSegment : IDisposable
    {
        private string id;
        private StoreyLevel level;
        private Point3D centerPoint;
        private Vector3D direction;
        private double length;
        private Dictionary<string, string> propetySet;
        private MepSystemType mEPSystemType;
        private MepCurveType mEPType;
        private string insulationName;
        private string insulationMaterial;
        private double insulationThickness;

        /// <summary>
        /// Shallow copy: each property is assigned by reference, so the copy and fs share the same
        /// PropetySet dictionary and MEPType object, and editing entries on one shows up on the
        /// other. A null fs throws NullReferenceException on the first read.
        /// </summary>
        public FlowSegment(FlowSegment fs)
        {
            Id = fs.Id;
            Level = fs.Level;
            this.CenterPoint = fs.CenterPoint;
            this.Direction = fs.Direction;
            Length = fs.Length;
            PropetySet = fs.PropetySet;
            MEPSystemType = fs.MEPSystemType;
            MEPType = fs.MEPType;
            InsulationName = fs.InsulationName;
            InsulationMaterial = fs.InsulationMaterial;
            InsulationThickness = fs.InsulationThickness;
        }

        /// <summary>
        /// Only Level, PropetySet, MEPSystemType and MEPType get objects here; Id, the insulation
        /// strings and any reference-typed CenterPoint and Direction stay null, and Length and
        /// InsulationThickness stay 0.
        /// </summary>
        public FlowSegment()
        {
            Level = new StoreyLevel();
            PropetySet = new Dictionary<string, string>();
            MEPSystemType = new MepSystemType();
            // The curve type defaults to the PipeType subtype of MepCurveType, so callers
            // describing any other kind of segment must replace it.
            MEPType = new PipeType();
        }

        /// <summary>
        /// Empty, so Dispose(true) reaches this call but nothing is released.
        /// </summary>
        private void DisposeManagedResources()
        {
        }

        #region Puclic Properties For Revit
        public string Id
        {
            get
            {
                return this.id;
            }
            set
            {
                this.id = value;
            }
        }
        public StoreyLevel Level
        {
            get
            {
                return this.level;
            }
            set
            {
                this.level = value;
            }
        }
        
        public Point3D CenterPoint
        {
            get
            {
                return this.centerPoint;
            }
            set
            {
                this.centerPoint = value;
            }
        }

        public Vector3D Direction
        {
            get
            {
                return this.direction;
            }
            set
            {
                this.direction = value;
            }
        }
        /// <summary>
        /// Setters here and below store values without any checks, so zero or negative lengths and
        /// thicknesses are accepted.
        /// </summary>
        public double Length
        {
            get
            {
                return this.length;
            }
            set
            {
                this.length = value;
            }
        }

        public Dictionary<string, string> PropetySet
        {
            get
            {
                return this.propetySet;
            }
            set
            {
                this.propetySet = value;
            }
        }

        public MepSystemType MEPSystemType
        {
            get
            {
                return this.mEPSystemType;
            }
            set
            {
                this.mEPSystemType = value;
            }
        }

        public MepCurveType MEPType
        {
            get
            {
                return this.mEPType;
            }
            set
            {
                this.mEPType = value;
            }
        }

        public string InsulationName
        {
            get
            {
                return this.insulationName;
            }
            set
            {
                this.insulationName = value;
            }
        }

        public string InsulationMaterial
        {
            get
            {
                return this.insulationMaterial;
            }
            set
            {
                this.insulationMaterial = value;
            }
        }
        public double InsulationThickness
        {
            get
            {
                return this.insulationThickness;
            }
            set
            {
                this.insulationThickness = value;
            }
        }
        #endregion

        #region Dispose

        //Implement IDisposable.
        public void Dispose()
        {
            Dispose(true);
            // Tells the garbage collector that no finalizer needs to run for this object once it
            // has been disposed.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Protected virtual so a subclass can add its own cleanup; an override should still call
        /// this base version so the managed step runs.
        /// </summary>
        protected virtual void Dispose(bool i_DisposingManagedResources)
        {
            // Dispose objects only if clean up was not triggered by finalizer.
            if (i_DisposingManagedResources)
            {
                DisposeManagedResources();
            }
        }
        #endregion
    }
}
