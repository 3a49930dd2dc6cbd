namespace Welvidor.BelviLix.Electrical.RiserDiagram
{
    using System.Collections.Generic;
    using System.Linq;
    using Autodesk.Revit.DB;
    using Welvidor.BelviLix.Common.Element;

    /// <summary>
    /// Livel is represented with combination of a LINE and TEXTBOX, Class in question is the LINE
    /// </summary>
    public class SchematicFloor : Common.Element.ElementBase, IDiagramItem
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SchematicFloor"/> class.
        /// constructor for schematic floor class
        /// </summary>
        /// <param name="level">
        /// Revit level element
        /// </param>
        public SchematicFloor(Level level) : base(level)
        {
            this.LevelElem = level;
            this.Orientation = new SchematicOrientation(0, 0, 1, 1);
        }

        /// <summary>
        /// Gets the reference revit level element
        /// </summary>
        public Level LevelElem { get; private set; }

        /// <summary>
        /// Gets and sets the level index
        /// </summary>
        public int LevelIndex { get; set; }

        /// <summary>
        /// Gets or sets the length of the level object
        /// </summary>
        public double Length { get; set; }

        /// <summary>
        /// Gets location of the level object as XYZ object
        /// </summary>
        public XYZ Location
        {
            get
            {
                return new XYZ(this.Orientation.LocationRight, this.Orientation.LocationUp, 0);
            }
        }

        /// <summary>
        /// Gets sub item collection
        /// </summary>
        public IEnumerable<IDiagramItem> SubItems { get => new List<IDiagramItem>(); }

        /// <summary>
        /// Gets whether item has sub items 
        /// </summary>
        public bool HasSubItems { get => false; }

        /// <summary>
        /// Gets parent item
        /// </summary>
        public IDiagramItem ParentItem { get => null; }

        /// <summary>
        /// Gets a reference to this class instance
        /// </summary>
        public IElementBased ElementReference {
            get {
                return this;
            }
        }

        /// <summary>
        /// Gets or sets the settings item from ui handler
        /// </summary>
        public Settings LayOutDefaultSettings { get; set; }

        /// <summary>
        /// Gets the orientation of the level object
        /// </summary>
        public SchematicOrientation Orientation
        {
            get;
            private set;
        }

        /// <summary>
        /// Draws the level object into set view.
        /// A detail line with the text instance is drawn to position of the level
        /// </summary>
        /// <param name="view"> transactional document </param>
        /// <param name="settings"> default settings </param>
        public void Draw(View view, Settings settings)
        {
            XYZ leftUpCorner = new XYZ(Location.X, Orientation.LocationUp, 0);

            // use design direction cross basis z or calculate proper direction vector
            XYZ right = this.LayOutDefaultSettings.DefaultDrawDirection.CrossProduct(XYZ.BasisZ);

            // When drawing points down the cross product gives the opposite side, so it is
            // reversed to keep the line running to the same side as for other directions.
            if (this.LayOutDefaultSettings.DefaultDrawDirection.AngleTo(XYZ.BasisY.Negate()) < 0.001)
            {
                right = right.Negate();
            }

            XYZ rightUpCorner = leftUpCorner.Add(right.Multiply(Length));

            Line lineUp = Line.CreateBound(leftUpCorner, rightUpCorner);

            DetailCurve dc = view.Document.Create.NewDetailCurve(view, lineUp);

            if (settings.FloorLineStyle != null)
            {
                // FloorLineStyle is applied only when set; otherwise the view's default detail
                // line style stays.
                dc.LineStyle = view.Document.GetElement(settings.FloorLineStyle);
            }

            ElementId textNoteTypeDefault = view.Document.GetDefaultElementTypeId(ElementTypeGroup.TextNoteType);
            Element et_E = view.Document.GetElement(textNoteTypeDefault);

            TextNoteType tnt = et_E as TextNoteType;

            double pMetricWidth = tnt.get_Parameter(BuiltInParameter.TEXT_WIDTH_SCALE).AsDouble();
            double pSize = tnt.get_Parameter(BuiltInParameter.TEXT_SIZE).AsDouble();

            // apply centered justification
            tnt.get_Parameter(BuiltInParameter.TEXT_ALIGN_VERT).Set(1);

            // default text file alignment is right|bottom
            tnt.get_Parameter(BuiltInParameter.TEXT_ALIGN_HORZ).Set(0);

            TextNoteOptions opts = new TextNoteOptions();
            opts.TypeId = tnt.Id;
            opts.Rotation = 0;

            // The label is moved left by roughly its text width, name length times width scale
            // times text size, so it ends near the start of the floor line.
            TextNote levelTextBox = TextNote.Create(
                view.Document,
                view.Id,
                this.Location.Subtract(XYZ.BasisX.Multiply(this.LevelElem.Name.Length * pMetricWidth * pSize)),
                this.LevelElem.Name,
                opts);
        }
    }
}
