/*
 * A window view model for entering a schematic assembly's description, choosing a group and
 * showing a preview image. The constructor sorts the group list in place, wraps it in a collection
 * view and picks the initial group. The description field is validated against a case-insensitive
 * list of forbidden names. The OK command is enabled only when that validation passes, the
 * description is non-empty and a group is selected.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Data;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using System.Drawing;

namespace Welvidor.BelviLix.ViewModels
{
    public class SchematicAssemblyVM : WindowVM
    {
        /// <summary>
        /// Generated once per process from a new GUID, so it differs between runs and is shared by
        /// all instances.
        /// </summary>
        public static readonly string SchematicAssemblyVmId = Guid.NewGuid().ToString();

        private List<string> forbiddenNames;
        private string       uniqueNameError;

        public ListCollectionView GroupListView { get; private set; }

        public SimpleItemVM CurrentGroup
        {
            get { return PropertyValue(() => CurrentGroup);  }
            set { SetPropertyValue(() => CurrentGroup, value); }
        }

        public Image AssemblyPreview
        {
            get { return PropertyValue(() => AssemblyPreview); }
            set { SetPropertyValue(() => AssemblyPreview, value); }
        }

        public RelayCommand OkButtonClickedCmd { get; set; }

        public InputFieldVM<string> Description
        {
            get { return PropertyValue(() => Description); }
            set { SetPropertyValue(() => Description, value); }
        }

        /// <summary>
        /// Passes no preselected group (id -1, so the first group after sorting is chosen), an
        /// empty description and no preview.
        /// </summary>
        public SchematicAssemblyVM(List<SimpleItemVM> groupList,
                                   List<string> forbiddenAssemblyNames, 
                                   string nameErrorText) 
        : this(groupList, forbiddenAssemblyNames, nameErrorText, string.Empty, -1, null)
        { }

        public SchematicAssemblyVM(List<SimpleItemVM> groupList, 
                                   List<string> forbiddenAssemblyNames, 
                                   string nameErrorText, 
                                   string assemDescription, 
                                   int selectedGroupId,
                                   Image previewImage)
        {
            if (groupList == null)
                groupList = new List<SimpleItemVM>();
            // Sorts the caller's own list in place with the element type's default comparer, so
            // the caller sees the new order too.
            groupList.Sort();
            GroupListView = new ListCollectionView(groupList);

            SimpleItemVM current = null;
            // Ids of zero or below mean no preselection. An id with no match also falls back to
            // the first group, and an empty list leaves CurrentGroup null.
            if (selectedGroupId > 0)
                current = groupList.Find(item => item.Id == selectedGroupId);
            CurrentGroup = current != null ? current : groupList.FirstOrDefault();

            // The validator is attached here, but forbiddenNames is assigned only further down,
            // which is why ValidateDescription checks it for null.
            Description = new InputFieldVM<string>(string.Empty, ValidateDescription) { Value = assemDescription ?? string.Empty };
            AssemblyPreview = previewImage;

            OkButtonClickedCmd = new RelayCommand(OkCmdExecute, CanOkCmdExecute);

            forbiddenNames = forbiddenAssemblyNames;
            if (forbiddenNames == null)
                forbiddenNames = new List<string>();
            uniqueNameError = nameErrorText;
        }

        protected bool ValidateDescription(string val, out string str)
        {
            str = string.Empty;
            bool res = true;

            // Whole names are compared ignoring case, so "Pump" is rejected when "PUMP" is
            // forbidden, and the caller-supplied error text is returned.
            if (forbiddenNames != null && forbiddenNames.Exists(item => item.Equals(val, StringComparison.OrdinalIgnoreCase)))
            {
                res = false;
                str = uniqueNameError;
            }
            return res;
        }

        protected bool CanOkCmdExecute(object obj)
        {
            // While InUse from the base class is false, the command stays enabled regardless of
            // the field values.
            if (!InUse) return true;
            if (String.IsNullOrEmpty(Description.Value)) return false;
            if (!Description.IsValueValid) return false;
            if (CurrentGroup == null) return false;
            return true;
        }

        private void OkCmdExecute(object param)
        {}
    }
}
