// Stand-in for the AutoCAD .NET API (host not available here): the command line of a document.
// Prompts print their message and take the next line of the host's answers (AcadStandIn.Host.Answers),
// echoing it; no answer left, or "cancel", cancels, and an empty line is a null response (a keyword
// prompt takes its default, a number prompt its default value). Answers: a point "x,y[,z]"; an entity
// by its handle (hexadecimal); a keyword (global or local name); a number; any text. A drag takes a point.
using System;
using System.Globalization;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;

namespace Autodesk.AutoCAD.EditorInput
{
    public class Editor
    {
        private ViewTableRecord view = new ViewTableRecord();

        internal Editor(Document document) { Document = document; }

        public Document Document { get; }

        public event PointMonitorEventHandler PointMonitor;
        public event SelectionAddedEventHandler SelectionAdded;

        public void WriteMessage(string message, params object[] parameters) =>
            Console.Out.Write(parameters.Length == 0 ? message : string.Format(message, parameters));

        /// <summary>The next answer, echoed after the prompt; null when the prompt is cancelled.</summary>
        private string Answer(string message)
        {
            Console.Out.Write(message);
            string line = AcadStandIn.Host.Answers.Count > 0 ? AcadStandIn.Host.Answers.Dequeue() : null;
            Console.Out.WriteLine(" " + (line ?? "*Cancel*"));
            return line == null || line.Trim().Equals("cancel", StringComparison.OrdinalIgnoreCase) ? null : line.Trim();
        }

        private static bool TryPoint(string text, out Point3d point)
        {
            point = Point3d.Origin;
            string[] parts = text.Split(',');
            var n = new double[3];
            if (parts.Length < 2 || parts.Length > 3) return false;
            for (int i = 0; i < parts.Length; i++)
                if (!double.TryParse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out n[i])) return false;
            point = new Point3d(n[0], n[1], n[2]);
            return true;
        }

        public PromptPointResult GetPoint(PromptPointOptions options)
        {
            while (true)
            {
                string a = Answer(options.Message);
                if (a == null) return new PromptPointResult(PromptStatus.Cancel, "", Point3d.Origin);
                // An empty answer gives None whatever the options say; AutoCAD prompts again
                // unless AllowNone is set.
                if (a.Length == 0) return new PromptPointResult(PromptStatus.None, "", Point3d.Origin);
                if (TryPoint(a, out Point3d p)) return new PromptPointResult(PromptStatus.OK, a, p);
                Keyword k = options.Keywords.Find(a);
                if (k != null) return new PromptPointResult(PromptStatus.Keyword, k.GlobalName, Point3d.Origin);
                WriteMessage("\nInvalid point.");
            }
        }

        public PromptEntityResult GetEntity(string message) => GetEntity(new PromptEntityOptions(message));

        public PromptEntityResult GetEntity(PromptEntityOptions options)
        {
            while (true)
            {
                string a = Answer(options.Message);
                if (a == null) return new PromptEntityResult(PromptStatus.Cancel, "", ObjectId.Null);
                // As with points, None comes back here regardless of AllowNone, where AutoCAD
                // would prompt again.
                if (a.Length == 0) return new PromptEntityResult(PromptStatus.None, "", ObjectId.Null);
                Database db = Document.Database;
                if (long.TryParse(a, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out long handle)
                    && db.TryGetObjectId(new Handle(handle), out ObjectId id) && db.Find(id) is Entity entity && !entity.IsErased)
                {
                    if (!options.Allows(entity.GetType()))
                    {
                        WriteMessage(options.RejectMessage);
                        continue;
                    }
                    return new PromptEntityResult(PromptStatus.OK, a, id);
                }
                WriteMessage("\nNothing selected.");
            }
        }

        public PromptResult GetString(PromptStringOptions options)
        {
            string a = Answer(options.Message);
            if (a == null) return new PromptResult(PromptStatus.Cancel, "");
            return new PromptResult(PromptStatus.OK, a);
        }

        public PromptResult GetKeywords(PromptKeywordOptions options)
        {
            while (true)
            {
                string a = Answer(options.Message + " [" + string.Join("/", options.Keywords.LocalNames) + "]");
                if (a == null) return new PromptResult(PromptStatus.Cancel, "");
                if (a.Length == 0 && options.Keywords.Default != null) return new PromptResult(PromptStatus.OK, options.Keywords.Default);
                Keyword k = options.Keywords.Find(a);
                if (k != null) return new PromptResult(PromptStatus.OK, k.GlobalName);
                WriteMessage("\nInvalid option keyword.");
            }
        }

        public PromptDoubleResult GetDouble(PromptDoubleOptions options)
        {
            while (true)
            {
                string a = Answer(options.Message);
                if (a == null) return new PromptDoubleResult(PromptStatus.Cancel, "", 0);
                // An empty answer returns the default value with OK whether or not UseDefaultValue
                // is set, and AllowNone goes unread; AutoCAD uses the default only when
                // UseDefaultValue is true.
                if (a.Length == 0) return new PromptDoubleResult(PromptStatus.OK, "", options.DefaultValue);
                if (double.TryParse(a, NumberStyles.Float, CultureInfo.InvariantCulture, out double v))
                {
                    if (v == 0 && !options.AllowZero) { WriteMessage("\nValue must be nonzero."); continue; }
                    if (v < 0 && !options.AllowNegative) { WriteMessage("\nValue must be positive."); continue; }
                    return new PromptDoubleResult(PromptStatus.OK, a, v);
                }
                WriteMessage("\nRequires numeric value.");
            }
        }

        /// <summary>One answered point: the point monitor sees it, the sampler takes it, the jig draws once.</summary>
        public PromptResult Drag(DrawJig jig)
        {
            string a = Answer("\nDrag:");
            Point3d p = Point3d.Origin;
            if (a == null || !TryPoint(a, out p))
            {
                jig.Sampler(new JigPrompts(new PromptPointResult(PromptStatus.Cancel, "", p)));
                return new PromptResult(PromptStatus.Cancel, "");
            }
            PointMonitor?.Invoke(this, new PointMonitorEventArgs(new InputPointContext(p)));
            SamplerStatus status = jig.Sampler(new JigPrompts(new PromptPointResult(PromptStatus.OK, a, p)));
            if (status == SamplerStatus.Cancel) return new PromptResult(PromptStatus.Cancel, "");
            jig.WorldDraw(new WorldDraw());
            return new PromptResult(PromptStatus.OK, a);
        }

        /// <summary>Sets the pickfirst selection: SelectionAdded, then the document's ImpliedSelectionChanged.</summary>
        public void SetImpliedSelection(ObjectId[] ids)
        {
            SelectionAdded?.Invoke(this, new SelectionAddedEventArgs(new SelectionSet(ids)));
            Document.RaiseImpliedSelectionChanged();
        }

        public ViewTableRecord GetCurrentView() => view;
        public void SetCurrentView(ViewTableRecord value) { view = value; }

        /// <summary>A temporary vector on screen; there is no screen here.</summary>
        public void DrawVector(Point3d from, Point3d to, int color, bool highlighted) { }

        /// <summary>
        /// Both do nothing here, whereas AutoCAD regenerates the drawing and refreshes the display.
        /// </summary>
        public void Regen() { }
        public void UpdateScreen() { }
    }
}
