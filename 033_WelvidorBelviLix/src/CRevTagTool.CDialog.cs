/*
 * Shows a modal Windows Forms dialog in which the user picks a tag type for a category or one of
 * its part classes through three chained combo boxes. show() must run first: initDialog builds the
 * controls and initControls fills the category box. Because setting SelectedIndex raises
 * SelectedIndexChanged, that fill cascades through OnCategoryChanged, OnPartClassChanged and
 * OnTagChanged. Each combo keeps its context in its Tag property: the category box holds the item
 * list, the part-class box the chosen category, and the tag box the item being edited.
 * OnTagChanged writes the chosen tag straight into that item, so the caller's list changes in
 * place whatever the dialog result.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;

using Autodesk.Revit.DB;

using Form = System.Windows.Forms.Form;
using Point = System.Drawing.Point;

namespace Welvidor.BelviLix
{
    internal abstract partial class CRevTagTool
    {
        #region Internal classes

        protected class CDialog : Form
        {
            #region Interface methods

            /// <summary>
            /// Rejects a null document or item list with ArgumentException. If any exception leaves
            /// the try block before ok is set, the finally block disposes the half-built form
            /// instead of leaving it undisposed.
            /// </summary>
            public CDialog(Document doc, List<CTaggableItem> data)
                : base()
            {
                // Becomes true only after every assignment has run, so the finally block can tell
                // a completed construction from a failed one.
                bool ok = false;

                try
                {
                    if (doc == null)
                        throw new ArgumentException("rdoc is null");
                    if (data == null)
                        throw new ArgumentException("data is null");

                    m_doc = doc;
                    m_items = data;

                    // The controls stay null until initDialog creates them, so the event handlers
                    // and the tagsEnabled-style reads of controls work only after show() has
                    // started.
                    m_cboCat = null;
                    m_cboPartClass = null;
                    m_cboTag = null;
                    m_txtEffTag = null;
                    m_picTag = null;

                    ok = true;
                }
                finally
                {
                    if (!ok)
                        Dispose(true);
                }
            }

            public Document document
            {
                get { return m_doc; }
            }

            public List<CTaggableItem> data
            {
                get { return m_items; }
            }

            /// <summary>
            /// Builds and fills the controls, then shows the form modally. The result is OK or
            /// Cancel when one of the two buttons closes it; Enter and Escape map to those buttons
            /// as well.
            /// </summary>
            public DialogResult show()
            {
                initDialog();
                DialogResult res = ShowDialog();
                return res;
            }

            #endregion

            #region UI event handling functions

            protected void OnCategoryChanged(object sender, EventArgs e)
            {
                // Index 0 is the "None" entry, so item i of the list sits at combo index i + 1,
                // and a missing selection (-1) is treated as 0. Example: with categories [A, B]
                // the combo holds None, A, B, and index 2 selects categories[1], which is B.
                int index = m_cboCat.SelectedIndex;
                if (index < 0) index = 0;

                m_cboPartClass.Items.Clear();

                IList<CTaggableItem> categories = m_cboCat.Tag as IList<CTaggableItem>;
                // "None", a missing or empty list, or an index past the list leaves the part-class
                // box with only "Default" and no category in its Tag, and OnPartClassChanged then
                // offers only "None" in the tag box.
                if (categories == null || categories.Count == 0 || index == 0 || index > categories.Count)
                {
                    m_cboPartClass.Tag = null;
                    m_cboPartClass.Items.Add("Default");
                    m_cboPartClass.SelectedIndex = 0;
                    GC.KeepAlive(this);
                    return;
                }

                CTaggableItem catItem = categories[index - 1];

                // The chosen category goes into the part-class box's Tag so OnPartClassChanged can
                // map its index back to a child; "Default" at index 0 stands for the category
                // itself.
                m_cboPartClass.Tag = catItem;
                m_cboPartClass.Items.Add("Default");
                foreach (CTaggableItem partClass in catItem.children)
                    m_cboPartClass.Items.Add(partClass);
                // Setting the index after Items.Clear changes it from -1 to 0, which raises
                // SelectedIndexChanged and runs OnPartClassChanged to refill the tag box.
                m_cboPartClass.SelectedIndex = 0;

                GC.KeepAlive(this);
            }

            protected void OnPartClassChanged(object sender, EventArgs e)
            {
                int index = m_cboPartClass.SelectedIndex;
                if (index < 0) index = 0;

                m_cboTag.Items.Clear();

                CTaggableItem item = m_cboPartClass.Tag as CTaggableItem;
                if (item == null)
                {
                    m_cboTag.Tag = null;
                    m_cboTag.Items.Add("None");
                    m_cboTag.SelectedIndex = 0;
                    GC.KeepAlive(this);
                    return;
                }

                // "Default" (index 0) or an index outside the children keeps the category as the
                // edited item; index k picks children[k-1]. Example: with children [P1, P2], index
                // 2 edits P2.
                CTaggableItem selItem = item;
                IList<CTaggableItem> children = item.children;
                if (children != null && children.Count > 0 && index > 0 && index <= children.Count)
                    selItem = children[index - 1];

                // getTagsAvailable falls back to the parent's list when a part class has no list
                // of its own, so a part class normally offers its category's tags.
                IList<CTagType> tags = selItem.getTagsAvailable();

                // The preselection compares only the type name, not the family. When several
                // available tags share that name the last one in the list wins; no match leaves
                // "None" selected.
                string selTagName = (selItem.tag == null ? null : selItem.tag.name);
                if (selTagName == null)
                    selTagName = "";

                int selIndex = 0;

                m_cboTag.Items.Add("None");
                for (int i = 1; i <= tags.Count; ++i)
                {
                    CTagType tagType = tags[i - 1];
                    m_cboTag.Items.Add(tagType);

                    if (String.Compare(tagType.name, selTagName) == 0)
                        selIndex = i;
                }

                // Tag is set before SelectedIndex because setting the index runs OnTagChanged at
                // once, and that handler reads this Tag to know which item to update.
                m_cboTag.Tag = selItem;
                m_cboTag.SelectedIndex = selIndex;

                GC.KeepAlive(this);
            }

            protected void OnTagChanged(object sender, EventArgs e)
            {
                // Index 0 ("None") and -1 give a null tag type, which clears the item's tag.
                // OnPartClassChanged always sets an index while refilling, so this also runs
                // during refills: an item whose current tag name is not among the available tags
                // ends up with a null tag.
                int index = m_cboTag.SelectedIndex;

                CTagType tagType = null;
                if (index > 0)
                    tagType = m_cboTag.Items[index] as CTagType;

                m_txtEffTag.Text = (tagType == null) ? String.Empty : tagType.name;

                CTaggableItem item = m_cboTag.Tag as CTaggableItem;
                // The tag is written into the caller's item immediately; the dialog keeps no copy
                // that could be discarded on Cancel.
                if (item != null)
                    item.tag = tagType;

                // The previous preview image is detached and disposed before a new one is set, so
                // each switch releases the old image. getPreviewImage may return null, which
                // leaves the box empty.
                Image previewImageOrig = m_picTag.Image;
                if (previewImageOrig != null)
                {
                    m_picTag.Image = null;
                    previewImageOrig.Dispose();
                    previewImageOrig = null;
                }

                if (tagType != null && item != null)
                    m_picTag.Image = getPreviewImage(this.document, item.tagCategory, tagType.familyName, tagType.name);

                GC.KeepAlive(this);
            }

            #endregion

            #region Internal methods

            /// <summary>
            /// Lays out all controls inside SuspendLayout/ResumeLayout. One margin, the font
            /// height, serves as both horizontal and vertical gap. Each row puts a label at the
            /// left and its control one margin to its right, stretched to one margin from the
            /// client edge and anchored right so it widens with the form. Each next row starts one
            /// margin below the previous control's bottom.
            /// </summary>
            protected void initDialog()
            {
                this.SuspendLayout();

                // The icon is read from a manifest resource embedded in this assembly.
                Icon = new Icon(Assembly.GetExecutingAssembly().GetManifestResourceStream("MagiRvt.ico"));
                this.Text = "Tag Tool Demo";
                ShowInTaskbar = false;
                StartPosition = FormStartPosition.CenterScreen;

                // Despite its name, this value is also the left margin and the gap between a label
                // and its control.
                int yControlMargin = this.Font.Height;
                int yControl = yControlMargin;

                Label lblCat = new Label();
                lblCat.AutoSize = true;
                lblCat.Text = "Category:";
                lblCat.Location = new Point(yControlMargin, yControl);
                lblCat.Parent = this;

                m_cboCat = new ComboBox();
                m_cboCat.DropDownStyle = ComboBoxStyle.DropDownList;
                m_cboCat.Sorted = false;
                m_cboCat.DisplayMember = "name";
                m_cboCat.Location = new Point(lblCat.Right + yControlMargin, yControl);
                m_cboCat.Size = new Size(ClientSize.Width - yControlMargin - m_cboCat.Left, m_cboCat.Height);
                m_cboCat.Anchor |= AnchorStyles.Right;
                m_cboCat.SelectedIndexChanged += new EventHandler(OnCategoryChanged);
                m_cboCat.Parent = this;

                yControl = m_cboCat.Bottom + yControlMargin;

                Label lblPartClass = new Label();
                lblPartClass.AutoSize = true;
                lblPartClass.Text = "Part Class:";
                lblPartClass.Location = new Point(yControlMargin, yControl);
                lblPartClass.Parent = this;

                m_cboPartClass = new ComboBox();
                m_cboPartClass.DropDownStyle = ComboBoxStyle.DropDownList;
                m_cboPartClass.Sorted = false;
                m_cboPartClass.DisplayMember = "name";
                m_cboPartClass.Location = new Point(lblPartClass.Right + yControlMargin, yControl);
                m_cboPartClass.Size = new Size(ClientSize.Width - yControlMargin - m_cboPartClass.Left, m_cboPartClass.Height);
                m_cboPartClass.Anchor |= AnchorStyles.Right;
                m_cboPartClass.SelectedIndexChanged += new EventHandler(OnPartClassChanged);
                m_cboPartClass.Parent = this;

                yControl = m_cboPartClass.Bottom + yControlMargin;

                Label lblTag = new Label();
                lblTag.AutoSize = true;
                lblTag.Text = "Tag:";
                lblTag.Location = new Point(yControlMargin, yControl);
                lblTag.Parent = this;

                m_cboTag = new ComboBox();
                m_cboTag.DropDownStyle = ComboBoxStyle.DropDownList;
                m_cboTag.Sorted = false;
                m_cboTag.DisplayMember = "name";
                m_cboTag.Location = new Point(lblTag.Right + yControlMargin, yControl);
                m_cboTag.Size = new Size(ClientSize.Width - yControlMargin - m_cboTag.Left, m_cboTag.Height);
                m_cboTag.Anchor |= AnchorStyles.Right;
                m_cboTag.SelectedIndexChanged += new EventHandler(OnTagChanged);
                m_cboTag.Parent = this;

                yControl = m_cboTag.Bottom + yControlMargin;

                Label lblEffTag = new Label();
                lblEffTag.AutoSize = true;
                lblEffTag.Text = "Effective:";
                lblEffTag.Location = new Point(yControlMargin, yControl);
                lblEffTag.Parent = this;

                // The effective-tag box is disabled, so it only displays the name that
                // OnTagChanged writes into it.
                m_txtEffTag = new TextBox();
                m_txtEffTag.Text = "";
                m_txtEffTag.Location = new Point(lblEffTag.Right + yControlMargin, yControl);
                m_txtEffTag.Size = new Size(ClientSize.Width - yControlMargin - m_txtEffTag.Left, m_txtEffTag.Height);
                m_txtEffTag.Anchor |= AnchorStyles.Right;
                m_txtEffTag.Enabled = false;
                m_txtEffTag.Parent = this;

                yControl = m_txtEffTag.Bottom + yControlMargin;

                Button btnOk = new Button();
                btnOk.Text = "OK";
                // A button's DialogResult closes the modal form with that result without a click
                // handler; AcceptButton and CancelButton tie Enter and Escape to the two buttons.
                btnOk.DialogResult = DialogResult.OK;
                btnOk.Location = new Point(yControlMargin, yControl);
                btnOk.Size = new Size(yControlMargin * 6, yControlMargin * 2);
                btnOk.Parent = this;
                this.AcceptButton = btnOk;

                Button btnCancel = new Button();
                btnCancel.Text = "Cancel";
                btnCancel.DialogResult = DialogResult.Cancel;
                btnCancel.Location = new Point(btnOk.Right + yControlMargin, yControl);
                btnCancel.Size = new Size(yControlMargin * 6, yControlMargin * 2);
                btnCancel.Parent = this;
                this.CancelButton = btnCancel;

                yControl = btnOk.Bottom + yControlMargin;

                // The preview fills the client area left below the buttons and, with Bottom and
                // Right added to the default Top and Left anchors, grows with the form.
                PictureBox picCat = new PictureBox();
                picCat.SizeMode = PictureBoxSizeMode.Zoom;
                picCat.Location = new Point(yControlMargin, yControl);
                picCat.Size = new Size(ClientSize.Width - yControlMargin * 2, ClientSize.Height - yControl - yControlMargin);
                picCat.Anchor |= AnchorStyles.Bottom | AnchorStyles.Right;
                picCat.Parent = this;
                m_picTag = picCat;

                // initControls must follow control creation: filling the category box raises the
                // event chain that touches all three combo boxes, the text box and the picture
                // box.
                initControls();

                this.ResumeLayout();
            }

            protected void initControls()
            {
                // The item list goes into the category box's Tag, where OnCategoryChanged reads it
                // back; "None" at index 0 shifts every item by one.
                m_cboCat.Tag = m_items;

                m_cboCat.Items.Add("None");
                foreach (CTaggableItem item in m_items)
                    m_cboCat.Items.Add(item);

                // Selecting index 0 starts the cascade with "None", so the dialog opens with
                // "Default" and "None" selected, an empty effective-tag box and no preview.
                m_cboCat.SelectedIndex = 0;

                GC.KeepAlive(this);
            }

            protected void updateControls()
            {

            }

            #endregion

            #region Data fields

            /// <summary>
            /// Passed to getPreviewImage to find the tag family for the preview.
            /// </summary>
            protected Document m_doc;
            /// <summary>
            /// The caller's list; its items' tags are changed directly by OnTagChanged.
            /// </summary>
            protected List<CTaggableItem> m_items;

            protected ComboBox m_cboCat;
            protected ComboBox m_cboPartClass;
            protected ComboBox m_cboTag;
            protected TextBox m_txtEffTag;
            protected PictureBox m_picTag;

            #endregion
        }

        #endregion
    }
}
