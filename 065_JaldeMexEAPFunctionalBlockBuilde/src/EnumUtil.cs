namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Reflection;
    using Common;

    /// <summary>
    /// Class to represent EnumUtil
    /// </summary>
    internal class EnumUtil
    {
        /// <summary>
        /// Class Constructor
        /// </summary>
        private EnumUtil()
        {
        }

        /// <summary>
        /// Returns the singleton instance of this class
        /// </summary>
        public static EnumUtil Instance
        {
            get
            {
                return ThreadSafeSingleton<EnumUtil>.Instance;
            }
        }

        /// <summary>
        /// Method to get the enum values
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public IEnumerable<T> GetValues<T>()
        {
            // T must be an enum type, or Enum.GetValues throws; there is one entry per member, so
            // aliased members repeat.
            return Enum.GetValues(typeof(T)).Cast<T>();
        }

        /// <summary>
        /// Method to get the enum description based on Description Attribute value
        /// </summary>
        /// <param name="en"></param>
        /// <returns></returns>
        public string GetDescription(Enum en)
        {
            Type type = en.GetType();
            // A combined flags value prints as "A, B", which matches no member, so such values
            // fall back to ToString.
            MemberInfo[] memberInfo = type.GetMember(en.ToString());
            if (memberInfo != null && memberInfo.Length > 0)
            {
                object[] attrs = memberInfo[0].GetCustomAttributes(typeof(DescriptionAttribute), false);
                if (attrs != null && attrs.Length > 0)
                {
                    return ((DescriptionAttribute)attrs[0]).Description;
                }
            }
            return en.ToString();
        }

        /// <summary>
        /// Parse an enum from its name, ignoring case
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="value"></param>
        /// <returns></returns>
        public T ParseEnum<T>(String value)
        {
            // Case is ignored; a numeric string parses even when no member has that value, and a
            // null or unknown name throws.
            return (T)Enum.Parse(typeof(T), value, true);
        }
    }
}
