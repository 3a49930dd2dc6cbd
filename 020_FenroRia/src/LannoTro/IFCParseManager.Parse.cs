/*
 * Turns an IFC exchange file into Revit-style MEP elements with coordinates in feet. It opens the
 * file through the Xbim store and indexes the relationship entities once. It then tests every
 * placed entity against the mapping's category sets and converts the first match into a segment or
 * a family instance. The store, the length factor and the relation maps are shared state read by
 * GetValue, Placement and AddElement, so the order in ParseIFCFile matters: unit factor, then
 * relations, then conversion, then ConnectElements. Each converted element is also pushed into
 * native segment and family lists, which are then written to a database beside the input file.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using ICSharpCode.SharpZipLib.Zip;
using ObriLia;
using Xbim.Ifc;

namespace LannoTro
{
    /// <summary>
    /// The parse: reads the exchange file's entities (through the IFC reader), picks the objects that
    /// the mapping's category sets select, converts each into a segment or a family instance in feet,
    /// joins them through their connected ports, files each in the file group and stores them.
    /// </summary>
    public partial class IFCParseManager
    {
        /// <summary>
        /// The open reader; null until a parse opens a file and again after ClearMemory. Every
        /// lookup of an entity by label goes through its Instances.
        /// </summary>
        private IfcStore m_store;
        private RevitDocument m_revitDocument;
        /// <summary>
        /// Multiplies a length in the file's own unit to give feet; LocalPlacement and ToFeet both
        /// read it, so it must be set before any placement is computed.
        /// </summary>
        private double m_lengthToFeet;
        /// <summary>
        /// Object label to its type object, from IfcRelDefinesByType; a later relation for the same
        /// object replaces an earlier one, and a dangling type reference stores null.
        /// </summary>
        private readonly Dictionary<int, IfcEntity> m_typeOf = new Dictionary<int, IfcEntity>();
        /// <summary>
        /// Object label to its group, from IfcRelAssignsToGroup; the last relation naming an object
        /// wins.
        /// </summary>
        private readonly Dictionary<int, IfcEntity> m_groupOf = new Dictionary<int, IfcEntity>();
        /// <summary>
        /// Object label to every property definition attached to it, kept in relation order;
        /// quantity sets land here too and are skipped later.
        /// </summary>
        private readonly Dictionary<int, List<IfcEntity>> m_psetsOf = new Dictionary<int, List<IfcEntity>>();
        /// <summary>
        /// Element label to its ports, gathered from both nesting and port-to-element relations, in
        /// the order those relations appear.
        /// </summary>
        private readonly Dictionary<int, List<IfcEntity>> m_portsOf = new Dictionary<int, List<IfcEntity>>();
        /// <summary>
        /// Port label back to the label of the element that owns it; ConnectElements uses it to
        /// turn a port-to-port link into an element-to-element link.
        /// </summary>
        private readonly Dictionary<int, int> m_portOwner = new Dictionary<int, int>();

        /// <summary>
        /// Opens the file (.ifc, or .ifczip holding one) and converts the objects the mapping selects.
        /// Returns the converted elements by category and id (the entity label), or null when the
        /// file is of another kind or can't be read. GetIFCFileGroup then lists them by discipline.
        /// </summary>
        public unsafe RevitDocument ParseIFCFile(IFCConfiguratonConfig config)
        {
            // Runs first so that a second parse on the same manager releases the previous store,
            // native lists, database and relation maps before anything new is built.
            this.ClearMemory();
            // The extension is lower-cased, so "Model.IFCZIP" is still recognised as ".ifczip".
            string ext = Path.GetExtension(this.m_strIfcFileName).ToLowerInvariant();
            this.m_IfcfileType = ext == ".ifc" ? IFCFileType.IFCTYPE_IFC : (ext == ".ifczip" ? IFCFileType.IFCTYPE_IFCZIP : IFCFileType.IFCTYPE_UN_KNOWN);
            // An unknown extension, a missing config or a missing file all give null before
            // anything is opened.
            if (this.m_IfcfileType == IFCFileType.IFCTYPE_UN_KNOWN || config == null || !File.Exists(this.m_strIfcFileName))
            {
                return null;
            }
            // Only InvalidDataException becomes null, which covers an archive without an .ifc
            // entry; any other exception from the reader propagates to the caller.
            try
            {
                this.m_store = this.m_IfcfileType == IFCFileType.IFCTYPE_IFC ? IfcStore.Open(this.m_strIfcFileName) : OpenZipped(this.m_strIfcFileName);
            }
            catch (InvalidDataException)
            {
                return null;
            }
            this.m_IFCFileGroup = new IFCFileGroup();
            this.m_revitDocument = new RevitDocument();
            // Must come before the entity loop, because every placement origin is scaled by this
            // factor.
            this.m_lengthToFeet = LengthUnitToFeet();
            // The relation maps must be complete before any entity is matched, since conditions,
            // property values and ports all read them.
            IndexRelations();

            // Both native lists stay allocated until ClearMemory, which empties each with its free
            // function and then releases it with the same size.
            this.m_semgents = (NativeSegmentList*)Module1.mxz(1ul, 24ul, true);
            this.m_familyList = (NativeFamilyList*)Module1.mxz(1ul, 24ul, true);
            foreach (IfcEntity entity in this.m_store.Instances.Values)
            {
                // Tracks the highest label over every entity in the file, whether or not it is
                // selected.
                this.m_maxIFCLabelId = Math.Max(this.m_maxIFCLabelId, entity.EntityLabel);
                // Only entities whose ObjectPlacement (attribute 5) is an IfcLocalPlacement and
                // whose GlobalId (attribute 0) is text are candidates. This also guarantees that
                // AddElement can read Placement(entity)[0].
                if (Placement(entity) == null || !(Arg(entity, 0) is string))
                {
                    continue;
                }
                // Category sets are tried in config order and the first set whose conditions hold
                // takes the entity, so no entity is converted twice.
                foreach (XmlCategorySet set in config.CatergoryList)
                {
                    if (Matches(entity, set))
                    {
                        AddElement(entity, set);
                        break;
                    }
                }
            }
            // Runs after the loop because both ends of a port connection must already be converted
            // to be linked.
            ConnectElements();

            // The database path is the input path with ".db" appended, e.g. "a.ifc" becomes
            // "a.ifc.db". Both native lists are written only after every element has been added.
            this.m_DataBase = new DatabaseWrapper(this.m_strIfcFileName + ".db");
            this.InsertMEPObjectsToDatabase(this.m_semgents, this.m_familyList);
            return this.m_revitDocument;
        }

        /// <summary>
        /// Releases the reader, the native record lists and the store; the file group stays.
        /// </summary>
        public unsafe void ClearMemory()
        {
            // Setting each pointer to null after release keeps a second ClearMemory call from
            // releasing the same block again.
            if (this.m_semgents != null)
            {
                Module1.SegmentListFree(this.m_semgents);
                Module1.delete((void*)this.m_semgents, 24ul);
                this.m_semgents = null;
            }
            if (this.m_familyList != null)
            {
                Module1.FamilyListFree(this.m_familyList);
                Module1.delete((void*)this.m_familyList, 24ul);
                this.m_familyList = null;
            }
            if (this.m_DataBase != null)
            {
                this.m_DataBase.Dispose();
                this.m_DataBase = null;
            }
            if (this.m_store != null)
            {
                this.m_store.Dispose();
                this.m_store = null;
            }
            // The relation maps are cleared so that labels from a previous file cannot resolve
            // against the next one.
            this.m_typeOf.Clear();
            this.m_groupOf.Clear();
            this.m_psetsOf.Clear();
            this.m_portsOf.Clear();
            this.m_portOwner.Clear();
        }

        private static IfcStore OpenZipped(string path)
        {
            // A GUID in "N" format (32 hex digits, no hyphens) gives a unique name. The ".ifc"
            // ending makes the reader treat the copy as a plain IFC file.
            string temp = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".ifc");
            try
            {
                using (ZipFile zip = new ZipFile(path))
                {
                    // The first file entry ending in .ifc, in any case and in archive order, is
                    // used; later ones are ignored.
                    foreach (ZipEntry entry in zip)
                    {
                        if (entry.IsFile && entry.Name.EndsWith(".ifc", StringComparison.OrdinalIgnoreCase))
                        {
                            using (Stream input = zip.GetInputStream(entry))
                            using (Stream output = File.Create(temp))
                            {
                                input.CopyTo(output);
                            }
                            return IfcStore.Open(temp);
                        }
                    }
                }
                // An archive without such an entry throws InvalidDataException, which ParseIFCFile
                // turns into a null result.
                throw new InvalidDataException(path + " holds no .ifc file.");
            }
            finally
            {
                // Runs on every exit path, including the throw; File.Delete does not throw when
                // the file was never created.
                File.Delete(temp);
            }
        }

        /// <summary>
        /// Reads an attribute by its position in the IFC schema. A null entity or an index past the
        /// end yields null, so chains such as Ref(Arg(Ref(...), 1)) end in null instead of
        /// throwing.
        /// </summary>
        private static object Arg(IfcEntity entity, int index)
        {
            return (entity != null && index < entity.Arguments.Count) ? entity.Arguments[index] : null;
        }

        private IfcEntity Ref(object value)
        {
            // A value that is not a reference, or a reference to a label the store lacks, gives
            // null.
            IfcReference reference = value as IfcReference;
            IfcEntity entity = null;
            if (reference != null)
            {
                this.m_store.Instances.TryGetValue(reference.EntityLabel, out entity);
            }
            return entity;
        }

        private List<IfcEntity> Refs(object value)
        {
            List<IfcEntity> entities = new List<IfcEntity>();
            // A single value is treated as a one-item list, so callers can pass either one
            // reference or an aggregate. Non-reference items and dangling references are dropped.
            IList<object> list = value as IList<object>;
            if (list == null)
            {
                list = new List<object> { value };
            }
            foreach (object item in list)
            {
                IfcEntity entity = Ref(item);
                if (entity != null)
                {
                    entities.Add(entity);
                }
            }
            return entities;
        }

        /// <summary>
        /// The file's length unit in feet (IFCSIUNIT of .LENGTHUNIT., metre unless a prefix is given).
        /// </summary>
        private double LengthUnitToFeet()
        {
            foreach (IfcEntity entity in this.m_store.Instances.Values)
            {
                // The first IFCSIUNIT whose UnitType (attribute 1) is .LENGTHUNIT. decides; its
                // Prefix is attribute 2.
                if (entity.ExpressType == "IFCSIUNIT" && (Arg(entity, 1) as string) == ".LENGTHUNIT.")
                {
                    string prefix = Arg(entity, 2) as string;
                    // For example .MILLI. gives 0.001 / 0.3048 ≈ 0.0032808 feet per unit, so 1000
                    // mm becomes about 3.2808 ft. An unlisted prefix counts as metres.
                    double metres = prefix == ".MILLI." ? 0.001 : (prefix == ".CENTI." ? 0.01 : (prefix == ".DECI." ? 0.1 : (prefix == ".KILO." ? 1000.0 : 1.0)));
                    return metres / 0.3048;
                }
            }
            // A file with no length unit is read as metres, about 3.2808 ft per unit.
            return 1.0 / 0.3048;
        }

        private static void AddTo(Dictionary<int, List<IfcEntity>> map, int key, IfcEntity value)
        {
            List<IfcEntity> list;
            if (!map.TryGetValue(key, out list))
            {
                list = new List<IfcEntity>();
                map.Add(key, list);
            }
            list.Add(value);
        }

        /// <summary>
        /// One pass over all entities, reading the IFC relationship layouts: RelatedObjects at 4,
        /// RelatingType and RelatingPropertyDefinition at 5, and RelatingGroup at 6.
        /// </summary>
        private void IndexRelations()
        {
            foreach (IfcEntity rel in this.m_store.Instances.Values)
            {
                switch (rel.ExpressType)
                {
                    case "IFCRELDEFINESBYTYPE":
                        foreach (IfcEntity obj in Refs(Arg(rel, 4))) this.m_typeOf[obj.EntityLabel] = Ref(Arg(rel, 5));
                        break;
                    case "IFCRELASSIGNSTOGROUP":
                        foreach (IfcEntity obj in Refs(Arg(rel, 4))) this.m_groupOf[obj.EntityLabel] = Ref(Arg(rel, 6));
                        break;
                    case "IFCRELDEFINESBYPROPERTIES":
                        // Definitions accumulate per object. A relation whose definition cannot be
                        // resolved adds nothing.
                        IfcEntity pset = Ref(Arg(rel, 5));
                        if (pset != null)
                        {
                            foreach (IfcEntity obj in Refs(Arg(rel, 4))) AddTo(this.m_psetsOf, obj.EntityLabel, pset);
                        }
                        break;
                    case "IFCRELNESTS":
                        // IfcRelNests has RelatingObject at 4 and RelatedObjects at 5. Only nested
                        // IFCDISTRIBUTIONPORT entities are recorded as ports.
                        IfcEntity owner = Ref(Arg(rel, 4));
                        foreach (IfcEntity port in Refs(Arg(rel, 5)))
                        {
                            if (owner != null && port.ExpressType == "IFCDISTRIBUTIONPORT")
                            {
                                AddTo(this.m_portsOf, owner.EntityLabel, port);
                                this.m_portOwner[port.EntityLabel] = owner.EntityLabel;
                            }
                        }
                        break;
                    case "IFCRELCONNECTSPORTTOELEMENT":
                        // IfcRelConnectsPortToElement has RelatingPort at 4 and RelatedElement at
                        // 5; here the port's type is not checked.
                        IfcEntity relPort = Ref(Arg(rel, 4));
                        IfcEntity element = Ref(Arg(rel, 5));
                        if (relPort != null && element != null)
                        {
                            AddTo(this.m_portsOf, element.EntityLabel, relPort);
                            this.m_portOwner[relPort.EntityLabel] = element.EntityLabel;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// The absolute placement of a product in feet: origin, then the X, Y and Z axes.
        /// Null for an entity without a local placement.
        /// </summary>
        private double[][] Placement(IfcEntity entity)
        {
            // Attribute 5 is IfcProduct's ObjectPlacement; placements of any other kind give null.
            IfcEntity local = Ref(Arg(entity, 5));
            return (local != null && local.ExpressType == "IFCLOCALPLACEMENT") ? LocalPlacement(local, 0) : null;
        }

        private double[][] LocalPlacement(IfcEntity local, int depth)
        {
            // RelativePlacement is attribute 1, an axis placement with Location, Axis and
            // RefDirection at 0, 1 and 2. Absent parts default to the origin, +Z and +X.
            IfcEntity axis2 = Ref(Arg(local, 1));
            double[] origin = Vector(Ref(Arg(axis2, 0)), new double[] { 0, 0, 0 });
            double[] z = Normalize(Vector(Ref(Arg(axis2, 1)), new double[] { 0, 0, 1 }));
            double[] x = Vector(Ref(Arg(axis2, 2)), new double[] { 1, 0, 0 });
            // Removes from x its component along z, so x is perpendicular to z even when
            // RefDirection is not. Example: z=(0,0,1), x=(1,0,1) gives d=1 and x=(1,0,0).
            double d = Dot(x, z);
            x = Normalize(new double[] { x[0] - d * z[0], x[1] - d * z[1], x[2] - d * z[2] });
            // y is z × x, giving a right-handed frame; z=(0,0,1) and x=(1,0,0) give y=(0,1,0).
            double[] y = new double[] { z[1] * x[2] - z[2] * x[1], z[2] * x[0] - z[0] * x[2], z[0] * x[1] - z[1] * x[0] };
            // Only the origin is scaled to feet; the three axes stay unit vectors.
            for (int i = 0; i < 3; i++) origin[i] *= this.m_lengthToFeet;
            double[][] placement = new double[][] { origin, x, y, z };
            IfcEntity parent = Ref(Arg(local, 0));
            // The chain ends at a missing or non-local parent. The depth limit of 64 stops the
            // recursion, so a cyclic chain cannot overflow the stack.
            if (parent == null || parent.ExpressType != "IFCLOCALPLACEMENT" || depth > 64)
            {
                return placement;
            }
            // The parent is resolved to world coordinates first, then the local frame is mapped
            // through it.
            double[][] p = LocalPlacement(parent, depth + 1);
            double[][] world = new double[4][];
            world[0] = new double[3];
            for (int k = 0; k < 4; k++)
            {
                double[] v = placement[k];
                double[] w = new double[3];
                // Each local vector v becomes p.x·v0 + p.y·v1 + p.z·v2, and only the origin (k=0)
                // adds the parent origin. Example: parent origin (0,0,10) with axes x=(0,1,0),
                // y=(-1,0,0), z=(0,0,1), and local origin (2,0,0), gives world origin (0,2,10).
                for (int i = 0; i < 3; i++) w[i] = p[1][i] * v[0] + p[2][i] * v[1] + p[3][i] * v[2] + (k == 0 ? p[0][i] : 0.0);
                world[k] = w;
            }
            return world;
        }

        private static double[] Vector(IfcEntity pointOrDirection, double[] fallback)
        {
            // Coordinates of a point, or DirectionRatios of a direction, are attribute 0; a null
            // entity or a non-list value returns the fallback.
            IList<object> coords = Arg(pointOrDirection, 0) as IList<object>;
            if (coords == null)
            {
                return fallback;
            }
            double[] v = new double[3];
            // At most three values are read, so a 2D point keeps z at 0 and extra values are
            // ignored.
            for (int i = 0; i < 3 && i < coords.Count; i++) v[i] = Convert.ToDouble(coords[i], CultureInfo.InvariantCulture);
            return v;
        }

        private static double Dot(double[] a, double[] b)
        {
            return a[0] * b[0] + a[1] * b[1] + a[2] * b[2];
        }

        private static double[] Normalize(double[] v)
        {
            double len = Math.Sqrt(Dot(v, v));
            // A near-zero vector is returned unchanged rather than divided by almost nothing.
            return len < 1e-12 ? v : new double[] { v[0] / len, v[1] / len, v[2] / len };
        }

        /// <summary>
        /// The value a mapping property definition names on an object: an attribute of the object, of
        /// its type or of its group, its absolute placement, or a property of one of its property
        /// sets (the group name is then the set's name). Text is cut by Separator/Index. Null when absent.
        /// </summary>
        private object GetValue(IfcEntity entity, XmlIFCPropertyDef def)
        {
            // A null definition gives null, so the fallback chain in AddElement moves on to its
            // next definition.
            if (def == null)
            {
                return null;
            }
            IfcEntity target = null;
            object value = null;
            // Object, type and group tags pick an entity whose attribute is read below. Placement
            // returns a vector at once and is never cut. Any other tag is a property-set lookup.
            switch (def.GetIFCGroupTag())
            {
                case IFCGroupTag.IFCObject:
                    target = entity;
                    break;
                case IFCGroupTag.IFCType:
                    // With no type or group indexed, target stays null and so does the value.
                    this.m_typeOf.TryGetValue(entity.EntityLabel, out target);
                    break;
                case IFCGroupTag.IFCGroup:
                    this.m_groupOf.TryGetValue(entity.EntityLabel, out target);
                    break;
                case IFCGroupTag.IFCLocalPlacement:
                    double[][] placement = Placement(entity);
                    IFCPropertyTag tag = def.GetIFCPropertyTag();
                    // Location gives the origin in feet, RefDirection the world X axis and Axis
                    // the world Z axis; any other property tag gives null.
                    return tag == IFCPropertyTag.Location ? placement[0] : (tag == IFCPropertyTag.RefDirection ? placement[1] : (tag == IFCPropertyTag.Axis ? placement[3] : null));
                default:
                    // Here GroupName is the property set's name and PropertyName the property's
                    // name.
                    value = PropertySetValue(entity, def.GroupName, def.PropertyName);
                    break;
            }
            if (target != null)
            {
                // Positions follow IfcRoot: GlobalId 0, Name 2, Description 3. Class gives the
                // entity type name, such as "IFCPIPESEGMENT". Any other property tag leaves the
                // value null.
                switch (def.GetIFCPropertyTag())
                {
                    case IFCPropertyTag.Class: value = target.ExpressType; break;
                    case IFCPropertyTag.GlobalId: value = Arg(target, 0); break;
                    case IFCPropertyTag.Name: value = Arg(target, 2); break;
                    case IFCPropertyTag.Description: value = Arg(target, 3); break;
                }
            }
            // Only text is cut, and an Index below zero keeps the whole text.
            string text = value as string;
            if (text != null && def.Index >= 0)
            {
                if (def.IsGeneralNumberSeparator())
                {
                    // Picks the Index-th signed decimal number. Example: "DN100x50" with Index 1
                    // matches "100" and "50" and yields "50". An Index past the last match gives
                    // null.
                    MatchCollection numbers = Regex.Matches(text, @"[-+]?\d+(\.\d+)?");
                    value = def.Index < numbers.Count ? numbers[def.Index].Value : null;
                }
                else if (!string.IsNullOrEmpty(def.Separator))
                {
                    // Example: "A-B-C" with Separator "-" and Index 2 gives "C", while Index 3
                    // gives null. An empty Separator leaves the text whole.
                    string[] parts = text.Split(new string[] { def.Separator }, StringSplitOptions.None);
                    value = def.Index < parts.Length ? parts[def.Index] : null;
                }
            }
            return value;
        }

        private object PropertySetValue(IfcEntity entity, string psetName, string propertyName)
        {
            // The object's own sets come first, then the type's HasPropertySets (attribute 5), so
            // an instance value wins over a same-named property on the type.
            List<IfcEntity> psets = new List<IfcEntity>();
            List<IfcEntity> own;
            if (this.m_psetsOf.TryGetValue(entity.EntityLabel, out own)) psets.AddRange(own);
            IfcEntity type;
            if (this.m_typeOf.TryGetValue(entity.EntityLabel, out type) && type != null) psets.AddRange(Refs(Arg(type, 5)));
            foreach (IfcEntity pset in psets)
            {
                // The set name (attribute 2) is compared ignoring case, and definitions other than
                // IFCPROPERTYSET are skipped.
                if (pset.ExpressType != "IFCPROPERTYSET" || !string.Equals(Arg(pset, 2) as string, psetName, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                foreach (IfcEntity property in Refs(Arg(pset, 4)))
                {
                    // Matches the property Name (attribute 0) ignoring case and returns
                    // NominalValue (attribute 2) as the reader holds it; the first match wins.
                    if (string.Equals(Arg(property, 0) as string, propertyName, StringComparison.OrdinalIgnoreCase))
                    {
                        return Arg(property, 2);
                    }
                }
            }
            return null;
        }

        private bool Matches(IfcEntity entity, XmlCategorySet set)
        {
            // The conditions of a set are alternatives: the first one that holds selects the
            // entity.
            foreach (XmlCategoryCondition condition in set.CateConditionList)
            {
                // AND starts true and needs every single condition to hold. OR starts false and
                // needs just one.
                bool all = condition.GetRelationTag() == RelationOperator.AND;
                bool result = all;
                foreach (XmlSingleCondition single in condition.ConditionList)
                {
                    bool one = Holds(entity, single);
                    result = all ? (result && one) : (result || one);
                }
                // An empty AND list would stay true, so a condition with no single conditions
                // never selects anything.
                if (result && condition.ConditionList.Count > 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// One condition; an operator the mapping writes as "=" (not one of the named ones) is Equal.
        /// </summary>
        private bool Holds(IfcEntity entity, XmlSingleCondition single)
        {
            object value = GetValue(entity, single.PropertyDef);
            OperatorTag op = single.GetOperatorTag();
            if (op == OperatorTag.Unknow)
            {
                op = OperatorTag.Equal;
            }
            // For a null-value condition, Equal means the property is absent and UnEqual means it
            // is present; any other operator gives false.
            if (single.IsNullValue())
            {
                return op == OperatorTag.Equal ? value == null : (op == OperatorTag.UnEqual && value != null);
            }
            if (value == null)
            {
                return false;
            }
            int cmp;
            // Both sides must parse as numbers, or the condition fails. Example: value "150"
            // against Value "100" with Greater gives cmp 1, which is true.
            if (single.IsDigit)
            {
                double number, limit;
                if (!TryNumber(value, out number) || !double.TryParse(single.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out limit))
                {
                    return false;
                }
                cmp = number.CompareTo(limit);
            }
            else
            {
                // Text is compared ordinally, ignoring case, so Greater on text follows that
                // ordering: "b" is greater than "A".
                cmp = string.Compare(Convert.ToString(value, CultureInfo.InvariantCulture), single.Value, StringComparison.OrdinalIgnoreCase);
            }
            switch (op)
            {
                case OperatorTag.Equal: return cmp == 0;
                case OperatorTag.UnEqual: return cmp != 0;
                case OperatorTag.Greater: return cmp > 0;
                case OperatorTag.GreaterEqual: return cmp >= 0;
                case OperatorTag.Less: return cmp < 0;
                case OperatorTag.LessEqual: return cmp <= 0;
            }
            // An operator outside the listed ones never holds.
            return false;
        }

        private static bool TryNumber(object value, out double number)
        {
            // A boxed double is used as is; anything else goes through invariant text, so "2.5"
            // parses but "2,5" does not.
            if (value is double)
            {
                number = (double)value;
                return true;
            }
            return double.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture, out number);
        }

        /// <summary>
        /// A length in feet: the mapping's unit when it names one, else the file's length unit.
        /// </summary>
        private double ToFeet(double value, UnitTag unit)
        {
            switch (unit)
            {
                // A foot is 304.8 mm, 0.3048 m or 12 inches; for example 100 mm becomes about
                // 0.328 ft. Any other unit falls back to the file's length unit.
                case UnitTag.mm: return value / 304.8;
                case UnitTag.m: return value / 0.3048;
                case UnitTag.inch: return value / 12.0;
                default: return value * this.m_lengthToFeet;
            }
        }

        private static bool IsSegmentCategory(EnumRevitCategory category)
        {
            // Categories listed here become segments; all other categories become family
            // instances.
            return category == EnumRevitCategory.Pipe || category == EnumRevitCategory.Duct || category == EnumRevitCategory.CableTray
                || category == EnumRevitCategory.Conduit || category == EnumRevitCategory.FlexPipeCurves || category == EnumRevitCategory.FlexDuctCurves;
        }

        private unsafe void AddElement(IfcEntity entity, XmlCategorySet set)
        {
            Dictionary<RevitPropertyTag, string> texts = new Dictionary<RevitPropertyTag, string>();
            Dictionary<RevitPropertyTag, double> lengths = new Dictionary<RevitPropertyTag, double>();
            List<double> sizes = new List<double>();
            foreach (XmlProperty property in set.PropertyList)
            {
                object value = null;
                // Definitions are tried in order, and the first non-null value wins.
                foreach (XmlIFCPropertyDef def in property.PropertyDefList)
                {
                    value = GetValue(entity, def);
                    if (value != null) break;
                }
                // A property with no value is skipped, so its tag is absent from the maps below.
                if (value == null) continue;
                RevitPropertyTag tag = property.GetRevitPropertyTag();
                double number;
                // Length tags keep only numeric values, converted to feet; a non-numeric value is
                // dropped.
                if (tag == RevitPropertyTag.Diameter || tag == RevitPropertyTag.Width || tag == RevitPropertyTag.Height || tag == RevitPropertyTag.InsulationThick)
                {
                    if (TryNumber(value, out number)) lengths[tag] = ToFeet(number, property.GetUnitTag());
                }
                else if (tag == RevitPropertyTag.SizeListe)
                {
                    // Splits on comma, semicolon, space and x/X. Example: "100x50" in mm gives
                    // about 0.328 and 0.164 ft. Parts that do not parse are skipped.
                    foreach (string part in Convert.ToString(value, CultureInfo.InvariantCulture).Split(new char[] { ',', ';', ' ', 'x', 'X' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        if (TryNumber(part, out number)) sizes.Add(ToFeet(number, property.GetUnitTag()));
                    }
                }
                else
                {
                    // Every other tag is kept as text; a later property with the same tag
                    // overwrites an earlier one.
                    texts[tag] = Convert.ToString(value, CultureInfo.InvariantCulture);
                }
            }
            string systemType, systemName, family, symbol, elementType, insulation;
            texts.TryGetValue(RevitPropertyTag.SystemType, out systemType);
            texts.TryGetValue(RevitPropertyTag.SystemName, out systemName);
            texts.TryGetValue(RevitPropertyTag.Family, out family);
            texts.TryGetValue(RevitPropertyTag.Symbol, out symbol);
            texts.TryGetValue(RevitPropertyTag.MEPSegmentType, out elementType);
            texts.TryGetValue(RevitPropertyTag.InsulationMaterial, out insulation);

            List<Point3D> points = new List<Point3D>();
            List<IfcEntity> ports;
            // Port points follow the order in which the ports were indexed; a port without a local
            // placement adds no point.
            if (this.m_portsOf.TryGetValue(entity.EntityLabel, out ports))
            {
                foreach (IfcEntity port in ports)
                {
                    double[][] portPlacement = Placement(port);
                    if (portPlacement != null) points.Add(new Point3D(portPlacement[0][0], portPlacement[0][1], portPlacement[0][2]));
                }
            }
            // Placement is non-null here because ParseIFCFile only passes entities that have one.
            double[] location = Placement(entity)[0];
            int id = entity.EntityLabel;
            EnumRevitCategory category = set.RevitCategory;
            // Circular when a diameter is given or no height is given; rectangular only with a
            // height and no diameter. Width plus height gives rectangular; width alone gives
            // circular.
            RevitMEPShape shape = lengths.ContainsKey(RevitPropertyTag.Diameter) || !lengths.ContainsKey(RevitPropertyTag.Height) ? RevitMEPShape.Shape_Circular : RevitMEPShape.Shape_Rectangular;
            if (IsSegmentCategory(category))
            {
                // A segment needs two port points. Without them the element is dropped from the
                // document, the native list and the file group.
                if (points.Count < 2)
                {
                    return;
                }
                RevitMEPSegment segment = new RevitMEPSegment();
                segment.RevitCateGroup = category;
                // The first two port points are the ends; any further ports are ignored.
                segment.StartPoint = points[0];
                segment.EndPoint = points[1];
                segment.BoudingBoxMin = new Point3D(Math.Min(points[0].X, points[1].X), Math.Min(points[0].Y, points[1].Y), Math.Min(points[0].Z, points[1].Z));
                double width, height, thickness;
                // Diameter takes precedence over Width for the Width field, and a missing size
                // gives 0.
                segment.Width = lengths.TryGetValue(RevitPropertyTag.Diameter, out width) || lengths.TryGetValue(RevitPropertyTag.Width, out width) ? width : 0.0;
                segment.Height = lengths.TryGetValue(RevitPropertyTag.Height, out height) ? height : 0.0;
                segment.DuctShape = shape;
                segment.SystemType = systemType ?? "";
                segment.MEPCurveType = elementType;
                segment.InsulationMaterial = insulation;
                segment.InsulationThickness = lengths.TryGetValue(RevitPropertyTag.InsulationThick, out thickness) ? thickness : 0.0;
                Add(this.m_revitDocument.MEPSegments, category, id, segment);
                // The native record mirrors the segment: label, category as int, both ends, then
                // width and height.
                Module1.SegmentListAdd(this.m_semgents, id, (int)category, points[0].X, points[0].Y, points[0].Z, points[1].X, points[1].Y, points[1].Z, segment.Width, segment.Height);
            }
            else
            {
                // The family's own location joins the port points, so the box below is never
                // empty. With no ports it has zero size, sitting at the location.
                points.Add(new Point3D(location[0], location[1], location[2]));
                RevitFamilyInstance instance = new RevitFamilyInstance();
                instance.RevitCateGroup = category;
                instance.FamilyName = family;
                instance.IFCSystem = systemType;
                instance.SizeList = sizes;
                Point3D min = points[0], max = points[0];
                foreach (Point3D p in points)
                {
                    min = new Point3D(Math.Min(min.X, p.X), Math.Min(min.Y, p.Y), Math.Min(min.Z, p.Z));
                    max = new Point3D(Math.Max(max.X, p.X), Math.Max(max.Y, p.Y), Math.Max(max.Z, p.Z));
                }
                instance.BoudingBoxMin = min;
                instance.BoudingBoxMax = max;
                Add(this.m_revitDocument.MEPFamilyInstances, category, id, instance);
                Module1.FamilyListAdd(this.m_familyList, id, (int)category, min.X, min.Y, min.Z, max.X, max.Y, max.Z);
                // Cleared so that the file group records no segment type for a family instance.
                elementType = null;
            }
            this.AddIFCFileGroupData(id, category, shape, systemType, systemName, elementType, insulation, entity.ExpressType, family, symbol);
        }

        /// <summary>
        /// The inner dictionary for a category is created on first use, and a repeated id replaces
        /// the earlier element.
        /// </summary>
        private static void Add<T>(Dictionary<EnumRevitCategory, Dictionary<int, T>> map, EnumRevitCategory category, int id, T element)
        {
            Dictionary<int, T> elements;
            if (!map.TryGetValue(category, out elements))
            {
                elements = new Dictionary<int, T>();
                map.Add(category, elements);
            }
            elements[id] = element;
        }

        /// <summary>
        /// A linear search over every category, segments before families; an id that was never
        /// converted gives null.
        /// </summary>
        private RevitElement Converted(int id)
        {
            foreach (Dictionary<int, RevitMEPSegment> segments in this.m_revitDocument.MEPSegments.Values)
            {
                if (segments.ContainsKey(id)) return segments[id];
            }
            foreach (Dictionary<int, RevitFamilyInstance> instances in this.m_revitDocument.MEPFamilyInstances.Values)
            {
                if (instances.ContainsKey(id)) return instances[id];
            }
            return null;
        }

        /// <summary>
        /// Two converted elements whose ports are connected see each other in ConnectedElements.
        /// </summary>
        private void ConnectElements()
        {
            foreach (IfcEntity rel in this.m_store.Instances.Values)
            {
                if (rel.ExpressType != "IFCRELCONNECTSPORTS") continue;
                // IfcRelConnectsPorts has RelatingPort at 4 and RelatedPort at 5.
                IfcEntity port1 = Ref(Arg(rel, 4)), port2 = Ref(Arg(rel, 5));
                int owner1, owner2;
                if (port1 == null || port2 == null || !this.m_portOwner.TryGetValue(port1.EntityLabel, out owner1) || !this.m_portOwner.TryGetValue(port2.EntityLabel, out owner2))
                {
                    continue;
                }
                RevitElement element1 = Converted(owner1), element2 = Converted(owner2);
                // Both owners must have been converted, and two ports of the same element are not
                // linked to each other.
                if (element1 != null && element2 != null && element1 != element2)
                {
                    // Links are stored in both directions and keyed by owner label, so repeated
                    // connections between the same pair collapse into one entry.
                    element1.ConnectedElements[owner2] = element2;
                    element2.ConnectedElements[owner1] = element1;
                }
            }
        }
    }
}
