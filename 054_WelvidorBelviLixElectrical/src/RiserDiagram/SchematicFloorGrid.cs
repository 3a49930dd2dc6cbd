namespace Welvidor.BelviLix.Electrical.RiserDiagram
{
    using Autodesk.Revit.DB;
    using Welvidor.RevitAPI.Element;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// This calls represents layup of levels in riser diagram
    /// </summary>
    public class SchematicFloorGrid : IDiagramFigure
    {
        private Document document;

        private Dictionary<long, SchematicFloor> floors;

        private Settings defaultSettings;

        private List<SchematicFloor> sortedFloorList;

        /// <summary>
        /// Initializes a new instance of the <see cref="SchematicFloorGrid"/> class.
        /// Constructor for the floor element in riser diagram
        /// </summary>
        /// <param name="documentIn"> transactional document </param>
        /// <param name="defaultSettingsIn"> default settings </param>
        public SchematicFloorGrid(Autodesk.Revit.DB.Document documentIn, Settings defaultSettingsIn)
        {
            this.floors = new Dictionary<long, SchematicFloor>();
            this.document = documentIn;
            this.defaultSettings = defaultSettingsIn;

            IEnumerable<Autodesk.Revit.DB.Element> levels = ElementIter.ElementInstances(this.document, Autodesk.Revit.DB.BuiltInCategory.OST_Levels);

            foreach (Level level in levels.OfType<Level>())
            {
                // Keys come from the level element id values, so each level is stored once; a
                // repeated id would make Add throw.
                this.floors.Add(level.Id.GetValue(), new SchematicFloor(level));
            }

            // Floor positions and LevelIndex are set here, and FloorUp and FloorDown depend on
            // this ordering.
            this.SetDimension(this.defaultSettings);
        }

        /// <summary>
        /// Gets item enumeration 
        /// </summary>
        public IEnumerable<IDiagramItem> Items => floors.Values;

        /// <summary>
        /// Dictionary order is not the elevation order, so this is not always the lowest level.
        /// </summary>
        public IDiagramItem RootItem { get => floors.Values.FirstOrDefault(); }

        /// <summary>
        /// Draws the level objects into transactional document with help of floor class object draw method
        /// </summary>
        /// <param name="view"> view into what draw the level objects </param>
        public void Draw(View view)
        {
            List<SchematicFloor> levels = this.floors.Values.ToList<SchematicFloor>();

            foreach (SchematicFloor sf in levels)
            {
                sf.Draw(view, this.defaultSettings);
            }
        }

        /// <summary>
        /// Find level element for the presented level element Id
        /// </summary>
        /// <param name="levelId"> level object element Id </param>
        /// <returns>
        /// SchematicFloor OR null
        /// </returns>
        public SchematicFloor FloorForLevel(ElementId levelId)
        {
            if (this.floors.ContainsKey(levelId.GetValue()))
            {
                return this.floors[levelId.GetValue()];
            }

            return null;
        }

        /// <summary>
        /// Find level element one level up from provided level.
        /// Returns null if highest level is provided
        /// </summary>
        /// <param name="schemFloor"> level object in question </param>
        /// <returns>
        /// SchematicFloor OR null
        /// </returns>
        public SchematicFloor FloorUp(SchematicFloor schemFloor)
        {
            // The index is compared with the floor count; the sorted list holds the same floors,
            // so the last index has no floor above.
            if (schemFloor.LevelIndex == this.floors.Values.Count - 1)
            {
                return null;
            }

            return this.sortedFloorList[schemFloor.LevelIndex + 1];
        }

        /// <summary>
        /// Find level element one level down from provided level.
        /// Returns null if lowest level is provided
        /// </summary>
        /// <param name="schemFloor"> level object in question </param>
        /// <returns>
        /// SchematicFloor OR null
        /// </returns>
        public SchematicFloor FloorDown(SchematicFloor schemFloor)
        {
            if (schemFloor.LevelIndex == 0)
            {
                return null;
            }

            return this.sortedFloorList[schemFloor.LevelIndex - 1];
        }

        /// <summary>
        /// Calculate level objects positions related to distances presented In settings object
        /// </summary>
        /// <param name="settings"> default settings </param>
        public void SetDimension(Settings settings)
        {
            this.sortedFloorList = this.floors.Values.ToList<SchematicFloor>();
            this.sortedFloorList.Sort(new LevelComparer());
            int i = 0;
            foreach (SchematicFloor sf in this.sortedFloorList)
            {
                sf.LevelIndex = i;
                i++;
                sf.LayOutDefaultSettings = settings;

                // Floor lines begin one circuit gap left of the base point and run one gap past
                // the calculated length at each end.
                sf.Orientation.LocationRight = settings.LayoutBasePoint.X - settings.DefaultCircuitGap;
                // Example: base Y 0, floor gap 10 and index 2 put the line at Y 20.
                sf.Orientation.LocationUp = settings.LayoutBasePoint.Y + sf.LevelIndex * settings.CalculatedFloorGap;
                sf.Length = settings.CalculatedFloorLineLength + settings.DefaultCircuitGap * 2;
            }
        }

        /// <summary>
        /// Default method of the FIgure layout interface, not implemented for this layout instance?
        /// </summary>
        /// <param name="floor"> floor object </param>
        /// <param name="bb"> bounding box </param>
        /// <returns> boolean for the operation is it true or false</returns>
        public bool BoundingBoxDown(IDiagramItem floor, BoundingBoxUV bb)
        {
            return false;
        }

        /// <summary>
        /// Default method of the FIgure layout interface, not implemented for this layout instance?
        /// </summary>
        /// <param name="defaultSettings"> settings instnace </param>
        public void AddExtraSlots(Settings defaultSettings)
        {
            return;
        }

        public void SetDrawDirection(Autodesk.Revit.DB.Transform transform)
        {
            // sortedFloorList is filled by SetDimension, which the constructor always calls, so
            // the list is set before this runs.
            foreach (var schematicFloor in this.sortedFloorList)
            {
                schematicFloor.Orientation.DrawingDirectionTransform = transform;
            }
        }
    }
}
