/*
 * View model for a modal dialog that creates or edits an item of a solar tree through a code field
 * and a description field. One of the two Init overloads must run before the dialog is used: it
 * builds both edit fields with validator callbacks, sets the title, and stores the parent and
 * edited item that code validation later consults. Each validator records its outcome in a flag,
 * and the OK command's can-execute check is true only while both flags are true. After
 * confirmation the caller either copies the entered values onto an existing tree item or builds a
 * new category from them.
 */
using System.Windows;

using System.Linq.Expressions;
using ConfigurationFileManager.Models.Solar;

namespace ConfigurationFileManager.ViewModels.Solar
{
    public class CSolarEditVM : CModalDlgVM
    {
        #region Private fields

        private CSolarTreeItemVM editItem;
        private CSolarTreeItemVM parentItem;
        /// <summary>
        /// Both flags start true, so a freshly opened dialog is not blocked before any validator
        /// has run.
        /// </summary>
        private bool codeValidated;
        private bool descValidated;

        /// <summary>
        /// Used twice: as the field's input limit and as the length check in ValidateCode.
        /// </summary>
        private readonly int maxCodeLen = 20;
        private readonly int maxDesLen = 100;

        #endregion

        #region Construction and Initialization

        public CSolarEditVM()
        {
            IsEdit = false;
            codeValidated = true;
            descValidated = true;
        }

        #endregion

        #region Public Properties

        public CEditFieldVM Code
        {
            get { return PropertyValue(() => Code); }
            set { SetPropertyValue(() => Code, value); }
        }

        public CEditFieldVM Description
        {
            get { return PropertyValue(() => Description); }
            set { SetPropertyValue(() => Description, value); }
        }

        /// <summary>
        /// The setter keeps IsCreation as the negation of IsEdit, and IsCreation has a private
        /// setter, so the two cannot disagree.
        /// </summary>
        public bool IsEdit
        {
            get { return PropertyValue(() => IsEdit); }
            set
            {
                SetPropertyValue(() => IsEdit, value);
                IsCreation = !value;
            }
        }

        public bool IsCreation
        {
            get { return PropertyValue(() => IsCreation); }
            private set { SetPropertyValue(() => IsCreation, value); }
        }

        public bool RootCreation
        {
            get { return PropertyValue(() => RootCreation); }
            set { SetPropertyValue(() => RootCreation, value); }
        }

        /// <summary>
        /// Reads the current values of the fields that Init created and pushes them onto the given
        /// existing tree item.
        /// </summary>
        public void ApplyResultsTo(CSolarTreeItemVM treeItemVm)
        {
            treeItemVm.UpdateInfo(Code.Value, Description.Value);
        }

        /// <summary>
        /// Builds a new category under the given parent from the entered values; no tree item is
        /// changed here.
        /// </summary>
        public void GetResults(CSolarItem parent, out CSolarCategory newCat)
        {
            newCat = new CSolarCategory(parent, Code.Value, Description.Value);
        }

        #endregion

        #region Public methods

        public void Init(CSolarTreeItemVM parent)
        {
            // For example, Init(null) sets RootCreation to true and selects the
            // "Caption_NewSolarDis" title.
            RootCreation = parent != null ? false : true;
            // Prepare input fields
            Code = new CEditFieldVM(s => ValidateCode(s), App.LocalStr("Label_Code"), string.Empty);
            Code.MaxInputLen = maxCodeLen;
            Code.ValuePrefixVisible = false;
            Description = new CEditFieldVM(s => ValidateDescription(s), App.LocalStr("Label_Description"), string.Empty);
            Description.MaxInputLen = maxDesLen;
            Description.ValuePrefixVisible = false;
            // Prepare dialog title
            if (RootCreation)
                Tittle = App.LocalStr("Caption_NewSolarDis");
            else
                Tittle = App.LocalStr("Caption_NewSolarCat");

            // With IsEdit false, ValidateCode checks uniqueness under parentItem or at the tree's
            // root instead of comparing against editItem.
            IsEdit = false;
            codeValidated = true;
            descValidated = true;
            editItem = null;
            parentItem = parent;
        }

        /// <summary>
        /// Prefills both fields from item; with a null parent the code field has no validator and
        /// is read-only, so a root item keeps its code.
        /// </summary>
        public void Init(CSolarTreeItemVM parent, CSolarTreeItemVM item, bool isNewCopy)
        {
            // Prepare input fields + title
            if (parent == null)
            {
                // Editing a root item
                Code = new CEditFieldVM(App.LocalStr("Label_Code"), item.Code);
                Tittle = App.LocalStr("Caption_EditSolarDis");
                Code.IsEditable = false;
            }
            else
            {
                // A copy starts with the source item's code but is validated as a new item, so it
                // fails with "Error_CodeExists" while that code is already found under the parent.
                if (isNewCopy)
                {
                    // Adding a new sub-category
                    Code = new CEditFieldVM(s => ValidateCode(s), App.LocalStr("Label_Code"), item.Code);
                    Tittle = App.LocalStr("Caption_NewSolarCat");
                    IsEdit = false;
                }
                else
                {
                    // Editing a sub-category
                    Code = new CEditFieldVM(s => ValidateCode(s), App.LocalStr("Label_Code"), item.Code);
                    Tittle = App.LocalStr("Caption_EditSolarCat");
                    IsEdit = true;
                }
            }
            Code.MaxInputLen = maxCodeLen;
            Code.ValuePrefixVisible = false;
            Description = new CEditFieldVM(s => ValidateDescription(s), App.LocalStr("Label_Description"), item.Description);
            Description.MaxInputLen = maxDesLen;
            Description.ValuePrefixVisible = false;

            codeValidated = true;
            descValidated = true;
            editItem = item;
            parentItem = parent;
        }

        /// <summary>
        /// Returns an empty string on success or a localized message, checking in order: empty, too
        /// long, already used.
        /// </summary>
        protected string ValidateCode(string code)
        {
            if (string.IsNullOrEmpty(code))
            {
                codeValidated = false;
                return App.LocalStr("Error_CodeEmpty");
            }
            if (code.Length > maxCodeLen)
            {
                codeValidated = false;
                return App.LocalStr("Error_CodeTooLong");
            }
            if (IsEdit)
            {
                // Check a changed code against the existing items
                if (editItem.Code != code)
                {
                    if (!editItem.IsValidCode(code))
                    {
                        codeValidated = false;
                        return App.LocalStr("Error_CodeExists");
                    }
                }
            }
            else
            {
                // A new item is created, check if the code is not used already 
                if (parentItem != null)
                {
                    // Find already in parent
                    if (parentItem.FindNodeByCode(code, false) != null)
                    {
                        codeValidated = false;
                        return App.LocalStr("Error_CodeExists");
                    }
                }
                else
                {
                    // Find in the solar dictionary at root level
                    if (CSolarTreeVM.Instance.FindTreeItemByCode(code, false) != null)
                    {
                        codeValidated = false;
                        return App.LocalStr("Error_CodeExists");
                    }
                }
            }
            codeValidated = true;
            return string.Empty;
        }

        /// <summary>
        /// Only emptiness is checked here; the length is limited by the field's MaxInputLen.
        /// </summary>
        protected string ValidateDescription(string dsc)
        {
            if (string.IsNullOrEmpty(dsc))
            {
                descValidated = false;
                return App.LocalStr("Error_DescriptionEmpty");
            }
            descValidated = true;
            return string.Empty;
        }

        protected override bool CanExecuteOKCloseCommand()
        {
            // Reflects the last result of each validator, so OK stays disabled until every failing
            // field has been corrected.
            return codeValidated && descValidated;
        }



        #endregion
    }
}
