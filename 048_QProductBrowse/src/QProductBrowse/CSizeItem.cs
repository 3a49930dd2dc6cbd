/*
 * Tree node for product sizes. Each node holds a name segment, its children and parent, and
 * optionally the product whose code equals its full dash-joined path. Minimize collapses chains of
 * single children into one node and sets Parent links, SetRootItems then attaches products by
 * matching codes against FullName, and CompareTo orders sibling names numerically where it can.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace QProductBrowse
{
    using MagiQpdSrv;
    using Interfaces;

    class CSizeItem : CProductItem,
                      IComparable
    {
        public static string SEPARATOR = "-";
        public static string ROOT = "ROOT";

        private bool m_isSelected;
        private bool m_isExpanded;

        public CSizeItem(string pName)
        {
            Name = pName;
            Items = new List<CSizeItem>();
        }

        public bool IsSelected
        {
            get { return this.m_isSelected; }
            set { this.m_isSelected = value; }
        }
        public bool IsExpanded
        {
            get { return this.m_isExpanded; }
            set { this.m_isExpanded = value; }
        }
        public string Name { get; set; }
        /// <summary>
        /// Joins names up the Parent chain, so a node "25" under "DN" under "A" gives "A-DN-25";
        /// Minimize sets those Parent links.
        /// </summary>
        public string FullName
        {
            get
            {
                if (Parent != null)
                    return Parent.FullName + SEPARATOR + Name;
                return Name;
            }
        }
        public bool IsRoot { get { return string.Equals(Name, ROOT); } }
        public List<CSizeItem> Items { get; set; }
        public CSizeItem Parent { get; set; }
        public CProductSearchItem Product { get { return productItem; } set { productItem = value; } }

        /// <summary>
        /// Tries four rules in turn: both names are plain numbers; both contain DN plus digits;
        /// both have digits after a non-word character; both end in digits after at least one other
        /// word character. The first rule that parses both names decides by the difference
        /// truncated to int, so "10" against "8" gives 2 and "DN100" against "DN80" gives 20. The
        /// last two rules move on when the numbers are equal. If no rule decides, the names are
        /// compared as strings. A non-CSizeItem argument gives -1.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (!(obj is CSizeItem))
                return -1;

            CSizeItem objSize = obj as CSizeItem;
            string objName = objSize.Name.Trim();
            string name = this.Name.Trim();

            double nameD;
            double objNameD;
            bool success = double.TryParse(objName, out nameD);
            bool objSuccess = double.TryParse(name, out objNameD);
            if (success && objSuccess)
                return (int)(objNameD - nameD); //yes composite digits might overflow too

            const string dnRegex = @"(DN\d+)";
            Match m = Regex.Match(objName, dnRegex);
            Match mD = Regex.Match(name, dnRegex);
            if (m.Success && mD.Success)
            {
                success = double.TryParse(m.Value.Substring(2), out nameD);
                objSuccess = double.TryParse(mD.Value.Substring(2), out objNameD);
                if (success && objSuccess)
                    return (int)(objNameD - nameD);
            }

            // Matches a non-word character followed by digits, such as " 355" in "D 355"; non-word
            // characters are stripped before parsing, so "D 400" against "D 355" gives 45.
            const string millimetersRegEx = @"(\w{0}\W\d+\W*)"; //e.g.  D 355
            m = Regex.Match(objName, millimetersRegEx);
            mD = Regex.Match(name, millimetersRegEx);
            if (m.Success && mD.Success)
            {
                string mm = Regex.Replace(m.Value, @"\W", string.Empty);
                string mmD = Regex.Replace(mD.Value, @"\W", string.Empty);
                success = double.TryParse(mm, out nameD);
                objSuccess = double.TryParse(mmD, out objNameD);
                if (success && objSuccess && (objNameD != nameD))
                    return (int)(objNameD - nameD);
            }

            const string digitLettersRegEx = @"(\w+\d+$)"; //e.g. 20/0-22 D or D20
            m = Regex.Match(objName, digitLettersRegEx);
            mD = Regex.Match(name, digitLettersRegEx);
            if (m.Success && mD.Success)
            {
                m = Regex.Match(objName, @"\d+$");
                mD = Regex.Match(name, @"\d+$");
                success = double.TryParse(m.Value, out nameD);
                objSuccess = double.TryParse(mD.Value, out objNameD);
                if (success && objSuccess && (objNameD != nameD))
                    return (int)(objNameD - nameD);
            }

            return Name.CompareTo(objSize.Name);
        }

        /// <summary>
        /// A node with exactly one child absorbs it: "A" whose only child "B" has children X and Y
        /// becomes "A-B" with X and Y, and the check repeats. Otherwise each child gets this node
        /// as Parent and is minimized in turn.
        /// </summary>
        public void Minimize()
        {
            if (Items.Count == 1)
            {
                CSizeItem item = Items.ElementAt(0);
                Name = Name + SEPARATOR + item.Name;
                Items.Clear();
                Items.AddRange(item.Items);
                Minimize();
            }
            else
            {
                foreach (CSizeItem subItem in Items)
                {
                    subItem.Parent = this;
                    subItem.Minimize();
                }
            }
        }

        /// <summary>
        /// Matched items are removed from pItems, so the list that remains holds the products no
        /// node claimed. When several items match, the last one is kept and only that one is
        /// removed. Every descendant receives the same owner.
        /// </summary>
        public void SetRootItems(List<CProductSearchItem> pItems, IProductItem pOwner)
        {
            bool foundRoot = false;

            foreach (CProductSearchItem item in pItems)
            {
                if (item.code == this.FullName)//FullNameIsRoot() case
                {
                    this.Product = item;
                    this.owner = pOwner;
                    foundRoot = true;
                }
            }

            if (foundRoot)
                pItems.Remove(this.Product);

            foreach (CSizeItem size in Items)
            {
                size.SetRootItems(pItems, pOwner);
            }

        }
    }
}
