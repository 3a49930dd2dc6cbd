/*
 * Holds a single named value with its unit, all kept as text; Component stores these and finds
 * them by comparing the name and unit strings.
 */
using JaldeMex.EAP.Plugin.Foliotage.Utils.Enum;
using JaldeMex.EAP.Common.Helpers;
using System;

namespace JaldeMex.EAP.Plugin.Foliotage.NeutralFileReader.InternalModel
{
    internal class Property
    {
        /// <summary>
        /// Unit defaults to the description of UnitEnum.None; Name and Value stay null.
        /// </summary>
        public Property()
        {
            this.Unit = EnumHelper.GetDescription(UnitEnum.None);
        }

        /// <summary>
        /// The None default is overwritten by the unit argument, so passing null leaves Unit null.
        /// </summary>
        public Property(string name, string value, String unit)
        {
            this.Unit = EnumHelper.GetDescription(UnitEnum.None);
            this.Name = name;
            this.Value = value;
            this.Unit = unit;
        }

        #region Getter/Setter

        private String name;

        public String Name
        {
            get { return name; }
            set { name = value; }
        }

        private String value;

        public String Value
        {
            get { return this.value; }
            set { this.value = value; }
        }

        private String unit;

        public String Unit
        {
            get { return unit; }
            set { unit = value; }
        }

        #endregion Setter/Getter
    }
}
