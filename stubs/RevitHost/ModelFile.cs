// Host runner standing in for Revit: reads the runner's model file into a stand-in Document.
// One element a line, fields separated by blanks (quote a value that holds blanks):
//   <id> <class> [name="..."] [category=OST_... or its number] [level=<id>] [type=<id>] [family=<id>]
//        [point=x,y,z] [curve=x,y,z;x,y,z] [box=x,y,z;x,y,z (a solid's corners)] [elevation=<feet>]
//        [shape=Round|Rectangular|Oval] [active] [primary=<id> (a dependent view's primary)] [p:<name>=<value>] ...
//        [outline=x,y,z;x,y,z;...] (a space's or room's boundary loop, closed back to its first corner)
//        [connector=<Domain>:<ElectricalSystemType>] (a family instance's connector, e.g. DomainElectrical:PowerBalanced)
//        [connector=<Domain>@x,y,z;dx,dy,dz] (a connector at that point facing that way; else at the instance's point, facing up)
//        [panel=<id>] [members=<id>,<id>,...] (an ElectricalSystem's base equipment and elements, given before it; a duct or
//        piping system's members, whose connectors of its domain it holds) [classification=<PipeSystemType>] (a piping system's,
//        e.g. SupplyHydronic or GasSupply)
//        [connect=<id>,<id>,...] (joins a free connector of this element to the nearest free one of each element given before it)
//        [storage=<schema guid>/<field>/<key>:<value>;...] (an extensible storage entity holding that text map, e.g. an add-in's settings)
// <class> is a stand-in element class (Level, FamilyInstance, Duct, Pipe, Space, View3D, ...).
// A parameter value is a number (stored as double), i:<int>, id:<element id>, or text; a parameter
// named after a BuiltInParameter is that built-in parameter. Lengths are in feet, as Revit keeps them.
// '#' starts a comment line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;

namespace RevitHost
{
    public static class ModelFile
    {
        public static Document Load(Application application, string path)
        {
            var document = application.Open(path, false);
            document.loading = true;
            try
            {
                int n = 0;
                foreach (var raw in File.ReadAllLines(path))
                {
                    n++;
                    var line = raw.Trim();
                    if (line.Length == 0 || line.StartsWith("#")) continue;
                    try { Add(document, Tokens(line)); }
                    catch (Exception e) { throw new InvalidDataException(path + ":" + n + ": " + e.Message, e); }
                }
            }
            finally { document.loading = false; }
            if (document.ActiveView == null) document.ActiveView = document.elements.Values.OfType<View>().FirstOrDefault();
            // Revit tells the add-ins of an opened document once its elements are there
            return application.RaiseOpened(document);
        }

        private static List<string> Tokens(string line)
            => Regex.Matches(line, "(?:[^\\s\"]+|\"[^\"]*\")+").Cast<Match>().Select(m => m.Value).ToList();

        private static readonly Dictionary<string, Type> classes = typeof(Element).Assembly.GetTypes()
            .Where(t => typeof(Element).IsAssignableFrom(t) && !t.IsAbstract)
            .GroupBy(t => t.Name).ToDictionary(g => g.Key, g => g.First());

        private static void Add(Document document, List<string> f)
        {
            if (f.Count < 2) throw new InvalidDataException("an element needs an id and a class");
            if (!classes.TryGetValue(f[1], out var type)) throw new InvalidDataException("no stand-in element class " + f[1]);
            var e = (Element)Activator.CreateInstance(type, true);
            e.Id = new ElementId(long.Parse(f[0], CultureInfo.InvariantCulture));
            Curve curve = null;
            var joined = new List<ElementId>();
            foreach (var field in f.Skip(2))
            {
                int eq = field.IndexOf('=');
                string key = eq < 0 ? field : field.Substring(0, eq), value = eq < 0 ? "" : field.Substring(eq + 1).Trim('"');
                switch (key)
                {
                    case "name": e.name = value; break;
                    case "category": e.category = document.Settings.Categories.get_Item((BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), value)); break;
                    case "level": e.levelId = Id(value); break;
                    case "type": e.typeId = Id(value); break;
                    case "family": ((FamilySymbol)e).familyId = Id(value); break;
                    case "elevation": ((Level)e).Elevation = Number(value); break;
                    case "shape": ((MEPCurveType)e).Shape = (ConnectorProfileType)Enum.Parse(typeof(ConnectorProfileType), value); break;
                    case "point": e.location = new LocationPoint(Point(value), 0); break;
                    case "box":
                        var corners = value.Split(';').Select(Point).ToList();
                        e.shapeBox = new BoundingBoxXYZ { Min = corners[0], Max = corners[1] };
                        break;
                    case "curve":
                        var pts = value.Split(';').Select(Point).ToList();
                        curve = pts.Count == 3 ? (Curve)Arc.Create(pts[0], pts[1], pts[2]) : Line.CreateBound(pts[0], pts[1]);
                        e.location = new LocationCurve(curve);
                        break;
                    case "active": document.ActiveView = (View)e; break;
                    case "primary": ((View)e).primaryViewId = Id(value); break;
                    case "outline":
                        var loop = value.Split(';').Select(Point).ToList();
                        ((SpatialElement)e).boundary.Add(loop.Select((p, i) => new BoundarySegment(Line.CreateBound(p, loop[(i + 1) % loop.Count]), ElementId.InvalidElementId)).ToList());
                        break;
                    case "connector":
                        var fi = (FamilyInstance)e;
                        var at = value.Split('@');
                        var kinds = at[0].Split(':');
                        var domain = (Domain)Enum.Parse(typeof(Domain), kinds[0]);
                        if (fi.MEPModel == null) fi.MEPModel = domain == Domain.DomainElectrical ? (MEPModel)new Autodesk.Revit.DB.Electrical.ElectricalEquipment { owner = fi } : new MechanicalEquipment { owner = fi };
                        var frame = at.Length > 1 ? at[1].Split(';').Select(Point).ToList() : null;
                        var c = fi.connectors.Add(domain, frame?[0] ?? (e.location as LocationPoint)?.Point ?? XYZ.Zero, frame?[1] ?? XYZ.BasisZ);
                        if (kinds.Length > 1) c.ElectricalSystemType = (Autodesk.Revit.DB.Electrical.ElectricalSystemType)Enum.Parse(typeof(Autodesk.Revit.DB.Electrical.ElectricalSystemType), kinds[1]);
                        break;
                    case "panel": ((MEPSystem)e).BaseEquipment = document.GetElement(Id(value)); break;
                    case "members":
                        var system = (MEPSystem)e;
                        system.members.AddRange(value.Split(',').Select(m => document.GetElement(Id(m))));
                        // a duct or piping system holds its members' connectors of its domain, which tell of it
                        var held = e is Autodesk.Revit.DB.Mechanical.MechanicalSystem ? Domain.DomainHvac : e is Autodesk.Revit.DB.Plumbing.PipingSystem ? Domain.DomainPiping : (Domain?)null;
                        foreach (var member in system.members)
                            foreach (Connector end in ((member as MEPCurve)?.ConnectorManager ?? (member as FamilyInstance)?.MEPModel?.ConnectorManager)?.Connectors ?? new ConnectorSet())
                                if (end.Domain == held) end.MEPSystem = system;
                        break;
                    case "classification": ((Autodesk.Revit.DB.Plumbing.PipingSystem)e).SystemType = (Autodesk.Revit.DB.Plumbing.PipeSystemType)Enum.Parse(typeof(Autodesk.Revit.DB.Plumbing.PipeSystemType), value); break;
                    case "connect": joined.AddRange(value.Split(',').Select(Id)); break;
                    case "storage":
                        // an extensible storage entity's text map: <schema guid>/<field>/<key>:<value>;<key>:<value>...
                        var part = value.Split('/');
                        var schema = Autodesk.Revit.DB.ExtensibleStorage.Schema.Lookup(new Guid(part[0])) ?? MapSchema(new Guid(part[0]), part[1]);
                        var entity = new Autodesk.Revit.DB.ExtensibleStorage.Entity(schema);
                        entity.Set<IDictionary<string, string>>(part[1], part[2].Split(';').Select(kv => kv.Split(':')).ToDictionary(kv => kv[0], kv => kv[1]));
                        e.SetEntity(entity);
                        break;
                    default:
                        if (!key.StartsWith("p:")) throw new InvalidDataException("unknown field " + key);
                        AddParameter(e, key.Substring(2), value);
                        break;
                }
            }
            if (e is MEPCurve mep && curve != null) mep.Place(curve);
            document.AddElement(e);
            foreach (var other in joined) Connect(e, document.GetElement(other));
        }

        /// <summary>Joins the closest pair of free connectors of the two elements.</summary>
        private static void Connect(Element a, Element b)
        {
            IEnumerable<Connector> Free(Element x) => ((x as MEPCurve)?.ConnectorManager ?? (x as FamilyInstance)?.MEPModel?.ConnectorManager)?.Connectors.Cast<Connector>().Where(c => !c.IsConnected) ?? Enumerable.Empty<Connector>();
            var pair = Free(a).SelectMany(c => Free(b).Select(d => (c, d))).OrderBy(p => p.c.Origin.DistanceTo(p.d.Origin)).FirstOrDefault();
            if (pair.c == null) throw new InvalidDataException("no free connectors to join between " + a.Id + " and " + b.Id);
            pair.c.ConnectTo(pair.d);
        }

        private static void AddParameter(Element e, string name, string value)
        {
            var builtIn = Enum.TryParse(name, out BuiltInParameter b) ? b : BuiltInParameter.INVALID;
            if (value.StartsWith("i:")) e.AddParameter(name, builtIn, StorageType.Integer, int.Parse(value.Substring(2), CultureInfo.InvariantCulture));
            else if (value.StartsWith("id:")) e.AddParameter(name, builtIn, StorageType.ElementId, Id(value.Substring(3)));
            else if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out var d)) e.AddParameter(name, builtIn, StorageType.Double, d);
            else e.AddParameter(name, builtIn, StorageType.String, value);
        }

        /// <summary>A schema of one text map field, as the add-in that reads it makes it.</summary>
        private static Autodesk.Revit.DB.ExtensibleStorage.Schema MapSchema(Guid guid, string field)
        {
            var builder = new Autodesk.Revit.DB.ExtensibleStorage.SchemaBuilder(guid);
            builder.AddMapField(field, typeof(string), typeof(string));
            return builder.Finish();
        }

        private static ElementId Id(string s) => new ElementId(long.Parse(s, CultureInfo.InvariantCulture));
        private static double Number(string s) => double.Parse(s, CultureInfo.InvariantCulture);
        private static XYZ Point(string s) { var c = s.Split(',').Select(Number).ToArray(); return new XYZ(c[0], c[1], c[2]); }
    }
}
