/*
 * SLDComponent wraps a NetComponent and draws it on a single-line diagram in an AutoCAD drawing.
 * It loads the block library when needed and inserts and moves block references. It also works out
 * the component's terminal points and places an annotation block next to it, grouped with it.
 * Attribute text read back from the drawing is written into the NetComponent's properties through
 * reflection. Helper objects (a tracer and several propagators) are created lazily and reached
 * through implicit conversions. PlaceCompBlock runs before PlaceAnnotationBlock, which needs the
 * terminals and block id it produces and then records ComponentId and AttributeId.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using JaldeMex.EAP.FunctionalBlockBuilder;
using System.Linq.Expressions;
using System.Linq;
using System.Diagnostics;
using System.Diagnostics.Contracts;
using JaldeMex.EAP.Common;
using JaldeMex.EAP.Plugin.Resources;
using JaldeMex.EAP.SingleLineDiagram.Model.Composites;

namespace JaldeMex.EAP.SingleLineDiagram
{
    abstract partial class SLDComponent : INetComponentCustomConfig
    {
        /// <summary>
        /// Wrapped model object; placement, annotation and attribute syncing all dereference it, so
        /// it must be set before any of them run.
        /// </summary>
        NetComponent _netComponent = null;

        /// <summary>
        /// Name of the library block and of its .dwg file; PlaceBlock inserts that file into a
        /// drawing once, only while the drawing lacks this block.
        /// </summary>
        private readonly string assemblyDwgName = "SLDBlocks";

        // Constants

        readonly int ANNOTATION_HORIZ_DIST = 30;

        /// <summary>
        /// The decorator is built from the runtime type of netComponent, so a null argument fails
        /// here. Each helper is wrapped in Lazy and receives this component, so it is only built on
        /// its first conversion.
        /// </summary>
        public SLDComponent(NetComponent netComponent)
        {
            LevelColumn = new LevelColumnInfo();

            _netComponent = netComponent;
            uvci = new PropertyDecorationImplementor(netComponent.GetType());

            _sldComponentTracer = new Lazy<SldComponentTracer>(() => new SldComponentTracer(this));
            _polaryPropogator = new Lazy<SLDPolarityPropogator>(() => new SLDPolarityPropogator(this));
            _earthingPropogator = new Lazy<SLDEarthingPropogator>(() => new SLDEarthingPropogator(this));
            _busbarKsPropogator = new Lazy<SLDKsPropogator>(() => new SLDKsPropogator(this));
            _busbarPowerSumPropogator = new Lazy<SLDPowerSumPropogator>(() => new SLDPowerSumPropogator(this));
            _currentPropogator = new Lazy<SLDCurrentPropagator>(() => new SLDCurrentPropagator(this));
            _parameterPropogator = new Lazy<SLDProjectParameterPropogator>(() => new SLDProjectParameterPropogator(this));

            _capacitorPropagator = new Lazy<SLDCapacitorPropagator>(() => new SLDCapacitorPropagator(this));
        }

        /// <summary>
        /// A null component converts to null; otherwise Lazy.Value returns the same cached helper
        /// on every conversion after the first.
        /// </summary>
        public static implicit operator SldComponentTracer(SLDComponent comp)
        {
            return comp == null ? null : comp._sldComponentTracer.Value;
        }

        public static implicit operator SLDPolarityPropogator(SLDComponent comp)
        {
            return comp == null ? null : comp._polaryPropogator.Value;
        }

        public static implicit operator SLDEarthingPropogator(SLDComponent comp)
        {
            return comp == null ? null : comp._earthingPropogator.Value;
        }

        public static implicit operator SLDKsPropogator(SLDComponent comp)
        {
            return comp == null ? null : comp._busbarKsPropogator.Value;
        }

        public static implicit operator SLDPowerSumPropogator(SLDComponent comp)
        {
            return comp == null ? null : comp._busbarPowerSumPropogator.Value;
        }
        public static implicit operator SLDCurrentPropagator(SLDComponent comp)
        {
            return comp == null ? null : comp._currentPropogator.Value;
        }
        public static implicit operator SLDProjectParameterPropogator(SLDComponent comp)
        {
            return comp == null ? null : comp._parameterPropogator.Value;
        }
        public static implicit operator SLDCapacitorPropagator(SLDComponent comp)
        {
            return comp == null ? null : comp._capacitorPropagator.Value;
        }

        #region Properties

        /// <summary>
        /// Decorator used by UpdateProperty to convert attribute text before it is assigned to a
        /// property.
        /// </summary>
        PropertyDecorationImplementor uvci = null;

        public PropertyDecorationImplementor Decorator
        {
            get
            {
                return uvci;
            }
        }

        Lazy<SldComponentTracer> _sldComponentTracer = null;

        Lazy<SLDPolarityPropogator> _polaryPropogator = null;
        Lazy<SLDEarthingPropogator> _earthingPropogator = null;

        Lazy<SLDCurrentPropagator> _currentPropogator = null;


        Lazy<SLDKsPropogator> _busbarKsPropogator = null;
        Lazy<SLDPowerSumPropogator> _busbarPowerSumPropogator = null;

        Lazy<SLDProjectParameterPropogator> _parameterPropogator = null;

        Lazy<SLDCapacitorPropagator> _capacitorPropagator = null;


        /// <summary>
        /// Defaults to grid-only columns, while block placement and attribute syncing ask for grid
        /// and properties columns together.
        /// </summary>
        public Dictionary<string, string> GetProperties(ColumnDisplayFlag flag = ColumnDisplayFlag.DISPLAY_IN_GRID)
        {
            return _netComponent.GetProperties(flag);
        }

        public NetComponent NetComponent
        {
            get { return _netComponent; }
            set { _netComponent = value; }
        }

        public LevelColumnInfo LevelColumn { get; set; }

        /// <summary>
        /// Block Id
        /// </summary>
        ObjectId? _componentId = null;
        public ObjectId? ComponentId
        {
            get
            {
                return _componentId;
            }
            set
            {
                _componentId = value;
            }
        }
        /// <summary>
        /// If the component has a lable on it, this is the Id
        /// </summary>
        ObjectId? _attributeId = null;
        public ObjectId? AttributeId
        {
            get
            {
                return _attributeId;
            }
            set
            {
                _attributeId = value;
            }
        }

        /// <summary>
        /// Element, ObjectId pair to represent the Upstream and Downstream connections
        /// </summary>
        Dictionary<int, SLDComponent> _terminals = new Dictionary<int, SLDComponent>(); //0 mean UpStream and 1 means DownStream
        internal Dictionary<int, SLDComponent> Terminals
        {
            get { return _terminals; }
            set { _terminals = value; }
        }
        #endregion
        
        /// <summary>
        /// The library file is loaded first because the requested block may only exist inside it.
        /// If the block is still missing after that, a GenericException names both the block and
        /// the library. Block attributes are filled from the component's grid and properties
        /// values.
        /// </summary>
        internal ObjectId PlaceBlock(Database db, string blockName, Point3d pt)
        {
            if (!Utils.Instance.Dwg.IsBlockExist(db, assemblyDwgName))
            {
                string strBlockPath  = Utils.Instance.Dwg.GetDwgBlocksPath(assemblyDwgName + ".dwg");
                Utils.Instance.Dwg.InsertExternalBlock(db, strBlockPath, "BlockLibrary", false);
            }

            if (!Utils.Instance.Dwg.IsBlockExist(db, blockName))
            {
                string msg = string.Format(CompositeApplicationResource.res0BlockDoesNotExistIn1orInCurrentDrawing, blockName, assemblyDwgName);
                throw new GenericException(msg);
            }

            Dictionary<string, string> attDictionary = NetComponent.GetProperties(ColumnDisplayFlag.DISPLAY_IN_GRID | ColumnDisplayFlag.DISPLAY_IN_PROPERTIES);
            ObjectId? newId = Utils.Instance.Dwg.InsertBlock(db, blockName, pt, attDictionary);
            if (! newId.HasValue)
            {
                Utils.Instance.ThrowException(NetBlockNameEnumerator.NetLvNetworkFeeder.ToString());
            }
            return newId.Value;
        }


        /// <summary>
        /// Moves the block by the vector from its current insertion point to newPt, e.g. from
        /// (10,5) to (10,25) is a displacement of (0,20). It uses its own transaction and commits
        /// it.
        /// </summary>
        internal void RePositionBlock(Database db, ObjectId blockId, Point3d newPt)
        {
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                BlockReference blkRef = tr.GetObject(blockId, OpenMode.ForWrite) as BlockReference;

                Matrix3d mat = Matrix3d.Displacement(newPt - blkRef.Position);

                blkRef.TransformBy(mat);

                tr.Commit();
            }
        }

        /// <summary>
        /// Downstream components are not moved; the last terminal is returned as the next attach
        /// point. Upstream blocks are lifted by the vertical span of their terminals, e.g.
        /// terminals at y 0 and -20 give delta 20, so the block moves to (refX, refY+20). With a
        /// single terminal, the block's extents height is used instead. terminals[0] is read before
        /// the count check, so an empty collection throws.
        /// </summary>
        internal Point3d AdjustPlacement(Database db, ObjectId blockId, Point3d refPoint, Point3dCollection terminals, bool isUpstream)
        {
            if (! isUpstream)
            {
                return terminals[terminals.Count - 1];
            }

            Point3d firstPt = terminals[0];
            Point3d lastPt = terminals[terminals.Count-1];

            double delta = Math.Abs(firstPt.Y - lastPt.Y);
            if (terminals.Count <= 1)
            {
                Extents3d ext = Utils.Instance.Dwg.GetExtent(db, blockId);
                delta = Math.Abs(ext.MaxPoint.Y - ext.MinPoint.Y);
            }
            Point3d newPt = new Point3d(refPoint.X, refPoint.Y + delta, 0);
            RePositionBlock(db, blockId, newPt);

            return newPt;
        }

        /// <summary>
        /// Shifts every terminal by the offset that puts the first terminal on movedPt, e.g. first
        /// (0,0) moved to (5,20) maps (0,-20) to (5,0). Z is forced to 0, and a new collection is
        /// returned while the input stays unchanged.
        /// </summary>
        internal Point3dCollection RecalcTerminals(Point3d movedPt, Point3dCollection terminalList)
        {
            Point3dCollection newTerminals = new Point3dCollection();
            double deltaX = movedPt.X - terminalList[0].X;
            double deltaY = movedPt.Y - terminalList[0].Y;

            foreach (Point3d pt in terminalList)
            {
                newTerminals.Add(new Point3d(pt.X + deltaX, pt.Y + deltaY, 0));
            }
            
            return newTerminals;
        }

        /// <summary>Fills the collection with the terminals of the block reference (DWGUtils.GetTerminals).</summary>
        internal void GetTerminals(Database db, ObjectId id, ref Point3dCollection terminals)
        {
            // Cleared first because callers pass a reused collection, and stale points would
            // otherwise remain.
            terminals.Clear();
            foreach (Point3d pt in Utils.Instance.Dwg.GetTerminals(db, id)) terminals.Add(pt);
        }

        /// <summary>
        /// A bunch counts as upstream when it is a SourceBunch or a subclass of one. Only then is
        /// the block lifted and the caller's terminals replaced with shifted points. The new id is
        /// stored on the bunch under the block type and the bis flag.
        /// </summary>
        internal ObjectId PlaceCompBlock(Database db, FunctionalBunch fb, NetBlockNameEnumerator blockNameType, Point3d pt, ref Point3dCollection terminals, bool bHasBis = false)
        {
            ObjectId newId = PlaceBlock(db, blockNameType.ToString(), pt);

            GetTerminals(db, newId, ref terminals);
            // States the assumption that the block has at least one terminal, which
            // AdjustPlacement and RecalcTerminals need for index 0.
            Contract.Assume(terminals.Count > 0);

            bool isUpstream = typeof(SourceBunch).IsAssignableFrom(fb.GetType());

            Point3d newPt = AdjustPlacement(db, newId, pt, terminals, isUpstream);

            if (isUpstream)
            {
                terminals = RecalcTerminals(newPt, terminals);
            }

            ExtendedProperties.SetObjectId(fb, blockNameType, newId, bHasBis);

            return newId;
        }

        /// <summary>
        /// The annotation is inserted ANNOTATION_HORIZ_DIST (30) units right of the first terminal
        /// and then centred vertically. With two or more terminals the centre is the midpoint of
        /// the first two, otherwise the annotation's own extents midpoint, plus half its height.
        /// Example: terminals at y 100 and 80 with a height of 6 give 90 + 3 = 93.
        /// </summary>
        internal ObjectId? PlaceAnnotationBlock(Database db, FunctionalBunch fb, NetAttBlockNameEnumerator attBlockNameEnum, 
            Point3dCollection terminalList, ObjectId assocBlockId, bool bHasBis = false)
        {
            double refY = terminalList[0].Y;
            double refX = terminalList[0].X;

            Dictionary<string, string> attDictionary = NetComponent.GetProperties(ColumnDisplayFlag.DISPLAY_IN_GRID | ColumnDisplayFlag.DISPLAY_IN_PROPERTIES);


            string blockName = attBlockNameEnum.ToString();

            Point3d insertPt = new Point3d(refX + ANNOTATION_HORIZ_DIST, refY, 0);
            ObjectId? newId = Utils.Instance.Dwg.InsertBlock(db, blockName, insertPt, attDictionary);
            if (newId.HasValue)
            {
                Extents3d ext = Utils.Instance.Dwg.GetExtent(db, newId.Value);
                double textSize = (ext.MaxPoint.Y - ext.MinPoint.Y) / 2;
                double midY = 0;

                if (terminalList.Count > 1)
                {
                    midY = (terminalList[0].Y + terminalList[1].Y)/2;
                }
                else
                {
                    midY = (ext.MinPoint.Y + ext.MaxPoint.Y)/2;
                }
                
                // Center block in vertical mid of the element
                double adjPosY = midY + textSize;

                Point3d newPt = new Point3d(insertPt.X, adjPosY, 0);
                RePositionBlock(db, newId.Value, newPt);

                ExtendedProperties.SetObjectId(fb, attBlockNameEnum, newId.Value, bHasBis);

                // An anonymous group of the component block and its annotation keeps the two
                // together in the drawing.
                ObjectIdCollection newIdCol = new ObjectIdCollection();
                newIdCol.Add(assocBlockId);
                newIdCol.Add(newId.Value);
                Utils.Instance.Dwg.CreatAnonymGroup(db, newIdCol);
                newIdCol.Dispose();
            }

            // Set even when insertion returned no id, in which case AttributeId becomes null.
            this.ComponentId = assocBlockId;
            this.AttributeId = newId;

            return newId;
        }

        /// <summary>
        /// Only grid or properties columns that have a key in dictAttInfo are written, and extra
        /// keys are ignored. Values are assigned as raw strings through reflection, so each matched
        /// property must be a writable string property or SetValue throws.
        /// </summary>
        internal void AttributeToProperty(Dictionary<string, string> dictAttInfo)
        {
            if (NetComponent == null)
            {
                System.Diagnostics.Debug.WriteLine("Debug");
            }

            foreach (KeyValuePair<string, string> kvp in NetComponent.GetProperties(ColumnDisplayFlag.DISPLAY_IN_GRID | ColumnDisplayFlag.DISPLAY_IN_PROPERTIES))
            {
                if (dictAttInfo.ContainsKey(kvp.Key))
                {
                    PropertyInfo pi = NetComponent.GetType().GetProperty(kvp.Key);
                    pi.SetValue(NetComponent, dictAttInfo[kvp.Key]);
                }
            }
        }

        /// <remarks>
        /// This should never be used in composite app.
        /// Update AttributeToProperty(Dictionary) instead of this
        /// </remarks>
        internal void UpdateProperty(Database db, string propName)
        {
            // AttributeId must have a value, meaning the annotation block was placed. The
            // attribute text passes through Decorator.Migrate with RegionalTypeEnumeration.IN
            // before being stored.
            string attVal = Utils.Instance.Dwg.GetAttribute(AttributeId.Value, propName, db);

            string DisplayValue = Decorator.Migrate(propName, attVal, RegionalTypeEnumeration.IN);
            
            PropertyInfo attProp = NetComponent.GetType().GetProperty(propName);
            attProp.SetValue(NetComponent, DisplayValue);

        }

        /// <summary>
        /// Null or empty input gives Undefined. Otherwise hyphens are stripped and the name is
        /// parsed case-sensitively, so "TN-C" is looked up as "TNC". A name that matches no member
        /// makes Enum.Parse throw.
        /// </summary>
        internal void UpdateSystemEarthingArrangement(String val)
        {
            if (string.IsNullOrEmpty(val))
            {
                NetComponent.SystemEarthingArrangement = SystemEarthingArrangementEnumeration.Undefined;
            }
            else
            {
                val = val.Replace("-", "");
                SystemEarthingArrangementEnumeration systemEarthingArrangementEnumeration = (SystemEarthingArrangementEnumeration)Enum.Parse(typeof(SystemEarthingArrangementEnumeration), val);
                NetComponent.SystemEarthingArrangement = systemEarthingArrangementEnumeration;
            }
        }

        /// <summary>
        /// Derived components define how their properties are read from the drawing, how attributes
        /// are written and which defaults apply.
        /// </summary>
        internal abstract void UpdateProperties(Database db);

        internal abstract void UpdateAttribute(Database db, string attName, string attVal, bool bAddSuffix);

        internal abstract void UpdateDefaultValues();
        /// <summary>
        /// Evaluate new value and restore old value if invalid
        /// </summary>
        /// <remarks>
        /// oldValue must be an acceptable property value
        /// </remarks>
        internal virtual void ValidateProperty(Database db, string propertyName, string newValue, string oldValue, string minValue, string maxValue)
        {
        }

        /// <summary>
        /// No-op unless a derived component overrides it.
        /// </summary>
        internal virtual void UpdateDefaultExtentedPropertyValues() { }
        
        /// <summary>
        /// Each derived component draws itself for the bunch at pt and returns the terminal points
        /// it ends up with.
        /// </summary>
        internal abstract Point3dCollection Draw(Database db, FunctionalBunch fb, Point3d pt);

        /// <summary>
        /// Leaves the configuration unchanged unless a derived component overrides it.
        /// </summary>
        public virtual void CustomizeConfig(NetComponentConfig config, FunctionalBunch fb)
        {

        }

    }

    /// <summary>
    /// Grid position of a component; the constructor creates one with Level and Column both 0.
    /// </summary>
    public class LevelColumnInfo
    {
        public int Level{get;set;}
        public int Column{get;set;}
    }
}
