namespace ConfigurationFileManager.ViewModels.Description
{
    using global::ConfigurationFileManager.Models;
    using global::ConfigurationFileManager.Models.Description;
    using global::ConfigurationFileManager.ViewModels.Description;
    using global::ConfigurationFileManager.Views.Description;
    using System;
    using System.Collections.Generic;
    using System.Text.RegularExpressions;
    using System.Windows;

    /// <summary>
    /// ViewModel for CDescriptionTreeItem in depiction tree
    /// </summary>
    public class CDescriptionTreeItemVM : CTreeItemVM, IComparable
    {
        #region Constructors

        /// <summary>
        /// Initialization as item in depiction tree with parent
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="model">model</param>
        public CDescriptionTreeItemVM(CTreeItemVM parent, IXmlObject model) : base(parent, model)
        {}

        /// <summary>
        /// Initialization as root item in depiction tree
        /// </summary>
        /// <param name="ownerTree">owner</param>
        /// <param name="model">model</param>
        public CDescriptionTreeItemVM(CContentTreeVM ownerTree, IXmlObject model) : base(ownerTree, model)
        {}

        #endregion

        #region Properties

        /// <summary>
        /// Tree item code
        /// </summary>
        public override string Code
        {
            get { return Desc.Code; }
        }

        /// <summary>
        /// Gets the last part of code(after last dot)
        /// </summary>
        public string CodeSuffix
        {
            get
            {
                if (Parent == null)
                {
                    return Code;
                }
                else
                {
                    // Child codes are expected to begin with the parent's full code, and the
                    // suffix is whatever follows it. For example, parent "A1" and child "A1.3"
                    // give ".3". A child code shorter than its parent's code makes Substring
                    // throw.
                    return Code.Substring(((CDescriptionTreeItemVM)Parent).Code.Length);
                }
            }
        }

        /// <summary>
        /// Returns DepictionModel
        /// </summary>
        public CDescription Desc
        {
            get { return Model as CDescription; }
        }

        /// <summary>
        /// Gets ShortText property from Model
        /// </summary>
        public string ShortText { get { return Desc.ShortText; } }

        /// <summary>
        /// Gets LongText property from Model
        /// </summary>
        public string LongText { get { return Desc.LongText; } }

        /// <summary>
        /// Gets the path for image, if the LongText is not empty
        /// </summary>
        public string LongTextImage
        {
            get
            {
                // A null or empty LongText gives an empty path, so no image is shown.
                if (string.IsNullOrEmpty(LongText))
                {
                    return string.Empty;
                }
                else
                {
                    return "../../Images/description_16.png";
                }
            }
        }

        #endregion

        #region Methods
        /// <summary>
        /// Gets ViewModels for children from model
        /// </summary>
        /// <param name="owner">owner tree</param>
        /// <param name="parent">parent</param>
        /// <param name="model">model</param>
        /// <returns>ViewModels for children</returns>
        public override List<ITreeItemVM> NodesFromModel(CContentTreeVM owner, CTreeItemVM parent, IXmlObject model)
        {
            return CDescriptionTreeVM.ViewModelsFromModel(owner, parent, (CDescription)model);
        }

        /// <summary>
        /// Make action with all items in tree with item as a root
        /// </summary>
        /// <param name="itemAction">Required action</param>
        public void ApplyActionToAllItems(Action<CDescriptionTreeItemVM> itemAction)
        {
            // Walks the subtree depth-first with an explicit stack instead of recursion. This item
            // is visited first, and children are taken in reverse order of Nodes.
            Stack<CDescriptionTreeItemVM> stack = new Stack<CDescriptionTreeItemVM>();
            stack.Push(this);

            while (stack.Count != 0)
            {
                CDescriptionTreeItemVM item = stack.Pop();
                itemAction(item);
                foreach (CDescriptionTreeItemVM node in item.Nodes)
                {
                    stack.Push(node);
                }
            }
        }

        /// <summary>
        /// Apply filter to tree with item as a root
        /// </summary>
        /// <param name="filterStr">Filter string</param>
        /// <returns>Count of visible elements</returns>
        public override int ApplyFilter(string filterStr)
        {
            // The match is a case-insensitive substring test on Code or ShortText, and an empty
            // filter matches every item.
            bool visibility = Code.ToLower().Contains(filterStr.ToLower());
            visibility |= ShortText.ToLower().Contains(filterStr.ToLower());

            int visibleSub = 0;
            // Every child is filtered before this item decides its own visibility. This way each
            // child gets its own Visible value, and a non-matching item stays visible when any
            // descendant matches.
            foreach (CDescriptionTreeItemVM node in Nodes)
            {
                visibleSub += node.ApplyFilter(filterStr);
            }

            if (!visibility)
            {
                Visible = (visibleSub == 0 ? false : true);
            }
            else
            {
                Visible = true;
                // A matching item counts itself. For example, a matching parent with two matching
                // children returns 3.
                visibleSub++;
            }

            return visibleSub;
        }

        /// <summary>
        /// Allow to sort tree
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public int CompareTo(object obj)
        {
            if (!(obj is CDescriptionTreeItemVM))
                throw new ArgumentException("Given object is not type of DescriptionTreeItemVM");
            CDescriptionTreeItemVM other = obj as CDescriptionTreeItemVM;

            // When both trimmed suffixes end in an optional non-digit, digits and an optional
            // non-digit, they are ordered by the first run of digits as a number. For example,
            // ".2" and ".10" compare as 2 against 10, so ".2" comes first. Any other pair falls
            // back to a culture string comparison of the untrimmed suffixes.
            string thisCode = CodeSuffix.Trim();
            string thatCode = other.CodeSuffix.Trim();

            string pattern = @"(\D{0,1}\d+\D{0,1}$)";
            Match thisMatch = Regex.Match(thisCode, pattern);
            Match thatMatch = Regex.Match(thatCode, pattern);

            if (thisMatch.Success && thatMatch.Success)
            {
                pattern = @"(\d+)";
                thisMatch = Regex.Match(thisCode, pattern);
                thatMatch = Regex.Match(thatCode, pattern);

                double thisVal, thatVal;
                bool isNumeric = Double.TryParse(thisMatch.Value, out thisVal);
                isNumeric &= Double.TryParse(thatMatch.Value, out thatVal);
                if (isNumeric)
                    return (int)(thisVal - thatVal);
            }

            return string.Compare(CodeSuffix, other.CodeSuffix);
        }

        /// <summary>
        /// Validate code
        /// </summary>
        /// <param name="code">Code for alidation</param>
        /// <returns>true - valid, false - invalid</returns>
        public bool IsValidCode(string code)
        {
            // Temporarily gives this subtree the new code, then counts each resulting code in the
            // whole model held by the singleton tree. Every item counts itself once, so a count
            // above 1 means a duplicate. The old code is put back in finally, on every exit path.
            string oldCode = Desc.Code;
            List<CDescriptionTreeItemVM> tmp = SetCode(code);
            try
            {
                foreach (CDescriptionTreeItemVM item in tmp)
                {
                    if (CDescriptionTreeVM.Instance.ItemCountByCode(item.Code) > 1)
                    {
                        return false;
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            finally 
            {
                // Restoring through SetCode rebuilds the descendants' codes from the old prefix,
                // so the subtree returns to its earlier codes.
                SetCode(oldCode);
            }
            return true;
        }

        /// <summary>
        /// Set new code with all children
        /// </summary>
        /// <param name="newCode">New code</param>
        /// <returns>All viewmodels, that may contain difrerent code</returns>
        public List<CDescriptionTreeItemVM> SetCode(string newCode)
        {
            List<CDescriptionTreeItemVM> changed = new List<CDescriptionTreeItemVM>();
            // The old code is read before Desc.Code changes, because Code reads straight from
            // Desc.
            string oldCode = Code;
            Desc.Code = newCode;
            changed.Add(this);
            foreach (CDescriptionTreeItemVM item in Nodes)
            {
                // Each child keeps its own suffix and takes the new prefix. For example, "A1"
                // becoming "B2" turns "A1.3" into "B2.3" and "A1.3.7" into "B2.3.7". The returned
                // list holds this item first, then its descendants in depth-first order.
                string itemCode = item.Code.Substring(oldCode.Length);
                changed.AddRange(item.SetCode(newCode + itemCode));
            }
            return changed;
        }

        /// <summary>
        /// Expand items that corresponding to model and their parents
        /// </summary>
        /// <param name="dsc">Model</param>
        public void ExpandByModel(CDescription dsc)
        {
        }

        /// <summary>
        /// Update code and short and long name
        /// </summary>
        /// <param name="code">New code</param>
        /// <param name="shortTxt">New short name</param>
        /// <param name="longTxt">New long name</param>
        public void UpdateInfo(string code, string shortTxt, string longTxt)
        {
            // The code change cascades to all descendants. A root then rebuilds the whole tree and
            // a child rebuilds its parent's nodes, so the sort position follows the new values.
            SetCode(code);
            Desc.ShortText = shortTxt;
            Desc.LongText = longTxt;

            if (Parent == null)
            {
                OwnerTree.RefreshTree();
            }
            else
            {
                Parent.RefreshNodes(); 
            }
        }
        #endregion

        #region Actions
        public override bool OnDoubleClick()
        {
            // Items with children do not open the editor and report the double-click as not
            // handled here. Only leaves start the edit command.
            if (Nodes != null && Nodes.Count > 0)
                return false;
            ((CDescriptionTreeVM)OwnerTree).EditCmd.Execute(null);
            return true;
        }
        #endregion
    }
}
