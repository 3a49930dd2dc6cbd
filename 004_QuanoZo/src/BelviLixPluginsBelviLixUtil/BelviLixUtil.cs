using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using BrabeRex;

namespace BelviLixPluginsBelviLixUtil
{
    /// <summary>
    /// The steel catalogue (.qstl) and product library (.qsh) files of the developer tools. The
    /// native database engine they were written with, and its schemas (the .ddq files, taken and
    /// not used), can't be had: a catalogue file here holds its steel families, and a product
    /// library its support families, in the plain XML form of DataContractSerializer.
    /// </summary>
    public partial class BelviLixUtil
    {
        /// <summary>The families of the catalogue, by family code; false when the file is missing or unreadable.</summary>
        public bool readSecSteelDatas(string qstlFile, string ddqFile, ref Dictionary<string, SHSteelFamily> families)
        {
            List<SHSteelFamily> list = Read<SHSteelFamily>(qstlFile);
            if (list == null)
                return false;
            families = list.ToDictionary(f => f.FamilyData.Code, f => f);
            return true;
        }

        /// <summary>
        /// Updates the symbols (by specification) of the catalogue family familyCode, each from the
        /// maps given (the others null): parameters as "name=value;...", unit weights, sections and
        /// mechanical properties. A family or symbol not yet in the catalogue is added.
        /// </summary>
        public bool updateSteelSymbols(string qstlFile, string ddqFile, string familyCode, Dictionary<string, string> parameters,
            Dictionary<string, double> weights, Dictionary<string, SectionProperty> sections, Dictionary<string, MechanicalProperty> mechanicals)
        {
            List<SHSteelFamily> list = (File.Exists(qstlFile) ? Read<SHSteelFamily>(qstlFile) : new List<SHSteelFamily>());
            if (list == null)
                return false;
            SHSteelFamily family = list.FirstOrDefault(f => f.FamilyData.Code == familyCode);
            if (family == null)
            {
                family = new SHSteelFamily();
                family.FamilyData.Code = familyCode;
                list.Add(family);
            }
            foreach (string spec in Keys(parameters).Concat(Keys(weights)).Concat(Keys(sections)).Concat(Keys(mechanicals)).Distinct())
            {
                SHSteelSymbolProperty symbol;
                if (!family.SymbolDataList.TryGetValue(spec, out symbol))
                    family.SymbolDataList.Add(spec, symbol = new SHSteelSymbolProperty { Specification = spec });
                string text;
                if (parameters != null && parameters.TryGetValue(spec, out text))
                    foreach (string pair in text.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        string[] nv = pair.Split('=');
                        double v;
                        if (nv.Length == 2 && double.TryParse(nv[1], NumberStyles.Float, CultureInfo.InvariantCulture, out v))
                            symbol.ParaValues[nv[0]] = v;
                    }
                double weight;
                if (weights != null && weights.TryGetValue(spec, out weight))
                    symbol.UnitWeight = weight;
                SectionProperty section;
                if (sections != null && sections.TryGetValue(spec, out section))
                    symbol.SectionData = section;
                MechanicalProperty mechanical;
                if (mechanicals != null && mechanicals.TryGetValue(spec, out mechanical))
                    symbol.MechanicalData = mechanical;
            }
            return Write(qstlFile, list);
        }

        /// <summary>
        /// Marks in the product library which parts are steel: a part of one of the given part
        /// types whose family is one of the catalogue's steel codes is taken from the catalogue
        /// (UserDef1 1), any other part from the product library (0).
        /// </summary>
        public bool updateSubpartFiletype_T(string qshFile, string ddqFile, List<string> steelCodes, List<string> subpartTypes)
        {
            List<SHFamilyProperty> families = Read<SHFamilyProperty>(qshFile);
            if (families == null)
                return false;
            foreach (SHSubPartProperty part in families.SelectMany(f => f.SubPartList.Values))
                part.UserDef1 = steelCodes.Contains(part.PartFamily) && subpartTypes.Contains(part.PartFamily) ? 1 : 0;
            return Write(qshFile, families);
        }

        /// <summary>Sets every family of the product library to the running plug-in's version.</summary>
        public bool updateProductVersion_T(string qshFile, string ddqFile)
        {
            List<SHFamilyProperty> families = Read<SHFamilyProperty>(qshFile);
            if (families == null)
                return false;
            foreach (SHFamilyProperty family in families)
                family.Version = SHTelemetrySettings.sVersion;
            return Write(qshFile, families);
        }

        private static IEnumerable<string> Keys<T>(Dictionary<string, T> map) => map == null ? Enumerable.Empty<string>() : map.Keys;

        private static List<T> Read<T>(string file)
        {
            if (!File.Exists(file))
                return null;
            try
            {
                using (var stream = File.OpenRead(file))
                    return (List<T>)new DataContractSerializer(typeof(List<T>)).ReadObject(stream);
            }
            catch (SerializationException)
            {
                return null;
            }
        }

        private static bool Write<T>(string file, List<T> items)
        {
            using (var stream = File.Create(file))
                new DataContractSerializer(typeof(List<T>)).WriteObject(stream, items);
            return true;
        }
    }
}
