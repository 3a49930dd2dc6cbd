using System;
using System.Collections.Generic;
using System.Linq;

namespace RenriRix.Utils.QPD
{
    /// <summary>
    /// The QPD entry classes the controller uses, by id and name.
    /// </summary>
    public static class ecid
    {
        public const uint Group = 4673584;
        public const uint QModell = 4476241;

        private static readonly Dictionary<uint, string> classes = new Dictionary<uint, string>
        {
            { Group, "Group" },
            { QModell, "QModell" },
        };

        /// <summary>Listed classes by name, product classes by their part class's name; other classes are named after their id.</summary>
        public static string GetClassName(uint classId)
        {
            if (classes.TryGetValue(classId, out var name)) return name;
            var partClass = MagiQpdSrv.QpdSrv.qpdClassIdToPcId(classId);
            return Enum.IsDefined(typeof(MagiQpdSrv.partClassId), partClass) && partClass != MagiQpdSrv.partClassId.PCID_UNKNOWN ? partClass.ToString() : classId.ToString();
        }

        public static uint GetClassID(string className)
        {
            var match = classes.FirstOrDefault(kvp => string.Equals(kvp.Value, className, StringComparison.OrdinalIgnoreCase));
            if (match.Value != null) return match.Key;
            if (uint.TryParse(className, out var id)) return id;
            return Enum.TryParse(className, out MagiQpdSrv.partClassId partClass) ? MagiQpdSrv.QpdSrv.pcIdToQpdClassId(partClass) : 0;
        }
    }
}
