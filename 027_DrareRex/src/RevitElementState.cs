/*
 * Builds a one-line text snapshot of a Revit element for support-and-hanger authoring. The
 * snapshot holds a description and location, the bounding box, and a sorted JSON-like map of
 * ungrouped non-shared parameters. It then adds the support data, either supplied by the caller or
 * read from the family instance. Small formatters render numbers to at most three decimals and
 * points as (x,y,z), and all parts of the snapshot share them. A separate path walks an element's
 * solid geometry, including nested instance geometry under combined transforms. It collects
 * triangulated vertices, merges them through a tolerance comparer and sorts them by X, then Y,
 * then Z.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Electrical;

namespace DrareRex
{
    public class RevitElementState
    {
        /// <summary>
        /// 获取Revit构件的状态
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        /// <summary>The state with the support data read from the element itself.</summary>
        public static string GetSHElementState(Element e)
        {
            // Passing null makes the two-argument overload read the support data from the element
            // itself when it is a family instance.
            return GetSHElementState(e, null);
        }

        /// <summary>
        /// The snapshot is the comma-joined geometric part followed directly by the support text,
        /// e.g. "... Parameters={...} SHInstance PartSpecProperty=...".
        /// </summary>
        public static string GetSHElementState(Element e, BrabeRex.SHInstance sh)
        {
            string result = null;
            // Passing null as the view asks for the model bounding box; an element without one
            // gets no description, location or parameters at all.
            BoundingBoxXYZ bounds = e.get_BoundingBox(null);
            if (null != bounds)
            {
                // construct a list of various properties that may be relevant for authoring support and hangers:  
                List<string> orderedElementState = new List<string>();
                orderedElementState.Add(ElementDescription(e) + " at " + LocationString(e.Location));
                orderedElementState.Add("Box=" + BoundingBoxString(bounds));
                // 取出非族参数
                IList<Parameter> list = new List<Parameter>();
                foreach (Parameter p in e.GetOrderedParameters())
                {
                    // Keeps only parameters that are not shared and carry no group (INVALID), so
                    // shared and grouped parameters stay out of the snapshot.
                    if (p.IsShared == false && p.Definition.ParameterGroup == BuiltInParameterGroup.INVALID)
                    {
                        list.Add(p);
                    }
                }
                orderedElementState.Add("Parameters=" + GetPropertiesJson(list));
                result = String.Join(", ", orderedElementState);
            }

            // When bounds was null, result is still null here, and C# concatenation treats null as
            // empty, so the result becomes the support text alone; with no support text either,
            // null is returned. Any exception while reading or formatting support data is
            // swallowed, keeping whatever geometric part was built.
            try
            {
                if (sh != null)
                {
                    var instStr = GetSHInstanceString(sh.InstanceData);
                    result += instStr;
                }
                else
                {
                    // Without a caller-supplied instance, only family instances have their stored
                    // support data read; other elements get no support text.
                    FamilyInstance inst = e as FamilyInstance;
                    if (inst != null)
                    {
                        var instStr = GetSHInstanceString(RevitSchemaUtility.getDataInSHInstance(inst));
                        result += instStr;
                    }
                }
            }
            catch (Exception)
            {
            }
            return result;
        }

        /// <summary>
        /// Equality uses Revit's tolerance comparison, while the hash comes from the point's
        /// three-decimal text, e.g. (1.00004, 2, 3) hashes as the string "(1,2,3)".
        /// </summary>
        public class XyzEqualityComparer : IEqualityComparer<XYZ>
        {
            /// <summary>
            /// Overrides method to determine whether two 
            /// points are the same. This method must support 
            /// building a lookup table, therefore its results 
            /// must match GetHashCode.
            /// </summary>
            public virtual bool Equals(XYZ p, XYZ q)
            {
                bool eq = p.IsAlmostEqualTo(q);

                return eq;
            }

            public virtual int GetHashCode(XYZ p)
            {
                string hashCode = PointString(p);

                return hashCode.GetHashCode();
            }
        }

        static string ElementDescription(
          Autodesk.Revit.DB.Document doc,
          long element_id)
        {
            // The numeric id is converted through the ElemId helper before the lookup; an id with
            // no element yields "<null>" through the other overload.
            return ElementDescription(doc.GetElement(Welvidor.RevitAPI.Element.ElemId.Create(element_id)));
        }

        static string ElementDescription(Element e)
        {
            if (null == e) return "<null>";
            FamilyInstance fi = e as FamilyInstance;
            // For a wall, e.g., the operative class is Wall, the category is Wall, 
            // and the built-in category is OST_Walls.  
            string className = e.GetType().Name;
            string categoryName = null == e.Category ? string.Empty : e.Category.Name + " ";
            string familyName = null == fi ? string.Empty : fi.Symbol.Family.Name + " ";
            // The type name is added only when it differs from the element's own name, so the same
            // name is not printed twice.
            string symbolName = (null != fi && !e.Name.Equals(fi.Symbol.Name)) ? fi.Symbol.Name + " " : string.Empty;
            // Example: class FamilyInstance, category Mechanical Equipment, family F, id 42 and
            // name T, equal to the type name, give "FamilyInstance Mechanical Equipment F <42 T>".
            string return_value = string.Format(
                "{0} {1}{2}{3}<{4} {5}>",
                className, categoryName, familyName, symbolName, Welvidor.RevitAPI.Element.ElemId.GetValue(e.Id), e.Name);
            return return_value;
        }
        static string LocationString(Location location)
        {
            LocationPoint lp = location as LocationPoint;
            // A point location takes priority; the curve cast is only tried when the location is
            // not a point.
            LocationCurve lc = lp == null ? location as LocationCurve : null;
            string rotationString = "", positionString = "";
            if (null != lp)
            {
                rotationString = lp.Rotation.ToString("0.###");
                positionString = PointString(lp.Point);
            }
            else if (null != lc)
            {
                positionString = PointArrayString(lc.Curve.Tessellate());
            }
            // Gives e.g. "Rotate(1.571) Position(1,2,0)" for a point, "Rotate() Position(0,0,0),
            // (10,0,0), " for a tessellated line, and "Rotate() Position" for any other or null
            // location.
            string return_value = string.Format("{0}({1}) {2}{3}", "Rotate", rotationString, "Position", positionString);
            return return_value;
        }

        static string RealString(double a)
        {
            return a.ToString("0.###");
        }

        static string PointString(XYZ p)
        {
            // The "0.###" format rounds to at most three decimals and drops trailing zeros, e.g.
            // 2.5004 gives "2.5" and 3.0 gives "3".
            string x = (p.X).ToString("0.###");
            string y = (p.Y).ToString("0.###");
            string z = (p.Z).ToString("0.###");
            string return_value = string.Format("({0},{1},{2})", x, y, z);
            return return_value;
        }

        static string BoundingBoxString(BoundingBoxXYZ bb)
        {
            return string.Format("({0},{1})", PointString(bb.Min), PointString(bb.Max));
        }

        static string PointArrayString(IList<XYZ> pts)
        {
            string return_value = "";
            foreach (XYZ v in pts)
            {
                // Every point, the last included, is followed by ", "; an empty list gives an
                // empty string.
                return_value += PointString(v) + ", ";
            }
            return return_value;
        }

        static List<XYZ> GetCanonicVertices(
          Element e)
        {
            Options opt = new Options();
            GeometryElement geo = e.get_Geometry(opt);

            Transform t = Transform.Identity;

            // Each dictionary value counts how many triangulated vertices fell on that merged
            // point; only the keys are returned.
            Dictionary<XYZ, int> vertexLookup = new Dictionary<XYZ, int>(new XyzEqualityComparer());
            AddVertices(vertexLookup, t, geo);
            List<XYZ> keys = new List<XYZ>(vertexLookup.Keys);
            // Sorting makes the vertex list independent of face and triangulation order.
            keys.Sort((p, q) => CompareXyz(p, q));
            return keys;
        }

        static int CompareXyz(XYZ p, XYZ q)
        {
            // Compares exactly, without tolerance: X decides first, then Y, then Z.
            int d = p.X.CompareTo(q.X);
            if (0 == d) d = p.Y.CompareTo(q.Y);
            if (0 == d) d = p.Z.CompareTo(q.Z);
            return d;
        }

        static string GetPropertiesJson(IList<Parameter> parameters)
        {
            List<string> properties = new List<string>(parameters.Count);
            foreach (Parameter p in parameters)
            {
                // Each entry is "name":"value" using the parameter's display string; names and
                // values are inserted as they are, without escaping.
                string s = string.Format("\"{0}\":\"{1}\"", p.Definition.Name, p.AsValueString());
                properties.Add(s);
            }
            // Sorting the entries makes the text independent of parameter order, e.g.
            // {"A":"1","B":"x"}.
            properties.Sort();
            string glue = string.Join(",", properties);
            return "{" + glue + "}";
        }

        static string CurveTessellateString(Curve curve)
        {
            return PointArrayString(curve.Tessellate());
        }

        static void AddVertices(
          Dictionary<XYZ, int> vertexLookup,
          Transform t,
          GeometryElement geo)
        {
            if (null != geo)
            {
                foreach (GeometryObject obj in geo)
                {
                    Solid solid = obj as Solid;

                    if (null != solid)
                    {
                        // Solids without faces are skipped.
                        if (0 < solid.Faces.Size)
                        {
                            AddVertices(vertexLookup, t, solid);
                        }
                    }
                    else
                    {
                        GeometryInstance inst = obj as GeometryInstance;

                        if (null != inst)
                        {
                            // Symbol geometry is in the family's own coordinates, so the instance
                            // transform is combined with the accumulated one before recursing into
                            // it.
                            GeometryElement instgeo = inst.GetSymbolGeometry();

                            if (null != instgeo)
                            {
                                AddVertices(vertexLookup,
                                  inst.Transform.Multiply(t),
                                  instgeo);
                            }
                        }
                    }
                }
            }
        }

        static void AddVertices(
          Dictionary<XYZ, int> vertexLookup,
          Transform t,
          Solid s)
        {
            // A solid with faces but no edges contributes no vertices.
            if (0 < s.Edges.Size) // skip faces only or vertices only objects like point elements  
            {
                foreach (Face f in s.Faces)
                {
                    Mesh m = f.Triangulate();

                    foreach (XYZ v in m.Vertices)
                    {
                        // Each triangulated vertex is transformed before lookup, so coinciding
                        // points from different faces merge through the tolerance comparer.
                        XYZ p = t.OfPoint(v);

                        if (!vertexLookup.ContainsKey(p))
                        {
                            vertexLookup.Add(p, 1);
                        }
                        else
                        {
                            int n = vertexLookup[p];
                            ++n;
                            vertexLookup[p] = n;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Gives " SHInstance PartSpecProperty=id-spec count,...,RootInstallInfo=..."; a null
        /// property yields just " SHInstance ".
        /// </summary>
        static string GetSHInstanceString(BrabeRex.SHInstanceProperty instanceProperty)
        {
            string result = " SHInstance ";
            if (instanceProperty == null)
                return result;

            List<string> lisPartSpec = new List<string>();
            foreach (var partSpec in instanceProperty.SubPartSpecList)
            {
                var prop = partSpec.Value;
                lisPartSpec.Add(string.Format("{0}-{1} {2}", prop.ID, prop.Specification, prop.Count));
            }
            result += "PartSpecProperty=" + String.Join(",", lisPartSpec);

            //安装点
            List<string> lisRootInfo = new List<string>();//安装点字符串集合
            foreach (var install in instanceProperty.InstallPointsList)
            {
                // Each install point starts as key-connectionMode: with the enum cast to int; the
                // layout mode and layout fields follow only when a bolt layout is set.
                string strInstallPt = string.Format("{0}-{1}:",install.Key, (int)install.Value.CurConnectionMode);
                var conetion = install.Value;
                if (conetion.CurBoltLayout != null)
                {
                    int mode = (int)conetion.CurBoltLayout.LayoutMode;
                    strInstallPt += " " + mode;

                    //矩形孔
                    var rect = conetion.CurBoltLayout as BrabeRex.BoltRectangleLayout;
                    // A rectangular layout adds counts, spacings, direction and angle, e.g. key K,
                    // modes m and n, counts 2 and 3, spacings 0.5 and 0.25, direction (1,0,0),
                    // angle 0 give "K-m: n,2,3,0.5,0.25,(1,0,0),0".
                    if (rect != null)
                    {
                        strInstallPt += "," + rect.HorNum;
                        strInstallPt += "," + rect.VerNum;
                        var horSpace = rect.HorSpace.ToString("0.###");
                        strInstallPt += "," + horSpace;
                        var verSpace = rect.VerSpace.ToString("0.###");
                        strInstallPt += "," + verSpace;
                        strInstallPt += "," + PointString(new XYZ(rect.LayOutDir.X, rect.LayOutDir.Y, rect.LayOutDir.Z));
                        var layoutAngle = rect.LayoutAngle.ToString("0.###");
                        strInstallPt += "," + layoutAngle;
                    }

                    //圆形孔
                    var circe = conetion.CurBoltLayout as BrabeRex.BoltCircleLayout;
                    // A circular layout adds radius, count, angle and then direction, an order
                    // different from the rectangular one; a layout of neither kind contributes
                    // only its mode.
                    if (circe != null)
                    {
                        var rad = circe.Radius.ToString("0.###");
                        strInstallPt += "," + rad;
                        strInstallPt += "," + circe.Count;
                        var layoutAngle = circe.LayoutAngle.ToString("0.###");
                        strInstallPt += "," + layoutAngle;
                        strInstallPt += "," + PointString(new XYZ(circe.LayOutDir.X, circe.LayOutDir.Y, circe.LayOutDir.Z));
                    }

                }

                lisRootInfo.Add(strInstallPt);
            }
            // With no install points the "RootInstallInfo=" label is still written, with nothing
            // after it.
            result += "," + "RootInstallInfo=" + String.Join(",", lisRootInfo);

            return result;
        }

    }
}
