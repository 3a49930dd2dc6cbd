/*
 * Models a tree of coded descriptions in which each node owns a list of child nodes, serialized as
 * Description elements and identified by Code. Nodes are compared by Code, so removal and
 * duplicate checks act on codes rather than on instances. Validation walks the tree recursively
 * from a root. It counts each code's occurrences across the whole tree and requires each child's
 * code to begin with its parent's.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ConfigurationFileManager.Models.Description
{
    public class CDescription : IXmlObject
    {
        public CDescription()
        {
            Descriptions = new List<CDescription>();
        }

        /// <summary>
        /// The new node attaches itself to the parent before its fields are set. With inheriteCode
        /// the parent's code is prefixed, so parent "12" and code "3" give "123".
        /// </summary>
        public CDescription(CDescription parent, String code, String shortText, String longText, Boolean inheriteCode):this()
        {
            parent.Descriptions.Add(this);
            Code = code;
            if (inheriteCode)
            {
                Code = parent.Code + Code;
            }
            ShortText = shortText;
            LongText = longText;
        }

        [XmlAttribute]
        public String Code { get; set; }
        public String ShortText { get; set; }
        public String LongText { get; set; }

        [XmlElement(ElementName = "Description", IsNullable = false)]
        public List<CDescription> Descriptions { get; set; }

        /// <summary>
        /// Returns a fresh list on each call, so adding to or removing from it leaves Descriptions
        /// unchanged.
        /// </summary>
        [XmlIgnore]
        public IList<IXmlObject> SubItems
        {
            get
            {
                IList<IXmlObject> newList = new List<IXmlObject>();
                foreach (CDescription subItem in Descriptions)
                {
                    newList.Add(subItem);
                }
                return newList;
            }
        }

        /// <summary>
        /// Counts descendants at every depth, not this node, whose Code matches. Two top-level
        /// children both coded "1" give 2.
        /// </summary>
        public Int32 DescriptionCountByCode(String code)
        {
            Int32 count = 0;
            foreach (CDescription subItem in Descriptions)
            {
                if (subItem.Descriptions != null && subItem.Descriptions.Count > 0)
                {
                    count += subItem.DescriptionCountByCode(code);
                }

                if (subItem.Code == code)
                {
                    count += 1;
                }
            }
            return count;
        }

        /// <summary>
        /// Two descriptions are equal when their codes match; any other argument falls back to
        /// reference equality.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is CDescription)
            {
                CDescription tmp = obj as CDescription;
                return tmp.Code == Code;
            }

            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Searches each child's subtree before comparing the child itself. List.Remove then drops
        /// the first direct child with the same Code. A non-description argument throws.
        /// </summary>
        public Boolean Remove(IXmlObject toRemove)
        {
            CDescription item;

            if (toRemove is CDescription)
            {
                item = toRemove as CDescription;
            }
            else
            {
                throw new ArgumentException("Invalid type", "toRemove");
            }

            Boolean rslt = false;

            foreach (CDescription subItem in Descriptions)
            {
                if (subItem.Descriptions.Count > 0 && subItem.Remove(toRemove))
                {
                    return true;
                }
                else if (subItem.Equals(toRemove))
                {
                    rslt = true;
                    break;
                }
            }
            if (rslt)
            {
                Descriptions.Remove(item);
            }
            return rslt;
        }

        /// <summary>
        /// The root and the validated list are shared across the recursion. A code already in
        /// validated is not rechecked, though its children are still visited. The prefix check is
        /// skipped while Code is null; otherwise child "312" under "12" fails because IndexOf
        /// returns 1, not 0.
        /// </summary>
        protected Boolean Validate(CDescription root, out String error, List<string> validated)
        {
            foreach (CDescription subItem in Descriptions)
            {
                // Skip already validated descriptions
                if (!validated.Contains(subItem.Code))
                {
                    // Check that each description has an unique code
                    if (root.DescriptionCountByCode(subItem.Code) > 1)
                    {
                        error = App.LocalStr("Error_DuplicateCode") + "\n\n";
                        error += "\"" + subItem.Code + "\"";
                        return false;
                    }

                    // Check that each child's code has its parent's code (except the root's child)
                    if (Code != null && subItem.Code.IndexOf(Code) != 0)
                    {
                        error = App.LocalStr("Error_InvalidFormat") + "\n\n";
                        error += "\"" + subItem.Code + "\"";
                        return false;
                    }

                    // add the code to the list
                    validated.Add(subItem.Code);
                }

                // validate each children
                if (subItem.Descriptions != null && subItem.Descriptions.Count > 0 && !subItem.Validate(root, out error, validated))
                {
                    return false;
                }
            }

            error = String.Empty;
            return true;
        }
    }
}
