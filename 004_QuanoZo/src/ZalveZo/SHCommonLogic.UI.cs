using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using BrabeRex;

namespace ZalveZo
{
    /// <summary>
    /// The members only the support dialogs (031) call: a support with its sub-parts, the services'
    /// extent in a plane, specs of sub-parts filtered by the service they clamp, the sections a
    /// member may take, and the recommended spacing tables kept beside the settings.
    /// </summary>
    public partial class SHCommonLogic
    {
        /// <summary>The support of id, and the ids of its sub-part supports (empty when it has none).</summary>
        public static bool getSHInstance(string id, bool bDealPart, ref SHInstance sh, ref HashSet<string> childIds)
        {
            if (!Host.getSHInstance(id, ref sh, bDealPart) || sh == null)
                return false;
            childIds = new HashSet<string>(sh.PartToSHInstanceList.Values.Where(p => p != null).Select(p => p.InstanceID));
            return true;
        }

        /// <summary>The spreadsheet library's licence name and key: the library used here needs none, so both stay as given.</summary>
        public static void GetLibXLNameKey(ref string name, ref string key)
        {
        }

        /// <summary>A manufacturer's advertising page for the report: no advertising service is reached, so there is none.</summary>
        public static bool GetFactoryAdPageImage(string manuCode, ref string path)
        {
            return false;
        }

        /// <summary>
        /// Where the services cross plane: refPt is the first one's centre, minPt and maxPt the
        /// points of their outlines lowest and highest along upDir (the services carry no
        /// insulation thickness, so withInsulation adds nothing),
        /// and newPt the highest point moved back onto plane along its normal.
        /// </summary>
        public static bool GetPipeBoundingBox(MEPDataList pipes, Plane plane, Vector3D upDir, bool withInsulation,
            ref Point3D refPt, ref Point3D minPt, ref Point3D maxPt, ref Point3D newPt)
        {
            double min = double.MaxValue, max = double.MinValue;
            bool first = true;
            foreach (MEPModelData mep in pipes ?? new MEPDataList())
            {
                Point3D s = mep.StartPoint, e = mep.EndPoint;
                Vector3D n = plane.Normal;
                double denom = (e.X - s.X) * n.X + (e.Y - s.Y) * n.Y + (e.Z - s.Z) * n.Z;
                if (Math.Abs(denom) < 1e-9)
                    continue;
                double t = ((plane.OrginalPt.X - s.X) * n.X + (plane.OrginalPt.Y - s.Y) * n.Y + (plane.OrginalPt.Z - s.Z) * n.Z) / denom;
                Point3D c = new Point3D(s.X + t * (e.X - s.X), s.Y + t * (e.Y - s.Y), s.Z + t * (e.Z - s.Z));
                double half = HalfSize(mep);
                if (first)
                    refPt = c;
                first = false;
                Point3D low = RenroTix.SHGeometryUitl.MovePoint(c, upDir, -half), high = RenroTix.SHGeometryUitl.MovePoint(c, upDir, half);
                double lowAt = Along(low, upDir), highAt = Along(high, upDir);
                if (lowAt < min) { min = lowAt; minPt = low; }
                if (highAt > max) { max = highAt; maxPt = high; }
            }
            if (first)
                return false;
            newPt = RenroTix.SHGeometryUitl.GetClosedPoint(maxPt, plane);
            return true;
        }

        /// <summary>The parameters of a section's model and their descriptions: the model buffer carries no parameter table here, so there are none.</summary>
        public static Dictionary<string, string> GetQmdParamAndDescs(List<byte> qmodel)
        {
            return new Dictionary<string, string>();
        }

        /// <summary>Whether the support stands normal to its service's surface (its "Normal" parameter; normal when it has none).</summary>
        public static void GetSHNormalRelation(SHInstance sh, ref bool normal)
        {
            double value = 1;
            if (sh != null && sh.GetParameter(SHCommonSettings.NormalName, ref value))
                normal = value != 0;
        }

        /// <summary>Whether the service the support holds is a fitting (its distance to the support is then fixed).</summary>
        public static bool JudgeSHIsSupportFitting(MEPModelData mep, SHInstance sh)
        {
            return mep != null && mep.FittingData();
        }

        /// <summary>
        /// The family with only the specs whose size conditions the service meets; false (and no
        /// family) when there is no service or no spec fits.
        /// </summary>
        public static bool filterPartSpecByMepPipe(SHFamily family, MEPModelData pipe, out SHFamily filtered)
        {
            filtered = null;
            if (family == null || pipe == null)
                return false;
            var fitting = family.SymbolDataList.Where(s => SymbolFits(s.Value, pipe)).ToList();
            if (fitting.Count == 0)
                return false;
            filtered = new SHFamily { FamilyData = family.FamilyData, InstanceDataList = family.InstanceDataList };
            foreach (var symbol in fitting)
                filtered.SymbolDataList.Add(symbol.Key, symbol.Value);
            return true;
        }

        /// <summary>The families that have a spec the service fits, each with only those specs.</summary>
        public static bool filterPartSpecListByMepPipe(SHFamilyList families, MEPModelData pipe, ref SHFamilyList filtered)
        {
            filtered = new SHFamilyList();
            foreach (SHFamily family in families ?? new SHFamilyList())
            {
                SHFamily f;
                if (filterPartSpecByMepPipe(family, pipe, out f))
                    filtered.Add(f);
            }
            return filtered.Count > 0;
        }

        /// <summary>The sections a support's part may take: every section of its steel family in its catalogue.</summary>
        public static bool getAvailableSteelDatasByPart(SHInstance sh, int partNo, ref List<SHSteel> steels)
        {
            SHSubPartProperty part = sh?.GetSubPartPP(partNo);
            SHSteelFamily family = null;
            if (part == null || !getSteelSectionDatas(part.PartManufacturerCode, part.PartFamily, ref family) || family == null)
                return false;
            steels = family.SymbolDataList.Values.Select(s => new SHSteel { FamilyData = family.FamilyData, SymbolData = s }).ToList();
            return steels.Count > 0;
        }

        /// <summary>
        /// The families a support's sub-part may be: its manufacturer's families of the part's
        /// family code, each with the sub-part property it would take (by family id).
        /// </summary>
        public static bool getSHValidFamilyList(SHInstance parent, int partNo, ref SHFamilyList families, ref Dictionary<string, SHSubPartProperty> partProperties)
        {
            SHSubPartProperty part = parent?.GetSubPartPP(partNo);
            SHFamilyList all = new SHFamilyList();
            if (part == null || !getAllFamilyByManuCode(part.PartManufacturerCode, ref all))
                return false;
            families = new SHFamilyList();
            families.AddRange(all.Where(f => f.FamilyData.Code == part.PartFamily || f.FamilyData.ID == part.PartFamily));
            partProperties = new Dictionary<string, SHSubPartProperty>();
            foreach (SHFamily f in families)
                partProperties[f.FamilyData.ID] = part;
            return families.Count > 0;
        }

        /// <summary>
        /// Sets the specs of the support's sub-parts: the ones chosen before for its symbol
        /// (symbol id → part → spec), and, when recalculating, a clamp's spec from the service on
        /// its layer. hasSubPart tells whether the support has sub-parts.
        /// </summary>
        public static void resetSHPartSpecification(ref SHInstance sh, Dictionary<string, Dictionary<int, string>> symbolSpecs, ref bool hasSubPart, bool recalculate)
        {
            hasSubPart = sh.InstanceData.SubPartSpecList.Count > 0;
            Dictionary<int, string> chosen = null;
            if (symbolSpecs != null && sh.SymbolData != null)
                symbolSpecs.TryGetValue(sh.SymbolData.ID, out chosen);
            foreach (var spec in sh.InstanceData.SubPartSpecList)
            {
                string name;
                if (chosen != null && chosen.TryGetValue(spec.Key, out name))
                {
                    spec.Value.Specification = name;
                    continue;
                }
                SHSubPartProperty part = sh.GetSubPartPP(spec.Key);
                MEPModelData pipe;
                SHFamily family = null, fitting;
                if (recalculate && part != null && part.GetSubpartType() == SHSubpartType.SHCLAMPSYMBOL
                    && sh.MEPPipeNoList.TryGetValue(part.ClampNo, out pipe)
                    && getAllPartSpecDatas(part.PartManufacturerCode, part.PartFamily, ref family)
                    && filterPartSpecByMepPipe(family, pipe, out fitting))
                    spec.Value.Specification = fitting.SymbolDataList.Values.First().Name;
            }
        }

        #region recommended spacing tables
        /// <summary>One row of a spacing table: the MEP system, the support system, the material, and the spacing.</summary>
        public class SpacingRow
        {
            public int MepSystem;
            public int SupportSystem;
            public int Material;
            public SHSupportSpacing Spacing;
        }

        /// <summary>A name of a support system or material, by id.</summary>
        public class SpacingName
        {
            public int ID;
            public string Name;
            public string LocalName;
        }

        /// <summary>The spacing tables and their names, as stored.</summary>
        public class SpacingTables
        {
            public List<SpacingRow> Rows = new List<SpacingRow>();
            public List<SpacingName> Names = new List<SpacingName>();
        }

        /// <summary>The company's spacing tables (the product data) and the user's (beside the settings).</summary>
        public static string SpacingFileName(bool company) => company
            ? Path.Combine(SHCommonSettings.SHConfigurationsDataPath ?? "", "SH_spacing.xml")
            : Path.Combine(SHCommonSettings.SHConfigurationsPath ?? "", "SH_spacing.xml");

        /// <summary>
        /// The recommended spacings by MEP system, support system and material: the company's, or
        /// the user's (the company's while the user has none).
        /// </summary>
        public static Dictionary<int, Dictionary<int, Dictionary<int, List<SHSupportSpacing>>>> readSupportSpacingQPD(bool company)
        {
            SpacingTables tables = ReadSpacing(company ? SpacingFileName(true) : File.Exists(SpacingFileName(false)) ? SpacingFileName(false) : SpacingFileName(true));
            var result = new Dictionary<int, Dictionary<int, Dictionary<int, List<SHSupportSpacing>>>>();
            foreach (SpacingRow row in tables.Rows)
            {
                if (!result.ContainsKey(row.MepSystem))
                    result[row.MepSystem] = new Dictionary<int, Dictionary<int, List<SHSupportSpacing>>>();
                if (!result[row.MepSystem].ContainsKey(row.SupportSystem))
                    result[row.MepSystem][row.SupportSystem] = new Dictionary<int, List<SHSupportSpacing>>();
                if (!result[row.MepSystem][row.SupportSystem].ContainsKey(row.Material))
                    result[row.MepSystem][row.SupportSystem][row.Material] = new List<SHSupportSpacing>();
                result[row.MepSystem][row.SupportSystem][row.Material].Add(row.Spacing);
            }
            return result;
        }

        /// <summary>Stores the user's spacings of one MEP system, replacing the ones stored for it.</summary>
        public static void writeSHSupportSpacingToQPD(int mepSystem, Dictionary<int, Dictionary<int, List<SHSupportSpacing>>> spacings)
        {
            SpacingTables tables = ReadUserSpacing();
            tables.Rows.RemoveAll(r => r.MepSystem == mepSystem);
            foreach (var system in spacings ?? new Dictionary<int, Dictionary<int, List<SHSupportSpacing>>>())
                foreach (var material in system.Value)
                    foreach (SHSupportSpacing spacing in material.Value)
                        tables.Rows.Add(new SpacingRow { MepSystem = mepSystem, SupportSystem = system.Key, Material = material.Key, Spacing = spacing });
            WriteSpacing(tables);
        }

        /// <summary>The next free id of a support system or material name (at least the given one).</summary>
        public static void getMaxSpacingQlgID(ref int id)
        {
            int used = ReadUserSpacing().Names.Select(n => n.ID).DefaultIfEmpty(0).Max();
            id = Math.Max(id, used + 1);
        }

        /// <summary>Stores the name of a new support system or material under id.</summary>
        public static void QLGIn(int id, string name, string localName)
        {
            SpacingTables tables = ReadUserSpacing();
            tables.Names.RemoveAll(n => n.ID == id);
            tables.Names.Add(new SpacingName { ID = id, Name = name, LocalName = localName });
            WriteSpacing(tables);
        }

        private static SpacingTables ReadUserSpacing() => ReadSpacing(File.Exists(SpacingFileName(false)) ? SpacingFileName(false) : SpacingFileName(true));

        private static SpacingTables ReadSpacing(string file)
        {
            if (!File.Exists(file))
                return new SpacingTables();
            using (FileStream stream = File.OpenRead(file))
            {
                return (SpacingTables)new XmlSerializer(typeof(SpacingTables)).Deserialize(stream);
            }
        }

        private static void WriteSpacing(SpacingTables tables)
        {
            using (FileStream stream = File.Create(SpacingFileName(false)))
            {
                new XmlSerializer(typeof(SpacingTables)).Serialize(stream, tables);
            }
        }
        #endregion

        /// <summary>Half the service's size across its run (a pipe's outer radius, half a duct's height).</summary>
        private static double HalfSize(MEPModelData mep)
        {
            return mep is PipeData pipe ? pipe.OutDiameter / 2 : mep is DuctData duct ? duct.Height / 2 : 0;
        }

        private static double Along(Point3D p, Vector3D dir) => p.X * dir.X + p.Y * dir.Y + p.Z * dir.Z;

        /// <summary>Whether every size condition of the spec that the service answers holds for it.</summary>
        private static bool SymbolFits(SHSymbolProperty symbol, MEPModelData pipe)
        {
            foreach (SHConditionProperty c in symbol.ConditionPropertyList ?? new List<SHConditionProperty>())
            {
                string text = MEPValue(new MEPDataList { pipe }, c.Name);
                double v;
                if (text == null || !double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out v))
                    continue;
                if (v < c.MinValue || v > c.MaxValue)
                    return false;
            }
            return true;
        }
    }
}
