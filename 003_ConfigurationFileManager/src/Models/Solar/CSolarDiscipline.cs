/*
 * Represents a top-level discipline that holds categories, serialized as Category elements, and
 * accepts only categories as children. Its Remove reaches categories at any depth by walking
 * nested sub-category lists.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ConfigurationFileManager.Models.Solar
{
    public class CSolarDiscipline : CSolarItem
    {
        public CSolarDiscipline()
        {
            Categories = new List<CSolarCategory>();
        }

        /// <summary>
        /// Id and Description are serialized as child elements, since neither carries XmlAttribute.
        /// </summary>
        public CSolarDiscipline(String id, String description):this()
        {
            Id = id;
            Description = description;
        }

        public String Id { get; set; }
        
        [XmlElement(ElementName = "Category", IsNullable = false)]
        public List<CSolarCategory> Categories { get; set; }

        /// <summary>
        /// Builds a new list on each call, so edits to it do not change Categories.
        /// </summary>
        [XmlIgnore]
        public override IList<IXmlObject> SubItems
        {
            get
            {
                IList<IXmlObject> newList = new List<IXmlObject>();
                foreach (CSolarCategory subItem in Categories)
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
                Categories.Add((CSolarCategory) toAdd);
                return true;
            }
            return false;
        }

        /// <summary>
        /// A category with sub-categories is searched at every depth first; otherwise the category
        /// itself is compared by identity. Non-category arguments throw.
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

            // A top-level category that is itself the target is matched by the else branch only
            // after RemoveNested has failed to find it among its own descendants.
            foreach (CSolarCategory subItem in Categories)
            {
                if (subItem.SubCategories.Count > 0 && RemoveNested(subItem, item))
                {
                    return true;
                }
                else if (subItem.Equals(item))
                {
                    rslt = true;
                    break;
                }
            }
            if (rslt)
            {
                // List.Remove matches by UniqId, the same equality used in the loop.
                Categories.Remove(item);
            }
            return rslt;
        } 

        /// <summary>
        /// Tries the direct sub-categories first, then recurses into each child that has
        /// sub-categories of its own. If A holds B and B holds C, RemoveNested(A, C) fails on
        /// A.Remove, descends to B, and B.Remove(C) succeeds.
        /// </summary>
        private static Boolean RemoveNested(CSolarCategory parent, CSolarCategory target)
        {
            if (parent.Remove(target))
            {
                return true;
            }
            foreach (CSolarCategory child in parent.SubCategories)
            {
                if (child.SubCategories.Count > 0 && RemoveNested(child, target))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
