// Stand-in for the AutoCAD .NET API (host not available here): the drawing file of the stand-in, a plain XML form of the database:
//   <Drawing BlockTable="1" NamedObjects="4" Groups="5" CurrentSpace="2">
//     <Object type="BlockReference" handle="8" owner="2">
//       <Field name="position">10,20,0</Field>            (points and vectors: x,y,z)
//       <Field name="blockTableRecord">9</Field>          (ids: hexadecimal handles)
//       <Field name="attributeIds">A B</Field>            (lists of ids: separated by spaces)
//       <Field name="dynamicValues"><Entry key="Visibility1">SingleLine</Entry></Field>
//     </Object>
//     <Object type="DBDictionary" handle="4"><Field name="entries"><Entry key="ACAD_GROUP">5</Entry></Field></Object>
//   </Drawing>
// Fields left out keep the values a new object has.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    internal static class DrawingFile
    {
        private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        private static string FieldName(FieldInfo f) =>
            f.Name.StartsWith("<") ? f.Name.Substring(1, f.Name.IndexOf('>') - 1) : f.Name;

        private static string Id(ObjectId id) => id.IsNull ? "0" : id.HandleValue.ToString("X");

        private static ObjectId Id(Database db, string text)
        {
            long h = long.Parse(text.Trim(), NumberStyles.HexNumber);
            return h == 0 ? ObjectId.Null : new ObjectId(db, h);
        }

        public static void Write(Database db, string path)
        {
            var root = new XElement("Drawing",
                new XAttribute("BlockTable", Id(db.BlockTableId)),
                new XAttribute("NamedObjects", Id(db.NamedObjectsDictionaryId)),
                new XAttribute("Groups", Id(db.GroupDictionaryId)),
                new XAttribute("CurrentSpace", Id(db.CurrentSpaceId)));
            foreach (var pair in db.Objects.OrderBy(p => p.Key))
            {
                DBObject obj = pair.Value;
                var e = new XElement("Object", new XAttribute("type", obj.GetType().Name), new XAttribute("handle", pair.Key.ToString("X")));
                DBObject fresh = (DBObject)Activator.CreateInstance(obj.GetType(), true);
                foreach (FieldInfo f in DBObject.StateFields(obj.GetType()))
                {
                    object value = f.GetValue(obj);
                    string text = Text(value);
                    if (value is Dictionary<string, ObjectId> dict)
                    {
                        if (dict.Count > 0)
                            e.Add(new XElement("Field", new XAttribute("name", FieldName(f)),
                                dict.Select(d => new XElement("Entry", new XAttribute("key", d.Key), Id(d.Value)))));
                    }
                    else if (value is Dictionary<string, string> texts)
                    {
                        if (texts.Count > 0)
                            e.Add(new XElement("Field", new XAttribute("name", FieldName(f)),
                                texts.Select(d => new XElement("Entry", new XAttribute("key", d.Key), d.Value))));
                    }
                    else if (text != null && text != Text(f.GetValue(fresh)))
                        e.Add(new XElement("Field", new XAttribute("name", FieldName(f)), text));
                }
                root.Add(e);
            }
            root.Save(path);
        }

        private static string Text(object value)
        {
            switch (value)
            {
                case null: return null;
                case string s: return s;
                case ObjectId id: return Id(id);
                case Point3d p: return string.Format(Inv, "{0},{1},{2}", p.X, p.Y, p.Z);
                case Vector3d v: return string.Format(Inv, "{0},{1},{2}", v.X, v.Y, v.Z);
                case Point2d p: return string.Format(Inv, "{0},{1}", p.X, p.Y);
                case Scale3d s: return string.Format(Inv, "{0},{1},{2}", s.X, s.Y, s.Z);
                case List<ObjectId> ids: return string.Join(" ", ids.Select(Id));
                case List<Point2d> pts: return string.Join(" ", pts.Select(p => string.Format(Inv, "{0},{1}", p.X, p.Y)));
                case IConvertible c: return c.ToString(Inv);
                default: return null;
            }
        }

        public static void Read(Database db, string path)
        {
            XElement root = XDocument.Load(path).Root;
            db.Objects.Clear();
            ObjectId Root(string name) => root.Attribute(name) == null ? ObjectId.Null : Id(db, root.Attribute(name).Value);
            db.BlockTableId = Root("BlockTable");
            db.NamedObjectsDictionaryId = Root("NamedObjects");
            db.GroupDictionaryId = Root("Groups");
            db.CurrentSpaceId = Root("CurrentSpace");
            long max = 0;
            foreach (XElement e in root.Elements("Object"))
            {
                Type type = typeof(DBObject).Assembly.GetType("Autodesk.AutoCAD.DatabaseServices." + (string)e.Attribute("type"), true);
                var obj = (DBObject)Activator.CreateInstance(type, true);
                long handle = long.Parse((string)e.Attribute("handle"), NumberStyles.HexNumber);
                foreach (XElement fe in e.Elements("Field"))
                {
                    FieldInfo f = DBObject.StateFields(type).FirstOrDefault(x => FieldName(x) == (string)fe.Attribute("name"));
                    if (f == null) throw new FormatException("no field " + (string)fe.Attribute("name") + " in " + type.Name);
                    f.SetValue(obj, Parse(db, f.FieldType, fe));
                }
                obj.SetId(new ObjectId(db, handle), obj.OwnerId);
                db.Objects[handle] = obj;
                max = Math.Max(max, handle);
            }
            db.NextHandle = max + 1;
        }

        private static double[] Numbers(string text) => text.Split(',').Select(s => double.Parse(s, Inv)).ToArray();

        private static object Parse(Database db, Type type, XElement e)
        {
            string text = e.Value;
            if (type == typeof(string)) return text;
            if (type == typeof(ObjectId)) return Id(db, text);
            if (type == typeof(Point3d)) { var n = Numbers(text); return new Point3d(n[0], n[1], n.Length > 2 ? n[2] : 0); }
            if (type == typeof(Vector3d)) { var n = Numbers(text); return new Vector3d(n[0], n[1], n.Length > 2 ? n[2] : 0); }
            if (type == typeof(Point2d)) { var n = Numbers(text); return new Point2d(n[0], n[1]); }
            if (type == typeof(Scale3d)) { var n = Numbers(text); return new Scale3d(n[0], n[1], n[2]); }
            if (type == typeof(List<ObjectId>))
                return text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(t => Id(db, t)).ToList();
            if (type == typeof(List<Point2d>))
                return text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(t => { var n = Numbers(t); return new Point2d(n[0], n[1]); }).ToList();
            if (type == typeof(Dictionary<string, ObjectId>))
                return e.Elements("Entry").ToDictionary(x => (string)x.Attribute("key"), x => Id(db, x.Value));
            if (type == typeof(Dictionary<string, string>))
                return e.Elements("Entry").ToDictionary(x => (string)x.Attribute("key"), x => x.Value);
            if (type.IsEnum) return Enum.Parse(type, text);
            return Convert.ChangeType(text, type, Inv);
        }
    }
}
