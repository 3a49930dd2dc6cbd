/*
 * Holds the identifying strings of one BCF component (name, category, authoring tool ID, element
 * ID and IFC GUID) plus a flag for showing a magnifier. All of them are stored through the base
 * view model's PropertyValue and SetPropertyValue. The constructor sets the five strings to empty,
 * and Clone builds a fresh item from them, then passes it to CloneTo.
 */
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// View model for CRevBcfComponentItemVM
    /// </summary>
    public class CRevBcfComponentItemVM : SimpleItemVM
    {
        /// <summary>
        /// Constructor for CRevBcfComponentItemVM
        /// </summary>
        public CRevBcfComponentItemVM()
        {
            // Because every string starts out empty, a field that Clone skips is left as empty
            // text in the copy, not null.
            Name = string.Empty;
            CategoryName = string.Empty;
            AuthoringToolId = string.Empty;
            ElementId = string.Empty;
            IfcGuid = string.Empty;
        }

        /// <summary>
        /// Name
        /// </summary>
        public string Name
        {
            get { return PropertyValue(() => Name); }
            set { SetPropertyValue(() => Name, value); }
        }

        /// <summary>
        /// Category name
        /// </summary>
        public string CategoryName
        {
            get { return PropertyValue(() => CategoryName); }
            set { SetPropertyValue(() => CategoryName, value); }
        }

        /// <summary>
        /// Authoring tool ID
        /// </summary>
        public string AuthoringToolId
        {
            get { return PropertyValue(() => AuthoringToolId); }
            set { SetPropertyValue(() => AuthoringToolId, value); }
        }

        /// <summary>
        /// Element ID
        /// </summary>
        public string ElementId
        {
            get { return PropertyValue(() => ElementId); }
            set { SetPropertyValue(() => ElementId, value); }
        }

        /// <summary>
        /// IFC GUID
        /// </summary>
        public string IfcGuid
        {
            get { return PropertyValue(() => IfcGuid); }
            set { SetPropertyValue(() => IfcGuid, value); }
        }

        /// <summary>
        /// Magnifier visability
        /// </summary>
        public bool ShowMagnifier
        {
            get { return PropertyValue(() => ShowMagnifier); }
            set { SetPropertyValue(() => ShowMagnifier, value); }
        }

        /// <summary>
        /// Clone
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            // The new item starts with the empty strings its constructor sets.
            CRevBcfComponentItemVM item = new CRevBcfComponentItemVM();
            item.ShowMagnifier = this.ShowMagnifier;

            // Only non-empty values are copied, so a null source field ends up as an empty string
            // in the copy. string.Clone returns the same instance, so the copy shares these
            // immutable strings.
            if (!string.IsNullOrEmpty(this.Name))
                item.Name = this.Name.Clone() as string;

            if (!string.IsNullOrEmpty(this.CategoryName))
                item.CategoryName = this.CategoryName.Clone() as string;

            if (!string.IsNullOrEmpty(this.AuthoringToolId))
                item.AuthoringToolId = this.AuthoringToolId.Clone() as string;

            if (!string.IsNullOrEmpty(this.IfcGuid))
                item.IfcGuid = this.IfcGuid.Clone() as string;

            if (!string.IsNullOrEmpty(this.ElementId))
                item.ElementId = this.ElementId.Clone() as string;

            // The base state is copied by CloneTo after these properties are set, in the same
            // order AnglePairItemVM.Clone uses.
            CloneTo(item);
            return item;
        }
    }
}
