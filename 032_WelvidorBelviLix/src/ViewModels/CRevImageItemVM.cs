/*
 * Holds a list item that carries an image, either as a loaded Image or as a path, on top of
 * SimpleItemVM's text, id and state flags. The public constructors chain down through the
 * text-only constructor, each adding one value: new CRevImageItemVM(img, "a", "b", 5) passes "a"
 * to the base, then sets Image, Id and finally Text2. Clone builds a separate copy from the
 * protected parameterless constructor.
 */
using System;

using System.Drawing;

using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
	public class CRevImageItemVM : SimpleItemVM
	{
		/* constructors */

		#region constructors

		public CRevImageItemVM(string text1, string text2) : base(text1, text2) { }

		public CRevImageItemVM(string text) : base(text) { }

		public CRevImageItemVM(Image image, string text) : this(text)
		{
			Image = image;
		}

		public CRevImageItemVM(Image image, string text, long id) : this(image, text)
		{
			Id = id;
		}

		public CRevImageItemVM(Image image, string text, string text2, long id) : this(image, text, id)
		{
			Text2 = text2;
		}

		public CRevImageItemVM(string imagePath, string text, long id) : this(text)
		{
			ImagePath = imagePath;
			Id = id;
		}

		/// <summary>
		/// Sets an empty ImagePath, no Image and IsVisible true. A clone keeps these values
		/// wherever its source has empty strings or no Image.
		/// </summary>
		protected CRevImageItemVM() : base()
		{
			string value = string.Empty;
			ImagePath = value;

			Image image = null;
			Image = image;

			bool isVisible = true;
			IsVisible = isVisible;
		}

		#endregion

		/* properties */

		#region properties

		public Image Image
		{
			get { return PropertyValue<Image>("Image"); }
			set { SetPropertyValue<Image>("Image", value); }
		}

		public string ImagePath
		{
			get { return PropertyValue<string>("ImagePath"); }
			set { SetPropertyValue<string>("ImagePath", value); }
		}

		#endregion

		/* interface implementation */

		#region interface implementation

		public override object Clone()
		{
			var ptr = new CRevImageItemVM();

			ptr.IsActive = IsActive;
			ptr.IsEnabled = IsEnabled;
			ptr.IsHighlighted = IsHighlighted;
			ptr.IsSelected = IsSelected;
			ptr.IsVisible = IsVisible;
			ptr.IsEditable = IsEditable;
			ptr.Id = Id;
			ptr.Priority = Priority;
			ptr.Role = Role;
			ptr.UniqueId = UniqueId;
			ptr.ValueDouble = ValueDouble;

			// Null or empty strings are skipped, so the copy keeps whatever its constructor left
			// in place.
			if (String.IsNullOrEmpty(Text1) is false) ptr.Text1 = Text1.Clone() as string;
			if (String.IsNullOrEmpty(Text2) is false) ptr.Text2 = Text2.Clone() as string;
			if (String.IsNullOrEmpty(Text3) is false) ptr.Text3 = Text3.Clone() as string;
			// Image.Clone gives the copy its own image object rather than sharing the source's.
			if (Image != null) ptr.Image = Image.Clone() as Image;

			if (String.IsNullOrEmpty(ImagePath) is false) ptr.ImagePath = ImagePath.Clone() as string;

			return ptr;
		}

		#endregion
	}
}
