/*
 * Builds a checkable tree of the document's non-template views, grouped under their view family
 * type names, for picking a view range in a dialog. TreeNodeModel keeps tri-state selection:
 * checking a node pushes the value down to its descendants and recomputes each ancestor as true,
 * false or null (mixed). Which way a change travels depends on the static CurrentLevel, which the
 * IsSelected setter updates from its caller, so all nodes share one value. ClashViewRangeVM builds
 * the tree in its constructor, preselects views whose ids are passed in, filters view nodes by the
 * Key text, and exposes commands that close the dialog.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using BelviLix.Plugins.Clash.UI;
using static Welvidor.RevitAPI.Element.ElemId;

namespace BelviLix.Plugins.Clash.UI.ViewModels
{
    public class TreeNodeModel : CBaseViewModel
    {
        #region private
        /// <summary>
        /// 存储用户当前操作子级节点的等级（第几级）
        /// </summary>
        public static int CurrentLevel { get; set; }
        /// <summary>
        /// Depth in the tree. Add and SetParent make it one more than the parent's, so in the view
        /// range tree the hidden root is 0, family groups are 1 and views are 2.
        /// </summary>
        public int Level { get; set; }
        string name;
        TreeNodeModel parent;
        bool isExpanded;
        /// <summary>
        /// Starts unchecked. Null stands for a mixed state, where some but not all children are
        /// checked.
        /// </summary>
        bool? isSelected = false;
        private bool isEnabled;

        ObservableCollection<TreeNodeModel> children = new ObservableCollection<TreeNodeModel>();
        #endregion

        #region public

        /// <summary>
        /// When no name was assigned, the view's name is read once and cached in the field, so
        /// later renames of the view are not picked up.
        /// </summary>
        public string Name { get { if (string.IsNullOrEmpty(name) && CView != null) { name = CView.Name; } return name; } set { name = value; OnPropertyChanged(nameof(Name)); } }
        public View CView { get; set; }
        public bool? IsSelected { get => isSelected; set {
               
                 // Frame 0 is this setter and frame 1 is its caller. Any caller other than
                 // UpdateChildrenSelection, such as a binding, SetViewType or
                 // UpdateParentSelection, marks this node's level as the level being changed.
                 var st = new StackTrace();
                var sf = st.GetFrames();
                if (sf.Length > 2)
                {

                    var sfCurrent = sf[1];
                    var method = sfCurrent.GetMethod();
                    if (method.Name != "UpdateChildrenSelection")
                    {
                        CurrentLevel = this.Level;
                    }
               }
                // Only a real change propagates, which also ends the recursion once neighbouring
                // nodes already hold the value.
                if (isSelected != value)
                {
                    isSelected = value;
                    // A null (mixed) value is never pushed down or up; it only comes from
                    // UpdateParentSelection.
                    if (value != null)
                    {
                        // Example: checking a group at level 1 sets CurrentLevel to 1. Its views
                        // at level 2 pass only the first test, so they push down but do not
                        // recompute the group, and the group recomputes its own parent once.
                        if (Level >= CurrentLevel)
                        {
                            UpdateChildrenSelection();
                        }
                        if (Level <= CurrentLevel)
                        {
                            UpdateParentSelection();
                        }
                    }
                    OnPropertyChanged(nameof(IsSelected));
                }
            }       
        }
        public bool IsEnabled
        {
            get => isEnabled; set
            {
                isEnabled = value;
                OnPropertyChanged(nameof(IsEnabled));
            }
        }

        public ObservableCollection<TreeNodeModel> Children
        {
            get => children; set
            {
                children = value;
                OnPropertyChanged(nameof(Children));
            }
        }


        public TreeNodeModel Parent
        {
            get => parent; set
            {
                parent = value;
                OnPropertyChanged(nameof(Parent));
            }
        }

        public bool IsExpanded
        {
            get => isExpanded; set
            {
                isExpanded = value;
                OnPropertyChanged(nameof(IsExpanded));
            }
        }

    
        bool isShow = true;
        public bool IsShow { get => isShow; set { isShow = value; OnPropertyChanged(nameof(IsShow)); } }
        public TreeNodeModel()
        {

        }

        #endregion
        /// <summary>
        /// Copies this node's value to each direct child. Each child's setter then recurses into
        /// its own children, because their levels exceed CurrentLevel.
        /// </summary>
        void UpdateChildrenSelection()
        {
            if (Children != null)
            {
                foreach (var item in Children)
                {
                    item.IsSelected = isSelected;
                }
            }
        }

        /// <summary>
        /// Sets the parent to true when all its children are true, to false when all are false, and
        /// to null otherwise, then repeats for each ancestor up to a node with no parent.
        /// </summary>
        void UpdateParentSelection()
        {
            if (Parent != null)
            {
                if (Parent.Children?.All(x => x.IsSelected != null && x.IsSelected == true) ?? false)
                {
                    Parent.IsSelected = true;
                }
                else if (Parent.Children?.All(x => x.IsSelected != null && x.IsSelected == false) ?? false)
                {
                    Parent.IsSelected = false;
                }
                else
                {
                    Parent.IsSelected = null;
                }
                Parent.UpdateParentSelection();
            }
        }
        /// <summary>
        /// Attaches the node through the field, so no Parent change notification is raised here;
        /// SetParent later assigns it again through the property.
        /// </summary>
        public void Add(TreeNodeModel node)
        {
            node.parent = this;
            if (Children == null)
            {
                this.children = new ObservableCollection<TreeNodeModel>();
            }
            node.Level = this.Level + 1;
            Children.Add(node);
        }
    }

  

    public class ClashViewRangeVM : CBaseViewModel
    {
        List<TreeNodeModel> rootNode;



        #region private
        private Autodesk.Revit.DB.Document document;
        private List<long> m_DefaultViewRangeIds;
        #endregion
        #region public
        public List<TreeNodeModel> RootNode { get => rootNode; set { rootNode = value; OnPropertyChanged(nameof(RootNode)); } }

        string key;
        /// <summary>
        /// Setting the text re-applies the filter before the change notification is raised.
        /// </summary>
        public string Key { get => key; set { key = value; Filter(value); OnPropertyChanged(nameof(Key)); } }

        /// <summary>
        /// Only the view nodes under each group are shown or hidden; groups stay visible. Matching
        /// is a case-insensitive substring test, so the key "lev" shows "Level 1". An empty or null
        /// key shows every view.
        /// </summary>
        void Filter(string key)
        {
            Action<TreeNodeModel> a = null;
            if (string.IsNullOrEmpty(key))
            {
                a = n => { n.IsShow = true; };
            }
            else
            {
                a = n =>
                {
                    n.IsShow = n.Name.ToLower().Contains(key.ToLower());
                };
            }
            foreach (var item in RootNode)
            {
                foreach (var c in item.Children)
                {
                    a?.Invoke(c);
                }
            }
        }

        System.Windows.Input.ICommand okCommand;
        /// <summary>
        /// Created on first access and reused. Setting DialogResult on the window passed as the
        /// command parameter closes a modal dialog with true; any other parameter does nothing.
        /// </summary>
        public System.Windows.Input.ICommand OkCommand
        {
            get
            {
                if (okCommand == null)
                {
                    okCommand = new RelayCommand(param =>
                    {
                        if (param is System.Windows.Window win)
                        {
                            win.DialogResult = true;
                        }
                    });
                }
                return okCommand;
            }
        }

        System.Windows.Input.ICommand cancelCommand;
        /// <summary>
        /// Same as OkCommand, but closes with false.
        /// </summary>
        public System.Windows.Input.ICommand CancelCommand
        {
            get
            {
                if (cancelCommand == null)
                {
                    cancelCommand = new RelayCommand(param =>
                    {
                        if (param is System.Windows.Window win)
                        {
                            win.DialogResult = false;
                        }
                    });
                }
                return cancelCommand;
            }
        }
        #endregion
        /// <summary>
        /// viewRangeIds may be null, in which case nothing is preselected.
        /// </summary>
        public ClashViewRangeVM(List<long> viewRangeIds, Autodesk.Revit.DB.Document document)
        {
            this.document = document;
            m_DefaultViewRangeIds = viewRangeIds;
            InitData();
        }
        void InitData()
        {
            // Templates are dropped. NaturalStringOrderComparer orders names so that "Level 2"
            // comes before "Level 10".
            var list = new FilteredElementCollector(document)
            .OfClass(typeof(View))
            .WhereElementIsNotElementType()
            .ToElements()
            .OfType<View>().Where(t => !t.IsTemplate).OrderBy(t => t.Name, new NaturalStringOrderComparer()).ToList();
            // Only the keys are used, to decide which view families appear. Group node names come
            // from the view type's family name, not from these strings.
            var dicView = new Dictionary<ViewFamily, string>();
            dicView.Add(ViewFamily.FloorPlan, MCClashRes.UI_ViewTypeName_FloorViews);
            dicView.Add(ViewFamily.CeilingPlan, MCClashRes.UI_ViewTypeName_CeilingViews);
            dicView.Add(ViewFamily.StructuralPlan, MCClashRes.UI_ViewTypeName_StructuralViews);
            dicView.Add(ViewFamily.Elevation, MCClashRes.UI_ViewTypeName_ElevationViews);
            dicView.Add(ViewFamily.Section, MCClashRes.UI_ViewTypeName_SectionViews);
            dicView.Add(ViewFamily.ThreeDimensional, MCClashRes.UI_ViewTypeName_3DViews);
            // The root stays hidden: only its children, the family groups, are exposed through
            // RootNode.
            var root = new TreeNodeModel() { Name = "Activated views", Children = new ObservableCollection<TreeNodeModel>() };
            foreach (var item in list)
            {
                SetViewType(dicView, root, item);
            }
            // Runs after all nodes are added, so that Parent and Level are set through the
            // property setters across the whole tree.
            SetParent(root);
            // Enables every node; with true, no selection is cleared.
            SetEnabled(root, true);
            this.RootNode = root.Children.ToList();
        }

        void SetViewType(Dictionary<ViewFamily, string> dicView, TreeNodeModel root, View v)
        {
            // Views whose type element is not a ViewFamilyType, or whose family is not in dicView,
            // are left out of the tree.
            if (!(v.Document.GetElement(v.GetTypeId()) is ViewFamilyType viewtype))
                return;
            if (dicView.ContainsKey(viewtype.ViewFamily))
            {
                // Groups are matched by name with a linear search, so the first view of each
                // family type name creates the group.
                TreeNodeModel f = root.Children.FirstOrDefault(t => t.Name == viewtype.FamilyName);
                if (f == null)
                {
                    f = new TreeNodeModel() { Name = viewtype.FamilyName, Children = new ObservableCollection<TreeNodeModel>() };
                    root.Add(f);
                }
                var md = new TreeNodeModel() { CView = v };
                f.Add(md);

                // A null id list gives null, which does not compare as greater than zero, so
                // nothing is selected. Selecting here also recomputes the group and root from the
                // children added so far.
                if (m_DefaultViewRangeIds?.Count(t => t == v.Id.GetValue()) > 0)
                {
                    md.IsSelected = true;
                }
            }
        }



        /// <summary>
        /// Walks depth-first, rewriting each child's Parent and Level; nodes without children end
        /// the recursion.
        /// </summary>
        private void SetParent(TreeNodeModel item)
        {
            foreach (var c in item.Children)
            {
                c.Parent = item;
                c.Level = item.Level + 1;
                if (c.Children?.Count > 0)
                {
                    SetParent(c);
                }
            }
        }

        /// <summary>
        /// Applies the flag to the node and every descendant. Disabling also unchecks each node,
        /// which then propagates through IsSelected.
        /// </summary>
        private void SetEnabled(TreeNodeModel item, bool enabled)
        {
            item.IsEnabled = enabled;
            if (!enabled)
            {
                item.IsSelected = false;
            }
            foreach (var c in item.Children)
            {
                SetEnabled(c, enabled);
            }
        }


    }
}
