/*
 * Holds one topic entry (title, type, status, creation and modification times, and a new-item
 * flag) on top of the inherited item state, with every property stored through the base class's
 * PropertyValue/SetPropertyValue pair. The parameterless constructor puts empty strings and false
 * in place before the three-argument constructor fills in title, type and status. Clone reproduces
 * both the inherited and the topic fields in a fresh instance.
 */
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    public class CRevBcfTopicItemVM : SimpleItemVM
    {
        /// <summary>
        /// Runs the parameterless constructor first, so CreationTime, ModifiedTime and IsNewItem
        /// keep their defaults of empty and false unless set later.
        /// </summary>
        public CRevBcfTopicItemVM(string title, string topicType, string topicStatus) : this()
        {
            Title = title;
            TopicType = topicType;
            TopicStatus = topicStatus;
        }
        public CRevBcfTopicItemVM() : base()
        {
            Title = string.Empty;
            TopicType = string.Empty;
            TopicStatus = string.Empty;
            CreationTime = string.Empty;
            ModifiedTime = string.Empty;
            IsNewItem = false;
        }
        #region Properties
        public string Title { get { return PropertyValue(() => Title); } set { SetPropertyValue(() => Title, value); } }
        public string TopicType { get { return PropertyValue(() => TopicType); } set { SetPropertyValue(() => TopicType, value); } }
        public string TopicStatus { get { return PropertyValue(() => TopicStatus); } set { SetPropertyValue(() => TopicStatus, value); } }
        public string CreationTime { get { return PropertyValue(() => CreationTime); } set { SetPropertyValue(() => CreationTime, value); } }
        public string ModifiedTime { get { return PropertyValue(() => ModifiedTime); } set { SetPropertyValue(() => ModifiedTime, value); } }
        public bool IsNewItem { get { return PropertyValue(() => IsNewItem); } set { SetPropertyValue(() => IsNewItem, value); } }

        #endregion

        /// <summary>
        /// Copies field by field into a new instance; a property added to the class and not listed
        /// here comes out with the constructor's default in the clone.
        /// </summary>
        public override object Clone()
        {
            CRevBcfTopicItemVM clone = new CRevBcfTopicItemVM();
            clone.IsActive = IsActive;
            clone.IsEnabled = IsEnabled;
            clone.IsHighlighted = IsHighlighted;
            clone.IsSelected = IsSelected;
            clone.IsVisible = IsVisible;
            clone.IsEditable = IsEditable;
            clone.Id = Id;
            clone.Priority = Priority;
            clone.Role = Role;
            clone.UniqueId = UniqueId;
            // Null or empty source strings are skipped, leaving the new instance's own value. For
            // the topic fields that value is the empty string set by the constructor, so a null
            // Title clones as empty, not null.
            if (!string.IsNullOrEmpty(Text1))
                clone.Text1 = Text1.Clone() as string;
            if (!string.IsNullOrEmpty(Text2))
                clone.Text2 = Text2.Clone() as string;
            if (!string.IsNullOrEmpty(Text3))
                clone.Text3 = Text3.Clone() as string;
            clone.IsNewItem = IsNewItem;
            if (!string.IsNullOrEmpty(Title))
                clone.Title = Title.Clone() as string;
            if (!string.IsNullOrEmpty(TopicType))
                clone.TopicType = TopicType.Clone() as string;
            if (!string.IsNullOrEmpty(TopicStatus))
                clone.TopicStatus = TopicStatus.Clone() as string;
            if (!string.IsNullOrEmpty(CreationTime))
                clone.CreationTime = CreationTime.Clone() as string;
            if (!string.IsNullOrEmpty(ModifiedTime))
                clone.ModifiedTime = ModifiedTime.Clone() as string;
            return clone;
        }

    }
}
