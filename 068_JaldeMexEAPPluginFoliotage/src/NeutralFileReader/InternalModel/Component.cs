/*
 * Models one component read from a neutral file: an id, a type, a list of name/value/unit
 * properties and links to the components that follow it. Properties are stored under the
 * description text of a PropertyNameEnum member, and every lookup here matches on that same text.
 * Adding a property appends rather than replaces, so lookups return the first entry with a
 * matching name. The unit-aware getter parses the stored value as a number and rescales it between
 * base and kilo units.
 */
using JaldeMex.EAP.Plugin.Foliotage.Utils.Enum;
using System.Collections.Generic;
using JaldeMex.EAP.Common.Helpers;
using JaldeMex.EAP.FunctionalBlockBuilder;
using System.Linq;

namespace JaldeMex.EAP.Plugin.Foliotage.NeutralFileReader.InternalModel
{
    internal class Component
    {
        /// <summary>
        /// Both lists start empty, so callers can add properties and links without a null check.
        /// </summary>
        public Component(string id, ComponentTypeEnum type)
        {
            this.id = id;
            this.type = type;
            this.properties = new List<Property>();
            this.nextComponent = new List<Component>();
        }

        private string id;
        private ComponentTypeEnum type;
        private List<Property> properties;
        /// <summary>
        /// Links to other Component objects, so several components can form a chain or graph.
        /// </summary>
        private List<Component> nextComponent;

        #region Getter/Setter

        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        public ComponentTypeEnum Type
        {
            get { return type; }
            set { type = value; }
        }

        public List<Property> Properties
        {
            get { return properties; }
            set { properties = value; }
        }

        public List<Component> NextComponent
        {
            get { return nextComponent; }
            set { nextComponent = value; }
        }

        public void SetComponentNameProperty(string name)
        { 
            SetComponentProperty(PropertyNameEnum.Name, name, UnitEnum.None);
        }

        /// <summary>
        /// Updates the first Name property whose unit text is the None description; otherwise
        /// appends a new one, which adds nothing when name is null or empty.
        /// </summary>
        public void CreateOrUpdateNameProperty(string name)
        {
            Property nameProperty = Properties.FirstOrDefault(x => x.Name == EnumHelper.GetDescription(PropertyNameEnum.Name) && x.Unit == EnumHelper.GetDescription(UnitEnum.None));
            if (nameProperty != null) { nameProperty.Value = name; } else { this.SetComponentNameProperty(name); }
        }

        #endregion Setter/Getter

        /// <summary>
        /// Null or empty values are dropped silently. Nothing is replaced, so a second call with
        /// the same name leaves two entries, and readers see only the first.
        /// </summary>
        public void SetComponentProperty(PropertyNameEnum propertyName, string value, UnitEnum unit)
        {
            if (!string.IsNullOrEmpty(value))
                this.Properties.Add(new Property(EnumHelper.GetDescription(propertyName), value, EnumHelper.GetDescription(unit)));
        }

        public string GetComponentNameProperty()
        {
            return this.GetComponentProperty(PropertyNameEnum.Name);
        }

        /// <summary>
        /// Matches on name only, ignoring unit, and returns null when no property has that name.
        /// </summary>
        public string GetComponentProperty(PropertyNameEnum propertyName, bool bComingFromTranslateTag = false)
        {
            Property property = this.properties.FirstOrDefault(p => p.Name.Equals(EnumHelper.GetDescription(propertyName)));
            if (property == null)
            {
                return null;
            }

            // Only for the Name property when the call comes from a translate tag: the stored
            // value and a "|" separator are passed to ExtendedProps.Before.
            if(bComingFromTranslateTag && propertyName == PropertyNameEnum.Name)
            {
                return ExtendedProps.Before(property.Value, "|");
            }
            
            return property.Value;
        }

        /// <summary>
        /// Rescales the first property with the requested name into the requested unit, returning
        /// null when no property has that name.
        /// </summary>
        public string GetComponentProperty(PropertyNameEnum propertyName, UnitEnum unit)
        {
            Property property = this.properties.FirstOrDefault(p => p.Name.Equals(EnumHelper.GetDescription(propertyName)));
            if (property == null)
            {
                return null;
            }

            // Stays 1 when the stored unit already matches the requested one, when it is some
            // other unit, or when the requested unit is not one of the eight cases, so the value
            // comes back unscaled.
            double multiplyFactor = 1;
            switch (unit)
            {
                case UnitEnum.A:
                    // The stored unit text is compared with the enum member name, not its
                    // description. Example: a stored value "2.5" with unit "KA", requested in A,
                    // gives a factor of 1000 and the result "2500".
                    if (property.Unit == UnitEnum.KA.ToString())
                        multiplyFactor = 1000;
                    break;
                case UnitEnum.KA:
                    if (property.Unit == UnitEnum.A.ToString())
                        multiplyFactor = 0.001;
                    break;
                case UnitEnum.KVA:
                    if (property.Unit == UnitEnum.VA.ToString())
                        multiplyFactor = 0.001;
                    break;
                case UnitEnum.VA:
                    if (property.Unit == UnitEnum.KVA.ToString())
                        multiplyFactor = 1000;
                    break;
                case UnitEnum.V:
                    if (property.Unit == UnitEnum.KV.ToString())
                        multiplyFactor = 1000;
                    break;
                case UnitEnum.KV:
                    if (property.Unit == UnitEnum.V.ToString())
                        multiplyFactor = 0.001;
                    break;
                case UnitEnum.W:
                    if (property.Unit == UnitEnum.KW.ToString())
                        multiplyFactor = 1000;
                    break;
                case UnitEnum.KW:
                    if (property.Unit == UnitEnum.W.ToString())
                        multiplyFactor = 0.001;
                    break;
            }

            // double.Parse uses the current culture and throws on text that is not a number; the
            // product is turned back into text with ToString.
            return (double.Parse(property.Value) * multiplyFactor).ToString();
        }
    }
}
