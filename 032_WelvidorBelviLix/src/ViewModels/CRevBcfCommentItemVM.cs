/*
 * Holds one comment entry for display and editing: author, two status strings, comment text,
 * creation time, an attached image held as both a path and a loaded BitmapImage, and a new-item
 * flag. Each property reads and writes through the base class's PropertyValue/SetPropertyValue
 * pair, keyed by a lambda that names the property. The parameterless constructor gives the fields
 * their defaults before any values arrive. Clone copies both the inherited item state and these
 * fields into a fresh instance.
 */
using Welvidor.WPFAPI.ViewModels;
using System.Windows.Media.Imaging;

namespace Welvidor.BelviLix.ViewModels
{
    public class CRevBcfCommentItemVM : SimpleItemVM
    {
        /// <summary>
        /// Chains to the parameterless constructor first, so ImagePath and BitmapImage get their
        /// defaults of empty and null before the four given values overwrite the matching fields.
        /// </summary>
        public CRevBcfCommentItemVM(string author, string verbalStatus, string status, string comment) : this()
        {
            Author = author;
            VerbalStatus = verbalStatus;
            Status = status;
            CommentText = comment;
        }
        public CRevBcfCommentItemVM() : base()
        {
            Author = string.Empty;
            VerbalStatus = string.Empty;
            Status = string.Empty;
            CommentText = string.Empty;
            ImagePath = string.Empty;
            BitmapImage = null;
        }
        #region Properties
        public string Author { get { return PropertyValue(() => Author); } set { SetPropertyValue(() => Author, value); } }
        public string VerbalStatus { get { return PropertyValue(() => VerbalStatus); } set { SetPropertyValue(() => VerbalStatus, value); } }
        public string Status { get { return PropertyValue(() => Status); } set { SetPropertyValue(() => Status, value); } }
        public string CommentText { get { return PropertyValue(() => CommentText); } set { SetPropertyValue(() => CommentText, value); } }
        public string CreationTime { get { return PropertyValue(() => CreationTime); } set { SetPropertyValue(() => CreationTime, value); } }
       
        public BitmapImage BitmapImage { get { return PropertyValue(() => BitmapImage); } set { SetPropertyValue(() => BitmapImage, value); } }
        public string ImagePath { get { return PropertyValue(() => ImagePath); } set {SetPropertyValue(() => ImagePath, value); } }
        public bool IsNewItem { get { return PropertyValue(() => IsNewItem); } set { SetPropertyValue(() => IsNewItem, value); } }
        #endregion

        /// <summary>
        /// Builds a new instance through the parameterless constructor and copies state field by
        /// field; a property added to the class and not listed here keeps the fresh instance's
        /// value in the clone.
        /// </summary>
        public override object Clone()
        {
            CRevBcfCommentItemVM clone = new CRevBcfCommentItemVM();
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
            // Null or empty strings are skipped, so the clone keeps whatever value the fresh
            // instance already holds. String.Clone returns the same instance, which is harmless
            // because strings are immutable.
            if (!string.IsNullOrEmpty(Text1))
                clone.Text1 = Text1.Clone() as string;
            if (!string.IsNullOrEmpty(Text2))
                clone.Text2 = Text2.Clone() as string;
            if (!string.IsNullOrEmpty(Text3))
                clone.Text3 = Text3.Clone() as string;
            clone.IsNewItem = IsNewItem;
            if (!string.IsNullOrEmpty(Author))
                clone.Author = Author.Clone() as string;
            if (!string.IsNullOrEmpty(VerbalStatus))
                clone.VerbalStatus = VerbalStatus.Clone() as string;
            if (!string.IsNullOrEmpty(Status))
                clone.Status = Status.Clone() as string;
            if (!string.IsNullOrEmpty(CommentText))
                clone.CommentText = CommentText.Clone() as string;
           
            // BitmapImage.Clone gives the copy its own modifiable bitmap object rather than
            // sharing the original one.
            if (BitmapImage != null)
                clone.BitmapImage = BitmapImage.Clone();
            if (!string.IsNullOrEmpty(ImagePath))
                clone.ImagePath = ImagePath.Clone() as string;
            if (!string.IsNullOrEmpty(CreationTime))
                clone.CreationTime = CreationTime.Clone() as string;
            return clone;
        }

    }
}
