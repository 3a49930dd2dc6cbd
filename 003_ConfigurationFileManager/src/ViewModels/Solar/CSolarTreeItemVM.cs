/*
 * Wraps one solar model item, a category or a discipline, as a tree node. Code reads the
 * category's Code or the discipline's Id, while Description drives sorting and filtering. Child
 * nodes are built by CSolarTreeVM.ViewModelsFromModel from the model's SubItems, so siblings come
 * out ordered by Description. UpdateInfo writes edits back to the model, rebuilds the affected
 * level and moves the selection to the rebuilt node.
 */
namespace ConfigurationFileManager.ViewModels.Solar
{
    using global::ConfigurationFileManager.Models;
    using global::ConfigurationFileManager.Models.Solar;
    using global::ConfigurationFileManager.ViewModels;
    using global::ConfigurationFileManager.ViewModels.Solar;
    using global::ConfigurationFileManager.Views.Description;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;

    /// <summary>
    /// ViewModel for a solar category or discipline in the tree
    /// </summary>
    public class CSolarTreeItemVM : CTreeItemVM, IComparable
    {
        #region Constructors

        /// <summary>
        /// Initialization as item in depiction tree with parent
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="model">model</param>
        public CSolarTreeItemVM(CTreeItemVM parent, IXmlObject model) : base(parent, model)
        { }

        /// <summary>
        /// Initialization as root item in depiction tree
        /// </summary>
        /// <param name="ownerTree">owner</param>
        /// <param name="model">model</param>
        public CSolarTreeItemVM(CContentTreeVM ownerTree, IXmlObject model) : base(ownerTree, model)
        { }

        #endregion

        #region Properties

        /// <summary>
        /// Returns the empty string when the model is neither a category nor a discipline,
        /// including when Model is not a CSolarItem at all.
        /// </summary>
        override public string Code
        {
            get 
            { 
                if (SolarItem is CSolarCategory)
                    return (SolarItem as CSolarCategory).Code; 
                else if (SolarItem is CSolarDiscipline)
                    return (SolarItem as CSolarDiscipline).Id;
                return string.Empty;
            }
        }

        public string Description { get { return SolarItem.Description; } }

        public CSolarItem SolarItem { get { return Model as CSolarItem; } }

        #endregion

        #region Methods
        /// <summary>
        /// Apply filter to tree with item as a root
        /// </summary>
        /// <param name="filterStr">Filter string</param>
        /// <returns>Count of visible elements</returns>
        public override int ApplyFilter(string filterStr)
        {
            // An item matches when the filter is a case-insensitive substring of its code or
            // description, so an empty filter matches every item. Children are filtered first, and
            // a non-matching item stays visible if any descendant matches. Example: a leaf A
            // matches and its parent does not; A returns 1, and the parent becomes visible and
            // returns 1.
            bool visibility = Code.ToLower().Contains(filterStr.ToLower());
            visibility |= Description.ToLower().Contains(filterStr.ToLower());

            int visibleSub = 0;
            foreach (CSolarTreeItemVM node in Nodes)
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
                visibleSub++;
            }

            return visibleSub;
        }

        public override List<ITreeItemVM> NodesFromModel(CContentTreeVM owner, CTreeItemVM parent, IXmlObject model)
        {
            return CSolarTreeVM.ViewModelsFromModel(owner, parent, model.SubItems);
        }

        /// <summary>
        /// Orders by Description using string.Compare, ignoring codes; List.Sort in
        /// ViewModelsFromModel depends on this. Throws ArgumentException for anything that is not a
        /// CSolarTreeItemVM.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (!(obj is CSolarTreeItemVM))
                throw new ArgumentException("Given object is not type of CSolarTreeItemVM");
            CSolarTreeItemVM other = obj as CSolarTreeItemVM;

            return string.Compare(this.Description, other.Description);
        }

        /// <summary>
        /// Counts the items on this item's level (the parent's Nodes, or the tree's root Items)
        /// whose Code equals the candidate exactly and case-sensitively. This item is among them,
        /// so passing its current code returns false.
        /// </summary>
        public bool IsValidCode(string code)
        {
            int count = 0;
            if (Parent != null)
            {
                foreach (ITreeItemVM item in Parent.Nodes)
                {
                    if (code == ((CTreeItemVM)item).Code)
                        count++;
                }
            }
            else
            {
                foreach (ITreeItemVM item in OwnerTree.Items)
                {
                    if (code == ((CTreeItemVM)item).Code)
                        count++;
                }
            }
            return count == 0;
        }
        #endregion

        #region Actions

        public override bool OnDoubleClick()
        {
            if (Nodes != null && Nodes.Count > 0)
                return false;
            ((CSolarTreeVM)OwnerTree).EditCmd.Execute(null);
            return true;
        }

        #endregion

        public void UpdateInfo(string code, string description)
        {
            if (SolarItem is CSolarCategory)
                (SolarItem as CSolarCategory).Code = code;
            else if (SolarItem is CSolarDiscipline)
                (SolarItem as CSolarDiscipline).Id = code;
            SolarItem.Description = description;

            // Refresh nodes to show the changes
            CTreeItemVM synchronizedItem;
            // After the level is refreshed, the node showing this model is looked up again by the
            // new code, and selection moves to it when this item was selected.
            if (Parent == null)
            {
                OwnerTree.RefreshTree();
                synchronizedItem = OwnerTree.FindTreeItemByCode(code, false);
            }
            else
            {
                Parent.RefreshNodes();
                synchronizedItem = ((CSolarTreeItemVM)Parent).FindNodeByCode(code, false);
            }
            if (IsSelected && synchronizedItem != null)
                OwnerTree.SetSelectionByItem(synchronizedItem);
        }

    }
}
