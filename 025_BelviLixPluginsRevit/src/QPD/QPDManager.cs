using System.Collections.Generic;
using System.Linq;

namespace BelviLix.Plugins.QPD
{
    /// <summary>
    /// Class ids of the product database (MagiQpdSrv): product class names and their numeric ids. The
    /// id is what a placed family carries (magiPartTypeId) and what the filters compare with.
    /// </summary>
    public class QPDManager
    {
        private static readonly Dictionary<string, int> ClassIds = new Dictionary<string, int>
        {
            { "dSupplyType", 1001 },
            { "dExtractType", 1002 },
            { "dExhaustType", 1003 },
            { "dOutdoorType", 1004 },
            { "dSilencerType", 1005 },
            { "dOtherPartType", 1006 },
            { "hShuntStationType", 2001 },
            { "pcProvisionOfVoid", 3001 },
        };

        /// <summary>The id of the class, or 0 for a class the database does not know.</summary>
        public static int MagiQpdSrvClassId(string className)
        {
            return className != null && ClassIds.TryGetValue(className, out var id) ? id : 0;
        }

        /// <summary>The id of the class named (as MagiQpdSrvClassId).</summary>
        public static int MagiQpdSrvClassIdWithName(string className)
        {
            return MagiQpdSrvClassId(className);
        }

        /// <summary>The class name of the id, or an empty text for an unknown id.</summary>
        public static string MagiQpdDictionaryClassName(int classId)
        {
            return ClassIds.FirstOrDefault(pair => pair.Value == classId).Key ?? string.Empty;
        }
    }
}
