using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization;
using BrabeRex;

namespace ZalveZo
{
    /// <summary>
    /// The product library (.qsh) read as the developer tools write it (BelviLixPluginsBelviLixUtil):
    /// its support families in the plain XML form of DataContractSerializer.
    /// </summary>
    static class ProductLibrary
    {
        public static List<SHFamilyProperty> ReadFamilies(string qshFile)
        {
            if (qshFile == null || !File.Exists(qshFile))
                return null;
            try
            {
                using (var stream = File.OpenRead(qshFile))
                    return (List<SHFamilyProperty>)new DataContractSerializer(typeof(List<SHFamilyProperty>)).ReadObject(stream);
            }
            catch (SerializationException)
            {
                return null;
            }
        }

        /// <summary>The families' sizes kept in the product file (.qpd): each family by its ID with its symbols and their instance data, in the same XML form.</summary>
        public static List<SHFamily> ReadSizes(string qpdFile)
        {
            if (qpdFile == null || !File.Exists(qpdFile))
                return new List<SHFamily>();
            using (var stream = File.OpenRead(qpdFile))
                return (List<SHFamily>)new DataContractSerializer(typeof(List<SHFamily>)).ReadObject(stream);
        }

        public static SHFamily ToFamily(SHFamilyProperty fp, List<SHFamily> sizes = null)
        {
            var family = new SHFamily();
            family.FamilyData = fp;
            SHFamily sized = sizes?.Find(f => f.FamilyData?.ID == fp.ID);
            if (sized != null)
            {
                // a symbol's type parameters are not kept in the file (not serialized)
                foreach (var symbol in sized.SymbolDataList)
                    symbol.Value.TypeParameters = symbol.Value.TypeParameters ?? new Dictionary<string, double>();
                family.SymbolDataList = sized.SymbolDataList;
                family.InstanceDataList = sized.InstanceDataList;
            }
            return family;
        }

        /// <summary>
        /// The condition tested on the family field the key names (an enum by its number); a key
        /// that names no field of the family does not narrow the choice.
        /// </summary>
        public static bool Matches(SHFamilyProperty fp, string key, ConditionMatch condition)
        {
            var field = typeof(SHFamilyProperty).GetField(key);
            if (field == null)
                return true;
            object v = field.GetValue(fp);
            string text = v == null ? "" : v is Enum ? Convert.ToInt32(v).ToString(CultureInfo.InvariantCulture) : Convert.ToString(v, CultureInfo.InvariantCulture);
            return condition.IsMatch(text);
        }
    }
}
