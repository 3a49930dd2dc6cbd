/*
 * Represents a category node that can nest sub-categories, serialized as SubCategory elements, and
 * accepts only categories as children. Removal here looks only at direct sub-categories and
 * matches by the instance identity from the base class.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ConfigurationFileManager.Models.Solar
{
    public class CSolarCategory : CSolarItem
    {
        public CSolarCategory()
        {
            SubCategories = new List<CSolarCategory>();
        }

        public CSolarCategory(String code, String description):this()
        {            
            Code = code;
            Description = description;
        }

        /// <summary>
        /// Attaches itself by calling parent.AddChild after code and description are set; the
        /// result of AddChild is not checked.
        /// </summary>
        public CSolarCategory(CSolarItem parent, String code, String description):this(code, description)
        {
            parent.AddChild(this);
        }

        public String Code { get; set; }

        [XmlElement(ElementName = "SubCategory", IsNullable = false)]
        public List<CSolarCategory> SubCategories { get; set; }

        /// <summary>
        /// Builds a new list on each call, so changes to it do not reach SubCategories.
        /// </summary>
        [XmlIgnore]
        public override IList<IXmlObject> SubItems
        {
            get
            {
                IList<IXmlObject> newList = new List<IXmlObject>();
                foreach (CSolarCategory subItem in SubCategories)
                {
                    newList.Add(subItem);
                }
                return newList;
            }
        }

        public override Boolean AddChild(IXmlObject toAdd)
        {
            if (toAdd is CSolarCategory)
            {
                SubCategories.Add((CSolarCategory) toAdd);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Throws for non-category arguments. Deeper levels are reached only through callers such
        /// as CSolarDiscipline.RemoveNested. List.Remove matches by the same UniqId equality as the
        /// loop.
        /// </summary>
        public override Boolean Remove(IXmlObject toRemove)
        {
            CSolarCategory item;

            if (toRemove is CSolarCategory)
            {
                item = toRemove as CSolarCategory;
            }
            else
            {
                throw new ArgumentException("Invalid type", "toRemove");
            }

            Boolean rslt = false;

            foreach (CSolarCategory subItem in SubCategories)
            {
                if (subItem.Equals(item))
                {
                    rslt = true;
                    break;
                }
            }
            if (rslt)
            {
                SubCategories.Remove(item);
            }
            return rslt;
        }
    }
}
