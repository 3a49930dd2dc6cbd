using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using BrabeRex;

namespace ZalveZo
{
    /// <summary>Parts, steels, spacings and pipe boxes the install, stress and spacing dialogs (031) ask for.</summary>
    public partial class SHCommonLogic
    {
        #region parts and steels

        /// <summary>
        /// The specifications of the support's parts reset: from the history kept for its symbol
        /// (by part number), else from its symbol. hasSubPart tells whether it has any part.
        /// </summary>
        public static bool resetSHPartSpecification(ref SHInstance sh, Dictionary<string, Dictionary<int, string>> allSymbolSpecs, ref bool hasSubPart, bool recalculate)
        {
            Dictionary<int, string> history = null;
            if (allSymbolSpecs != null)
                if (!allSymbolSpecs.TryGetValue(sh.SymbolData.ID ?? "", out history))
                    allSymbolSpecs.TryGetValue(sh.FamilyData.ID + "_" + sh.SymbolData.ID, out history);
            var symbolSpecs = sh.SymbolData.SubPartSpecList ?? new Dictionary<int, SubPartSpecProperty>();
            var mine = sh.InstanceData.SubPartSpecList ?? (sh.InstanceData.SubPartSpecList = new Dictionary<int, SubPartSpecProperty>());
            foreach (var kv in symbolSpecs)
            {
                var spec = new SubPartSpecProperty(kv.Value);
                string old;
                if (history != null && history.TryGetValue(kv.Key, out old) && !string.IsNullOrEmpty(old))
                    spec.Specification = old;
                mine[kv.Key] = spec;
            }
            hasSubPart = mine.Count > 0;
            return true;
        }

        /// <summary>The families a part of the support may be: those of its part family code in the part's manufacturer's library.</summary>
        public static bool getSHValidFamilyList(SHInstance parent, int partNo, ref SHFamilyList families, ref Dictionary<string, SHSubPartProperty> partByFamily)
        {
            SHSubPartProperty part = parent.GetSubPartPP(partNo);
            families = new SHFamilyList();
            partByFamily = new Dictionary<string, SHSubPartProperty>();
            if (part == null)
                return false;
            var all = new SHFamilyList();
            if (!getAllFamilyByManuCode(part.PartManufacturerCode ?? parent.FamilyData.ManufacturerCode, ref all))
                return false;
            foreach (SHFamily f in all.Where(f => f.FamilyData.Code == part.PartFamily || f.FamilyData.ID == part.PartFamily))
            {
                families.Add(f);
                partByFamily[f.FamilyData.ID] = part;
            }
            return families.Count > 0;
        }

        /// <summary>The part families whose symbols fit the pipe (by filterPartSpecByMepPipe).</summary>
        public static bool filterPartSpecListByMepPipe(SHFamilyList families, MEPModelData mep, ref SHFamilyList result)
        {
            result = new SHFamilyList();
            foreach (SHFamily f in families ?? new SHFamilyList())
            {
                SHFamily fit;
                if (filterPartSpecByMepPipe(f, mep, out fit))
                    result.Add(fit);
            }
            return result.Count > 0;
        }

        /// <summary>
        /// The family with only the symbols whose nominal or outer diameter condition the pipe
        /// meets (a symbol with no such condition stays); false when none is left.
        /// </summary>
        public static bool filterPartSpecByMepPipe(SHFamily family, MEPModelData mep, out SHFamily result)
        {
            result = null;
            var pipe = mep as PipeData;
            if (family == null || pipe == null)
                return false;
            var symbols = new Dictionary<string, SHSymbolProperty>();
            foreach (var kv in family.SymbolDataList ?? new Dictionary<string, SHSymbolProperty>())
            {
                bool fits = true;
                foreach (SHConditionProperty c in kv.Value.ConditionPropertyList ?? new List<SHConditionProperty>())
                {
                    double size = c.Name == SHConditionKey.DNKEY ? pipe.Dn : c.Name == SHConditionKey.OuterDiaKey ? pipe.OutDiameter : double.NaN;
                    if (!double.IsNaN(size) && (size < c.MinValue || size > c.MaxValue))
                        fits = false;
                }
                if (fits)
                    symbols.Add(kv.Key, kv.Value);
            }
            if (symbols.Count == 0)
                return false;
            result = new SHFamily { FamilyData = family.FamilyData };
            foreach (var kv in symbols)
                result.SymbolDataList.Add(kv.Key, kv.Value);
            return true;
        }

        /// <summary>The steels a part may be: every symbol of its steel family in its manufacturer's catalogue.</summary>
        public static bool getAvailableSteelDatasByPart(SHInstance sh, int partNo, ref List<SHSteel> steels)
        {
            SHSubPartProperty part = sh.GetSubPartPP(partNo);
            SHSteelFamily family = null;
            if (part == null || !getSteelSectionDatas(part.PartManufacturerCode, part.PartFamily, ref family))
                return false;
            steels = family.SymbolDataList.Values.Select(s => new SHSteel { FamilyData = family.FamilyData, SymbolData = s }).ToList();
            return steels.Count > 0;
        }

        /// <summary>
        /// The parameters a model buffer declares, with their descriptions: its "param name
        /// description" lines (the kernel's text form of a model).
        /// </summary>
        public static Dictionary<string, string> GetQmdParamAndDescs(List<byte> modelBuffer)
        {
            var result = new Dictionary<string, string>();
            if (modelBuffer == null)
                return result;
            foreach (string line in Encoding.UTF8.GetString(modelBuffer.ToArray()).Split('\n'))
            {
                string[] parts = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length >= 2 && parts[0] == "param" && !result.ContainsKey(parts[1]))
                    result.Add(parts[1], parts.Length > 2 ? parts[2] : parts[1]);
            }
            return result;
        }

        #endregion

        #region placement

        /// <summary>Whether the support stands normal to its pipe: its "Normal" parameter (SHCommonSettings.NormalName) when it has one.</summary>
        public static void GetSHNormalRelation(SHInstance sh, ref bool normalToPipe)
        {
            double v = 0;
            if (sh != null && sh.GetParameter(SHCommonSettings.NormalName, ref v))
                normalToPipe = v != 0;
        }

        /// <summary>Whether the support sits on a fitting of the service (its place is then fixed).</summary>
        public static bool JudgeSHIsSupportFitting(MEPModelData mep, SHInstance sh)
            => mep != null && sh != null && (mep.FittingData() || Host.IsSHinFittingMep(mep, sh));

        /// <summary>
        /// Where the pipes cross the plane: the box of their sections around the crossings, from
        /// the lowest to the highest point along up (with insulation when asked), and the middle of
        /// the crossings (refPt, newPt). False when no pipe crosses the plane.
        /// </summary>
        public static bool GetPipeBoundingBox(MEPDataList meps, Plane plane, Vector3D up, bool withInsulation, ref Point3D refPt, ref Point3D minPt, ref Point3D maxPt, ref Point3D newPt)
        {
            double lu = Math.Sqrt(up.X * up.X + up.Y * up.Y + up.Z * up.Z);
            if (meps == null || meps.Count == 0 || lu == 0)
                return false;
            Vector3D u = new Vector3D(up.X / lu, up.Y / lu, up.Z / lu);
            double lo = double.MaxValue, hi = double.MinValue, sx = 0, sy = 0, sz = 0;
            int n = 0;
            foreach (MEPModelData m in meps)
            {
                Point3D c = new Point3D();
                if (!RenroTix.SHModelUitl.PipeIntersectPlane(m, plane, ref c))
                    continue;
                double r = ((m as PipeData)?.OutDiameter ?? ((m as DuctData)?.Height ?? 0)) / 2 + (withInsulation && m.HasInsualthick() ? m.Insualthickness : 0);
                double h = c.X * u.X + c.Y * u.Y + c.Z * u.Z;
                if (h - r < lo) { lo = h - r; minPt = new Point3D(c.X - u.X * r, c.Y - u.Y * r, c.Z - u.Z * r); }
                if (h + r > hi) { hi = h + r; maxPt = new Point3D(c.X + u.X * r, c.Y + u.Y * r, c.Z + u.Z * r); }
                sx += c.X; sy += c.Y; sz += c.Z; n++;
            }
            if (n == 0)
                return false;
            refPt = newPt = new Point3D(sx / n, sy / n, sz / n);
            return true;
        }

        #endregion

        #region spacing tables

        /// <summary>
        /// The support spacing tables, by service system, support system and material: the user's
        /// (SH.spacingcfg beside the other settings), or the company's defaults (SH_company.spacingcfg)
        /// when asked or when the user has none.
        /// </summary>
        public static Dictionary<int, Dictionary<int, Dictionary<int, List<SHSupportSpacing>>>> readSupportSpacingQPD(bool bCompany)
        {
            var tables = (bCompany ? null : SpacingFile.Read(SpacingFile.User)) ?? SpacingFile.Read(SpacingFile.Company);
            return tables ?? new Dictionary<int, Dictionary<int, Dictionary<int, List<SHSupportSpacing>>>>();
        }

        /// <summary>The spacing tables of one service system written to the user's file.</summary>
        public static bool writeSHSupportSpacingToQPD(int mepSystem, Dictionary<int, Dictionary<int, List<SHSupportSpacing>>> tables)
        {
            var all = readSupportSpacingQPD(false);
            all[mepSystem] = tables;
            return SpacingFile.Write(SpacingFile.User, all);
        }

        /// <summary>The next free id of the spacing tables' support systems and materials (one past the highest named).</summary>
        public static void getMaxSpacingQlgID(ref int id)
        {
            var names = SpacingFile.ReadNames();
            if (names.Count > 0)
                id = Math.Max(id, names.Keys.Max() + 1);
        }

        /// <summary>A support system's or material's name kept under its id.</summary>
        public static bool QLGIn(int id, string name, string description)
        {
            var names = SpacingFile.ReadNames();
            names[id] = name ?? description;
            return SpacingFile.Write(SpacingFile.Names, names);
        }

        static class SpacingFile
        {
            public static string User => (SHCommonSettings.SHConfigurationsPath ?? "") + "SH.spacingcfg";
            public static string Company => (SHCommonSettings.SHConfigurationsPath ?? "") + "SH_company.spacingcfg";
            public static string Names => (SHCommonSettings.SHConfigurationsPath ?? "") + "SH.spacingnames";

            public static Dictionary<int, Dictionary<int, Dictionary<int, List<SHSupportSpacing>>>> Read(string file) => Load<Dictionary<int, Dictionary<int, Dictionary<int, List<SHSupportSpacing>>>>>(file);

            public static Dictionary<int, string> ReadNames() => Load<Dictionary<int, string>>(Names) ?? new Dictionary<int, string>();

            static T Load<T>(string file) where T : class
            {
                if (!File.Exists(file))
                    return null;
                try
                {
                    using (var stream = File.OpenRead(file))
                        return (T)new DataContractSerializer(typeof(T)).ReadObject(stream);
                }
                catch (SerializationException)
                {
                    return null;
                }
            }

            public static bool Write<T>(string file, T data)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
                using (var stream = File.Create(file))
                    new DataContractSerializer(typeof(T)).WriteObject(stream, data);
                return true;
            }
        }

        #endregion

        #region report extras

        /// <summary>A manufacturer's advertising page for its BOM: none is had (no such service), so false.</summary>
        public static bool GetFactoryAdPageImage(string manuCode, ref string imagePath) => false;

        /// <summary>The spreadsheet library's licence name and key: none is held, so both stay empty.</summary>
        public static void GetLibXLNameKey(ref string name, ref string key)
        {
            name = "";
            key = "";
        }

        #endregion
    }
}
