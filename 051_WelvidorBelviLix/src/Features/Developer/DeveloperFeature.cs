/*
 * Runs developer commands picked by number, four of which only show a fixed message and three of
 * which draw a selected MEP connector's axes as coloured model lines. The static Do creates a
 * feature, stores the number and calls the instance Do. That method dispatches to one private
 * operation. Operations 5 to 7 share one path: pick a connector reference, wrap its element
 * through CRevElementFactory, take one or all end connectors, then pass each connector transform
 * to DrawCoordinateSystem. DrawCoordinateSystem creates three model lines and their line styles
 * inside one transaction.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Features.Common;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.RevitAPI.Geometry;
using Welvidor.RevitCommonUtils;
using Reference = Autodesk.Revit.DB.Reference;

namespace Welvidor.BelviLix.Features.Developer
{
    /// <summary>
    /// A feature object runs one operation, chosen by OperationNumber, which must be set before Do
    /// is called.
    /// </summary>
    public class DeveloperFeature : FeatureImplementationBase
    {
        public DeveloperFeature(UIApplication uiApp) : base(uiApp)
        {

        }

        /// <summary>
        /// Only the static Do can set this, so a feature created directly keeps 0 and its Do
        /// throws.
        /// </summary>
        public short OperationNumber { get; private set; }

        /// <summary>
        /// Entry point for callers holding only a UIApplication and a number, for example Do(app,
        /// 6) draws the axes of every end connector of the picked element.
        /// </summary>
        static public bool Do(UIApplication uiApp, Int16 nbr)
        {
            DeveloperFeature feature = new DeveloperFeature(uiApp);
            feature.OperationNumber = nbr;
            return feature.Do();
        }
        
        /// <summary>
        /// Maps 1 to 7 onto the private operations and returns what the chosen operation returns.
        /// </summary>
        public override bool Do()
        {
            switch (OperationNumber)
            {
                case 1:
                    return Operation1();
                case 2:
                    return Operation2();
                case 3:
                    return Operation3();
                case 4:
                    return Operation4();
                case 5:
                    return Operation5();
                case 6:
                    return Operation6();
                case 7:
                    return Operation7();
                default:
                    // Any number outside 1 to 7, including the default 0, throws here rather than
                    // returning false.
                    throw new IndexOutOfRangeException(string.Format("Operation '{0}' not implemented", OperationNumber));
            }
        }

        [SuppressMessage("ReSharper", "UnusedParameter.Local", Justification = "Not used till implemented")]
        private bool Operation1()
        {
            // Operations 1 to 4 only show their own fixed message and report success.
            CRevUIUtils.errMsg(0, "Developer command 1 (C#)");
            return true;
        }

        [SuppressMessage("ReSharper", "UnusedParameter.Local", Justification = "Not used till implemented")]
        private bool Operation2()
        {
            CRevUIUtils.errMsg(0, "Developer command 2 (C#)");
            return true;
        }

        [SuppressMessage("ReSharper", "UnusedParameter.Local", Justification = "Not used till implemented")]

        private bool Operation3()
        {
            CRevUIUtils.errMsg(0, "Developer command 3 (C#)");
            return true;
        }

        [SuppressMessage("ReSharper", "UnusedParameter.Local", Justification = "Not used till implemented")]
        private bool Operation4()
        {
            CRevUIUtils.errMsg(0, "Developer command 4 (C#)");
            return true;
        }

        private bool Operation5()
        {
            // Operations 5, 6 and 7 begin with this same picking step, and each returns false only
            // when no connector reference came back.
            CRevSelection selection = new CRevSelection(UiDocument);
            Reference refer = null;
            selection.selectConnector(false, ref refer);
            if (refer == null)
                return false;

            // The reference's element is wrapped so that its end connectors can be searched and
            // listed.
            CRevDetailedElement element = CRevElementFactory.instance.createDetailedElement(Document.GetElement(refer));

            // The connector closest to the point the user clicked is the one drawn; null means the
            // element gave no usable connector.
            CRevConnector connector = element.endConnectors.nearestConnector(refer.GlobalPoint);

            if (connector != null)
            {
                // The user picks a second point, and the axes are drawn from it instead of from
                // the connector's own origin.
                XYZ pickedPoint = selection.uiDocument.Selection.PickPoint("Selct point for Origin");
                Transform coordinateSystem = connector.connector.CoordinateSystem;
                DrawCoordinateSystem(Document, coordinateSystem, pickedPoint);
            }
            else
            {
                // An element without a matching connector still returns true, since a connector
                // reference was picked.
                CRevUIUtils.errMsg(0, "Selected Object Type not suport");
            }
            return true;
        }

        private bool Operation6()
        {
            CRevSelection selection = new CRevSelection(UiDocument);
            Reference refer = null;
            selection.selectConnector(false, ref refer);
            if (refer == null)
                return false;

            CRevDetailedElement element = CRevElementFactory.instance.createDetailedElement(Document.GetElement(refer));

            // Every non-null end connector gets its own three axes, each starting at that
            // connector's own origin.
            foreach (var connector in element.endConnectors)
            {
                if (connector != null)
                {
                    Transform coordinateSystem = connector.connector.CoordinateSystem;
                    DrawCoordinateSystem(Document, coordinateSystem, coordinateSystem.Origin);
                }
            }
            return true;
        }

        private bool Operation7()
        {
            CRevSelection selection = new CRevSelection(UiDocument);
            Reference refer = null;
            selection.selectConnector(false, ref refer);
            if (refer == null)
            {
                return false;
            }

            CRevDetailedElement element = CRevElementFactory.instance.createDetailedElement(Document.GetElement(refer));

            // Same as Operation5, except that the axes start at the connector origin and no second
            // point is asked for.
            CRevConnector connector = element.endConnectors.nearestConnector(refer.GlobalPoint);

            if (connector != null)
            {
                Transform coordinateSystem = connector.connector.CoordinateSystem;
                DrawCoordinateSystem(Document, coordinateSystem, coordinateSystem.Origin);
            }
            else
            {
                CRevUIUtils.errMsg(0, "Selected Object Type not suport");
            }
            return true;
        }

        private bool DrawCoordinateSystem(Document document,Transform coordinateSystem, XYZ pointForOrigion)
        {
            // Creating model lines, sketch planes and styles changes the document, so all three
            // axes are made in one transaction and commit together.
            using (Transaction trans = new Transaction(document, "DrawCoordinateSystem"))
            {
                trans.Start();
                // The X and Y lines use BasisZ as the sketch plane normal, so the plane holds
                // them; the Z line uses BasisX for the same reason.
                var modellinex = DrawModelLine(document,pointForOrigion,coordinateSystem.BasisX, coordinateSystem.BasisZ);
                Category subCat;
                // The red, green and blue styles mark X, Y and Z; when a style comes back null the
                // line keeps its default style. The subcategory output is not used.
                var lineStyleX = GuideLineStyle(document,out subCat, "Connector X", new Color(255,0,0));
                if (lineStyleX != null)
                    modellinex.LineStyle = lineStyleX;

                modellinex = DrawModelLine(document, pointForOrigion, coordinateSystem.BasisY, coordinateSystem.BasisZ);
                var lineStyleY = GuideLineStyle(document, out subCat, "Connector Y", new Color(0, 255, 0));
                if (lineStyleY != null)
                    modellinex.LineStyle = lineStyleY;

                modellinex = DrawModelLine(document, pointForOrigion, coordinateSystem.BasisZ, coordinateSystem.BasisX);
                var lineStyleZ = GuideLineStyle(document, out subCat, "Connector Z", new Color(0, 0, 255));
                if (lineStyleZ != null)
                    modellinex.LineStyle = lineStyleZ;

                trans.Commit();
            }

            return true;
        }

        /// <summary>
        /// Draws a bound line from origin along direction on a new sketch plane whose normal must
        /// be perpendicular to direction, or the line would not lie in the plane.
        /// </summary>
        private ModelLine DrawModelLine(Document document, XYZ origin, XYZ direction, XYZ normal)
        {
            XYZ lStart = origin;
            // Multiplying by 1 keeps the vector's length, so a unit basis vector gives a line one
            // internal unit long.
            XYZ lEnd = origin.Add(direction.Multiply(1));
            Line lRevitLine = Line.CreateBound(lStart, lEnd);

            //Create the sketch plane and then the base curve for the model line.**
            Plane geomPlane = Plane.CreateByNormalAndOrigin(normal, origin);
            // A new sketch plane is created for each line, so one axis drawing adds three sketch
            // planes to the document.
            SketchPlane sketch = SketchPlane.Create(document, geomPlane);
            // NewModelCurve gives a ModelCurve, and the cast relies on a straight line becoming a
            // ModelLine.
            ModelLine modelLine = (ModelLine)document.Create.NewModelCurve(lRevitLine, sketch);
            return modelLine;
        }

        /// <summary>
        /// Builds a dash-space pattern named Dash and a projection style under the Lines category,
        /// with the given name and colour. It returns null when the pattern cannot be made.
        /// </summary>
        private GraphicsStyle GuideLineStyle(Document document, out Category newSubcategory, string name, Color color)
        {
            newSubcategory = null;
            System.Collections.Generic.List<LinePatternSegment> shapes = new System.Collections.Generic.List<LinePatternSegment>();

            // The dash and the gap are each 0.01 long, so the pattern repeats every 0.02.
            LinePatternSegment dash = new LinePatternSegment(LinePatternSegmentType.Dash, 0.01);
            LinePatternSegment space = new LinePatternSegment(LinePatternSegmentType.Space, 0.01);
            shapes.Add(dash);
            shapes.Add(space);

            // The pattern is requested on every call, once for each axis colour.
            LinePatternElement linePatternElement = LineStyleUtils.CreateLinePattern(document, "Dash", shapes);
            if (linePatternElement == null)
                return null;
            
            // The new subcategory is handed back through newSubcategory, and its graphics style is
            // what the caller puts on the model line.
            GraphicsStyle graphicsStyle = LineStyleUtils.CreateGraphicsStyle(document,
                BuiltInCategory.OST_Lines,
                name,
                color,
                linePatternElement.Id,
                GraphicsStyleType.Projection, out newSubcategory);

            return graphicsStyle;
        }
    }
}
