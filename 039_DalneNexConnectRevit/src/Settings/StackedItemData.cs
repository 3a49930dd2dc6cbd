/*
 * Wraps a Revit ribbon item so code can read and change it through one type, whether it is a plain
 * item, a push button or a split button. Text, tooltip, enabled, visibility and help members
 * forward to the RibbonItem itself. Image, assembly and class members go through
 * ExistingPushButton, which for a split button resolves to its first non-null child. Implicit
 * conversions wrap items and unwrap them to RibbonItem; explicit ones return the item as
 * PushButton or SplitButton, or null for any other type.
 */
using Autodesk.Revit.UI;
using System;
using System.Linq;
using System.Windows.Media;

namespace DalneNex.Connect.Revit.Settings
{
    public class StackedItemData
    {
        public Type ExistingItemType => ExistingItem?.GetType();
        public RibbonItem ExistingItem { get; set; }

        /// <summary>
        /// Compares exact runtime types, so only a PushButton or SplitButton instance resolves. Any
        /// other item, or a split button with no items, gives null, and the members that use this
        /// property then throw a NullReferenceException.
        /// </summary>
        private PushButton ExistingPushButton
        {
            get
            {
                switch (ExistingItemType)
                {
                    case var type when type == typeof(PushButton):
                        return ExistingItem as PushButton;
                    case var type when type == typeof(SplitButton):
                        var splitButton = ExistingItem as SplitButton;
                        return splitButton?.GetItems().FirstOrDefault(i => i != null);
                }
                return null;
            }
        }

        /// <summary>
        /// These members read ExistingItem without a null check, so it must be set before any of
        /// them is used.
        /// </summary>
        public String Name => ExistingItem.Name;

        public String ItemText { get => ExistingItem.ItemText; set => ExistingItem.ItemText = value; }
        public String LongDescription { get => ExistingItem.LongDescription; set => ExistingItem.LongDescription = value; }
        public String ToolTip { get => ExistingItem.ToolTip; set => ExistingItem.ToolTip = value; }
        public Boolean Enabled { get => ExistingItem.Enabled; set => ExistingItem.Enabled = value; }
        public Boolean Visible { get => ExistingItem.Visible; set => ExistingItem.Visible = value; }

        public ImageSource Image { get => ExistingPushButton.Image; set => ExistingPushButton.Image = value; }
        public ImageSource LargeImage { get => ExistingPushButton.LargeImage; set => ExistingPushButton.LargeImage = value; }
        public ImageSource ToolTipImage { get => ExistingPushButton.ToolTipImage; set => ExistingPushButton.ToolTipImage = value; }

        public RibbonItemType ItemType => ExistingItem.ItemType;

        public ContextualHelp ContextualHelp { get => ExistingItem.GetContextualHelp(); set => ExistingItem.SetContextualHelp(value); }

        public String AssemblyName { get => ExistingPushButton.AssemblyName; set => ExistingPushButton.AssemblyName = value; }
        public String ClassName { get => ExistingPushButton.ClassName; set => ExistingPushButton.ClassName = value; }
        /// <summary>
        /// The three wrapping operators differ only in source type; each creates a new wrapper, so
        /// two conversions of the same button give distinct objects.
        /// </summary>
        public static implicit operator StackedItemData(RibbonItem button)
        {
            return new StackedItemData()
            {
                ExistingItem = button
            };
        }
        public static implicit operator StackedItemData(PushButton button)
        {
            return new StackedItemData()
            {
                ExistingItem = button
            };
        }
        public static implicit operator StackedItemData(SplitButton button)
        {
            return new StackedItemData()
            {
                ExistingItem = button
            };
        }

        public static implicit operator RibbonItem(StackedItemData item)
        {
            return item.ExistingItem;
        }
        public static explicit operator PushButton(StackedItemData item)
        {
            return item.ExistingItem as PushButton;
        }
        public static explicit operator SplitButton(StackedItemData item)
        {
            return item.ExistingItem as SplitButton;
        }

        /// <summary>
        /// Hashes by the wrapped item so wrappers of the same item share a hash; with no item set
        /// it falls back to the wrapper's own hash.
        /// </summary>
        public override int GetHashCode()
        {
            return ExistingItem?.GetHashCode() ?? base.GetHashCode();
        }
    }
}
