/*
 * Models a classified object with a numeric class ID, a class name, a string ID, a parent
 * reference and a set of ProductAttribute values keyed by attribute ID. Name-based lookups turn
 * names into IDs through eaid.GetMCKey, and new attributes get their names from eaid.GetMCName.
 * SetAttribute creates a missing attribute and then hands the value to ProductAttribute, so the
 * type rules are enforced there.
 */
using System.Collections.Generic;
using System.Linq;

namespace RenriRix.Utils.QPD.Data
{
    public class Entry
    {
        protected Dictionary<short, ProductAttribute> AttributesDictionary;

        public uint ClassID { get; set; }

        public string ClassName { get; set; }

        public string ID { get; set; }

        public object Parent { get; set; }

        /// <summary>
        /// The class name comes from ecid.GetClassName for the given class ID.
        /// </summary>
        public Entry(uint cid, string id)
            : this(cid, ecid.GetClassName(cid), id)
        {
        }


        public Entry(uint classId, string className, string id)
        {
            ClassID = classId;
            ClassName = className;
            ID = id;

            AttributesDictionary = new Dictionary<short, ProductAttribute>();
        }


        public bool HasAttribute(short attId)
        {
            return AttributesDictionary.ContainsKey(attId);
        }


        public bool HasAttribute(string name)
        {
            return AttributesDictionary.ContainsKey(eaid.GetMCKey(name));
        }


        public List<ProductAttribute> GetAttributes()
        {
            // Returns a new list, so adding to or removing from it does not change the entry.
            return AttributesDictionary.Values.ToList();
        }


        public ProductAttribute GetAttribute(short attId)
        {
            ProductAttribute value;
            if (AttributesDictionary.TryGetValue(attId, out value))
            {
                return value;
            }
            return null;
        }


        public ProductAttribute GetAttribute(string name)
        {
            return GetAttribute(eaid.GetMCKey(name));
        }

        public void SetAttribute<T>(short attId, T value)
        {
            var attribute = GetAttribute(attId);
            if (attribute == null)
            {
                // A missing attribute is created with T as its type; for an existing attribute
                // whose type is already fixed, SetValue<T> throws when T differs.
                attribute = AddAttribute(attId, typeof(T));
            }

            attribute.SetValue<T>(value);
        }

        public void SetAttribute(short attId, object value, System.Type type)
        {
            var attribute = GetAttribute(attId);
            if (attribute == null)
            {
                attribute = AddAttribute(attId, type);
            }

            attribute.SetValue(value, type);
        }


        public ProductAttribute AddAttribute(short attId, System.Type type)
        {
            var productAttribute = new ProductAttribute(attId, eaid.GetMCName(attId), type);
            return AddAttribute(productAttribute);
        }


        public ProductAttribute AddAttribute(ProductAttribute attribute)
        {
            // Dictionary.Add throws on an ID that is already present, so this never replaces an
            // attribute; SetAttribute avoids the clash by looking up first.
            AttributesDictionary.Add(attribute.AttributeID, attribute);
            return attribute;
        }


        public void RemoveAttribute(short attId)
        {
            // An ID that is not present is ignored.
            if (HasAttribute(attId))
            {
                AttributesDictionary.Remove(attId);
            }
        }


        /// <exception cref="System.NullReferenceException">
        /// In case the attribute doesn't exist on the entry in the first place.
        /// </exception>
        public void ClearAttribute(short attId)
        {
            var attribute = GetAttribute(attId);

            if (attribute == null)
            {
                var ex = new System.NullReferenceException(
                    $"Entry doesn't have the specified attribute (id='{attId}' name='{eaid.GetMCName(attId)}'");
                throw ex;
            }

            // Only the value is cleared; the attribute and its fixed type stay, so a later typed
            // set must use the same type.
            attribute.Clear();
        }
    }
}
