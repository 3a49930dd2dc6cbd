/*
 * Drives the single solar tree. Every command uses the shared CSolarEditVM held in EditVM: it
 * calls Init, sets IsOpen and then reads DialogResult straight away. Top-level nodes are
 * disciplines, created only through AddRoot. Add and New create categories under an existing node.
 * After a confirmed dialog the affected level is rebuilt, the new node is looked up by code and
 * selected, and SendModified reports the change.
 */
namespace ConfigurationFileManager.ViewModels.Solar
{
    using global::ConfigurationFileManager.Models;
    using global::ConfigurationFileManager.Models.Solar;
    using global::ConfigurationFileManager.Utils;
    using global::ConfigurationFileManager.ViewModels.Solar;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;

    /// <summary>
    /// ViewModel for depiction tree
    /// </summary>
    public class CSolarTreeVM : CContentTreeVM
    {
        #region Constructors

        /// <summary>
        /// Initializes commands and create tree
        /// </summary>
        protected CSolarTreeVM()
        {
            // This single edit view model serves every command, and each command calls Init on it
            // before setting IsOpen.
            EditVM = new CSolarEditVM();
            AddCmd = new CRelayCommand(
                param => this.AddCmdExecute(),
                param => this.CanAddChildCommandExecute());
            EditCmd = new CRelayCommand(
                param => this.EditCmdExecute(),
                param => this.CanTreeItemCommandExecute());
            NewCmd = new CRelayCommand(
                param => this.NewCmdExecute(param));
            NewCopyCmd = new CRelayCommand(
                param => this.NewCopyCmdExecute(),
                param => this.CanCopyTreeItemCommandExecute());
        }

        #endregion

        #region Properties
        /// <summary>
        /// Created on the first read of Instance and shared afterwards; the protected constructor
        /// keeps classes outside the hierarchy from making another.
        /// </summary>
        private static CSolarTreeVM instance;
        /// <summary>
        /// Singleton!
        /// </summary>
        public static CSolarTreeVM Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new CSolarTreeVM();
                }
                return instance;
            }
        }

        /// <summary>
        /// Gets the selected depiction description
        /// </summary>
        public CSolarTreeItemVM SelectedSolarItem
        {
            get 
            {
                if (SelectedItem != null)
                {
                    return SelectedItem as CSolarTreeItemVM;
                }
                else
                {
                    return null;
                }
            }
        }

        public CSolarCodeTree Model
        {
            get { return TreeModel as CSolarCodeTree; }
        }

        #endregion

        #region Methods
        /// <summary>
        /// Creates ViewModels for children from model
        /// </summary>
        /// <param name="owner">ownerTree</param>
        /// <param name="parent">parent</param>
        /// <param name="models">models</param>
        /// <returns>created viewmodels</returns>
        public static List<ITreeItemVM> ViewModelsFromModel(CContentTreeVM owner, CTreeItemVM parent, IList<IXmlObject> models)
        {
            // Each model becomes a top-level node owned by owner when parent is null, otherwise a
            // child of parent. Sorting uses CSolarTreeItemVM.CompareTo, so nodes appear by
            // Description rather than in model order.
            if (owner == null && parent == null)
                throw new ArgumentException("Both owner and parent can't be null");
            List<ITreeItemVM> result = new List<ITreeItemVM>();
            foreach (var item in models)
            {
                if (parent == null)
                {
                    result.Add(new CSolarTreeItemVM(owner, item));
                }
                else
                {
                    result.Add(new CSolarTreeItemVM(parent, item));
                }
            }
            result.Sort();
            return result;
        }

        /// <summary>
        /// Gets ViewModels for children from model
        /// </summary>
        /// <param name="owner">owner</param>
        /// <param name="parent">parent</param>
        /// <param name="model">model</param>
        /// <returns>ViewModels for children</returns>
        public override List<ITreeItemVM> ItemsFromModel(CContentTreeVM owner, CTreeItemVM parent, IXmlObjectTree model)
        {
            // Root nodes come from the tree model's Items list.
            return CSolarTreeVM.ViewModelsFromModel(owner, parent, model.Items);
        }

        /// <summary>
        /// The base check runs first; beyond it, a selected discipline is never removable.
        /// </summary>
        protected override bool AllowRemoveSelected()
        {
            if (!base.AllowRemoveSelected())
                return false;
            return !(SelectedItem.Model is CSolarDiscipline);
        }

        #endregion

        #region Actions

        #region AddCommand
        /// <summary>
        /// New record added with parent as selected node
        /// </summary>
        private void AddCmdExecute()
        {
            // The selected node is passed to Init as the parent. On Yes, GetResults returns the
            // new category for the selected item's model, and only that node's children are
            // rebuilt.
            CSolarEditVM vm = EditVM as CSolarEditVM;
            vm.Init(SelectedSolarItem);
            vm.IsOpen = true;
            if (vm.DialogResult == EditDialogResult.Yes)
            {
                CSolarCategory newItem;
                vm.GetResults(SelectedSolarItem.SolarItem, out newItem);
                CTreeItemVM synchronizedItem;
                if (SelectedItem == null)
                {
                    RefreshTree();
                    synchronizedItem = FindTreeItemByCode(newItem.Code, false);
                }
                else
                {
                    SelectedItem.RefreshNodes();
                    // The new node is found by the category's code; if none matches, the selection
                    // is left unchanged.
                    synchronizedItem = SelectedSolarItem.FindNodeByCode(newItem.Code, false);
                }
                if (synchronizedItem != null)
                    SetSelectionByItem(synchronizedItem);
                SendModified();
            }
        }

        /// <summary>
        /// Add a description as a root
        /// </summary>
        /// <param name="copySource">If this parameter is CSolarTreeItemVM, new description will be a copy of it</param>
        private void AddRoot(object copySource)
        {
            // When copySource is a tree item it is passed to Init as the source to copy; otherwise
            // the dialog starts from Init with no parent.
            ShowStartTip = false;
            CSolarEditVM vm = EditVM as CSolarEditVM;
            if (copySource is CSolarTreeItemVM)
            {
                vm.Init(null, copySource as CSolarTreeItemVM, false);
            }
            else
            {
                vm.Init(null);
            }
            vm.IsOpen = true;
            if (vm.DialogResult == EditDialogResult.Yes)
            {
                // Root items are always disciplines. A new CSolarDiscipline is appended to the
                // model's Disciplines before the dialog results are applied to its node, which is
                // then selected by code.
                CSolarDiscipline model = new CSolarDiscipline();
                Model.Disciplines.Add(model);
                CSolarTreeItemVM newViewModel = new CSolarTreeItemVM(this, model);
                vm.ApplyResultsTo(newViewModel);
                SetSelectionByCode(newViewModel.Code, false);
                SendModified();
            }
        }
        #endregion
        
        #region CopyCommand
        /// <summary>
        /// Copying is refused when the selected item wraps a discipline.
        /// </summary>
        private bool CanCopyTreeItemCommandExecute()
        {
            if (!CanTreeItemCommandExecute())
                return false;
            return !(SelectedItem.Model is CSolarDiscipline);
        }
        #endregion

        #region AddChildCommand
        /// <summary>
        /// Allows a child under a root node, or under a node whose parent is not a category.
        /// Example: discipline D &gt; category C &gt; category E. Add is enabled on D and C but not
        /// on E, because E's parent is a category.
        /// </summary>
        private bool CanAddChildCommandExecute()
        {
            if (!CanTreeItemCommandExecute())
                return false;
            if (SelectedItem.Parent == null) // Root element
                return true;
            return !(SelectedItem.Parent.Model is CSolarCategory);
        }
        #endregion

        #region EditCommand
        /// <summary>
        /// Edit selected item
        /// </summary>
        private void EditCmdExecute()
        {
            CSolarTreeItemVM selected = SelectedSolarItem;
            CSolarEditVM vm = EditVM as CSolarEditVM;
            // The parent, or null for a root, is given to Init together with the item. On Yes the
            // results go straight into the selected node.
            vm.Init(selected.Parent as CSolarTreeItemVM, selected, false);
            vm.IsOpen = true;
            if (vm.DialogResult == EditDialogResult.Yes)
            {
                vm.ApplyResultsTo(selected);
                SendModified();
            }
        }
        #endregion
        
        #region NewCommand
        private void NewCmdExecute(object copySource)
        {
            // If nothing is selected or a root is selected, the new item becomes a root
            // discipline. Otherwise it becomes a sibling of the selected item under that item's
            // parent.
            if (SelectedItem == null || SelectedItem.Parent == null)
            {
                AddRoot(copySource);
                return;
            }
            CSolarEditVM vm = EditVM as CSolarEditVM;
            if (copySource is CSolarTreeItemVM)
            {
                CSolarTreeItemVM src = copySource as CSolarTreeItemVM;
                // For a copy, Init receives the source's own parent. The result is still added
                // under the selected item's parent.
                vm.Init(src.Parent as CSolarTreeItemVM, src, true);
            }
            else
            {
                vm.Init(SelectedItem.Parent as CSolarTreeItemVM);
            }
            vm.IsOpen = true;
            if (vm.DialogResult == EditDialogResult.Yes)
            {
                // SelectedItem is read again after the dialog. The new category goes under this
                // parent's model, its children are rebuilt, and the new node is selected when it
                // is found by code.
                CSolarTreeItemVM parent = (CSolarTreeItemVM)SelectedItem.Parent;
                CSolarCategory newSolarItem;
                vm.GetResults(parent.SolarItem, out newSolarItem);
                parent.RefreshNodes();
                CTreeItemVM synchronizedItem = parent.FindNodeByCode(newSolarItem.Code, false);
                if (synchronizedItem != null)
                    SetSelectionByItem(synchronizedItem);
                SendModified();
            }
        }
        #endregion

        #region NewCopyCommand
        /// <summary>
        /// Add new by copy
        /// As root, if no selected item
        /// </summary>
        private void NewCopyCmdExecute()
        {
            // A root item is copied through AddRoot as a new root. Any other item goes to
            // NewCmdExecute, which adds the copy beside it under the same parent.
            if (SelectedItem.Parent == null) // Root
            {
                AddRoot(SelectedItem);
                return;
            }
            NewCmdExecute(SelectedItem);
        }

        #endregion

        #endregion
    }
}
