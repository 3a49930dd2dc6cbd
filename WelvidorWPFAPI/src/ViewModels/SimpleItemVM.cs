/*
 * A list item view model with texts, ids, a role, priority, spare value slots and view flags.
 * Text1, Text2, IsActive, IsSelected, IsEnabled and IsVisible notify from their own fields,
 * IsHighlighted goes through VMBase, and the rest are plain properties without notification.
 * ApplyFilter sets IsVisible from the texts; the static IsItemVisible and IsItemActive have the
 * shape of a Predicate<object> for collection-view filters. Clone copies through the overridable
 * CloneTo, and items sort by Text1.
 */
using System;
using Welvidor.WPFAPI.ViewModels.Interfaces;

namespace Welvidor.WPFAPI.ViewModels
{
    /// <summary>
    /// A list item: one or two texts, an id, a role and flags for the view.
    /// </summary>
    public partial class SimpleItemVM : VMBase, IItemVM, ICloneable, IComparable
    {
        private string text1;
        private string text2;
        /// <summary>
        /// Items start active, visible and enabled but not selected.
        /// </summary>
        private bool isActive = true;
        private bool isSelected;
        private bool isVisible = true;
        private bool isEnabled = true;

        public SimpleItemVM()
        {
        }

        public SimpleItemVM(string text1)
        {
            // Constructors write the fields directly, so no change notification fires during
            // construction.
            this.text1 = text1;
        }

        public SimpleItemVM(string text1, long id) : this(text1)
        {
            Id = id;
        }

        public SimpleItemVM(string text1, string text2) : this(text1)
        {
            this.text2 = text2;
        }

        /// <summary>
        /// A string second argument picks the (text1, text2) overload, and an int picks the id
        /// overload, since both are closer matches than object; cast to object to reach this one.
        /// </summary>
        public SimpleItemVM(string text1, object data) : this(text1)
        {
            Data = data;
        }

        public SimpleItemVM(string text1, string text2, object data) : this(text1, text2)
        {
            Data = data;
        }

        public SimpleItemVM(string text1, string text2, long id, object data) : this(text1, text2, data)
        {
            Id = id;
        }

        public string Text1
        {
            get => text1;
            set { text1 = value; OnPropertyChanged(); }
        }

        public string Text2
        {
            get => text2;
            set { text2 = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Reads and writes go through Text2 unless a subclass overrides it.
        /// </summary>
        public virtual string Description
        {
            get => Text2;
            set => Text2 = value;
        }

        public long Id { get; set; }

        public Guid UniqueId { get; set; }

        public int Role { get; set; }

        public int Priority { get; set; }

        public string Text3 { get; set; }

        public string Text4 { get; set; }

        public bool IsHighlighted
        {
            get => PropertyValue(() => IsHighlighted);
            set => SetPropertyValue(() => IsHighlighted, value);
        }

        public object Data { get; set; }

        public bool IsActive
        {
            get => isActive;
            set
            {
                // ActiveStateChanged fires only on a real change, while PropertyChanged fires on
                // every set, even one to the same value.
                bool changed = isActive != value;
                isActive = value;
                OnPropertyChanged();
                if (changed)
                    ActiveStateChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public bool IsSelected
        {
            get => isSelected;
            set { isSelected = value; OnPropertyChanged(); }
        }

        public event EventHandler ActiveStateChanged;

        public bool IsEditable { get; set; } = true;

        public bool IsEnabled
        {
            get => isEnabled;
            set { isEnabled = value; OnPropertyChanged(); }
        }

        public double ValueDouble { get; set; }

        /// <summary>The object the item stands for, kept beside Data.</summary>
        public object Model { get; set; }

        /// <summary>Cleared by <see cref="ApplyFilter"/> when neither text holds the filter.</summary>
        public bool IsVisible
        {
            get => isVisible;
            set { isVisible = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Shows the item only where its first or second text holds the filter text, case aside;
        /// an empty filter shows it.
        /// </summary>
        public virtual void ApplyFilter(string filterText)
        {
            // A null filter counts as empty; null texts count as empty, so they never match a
            // non-empty filter.
            IsVisible = string.IsNullOrEmpty(filterText)
                || (Text1 ?? string.Empty).IndexOf(filterText, StringComparison.CurrentCultureIgnoreCase) >= 0
                || (Text2 ?? string.Empty).IndexOf(filterText, StringComparison.CurrentCultureIgnoreCase) >= 0;
        }

        /// <summary>
        /// Anything that is not a SimpleItemVM, null included, passes as visible here, while
        /// IsItemActive rejects it.
        /// </summary>
        public static bool IsItemVisible(object item) => !(item is SimpleItemVM si) || si.IsVisible;

        public static bool IsItemActive(object item) => item is SimpleItemVM si && si.IsActive;

        public bool ValueBool { get; set; }

        /// <summary>
        /// A plain item with this item's texts, id, role and flags.
        /// </summary>
        public virtual object Clone()
        {
            // Always builds a base SimpleItemVM, even when called on a subclass, unless the
            // subclass overrides Clone.
            var copy = new SimpleItemVM();
            CloneTo(copy);
            return copy;
        }

        protected virtual void CloneTo(SimpleItemVM targetItem)
        {
            // Text4 and Model are not copied, and Data is shared by reference.
            targetItem.Text1 = Text1;
            targetItem.Text2 = Text2;
            targetItem.Text3 = Text3;
            targetItem.Id = Id;
            targetItem.UniqueId = UniqueId;
            targetItem.Role = Role;
            targetItem.Priority = Priority;
            targetItem.Data = Data;
            targetItem.IsActive = IsActive;
            targetItem.IsSelected = IsSelected;
            targetItem.IsHighlighted = IsHighlighted;
            targetItem.IsEditable = IsEditable;
            targetItem.IsVisible = IsVisible;
            targetItem.ValueBool = ValueBool;
            targetItem.ValueDouble = ValueDouble;
            targetItem.IsEnabled = IsEnabled;
        }

        public virtual int CompareTo(object obj)
        {
            // A non-item compares as null, and string.Compare puts null first, so this item sorts
            // after it unless Text1 is also null.
            return string.Compare(Text1, (obj as SimpleItemVM)?.Text1, StringComparison.CurrentCulture);
        }

        public override string ToString() => Text1;
    }
}
