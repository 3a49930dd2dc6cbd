using System;
using MagiQpdSrv;

namespace BelviLix.Plugins.QPD
{
    /// <summary>
    /// Class ids of the product database (MagiQpdSrv): product class names and their numeric ids. The
    /// id is what a placed family carries (magiPartTypeId) and what the filters compare with.
    /// </summary>
    public class QPDManager
    {
        /// <summary>The database id of the class, or 0 for a class the database does not know.</summary>
        public static int MagiQpdSrvClassId(string className)
        {
            if (string.IsNullOrEmpty(className) || !char.IsLetter(className[0]) || !Enum.TryParse(className, out partClassId id))
                return 0;
            return (int)QpdSrv.pcIdToQpdClassId(id);
        }

        /// <summary>The database id of the class named (as MagiQpdSrvClassId).</summary>
        public static int MagiQpdSrvClassIdWithName(string className)
        {
            return MagiQpdSrvClassId(className);
        }

        /// <summary>The class name of the database id, or an empty text for an unknown id.</summary>
        public static string MagiQpdDictionaryClassName(int classId)
        {
            var id = QpdSrv.qpdClassIdToPcId((uint)Math.Max(classId, 0));
            return id == partClassId.PCID_UNKNOWN || !Enum.IsDefined(typeof(partClassId), id) ? string.Empty : id.ToString();
        }
    }
}
