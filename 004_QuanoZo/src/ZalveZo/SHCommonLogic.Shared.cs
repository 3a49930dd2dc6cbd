using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using AlveVia;
using BrabeRex;

namespace ZalveZo
{
    /// <summary>
    /// What the commands (028, 026) and dialogs (031) share: manufacturers and their product
    /// libraries, family conditions, selections and related supports through the host, telemetry.
    /// </summary>
    public partial class SHCommonLogic
    {
        static ISHInteraction Host => SHInteractionManager.GetInstance().SHInteraction;

        #region manufacturers and libraries

        /// <summary>
        /// The manufacturers of the product folder: one per product library (&lt;name&gt;.qsh), its
        /// code, source and sort from its families.
        /// </summary>
        public static Dictionary<string, SHManufacturer> getSHManuCodeToManuDataList()
        {
            var result = new Dictionary<string, SHManufacturer>();
            if (SHCommonSettings.SHDataProductPath == null || !Directory.Exists(SHCommonSettings.SHDataProductPath))
                return result;
            foreach (string qsh in Directory.GetFiles(SHCommonSettings.SHDataProductPath, "*" + SHCommonSettings.QSHEXT).OrderBy(f => f))
            {
                SHFamilyProperty first = ProductLibrary.ReadFamilies(qsh)?.FirstOrDefault(f => !string.IsNullOrEmpty(f.ManufacturerCode));
                if (first == null || result.ContainsKey(first.ManufacturerCode))
                    continue;
                result.Add(first.ManufacturerCode, new SHManufacturer
                {
                    CodeGUID = first.ManufacturerCode,
                    FileName = Path.GetFileNameWithoutExtension(qsh),
                    SourceType = first.SourceType,
                });
            }
            return result;
        }

        /// <summary>Each manufacturer's name in the current language (its families' factory name text, else its code), to its code.</summary>
        public static Dictionary<string, string> getSHCurLocalFactoryNameList()
        {
            var result = new Dictionary<string, string>();
            foreach (var kv in SHCommonSettings.ManuCodeToManufacturerData ?? getSHManuCodeToManuDataList())
            {
                string name = getSHCurLocalFactoryName(kv.Key) ?? kv.Key;
                if (!result.ContainsKey(name))
                    result.Add(name, kv.Key);
            }
            return result;
        }

        /// <summary>The manufacturer's name in the current language; its code when its library names none.</summary>
        public static string getSHCurLocalFactoryName(string manuCode)
        {
            if (manuCode == null)
                return null;
            string qpd = SHCommonSettings.GetQPDNameByManufacturer(manuCode);
            SHFamilyProperty family = qpd == null ? null : ProductLibrary.ReadFamilies(SHCommonSettings.SHQSHFullName(qpd))?.FirstOrDefault(f => f.FactoryNameResID != null);
            return (family == null ? null : getLocalString(manuCode, family.FactoryNameResID)) ?? manuCode;
        }

        /// <summary>The manufacturers by local name, with their codes and kinds; false when there is none to offer.</summary>
        public static bool getSHCurLocalFactoryInfo(ref Dictionary<string, string> nameToCode, ref Dictionary<string, SHSourceType> nameToType, bool bGenericOnly, ref bool hasGLicense)
        {
            nameToCode = new Dictionary<string, string>();
            nameToType = new Dictionary<string, SHSourceType>();
            hasGLicense = false;
            foreach (var kv in SHCommonSettings.ManuCodeToManufacturerData ?? getSHManuCodeToManuDataList())
            {
                if (bGenericOnly && kv.Value.SourceType != SHSourceType.SH_GENERIC_FACTORY)
                    continue;
                string name = getSHCurLocalFactoryName(kv.Key);
                if (nameToCode.ContainsKey(name))
                    continue;
                nameToCode.Add(name, kv.Key);
                nameToType.Add(name, kv.Value.SourceType);
            }
            return nameToCode.Count > 0;
        }

        /// <summary>Where the manufacturer's families come from (its source type); NOTDEFINED when it is not listed.</summary>
        public static SHSourceType getSHCurLocalFactoryType(string manuCode)
        {
            SHManufacturer m;
            return SHCommonSettings.ManuCodeToManufacturerData != null && manuCode != null
                && SHCommonSettings.ManuCodeToManufacturerData.TryGetValue(manuCode, out m) ? m.SourceType : SHSourceType.NOTDEFINED;
        }

        /// <summary>The text of a resource id (SHCommonSettings.SHResourceManager); null when it has none.</summary>
        public static string getLocalString(string manuCode, string resId)
        {
            if (string.IsNullOrEmpty(resId) || SHCommonSettings.SHResourceManager == null)
                return null;
            try
            {
                return SHCommonSettings.SHResourceManager.GetString(resId);
            }
            catch (System.Resources.MissingManifestResourceException)
            {
                return null;
            }
        }

        /// <summary>All families of the manufacturer's product library.</summary>
        public static bool getAllFamilyByManuCode(string manuCode, ref SHFamilyList families)
        {
            string qpd = manuCode == null ? null : SHCommonSettings.GetQPDNameByManufacturer(manuCode);
            return qpd != null && SHInstallLogic.GetAllSHFamilyFromQPD(SHCommonSettings.SHQPDFullName(qpd), SHCommonSettings.SHQSHFullName(qpd), null, ref families);
        }

        /// <summary>The family of the given id in the manufacturer's product library.</summary>
        public static bool getAllSHSpecDatas(string manuCode, string familyId, ref SHFamily family)
        {
            var families = new SHFamilyList();
            if (!getAllFamilyByManuCode(manuCode, ref families))
                return false;
            family = families.FirstOrDefault(f => f.FamilyData.ID == familyId);
            return family != null;
        }

        /// <summary>The part family (by code) in the part manufacturer's product library.</summary>
        public static bool getAllPartSpecDatas(string manuCode, string partFamily, ref SHFamily family)
        {
            var families = new SHFamilyList();
            if (!getAllFamilyByManuCode(manuCode, ref families))
                return false;
            family = families.FirstOrDefault(f => f.FamilyData.Code == partFamily || f.FamilyData.ID == partFamily);
            return family != null;
        }

        /// <summary>Whether the family meets every condition (by the family field each key names).</summary>
        public static bool isMatchConditons(SHFamily family, Dictionary<string, ConditionMatch> conditions)
            => conditions == null || conditions.All(c => c.Value == null || ProductLibrary.Matches(family.FamilyData, c.Key, c.Value));

        /// <summary>The steel catalogues of the product folder (&lt;name&gt;.qstl), by their families' manufacturer code.</summary>
        public static Dictionary<string, string> getSteelManuCodeToQSTLFileList()
        {
            var result = new Dictionary<string, string>();
            foreach (var kv in SteelCatalogues())
                if (!result.ContainsKey(kv.Key))
                    result.Add(kv.Key, kv.Value.Item1);
            return result;
        }

        /// <summary>The steel manufacturers' names, by code.</summary>
        public static Dictionary<string, string> getSteelManuCodeToNameList()
        {
            var result = new Dictionary<string, string>();
            foreach (var kv in SteelCatalogues())
                if (!result.ContainsKey(kv.Key))
                    result.Add(kv.Key, kv.Value.Item2 ?? kv.Key);
            return result;
        }

        static IEnumerable<KeyValuePair<string, Tuple<string, string>>> SteelCatalogues()
        {
            if (SHCommonSettings.SHDataProductPath == null || !Directory.Exists(SHCommonSettings.SHDataProductPath))
                yield break;
            foreach (string qstl in Directory.GetFiles(SHCommonSettings.SHDataProductPath, "*.qstl").OrderBy(f => f))
            {
                var families = new Dictionary<string, SHSteelFamily>();
                if (!getSteelFamiliesByPath(qstl, ref families))
                    continue;
                SHSteelFamilyProperty first = families.Values.Select(f => f.FamilyData).FirstOrDefault(f => f != null && !string.IsNullOrEmpty(f.ManufacturerCode));
                if (first != null)
                    yield return new KeyValuePair<string, Tuple<string, string>>(first.ManufacturerCode, Tuple.Create(Path.GetFileNameWithoutExtension(qstl), first.ManufacturerName));
            }
        }

        /// <summary>The steel manufacturer's kind, from its catalogue's families; NOTDEFINED when it has none.</summary>
        public static SHSourceType getSteelSourceType(string manuCode)
        {
            string qstl = manuCode == null ? null : SHCommonSettings.GetQSTLNameByManufacturer(manuCode);
            var families = new Dictionary<string, SHSteelFamily>();
            if (qstl == null || !getSteelFamiliesByPath(SHCommonSettings.SHQSTLFullName(qstl), ref families) || families.Count == 0)
                return SHSourceType.NOTDEFINED;
            return families.Values.First().FamilyData.SourceType;
        }

        /// <summary>The steel family (by code) of the manufacturer's catalogue.</summary>
        public static bool getSteelSectionDatas(string manuCode, string familyCode, ref SHSteelFamily family)
        {
            string qstl = manuCode == null ? null : SHCommonSettings.GetQSTLNameByManufacturer(manuCode);
            return qstl != null && getSteelSectionDatasByPath(SHCommonSettings.SHQSTLFullName(qstl), familyCode, ref family);
        }

        /// <summary>The steel family (by code) of the catalogue file.</summary>
        public static bool getSteelSectionDatasByPath(string qstlPath, string familyCode, ref SHSteelFamily family)
        {
            var families = new Dictionary<string, SHSteelFamily>();
            if (familyCode == null || !getSteelFamiliesByPath(qstlPath, ref families) || !families.ContainsKey(familyCode))
                return false;
            family = families[familyCode];
            return true;
        }

        /// <summary>The steel family's symbols written back to its manufacturer's catalogue (or the file given).</summary>
        public static bool writeSteelSectionDatas(string qstlPath, SHSteelFamily family)
        {
            if (family?.FamilyData == null)
                return false;
            string file = qstlPath ?? SHCommonSettings.SHQSTLFullName(SHCommonSettings.GetQSTLNameByManufacturer(family.FamilyData.ManufacturerCode));
            var symbols = family.SymbolDataList.Values.Where(v => v.Specification != null).GroupBy(v => v.Specification).Select(g => g.First()).ToList();
            return new BelviLixPluginsBelviLixUtil.BelviLixUtil().updateSteelSymbols(file, SHCommonSettings.SHSteelDdqFullName(), family.FamilyData.Code,
                symbols.ToDictionary(v => v.Specification, v => string.Join(";", (v.ParaValues ?? new Dictionary<string, double>()).Select(p => p.Key + "=" + p.Value.ToString(CultureInfo.InvariantCulture)))),
                symbols.ToDictionary(v => v.Specification, v => v.UnitWeight),
                symbols.Where(v => v.SectionData != null).ToDictionary(v => v.Specification, v => v.SectionData),
                symbols.Where(v => v.MechanicalData != null).ToDictionary(v => v.Specification, v => v.MechanicalData));
        }

        #endregion

        #region conditions

        /// <summary>
        /// The value a service gives for a family condition key: its system, shape and direction,
        /// the number of services, and a pipe's size; null for a key the service does not answer.
        /// </summary>
        static string MEPValue(MEPDataList meps, string key)
        {
            MEPModelData m = meps[0];
            var pipe = m as PipeData;
            if (key == SHConditionKey.SYTEMTYPEKEY) return ((int)m.SystemType).ToString(CultureInfo.InvariantCulture);
            if (key == SHConditionKey.SYTEMSHAPETYPEKEY) return ((int)m.Shape).ToString(CultureInfo.InvariantCulture);
            // as the families code it, which the commands' conditions test: 0 horizontal, 1 vertical (2 is a family's both)
            if (key == SHConditionKey.SYSTEMDIRTYPEKEY) return m.DirectionType() == MEPSystemDirection.Vertical ? "1" : "0";
            if (key == SHConditionKey.MEPCOUNTKEY) return meps.Count.ToString(CultureInfo.InvariantCulture);
            if (key == SHConditionKey.DNKEY && pipe != null) return pipe.Dn.ToString(CultureInfo.InvariantCulture);
            if (key == SHConditionKey.OuterDiaKey && pipe != null) return pipe.OutDiameter.ToString(CultureInfo.InvariantCulture);
            return null;
        }

        /// <summary>Whether the services picked meet the conditions they answer (the others are left to the family choice).</summary>
        public static bool CheckMEPMatchFamilyConditions(MEPDataList meps, Point3D pickPt, Dictionary<string, ConditionMatch> conditions)
        {
            if (meps == null || meps.Count == 0)
                return false;
            foreach (var c in conditions ?? new Dictionary<string, ConditionMatch>())
            {
                string v = c.Value == null ? null : MEPValue(meps, c.Key);
                if (v != null && !c.Value.IsMatch(v))
                    return false;
            }
            return true;
        }

        /// <summary>The family conditions the services picked call for: their system and shape, and room for their number.</summary>
        public static void ConstructMEPFamilyConditionList(MEPDataList meps, Point3D pickPt, ref Dictionary<string, ConditionMatch> conditions)
        {
            conditions = conditions ?? new Dictionary<string, ConditionMatch>();
            if (meps == null || meps.Count == 0)
                return;
            conditions[SHConditionKey.SYTEMTYPEKEY] = new IntConditionMatch(Operator.Equal, (int)meps[0].SystemType);
            conditions[SHConditionKey.SYTEMSHAPETYPEKEY] = new IntConditionMatch(Operator.Equal, (int)meps[0].Shape);
            conditions[SHConditionKey.MEPCOUNTKEY] = new IntConditionMatch(Operator.GreaterEqual, meps.Count);
        }

        /// <summary>The one system the supports carry; Unknow (general) when they carry several or none.</summary>
        public static MEPSystem GetSupportedMEPType(List<SHInstance> shs)
        {
            var systems = (shs ?? new List<SHInstance>()).SelectMany(s => s.MEPPipeNoList.Values).Where(m => m != null).Select(m => m.SystemType).Distinct().ToList();
            return systems.Count == 1 ? systems[0] : MEPSystem.Unknow;
        }

        /// <summary>Whether anti-seismic bracing can be added to the support: its family takes it.</summary>
        public static bool canAddAntiSeismicSH(SHInstance sh) => sh != null && sh.FamilyData.SupportSeismic == 1;

        #endregion

        #region supports in the document

        public static bool getSHInstance(string id, ref SHInstance sh) => Host.getSHInstance(id, ref sh, true);

        public static bool hasPreselectedSH() => Host.hasPreselectedSH();

        /// <summary>The supports selected before the command, grouped; an empty list when none.</summary>
        public static List<List<SHInstance>> GetPreSelectedSHs()
        {
            var groups = new List<List<SHInstance>>();
            return Host.GetPreSelectedSHs(ref groups) ? groups : new List<List<SHInstance>>();
        }

        public static bool GetPreSelectedSH(ref List<List<SHInstance>> groups) => Host.GetPreSelectedSHs(ref groups);

        public static bool SelectSHObjects(ref List<List<SHInstance>> groups) => Host.PickSHObjectsInTransaction(ref groups, false);

        public static bool SelectSHInCurrentView(ref List<List<SHInstance>> groups) => Host.GetSHInCurrentView(ref groups);

        public static bool GetSHInProjects(List<string> projects, ref List<List<SHInstance>> groups) => Host.GetSHInProjects(projects, ref groups);

        public static bool GetSHInLevels(List<string> levels, ref List<List<SHInstance>> groups) => Host.GetSHInLevels(levels, ref groups);

        /// <summary>The supports related to the one given (its root and the root's children) in the current document.</summary>
        public static HashSet<string> getAllRelatedSHInCurDoc(string id) => SHInstanceDB.getAllRelatedSH(id, Host.GetDocumentHashCode());

        /// <summary>As getAllRelatedSHInCurDoc, assembly parts included.</summary>
        public static HashSet<string> getAllRelatedSHInculdeAssInCurDoc(string id) => SHInstanceDB.getAllRelatedSHIncludeAssemblyPart(id, Host.GetDocumentHashCode());

        /// <summary>
        /// The supports to delete for the ids picked: an assembly part stands for its assembly's
        /// root support. reserveIds gets the ids that are supports themselves.
        /// </summary>
        public static List<string> ReplaceAssemblyPartWithSH(List<string> ids, ref HashSet<string> reserveIds)
        {
            reserveIds = new HashSet<string>();
            var result = new List<string>();
            int doc = Host.GetDocumentHashCode();
            foreach (string id in ids ?? new List<string>())
            {
                string root = SHInstanceDB.getAssemblyRootSHId(id, doc);
                string target = string.IsNullOrEmpty(root) ? id : root;
                if (target == id)
                    reserveIds.Add(id);
                if (!result.Contains(target))
                    result.Add(target);
            }
            return result;
        }

        /// <summary>The host's element id of the support, as text.</summary>
        public static string GetInstanceElementID(SHInstance sh)
        {
            long id = 0;
            return Host.GetEleIDByUniqueID(sh.InstanceID, ref id) ? id.ToString(CultureInfo.InvariantCulture) : "";
        }

        /// <summary>The support's number (given by numbering); null when it has none.</summary>
        public static string GetInstanceRunningIndex(SHInstance sh) => Host.GetSHNumbering(sh.InstanceID);

        public static string getMepSystemTypeByGuid(string mepId) => Host.GetMEPSystemTypeStr(mepId);

        public static string GetCurDocumentTitle() => Host.GetCurDocumentTitle();

        /// <summary>The document's levels by elevation.</summary>
        public static Dictionary<double, string> GetAllLevels() => Host.GetAllLevels().ToDictionary(kv => kv.Key, kv => kv.Value);

        /// <summary>The pipe systems of the document, linked models included, to their classification.</summary>
        public static Dictionary<string, int> GetPipeSystemTypesInculdeLink()
        {
            var result = new Dictionary<string, int>();
            Host.GetPipeSystemTypes(result, true);
            return result;
        }

        /// <summary>The support's relation to its services recorded in the host.</summary>
        public static bool UpdateRelationBetweenSHAndMEP(SHInstance sh, MEPDataList meps) => Host.UpdateRelationSHAndMEP(sh, meps);

        #endregion

        #region telemetry

        // No telemetry service can be had: events are dropped. The command's notice and serial
        // numbers that pair its events are kept until cleared.
        static string s_notice, s_serial;

        public static void SendSHTelemetry(object eventName, object data) { }

        public static void SendBelviLixTelemetry(object commandId, object data) { }

        public static void getLatestCommandTelemetryData(out string notice, out string serial)
        {
            if (s_notice == null)
            {
                s_notice = Guid.NewGuid().ToString();
                s_serial = Guid.NewGuid().ToString();
            }
            notice = s_notice;
            serial = s_serial;
        }

        public static void clearCommandTelemetryData() => s_notice = s_serial = null;

        #endregion
    }
}
