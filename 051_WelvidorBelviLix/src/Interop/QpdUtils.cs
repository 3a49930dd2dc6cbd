// BelviLix element and calculation layer (Welvidor.BelviLix): the product database's part classes by name (the names of partClassId).
using System;

namespace Welvidor.BelviLix
{
    public static class QpdUtils
    {
        /// <summary>The id of the part class of that name; 0 when no part class has it.</summary>
        public static int partClassNameToId(string className)
            => Enum.TryParse(className, out partClassId id) && Enum.IsDefined(typeof(partClassId), id) ? (int)id : 0;

        /// <summary>The name of the part class; false, with the name untouched, when no part class has the id.</summary>
        public static bool getClassName(long partClass, ref string name)
        {
            if (!Enum.IsDefined(typeof(partClassId), (int)partClass)) return false;
            name = ((partClassId)(int)partClass).ToString();
            return true;
        }
    }
}
