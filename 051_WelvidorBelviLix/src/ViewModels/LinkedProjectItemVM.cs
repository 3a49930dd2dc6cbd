/*
 * Models one linked project in a list: its name and id, conflict and update flags, and the element
 * pairs that belong to it. IsAllLinkedProjectOpened scans those pairs and reports false as soon as
 * one second item carries Role 4.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using Autodesk.Revit.DB;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    public class LinkedProjectItemVM : SimpleItemVM
    {
        #region Constructors
        public LinkedProjectItemVM(string prjName, string prjId) : base()
        {
            ProjectName = prjName;
            ProjectId = prjId;
            // Both flags start false; IsAllowUpdateProjectIdEnabled is not set here.
            IsProjectConflict = false;
            IsAllowUpdateProjectId = false;
            LinkedPairItems = new List<LinkedElementPairItemVM>();
        }

        #endregion //Constructors

        #region MVVM methods

        public string ProjectName
        {
            get { return PropertyValue(() => ProjectName); }
            set { SetPropertyValue(() => ProjectName, value); }
        }

        public string ProjectId
        {
            get { return PropertyValue(() => ProjectId); }
            set { SetPropertyValue(() => ProjectId, value); }
        }

        public bool IsProjectConflict
        {
            get { return PropertyValue(() => IsProjectConflict); }
            set { SetPropertyValue(() => IsProjectConflict, value); }
        }

        public bool IsAllowUpdateProjectId
        {
            get { return PropertyValue(() => IsAllowUpdateProjectId); }
            set { SetPropertyValue(() => IsAllowUpdateProjectId, value); }
        }

        public bool IsAllowUpdateProjectIdEnabled
        {
            get { return PropertyValue(() => IsAllowUpdateProjectIdEnabled); }
            set { SetPropertyValue(() => IsAllowUpdateProjectIdEnabled, value); }
        }

        #endregion //MVVM methods

        public List<LinkedElementPairItemVM> LinkedPairItems { get; set; }

        #region Logic

        // Checks if all the linked projects attached to the pair item are opened.
        // Return
        // True - all the linked project are opened
        // False - not all (or none) the linked project are opened
        public bool IsAllLinkedProjectOpened()
        {
            // A null or empty pair list counts as all opened and returns true.
            if (LinkedPairItems == null || LinkedPairItems.Count() == 0)
            {
                return true;
            }

            // Every pair needs a non-null SecondLinkItem here, since its Role is read without a
            // check; the first item is never examined.
            foreach (LinkedElementPairItemVM pair in LinkedPairItems)
            {
                // 4 - Second item is not in opened project
                if (pair.SecondLinkItem.Role == 4)
                {
                    return false;
                }
            }

            return true;
        }

        #endregion // Logic
    }
}
