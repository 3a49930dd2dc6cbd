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

        public static SHFamily ToFamily(SHFamilyProperty fp)
        {
            var family = new SHFamily();
            family.FamilyData = fp;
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
