namespace ConfigurationFileManager.ViewModels.Description
{
    using global::ConfigurationFileManager.Models;
    using global::ConfigurationFileManager.Models.Description;
    using global::ConfigurationFileManager.Utils;
    using global::ConfigurationFileManager.Views.Description;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;

    /// <summary>
    /// ViewModel for depiction tree
    /// </summary>
    public class CDescriptionTreeVM : CContentTreeVM
    {
        #region Constructors

        /// <summary>
        /// Initializes commands and create tree
        /// </summary>
        protected CDescriptionTreeVM()
        {
            // Add, Edit and NewCopy need a selected item. New has no CanExecute condition, so it
            // is always enabled and adds a root when nothing is selected.
            AddCmd = new CRelayCommand(
                param => this.AddCmdExecute(),
                param => this.CanTreeItemCommandExecute());
            EditCmd = new CRelayCommand(
                param => this.EditCmdExecute(),
                param => this.CanTreeItemCommandExecute());
            NewCmd = new CRelayCommand(
                param => this.NewCmdExecute(param));
            NewCopyCmd = new CRelayCommand(
                param => this.NewCopyCmdExecute(),
                param => this.CanTreeItemCommandExecute());
        }

        #endregion

        #region Properties
        /// <summary>
        /// Created lazily on first access, with no locking. The constructor is protected, so
        /// Instance is the way to obtain the tree.
        /// </summary>
        private static CDescriptionTreeVM instance;
        /// <summary>
        /// Singleton!
        /// </summary>
        public static CDescriptionTreeVM Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new CDescriptionTreeVM();
                }
                return instance;
            }
        }

        /// <summary>
        /// Get or set model for ViewModel (model must be type of CModel (in terms of base realization)
        /// </summary>
        public CDescriptionTree Model
        {
            get { return (CDescriptionTree)TreeModel; }
            set { TreeModel = value; }
        }

        /// <summary>
        /// Gets the selected depiction description
        /// </summary>
        public CDescriptionTreeItemVM SelectedDescription
        {
            get
            {
                if (SelectedItem != null)
                {
                    return SelectedItem as CDescriptionTreeItemVM;
                }
                else
                {
                    return null;
                }
            }
        }

        #endregion

        #region Methods
        /// <summary>
        /// Creates ViewModels for children from model
        /// </summary>
        /// <param name="owner">ownerTree</param>
        /// <param name="parent">parent</param>
        /// <param name="model">model</param>
        /// <returns>created viewmodels</returns>
        public static List<ITreeItemVM> ViewModelsFromModel(CContentTreeVM owner, CTreeItemVM parent, CDescription model)
        {
            // Root items bind to the owner and child items to the parent. When both are given, the
            // parent is used.
            if (owner == null && parent == null)
                throw new ArgumentException("Both owner and parent can't be null");
            List<ITreeItemVM> result = new List<ITreeItemVM>();
            foreach (CDescription item in model.Descriptions)
            {
                if (parent == null)
                {
                    result.Add(new CDescriptionTreeItemVM(owner, item));
                }
                else
                {
                    result.Add(new CDescriptionTreeItemVM(parent, item));
                }
            }
            // Sorting uses CDescriptionTreeItemVM.CompareTo, which orders by the numeric part of
            // the code suffix where one exists.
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
            // The cast is checked only at run time: the model must be a
            // CDescription or an InvalidCastException follows.
            return CDescriptionTreeVM.ViewModelsFromModel(owner, parent, (CDescription)model);
        }

        /// <summary>
        /// Count of Viewmodels for description with required code
        /// </summary>
        /// <param name="code">code</param>
        /// <returns>count</returns>
        public int ItemCountByCode(String code)
        {
            // Counts the codes currently set on the models, including codes set temporarily by
            // IsValidCode.
            return Model.DescriptionCountByCode(code);
        }
        #endregion

        #region Actions

        #region AddCommand
        /// <summary>
        /// New record added with parent as selected node
        /// </summary>
        private void AddCmdExecute()
        {
            if (SelectedItem == null)
                return;
            DescriptionEdit newRecordWindow = new DescriptionEdit();
            // The selected item's code is handed to the dialog as the prefix for the new child's
            // code, and the selected item becomes the parent in GetResults.
            CDescriptionEditVM tmpVM = new CDescriptionEditVM(SelectedDescription.Code);
            newRecordWindow.DataContext = tmpVM;
            // If owner not assigned - whole mess in taskbar appears.
            newRecordWindow.Owner = Application.Current.MainWindow;
            if (newRecordWindow.ShowDialog() == true)
            {
                CDescriptionTreeItemVM newItem;
                tmpVM.GetResults(SelectedDescription, out newItem);
                if (SelectedItem == null)
                {
                    RefreshTree();
                }
                else
                {
                    SelectedDescription.RefreshNodes();
                }
                // Selection is found by code, so the new item is picked correctly only while its
                // code is unique.
                SetSelectionByCode(newItem.Code, true);
                SendModified();
            }
        }

        /// <summary>
        /// Add a description as a root
        /// </summary>
        /// <param name="copySource">If this parameter is CDescriptionTreeItemViewModel, new description will be a copy of it</param>
        private void AddRoot(object copySource)
        {
            // The start tip is switched off before the dialog, so it stays off even if the dialog
            // is cancelled.
            ShowStartTip = false;
            DescriptionEdit newRecordWindow = new DescriptionEdit();
            CDescriptionEditVM tmpVM;
            if (copySource is CDescriptionTreeItemVM)
            {
                tmpVM = new CDescriptionEditVM(string.Empty, copySource as CDescriptionTreeItemVM);
            }
            else
            {
                tmpVM = new CDescriptionEditVM(string.Empty);
            }
            newRecordWindow.DataContext = tmpVM;
            // If owner not assigned - whole mess in taskbar appears.
            newRecordWindow.Owner = Application.Current.MainWindow;
            if (newRecordWindow.ShowDialog() == true)
            {
                // The empty model joins the root list first. The dialog's values are then written
                // through the new view model, whose owner is this tree.
                CDescription model = new CDescription();
                Model.Descriptions.Add(model);
                CDescriptionTreeItemVM newViewModel = new CDescriptionTreeItemVM(this, model);
                tmpVM.ApplyResultsTo(newViewModel);
                SetSelectionByCode(newViewModel.Code, false);
                SendModified();
            }
        }
        #endregion

        #region EditCommand
        /// <summary>
        /// Edit selected item
        /// </summary>
        private void EditCmdExecute()
        {
            // The item is captured before the dialog, because the edit may change its code.
            // Selection is then restored by the item's new code.
            CDescriptionTreeItemVM selected = SelectedDescription;
            DescriptionEdit newRecordWindow = new DescriptionEdit();
            CDescriptionEditVM tmpVM = new CDescriptionEditVM(selected);
            newRecordWindow.DataContext = tmpVM;
            // If owner not assigned - whole mess in taskbar appears.
            newRecordWindow.Owner = Application.Current.MainWindow;
            if (newRecordWindow.ShowDialog() == true)
            {
                tmpVM.ApplyResultsTo(SelectedDescription);
                SetSelectionByCode(selected.Code, true);
                SendModified();
            }
        }
        #endregion
        
        #region NewCommand
        /// <summary>
        /// Add new description on level selected
        /// If current level == null => add root description
        /// Parent of new description = current.Parent
        /// </summary>
        /// <param name="copySource">If this parameter is CDescriptionTreeItemViewModel, new description will be a copy of it</param>
        private void NewCmdExecute(object copySource)
        {
            // With nothing selected or a root selected, a root is added. Otherwise the new item
            // becomes a sibling of the selection: a child of its parent, seeded with the parent's
            // code.
            if (SelectedItem == null || SelectedItem.Parent == null)
            {
                AddRoot(copySource);
                return;
            }
            string parentCode = ((CDescriptionTreeItemVM)SelectedItem.Parent).Code;
            CDescriptionEditVM tmpVM;
            if (copySource is CDescriptionTreeItemVM)
            {
                tmpVM = new CDescriptionEditVM(parentCode, copySource as CDescriptionTreeItemVM);
            }
            else
            {
                tmpVM = new CDescriptionEditVM(parentCode);
            }
            DescriptionEdit newRecordWindow = new DescriptionEdit();
            newRecordWindow.DataContext = tmpVM;
            // If owner not assigned - whole mess in taskbar appears.
            newRecordWindow.Owner = Application.Current.MainWindow;
            if (newRecordWindow.ShowDialog() == true)
            {
                CDescriptionTreeItemVM newItem;
                CDescriptionTreeItemVM parent = (CDescriptionTreeItemVM)SelectedItem.Parent;
                tmpVM.GetResults(parent, out newItem);
                parent.RefreshNodes();
                SetSelectionByCode(newItem.Code, true);
                SendModified();
            }
        }
        #endregion

        #region NewCopyCommand
        /// <summary>
        /// Add new description by copy of selected description
        /// As root, if no selected item
        /// </summary>
        private void NewCopyCmdExecute()
        {
            // Copying a root goes to AddRoot. Any other item is copied as a sibling through
            // NewCmdExecute, with the selection as the copy source.
            if (SelectedItem == null)
                return;
            if (SelectedItem.Parent == null)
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
