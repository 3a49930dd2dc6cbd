/*
 * Shows the modal tag-configuration dialog: five tabs, one per Discipline, each hold a category
 * tree, and a checked list box shows the tags available for the selected tree node. Checking a tag
 * writes it into that node's item and bolds the node; selecting a tag starts a one-shot timer that
 * loads its preview after the current event. Each tab page's Tag holds its TreeView and each
 * TreeView's Tag its Discipline. Static state outlives each dialog: per-document memory of the
 * last tab and item per discipline, and a shared bold font.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using Welvidor.WPFAPI.Utils;

using Form = System.Windows.Forms.Form;
using Point = System.Drawing.Point;

namespace Welvidor.BelviLix
{
    internal abstract partial class CRevTagTool
    {
        #region Internal classes

        protected partial class CDialog2 : Form
        {
            #region Constants

            /// <summary>
            /// These values double as the TreeView Tag values and as keys of the remembered-item
            /// dictionary; All is also the fallback when nothing is remembered for a document.
            /// </summary>
            protected enum Discipline
            {
                All = 0,
                Ventilation = 1,
                Piping = 2,
                Electrical = 3,
                Other = 4,
            }

            #endregion

            #region Interface methods

            /// <summary>
            /// Rejects a null document or item list and disposes the form if construction fails.
            /// tagsEnabled only seeds the checkbox in initControls; callers read the edited value
            /// back through the tagsEnabled property.
            /// </summary>
            public CDialog2(Document doc, List<CTaggableItem> data, bool tagsEnabled)
                : base()
            {
                bool ok = false;

                try
                {
                    if (doc == null)
                        throw new ArgumentException("rdoc is null");
                    if (data == null)
                        throw new ArgumentException("data is null");

                    m_doc = doc;
                    m_items = data;
                    m_tagsEnabled = tagsEnabled;

                    m_tabCats = null;
                    m_trvCatsAll = null;
                    m_trvCatsVent = null;
                    m_trvCatsPipe = null;
                    m_trvCatsEle = null;
                    m_trvCatsOther = null;
                    m_trvCatsCurrent = null;
                    m_trvCatsPreselection = null;
                    m_lbxTags = null;
                    m_picTag = null;
                    m_chkTagsEnabled = null;
                    m_btnLoadTag = null;
                    m_btnUnloadTag = null;
                    m_btnEditTag = null;
                    m_btnTag = null;
                    m_AsyncPreviewTimer = null;
                    m_tagPreview = null;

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
            /// Reads the checkbox, not m_tagsEnabled, so it reflects the user's edit; the checkbox
            /// exists only after show() has run initDialog.
            /// </summary>
            public bool tagsEnabled
            {
                get { bool res = m_chkTagsEnabled.Checked; GC.KeepAlive(this); return res; }
            }

            /// <summary>
            /// Like tagsEnabled, this reads a checkbox created by initDialog; its starting state
            /// comes from CRevDocument in initControls.
            /// </summary>
            public bool tagOnPlacement
            {
                get { bool res = m_chkTagOnPlacement.Checked; GC.KeepAlive(this); return res; }
            }

            public DialogResult show()
            {
                initDialog();
                DialogResult res = ShowDialog();
                return res;
            }

            /// <summary>
            /// Replaces any remembered tab and items for the document with a fresh record, so a
            /// reopened document starts on the All tab with no remembered items.
            /// </summary>
            public static void onOpenDocument(Document doc)
            {
                if (doc == null)
                    throw new ArgumentException("doc is null");

                sm_catTreeViewRecent[doc] = new CatTreeViewRecent();
            }

            /// <summary>
            /// Drops the record so the static dictionary no longer holds the closed Document as a
            /// key.
            /// </summary>
            public static void onCloseDocument(Document doc)
            {
                if (doc == null)
                    throw new ArgumentException("doc is null");

                sm_catTreeViewRecent.Remove(doc);
            }

            #endregion

            #region UI event handling methods

            /// <summary>
            /// Makes the newly shown tree current, remembers its discipline for the next dialog on
            /// this document, refreshes the bold marks in that tree and rebuilds the tag list for
            /// the node already selected there.
            /// </summary>
            protected void OnCategoryTabSelected(object sender, TabControlEventArgs e)
            {
                if (e == null)
                    return;

                m_trvCatsCurrent = (TreeView)(e.TabPage.Tag);

                Discipline discipline = (Discipline)(m_trvCatsCurrent.Tag);
                setCurrentDiscipline(discipline);

                updateCategoryTree(m_trvCatsCurrent);

                handleCatTreeNodeSelected(m_trvCatsCurrent, m_trvCatsCurrent.SelectedNode);

                GC.KeepAlive(this);
            }

            /// <summary>
            /// Runs after a tree node is selected by the user or by code and rebuilds the tag list
            /// for that node.
            /// </summary>
            protected void OnTaggableItemSelected(object sender, TreeViewEventArgs e)
            {
                if (sender == null)
                    return;

                TreeView trvCats = sender as TreeView;
                if (trvCats == null)
                    return;

                if (e == null)
                    return;
                TreeNode node = e.Node;

                handleCatTreeNodeSelected(trvCats, node);
            }

            /// <summary>
            /// ItemCheck is raised before the check state changes, so e.NewValue is the state about
            /// to be set. TagListBox.OnItemCheck first unchecks each other checked item, each of
            /// which reaches this handler as Unchecked and clears the tag; only then is the event
            /// raised for the newly checked row, so the item ends with the new tag. Unchecking the
            /// only checked row leaves the tag null.
            /// </summary>
            protected void OnTagChecked(object sender, ItemCheckEventArgs e)
            {
                TagListBox list = sender as TagListBox;
                if (list == null)
                    return;

                // The list's Tag is the tree node whose tags are listed, set by
                // handleCatTreeNodeSelected; without it there is no item to update.
                TreeNode node = list.Tag as TreeNode;
                if (node == null)
                {
                    GC.KeepAlive(this);
                    return;
                }

                if (e == null)
                    return;
                if (e.Index < 0 || e.Index > list.Items.Count)
                {
                    GC.KeepAlive(this);
                    return;
                }

                CTaggableItem taggableItem = node.Tag as CTaggableItem;
                if (taggableItem == null)
                {
                    GC.KeepAlive(this);
                    return;
                }

                CTagType selTag = list.Items[e.Index] as CTagType;
                if (selTag == null)
                {
                    GC.KeepAlive(this);
                    return;
                }

                if (e.NewValue != CheckState.Checked)
                    taggableItem.tag = null;
                else
                    taggableItem.tag = selTag;
                // Bold marks nodes whose item carries a tag, the same rule updateCatTreeNode
                // applies when the trees are refreshed.
                node.NodeFont = (taggableItem.tag != null ? sm_fontBold : null);

                GC.KeepAlive(this);
            }

            /// <summary>
            /// Unload and Edit are enabled only while a tag row is selected; in every other case
            /// setTagPreview gets null and clears the preview.
            /// </summary>
            protected void OnTagSelected(object sender, EventArgs e)
            {
                m_btnUnloadTag.Enabled = false;
                m_btnEditTag.Enabled = false;

                TagPreview tagPreview = null;
                CRevTagTool.CDialog2.TagListBox list = sender as TagListBox;
                TreeNode node = (list == null ? null : list.Tag as TreeNode);

                if (node != null && list.SelectedIndex >= 0 && list.SelectedIndex <= list.Items.Count)
                {
                    CTaggableItem taggableItem = node.Tag as CTaggableItem;
                    if (taggableItem != null)
                    {
                        CTagType tagType = list.Items[list.SelectedIndex] as CTagType;
                        if (tagType != null)
                        {
                            // The TagPreview carries category, family and type name so
                            // setTagPreview can tell whether the requested preview differs from
                            // the one shown.
                            tagPreview = new TagPreview(taggableItem.tagCategory, tagType.familyName, tagType.name);

                            m_btnUnloadTag.Enabled = true;
                            m_btnEditTag.Enabled = true;
                        }
                    }
                }

                setTagPreview(tagPreview);
            }

            /// <summary>
            /// When loadFamily reports success, updateDialogData re-reads the available tags of
            /// every category and drops tags that are no longer loaded, and updateControls redraws
            /// the trees and the tag list from that data.
            /// </summary>
            protected void OnLoadTag(object sender, EventArgs e)
            {
                if (!loadFamily(document))
                {
                    GC.KeepAlive(this);
                    return;
                }

                updateDialogData(document, data);
                updateControls();
            }

            /// <summary>
            /// PostCommand queues Revit's Tag By Category command, which runs after control returns
            /// to Revit. The Tag button also carries DialogResult.OK, so the same click closes the
            /// dialog with OK.
            /// </summary>
            protected void OnTagClicked(object sender, EventArgs e)
            {
                using (UIApplication UIApp = new UIApplication(m_doc.Application))
                {
                    UIApp.PostCommand(RevitCommandId.LookupPostableCommandId(PostableCommand.TagByCategory));
                }
                GC.KeepAlive(this);
            }

            #endregion

            #region Overridable methods

            /// <summary>
            /// Stops a pending preview timer so no tick sets an image on the closed form's picture
            /// box.
            /// </summary>
            protected override void OnFormClosed(FormClosedEventArgs e)
            {
                stopAsyncPreviewTimer();
                base.OnFormClosed(e);
            }

            #endregion

            #region Internal methods

            /// <summary>
            /// Sizes the fixed, non-resizable dialog to half the working-area width and two thirds
            /// of its height, then places controls in proportion to ClientSize. Example: a 1920 ×
            /// 1080 working area gives a 960 × 720 form. ctrlMargin is half the font height and
            /// lineHeight the full height; the left group box takes two thirds of the client width
            /// less margins and leaves four lines below it for the checkboxes and buttons.
            /// </summary>
            protected void initDialog()
            {
                this.SuspendLayout();

                Icon = new Icon(Assembly.GetExecutingAssembly().GetManifestResourceStream("MagiRvt.ico"));
                this.Text = CRevString.localStr(42312, "Tag Tool");
                ShowInTaskbar = false;
                FormBorderStyle = FormBorderStyle.FixedDialog;
                MaximizeBox = false;
                MinimizeBox = false;
                this.Size = new Size(SystemInformation.WorkingArea.Width / 2, SystemInformation.WorkingArea.Height * 2 / 3);
                StartPosition = FormStartPosition.CenterScreen;

                int ctrlMargin = this.Font.Height / 2;
                int lineHeight = this.Font.Height;

                // Create groupbox with tab control inside.
                GroupBox gb = new GroupBox();
                gb.Text = CRevString.localStr(42314, "Categories and Tags");
                gb.AutoSize = false;
                gb.Location = new Point(ctrlMargin, ctrlMargin);
                gb.Size = new Size(ClientSize.Width * 2 / 3 - ctrlMargin * 2, ClientSize.Height - ctrlMargin * 2 - lineHeight * 4);
                gb.Parent = this;

                // Switching tabs raises Selected, which runs OnCategoryTabSelected; the pages are
                // added in Discipline order All, Ventilation, Piping, Electrical, Other.
                TabControl tabCats = new TabControl();
                tabCats.Selected += new TabControlEventHandler(OnCategoryTabSelected);
                tabCats.Location = new Point(ctrlMargin, ctrlMargin + lineHeight);
                // The tab control takes four sevenths of the group box height; the tag list box
                // fills the space below it.
                tabCats.Size = new Size(gb.ClientSize.Width - ctrlMargin * 2, gb.ClientSize.Height * 4 / 7);
                tabCats.Parent = gb;
                m_tabCats = tabCats;

                TabPage tabPageAll = new TabPage();
                tabPageAll.Text = CRevString.localStr(42316, "All");
                tabPageAll.Location = new Point(0, 0);
                tabPageAll.Size = new Size(tabCats.DisplayRectangle.Width, tabCats.DisplayRectangle.Height);
                tabCats.Controls.Add(tabPageAll);

                TreeView trvCatsAll = new TreeView();
                trvCatsAll.ItemHeight += 2;
                trvCatsAll.HideSelection = false;
                trvCatsAll.AfterSelect += new TreeViewEventHandler(OnTaggableItemSelected);
                trvCatsAll.Location = new Point(tabPageAll.Padding.Left, tabPageAll.Padding.Top);
                trvCatsAll.Size = new Size(tabPageAll.ClientSize.Width - tabPageAll.Padding.Left * 2, tabPageAll.ClientSize.Height - tabPageAll.Padding.Top * 2);
                trvCatsAll.Parent = tabPageAll;
                // The page's Tag is how OnCategoryTabSelected and initCategoryTab find the tree
                // shown on this page.
                tabPageAll.Tag = trvCatsAll;

                m_trvCatsAll = trvCatsAll;
                // The All tree counts as current until a tab is selected, so updateControls always
                // has a tree to read.
                m_trvCatsCurrent = m_trvCatsAll;

                TabPage tabPageVent = new TabPage();
                tabPageVent.Text = CRevString.localStr(42318, "Ventilation");
                tabPageVent.Location = new Point(0, 0);
                tabPageVent.Size = new Size(tabCats.DisplayRectangle.Width, tabCats.DisplayRectangle.Height);
                tabCats.Controls.Add(tabPageVent);

                TreeView trvCatsVent = new TreeView();
                trvCatsVent.ItemHeight += 2;
                trvCatsVent.HideSelection = false;
                trvCatsVent.AfterSelect += new TreeViewEventHandler(OnTaggableItemSelected);
                trvCatsVent.Location = new Point(tabPageVent.Padding.Left, tabPageVent.Padding.Top);
                trvCatsVent.Size = new Size(tabPageVent.ClientSize.Width - tabPageVent.Padding.Left * 2, tabPageVent.ClientSize.Height - tabPageVent.Padding.Top * 2);
                trvCatsVent.Parent = tabPageVent;
                tabPageVent.Tag = trvCatsVent;

                m_trvCatsVent = trvCatsVent;

                TabPage tabPagePipe = new TabPage();
                tabPagePipe.Text = CRevString.localStr(42320, "Piping");
                tabPagePipe.Location = new Point(0, 0);
                tabPagePipe.Size = new Size(tabCats.DisplayRectangle.Width, tabCats.DisplayRectangle.Height);
                tabCats.Controls.Add(tabPagePipe);

                TreeView trvCatsPipe = new TreeView();
                trvCatsPipe.ItemHeight += 2;
                trvCatsPipe.HideSelection = false;
                trvCatsPipe.AfterSelect += new TreeViewEventHandler(OnTaggableItemSelected);
                trvCatsPipe.Location = new Point(tabPagePipe.Padding.Left, tabPagePipe.Padding.Top);
                trvCatsPipe.Size = new Size(tabPagePipe.ClientSize.Width - tabPagePipe.Padding.Left * 2, tabPagePipe.ClientSize.Height - tabPagePipe.Padding.Top * 2);
                trvCatsPipe.Parent = tabPagePipe;
                tabPagePipe.Tag = trvCatsPipe;

                m_trvCatsPipe = trvCatsPipe;

                TabPage tabPageEle = new TabPage();
                tabPageEle.Text = CRevString.localStr(42322, "Electrical");
                tabPageEle.Location = new Point(0, 0);
                tabPageEle.Size = new Size(tabCats.DisplayRectangle.Width, tabCats.DisplayRectangle.Height);
                tabCats.Controls.Add(tabPageEle);

                TreeView trvCatsEle = new TreeView();
                trvCatsEle.ItemHeight += 2;
                trvCatsEle.HideSelection = false;
                trvCatsEle.AfterSelect += new TreeViewEventHandler(OnTaggableItemSelected);
                trvCatsEle.Location = new Point(tabPageEle.Padding.Left, tabPageEle.Padding.Top);
                trvCatsEle.Size = new Size(tabPageEle.ClientSize.Width - tabPageEle.Padding.Left * 2, tabPageEle.ClientSize.Height - tabPageEle.Padding.Top * 2);
                trvCatsEle.Parent = tabPageEle;
                tabPageEle.Tag = trvCatsEle;

                m_trvCatsEle = trvCatsEle;

                TabPage tabPageOther = new TabPage();
                tabPageOther.Text = CRevString.localStr(42324, "Other");
                tabPageOther.Location = new Point(0, 0);
                tabPageOther.Size = new Size(tabCats.DisplayRectangle.Width, tabCats.DisplayRectangle.Height);
                tabCats.Controls.Add(tabPageOther);

                TreeView trvCatsOther = new TreeView();
                trvCatsOther.ItemHeight += 2;
                trvCatsOther.HideSelection = false;
                trvCatsOther.AfterSelect += new TreeViewEventHandler(OnTaggableItemSelected);
                trvCatsOther.Location = new Point(tabPageOther.Padding.Left, tabPageOther.Padding.Top);
                trvCatsOther.Size = new Size(tabPageOther.ClientSize.Width - tabPageOther.Padding.Left * 2, tabPageOther.ClientSize.Height - tabPageOther.Padding.Top * 2);
                trvCatsOther.Parent = tabPageOther;
                tabPageOther.Tag = trvCatsOther;

                m_trvCatsOther = trvCatsOther;

                // The bold font is static and shared by every dialog instance; each initDialog
                // disposes the previous one and builds a new one from the All tree's font.
                if (sm_fontBold != null)
                {
                    Font oldFont = sm_fontBold;
                    oldFont.Dispose();
                    sm_fontBold = null;
                }
                sm_fontBold = new Font(m_trvCatsAll.Font, FontStyle.Bold);
                
                // CheckOnClick toggles a row's check with a single click. Check changes go to
                // OnTagChecked and row selection to OnTagSelected; rows show each tag's fullName,
                // family and type.
                TagListBox lbxTags = new TagListBox();
                lbxTags.CheckOnClick = true;
                lbxTags.SelectionMode = SelectionMode.One;
                lbxTags.DisplayMember = "fullName";
                lbxTags.ItemCheck += new ItemCheckEventHandler(OnTagChecked);
                lbxTags.SelectedIndexChanged += new EventHandler(OnTagSelected);
                lbxTags.Location = new Point(ctrlMargin, tabCats.Bottom + ctrlMargin);
                lbxTags.Size = new Size(gb.ClientSize.Width - ctrlMargin * 2, gb.ClientSize.Height - tabCats.Bottom - ctrlMargin * 2);
                lbxTags.Parent = gb;

                m_lbxTags = lbxTags;

                GroupBox gbActions = new GroupBox();
                gbActions.Text = CRevString.localStr(42326, "Actions");
                gbActions.AutoSize = false;
                // The Actions box is thirteen lines tall and its bottom lines up with the bottom
                // of the left group box; the Preview box fills the right column above it.
                gbActions.Location = new Point(gb.Right + ctrlMargin, gb.Bottom - lineHeight * 13);
                gbActions.Size = new Size(ClientSize.Width - gb.Right - ctrlMargin * 2, lineHeight * 13);
                gbActions.Parent = this;

                Button btnLoadTag = new Button();
                btnLoadTag.Text = CRevString.localStr(42328, "Load new tag");
                btnLoadTag.Click += new EventHandler(OnLoadTag);
                btnLoadTag.Location = new Point(lineHeight, lineHeight * 2);
                btnLoadTag.Size = new Size(gbActions.ClientSize.Width - lineHeight * 2, lineHeight * 2);
                btnLoadTag.Parent = gbActions;

                m_btnLoadTag = btnLoadTag;

                Button btnUnloadTag = new Button();
                btnUnloadTag.Text = CRevString.localStr(42330, "Unload tag");
                btnUnloadTag.Click += new EventHandler(OnUnloadTag);
                btnUnloadTag.Location = new Point(lineHeight, btnLoadTag.Bottom + ctrlMargin);
                btnUnloadTag.Size = new Size(btnLoadTag.ClientSize.Width, lineHeight * 2);
                btnUnloadTag.Parent = gbActions;

                m_btnUnloadTag = btnUnloadTag;

                Button btnEditTag = new Button();
                btnEditTag.Text = CRevString.localStr(42332, "Edit tag");
                btnEditTag.Click += new EventHandler(OnEditTag);
                btnEditTag.Location = new Point(lineHeight, btnUnloadTag.Bottom + ctrlMargin);
                btnEditTag.Size = new Size(btnLoadTag.ClientSize.Width, lineHeight * 2);
                btnEditTag.Parent = gbActions;

                m_btnEditTag = btnEditTag;

                Button btnTag = new Button();
                btnTag.Text = CRevString.localStr(42344, "Tag");
                btnTag.DialogResult = DialogResult.OK;
                btnTag.Click += new EventHandler(OnTagClicked);
                btnTag.Location = new Point(lineHeight, btnEditTag.Bottom + ctrlMargin);
                btnTag.Size = new Size(btnLoadTag.ClientSize.Width, lineHeight * 2);
                btnTag.Parent = gbActions;

                m_btnTag = btnTag;

                GroupBox gbPreview = new GroupBox();
                gbPreview.Text = CRevString.localStr(42334, "Preview");
                gbPreview.AutoSize = false;
                gbPreview.Location = new Point(gb.Right + ctrlMargin, ctrlMargin);
                gbPreview.Size = new Size(ClientSize.Width - gb.Right - ctrlMargin * 2, gbActions.Top - ctrlMargin * 2);
                gbPreview.Parent = this;

                PictureBox picTag = new PictureBox();
                picTag.SizeMode = PictureBoxSizeMode.Zoom;
                picTag.Location = new Point(ctrlMargin, ctrlMargin * 2);
                // The preview is square, with the smaller of the available width and height as its
                // side. Example: 200 wide and 150 tall gives 150 × 150.
                int pvWidth = gbPreview.ClientSize.Width - ctrlMargin * 2;
                int pvHeight = gbPreview.ClientSize.Height - ctrlMargin * 3;
                if (pvWidth < pvHeight)
                    picTag.Size = new Size(pvWidth, pvWidth);
                else
                    picTag.Size = new Size(pvHeight, pvHeight);
                picTag.Parent = gbPreview;

                m_picTag = picTag;

                // Create checkbox for tags enabled or disabled.
                CheckBox chkTagsEnabled = new CheckBox();
                chkTagsEnabled.Text = CRevString.localStr(42336, "Activate BelviLix tag override");
                chkTagsEnabled.AutoSize = true;
                chkTagsEnabled.Location = new Point(ctrlMargin * 2, gb.Bottom + lineHeight);
                chkTagsEnabled.Parent = this;
                m_chkTagsEnabled = chkTagsEnabled;

                // Create checkbox for tag on placement value.
                CheckBox chkTagOnPlacement = new CheckBox();
                chkTagOnPlacement.Text = CRevString.localStr(42346, "Tag on placement");
                chkTagOnPlacement.AutoSize = true;
                // The second checkbox starts half-way across the left group box, which is a third
                // of the client width, plus the same margin as the first.
                chkTagOnPlacement.Location = new Point(ctrlMargin * 2 + (ClientSize.Width * 2 / 3) / 2, gb.Bottom + lineHeight);
                chkTagOnPlacement.Parent = this;
                m_chkTagOnPlacement = chkTagOnPlacement;

                // Create dialog buttons.
                Button btnCancel = new Button();
                btnCancel.Text = CRevString.localStr(12, "Cancel");
                btnCancel.DialogResult = DialogResult.Cancel;
                btnCancel.TabIndex = 102;
                // Cancel sits seven lines from the right edge and OK seven lines to its left, both
                // one line below the Actions box; the TabIndex values put OK before Cancel.
                btnCancel.Location = new Point(ClientSize.Width - lineHeight * 7, gbActions.Bottom + lineHeight);
                btnCancel.Size = new Size(lineHeight * 6, lineHeight * 2);
                btnCancel.Parent = this;
                this.CancelButton = btnCancel;

                Button btnOK = new Button();
                btnOK.Text = CRevString.localStr(11, "OK");
                btnOK.DialogResult = DialogResult.OK;
                btnOK.TabIndex = 101;
                btnOK.Location = new Point(btnCancel.Left - lineHeight * 7, btnCancel.Top);
                btnOK.Size = new Size(lineHeight * 6, lineHeight * 2);
                btnOK.Parent = this;
                this.AcceptButton = btnOK;

                // initControls must run after every control exists, because it fills the trees and
                // selects a tab, and selection handlers touch the list box, buttons and preview.
                initControls();

                this.ResumeLayout();
            }

            /// <summary>
            /// Seeds the checkboxes, resets the action buttons so Unload and Edit wait for a tag
            /// row, fills the five trees and opens the remembered or preselected tab. Tag on
            /// placement is read from CRevDocument, and InvalidOperationException is thrown when
            /// that object is missing.
            /// </summary>
            protected void initControls()
            {
                m_chkTagsEnabled.Checked = m_tagsEnabled;

                CRevDocument revdoc = CRevDocument.get(m_doc);
                if (revdoc == null)
                    throw new InvalidOperationException("CRevDocument object is not available");

                m_chkTagOnPlacement.Checked = revdoc.tagOnPlacement;

                m_btnLoadTag.Enabled = true;
                m_btnUnloadTag.Enabled = false;
                m_btnEditTag.Enabled = false;
                m_btnTag.Enabled = true;

                // The preselection element is the single selected element, or the first of several
                // when all share category and part class; otherwise it stays null.
                Element selElem = null;
                // The active UI document comes from the add-in's application instance, not from
                // m_doc.
                UIDocument uidoc = BelviLixforRevit.instance.UIApp.ActiveUIDocument;
                List<Element> selElems = Welvidor.RevitAPI.Common.SelectionExtension.SelectionElements(uidoc.Selection, m_doc);
                if (selElems != null && selElems.Count > 0)
                {
                    if (selElems.Count == 1)
                        selElem = selElems[0];
                    else
                    {
                        bool allSameCat = true;
                        // Adjacent pairs are compared, and equal pairs chain, so all elements
                        // match when every pair matches. Example: categories X, X, Y: i = 2
                        // compares elements 0 and 1 (equal), i = 3 compares 1 and 2 (different),
                        // so selElem stays null.
                        for (int i = 2; i <= selElems.Count && allSameCat; ++i)
                        {
                            long cat1 = Welvidor.BelviLix.Common.Element.ElementBase.CategoryOf64(selElems[i - 2]);
                            int cls1 = CRevTagTool.getElementPartClass(selElems[i - 2]);

                            long cat2 = Welvidor.BelviLix.Common.Element.ElementBase.CategoryOf64(selElems[i - 1]);
                            int cls2 = CRevTagTool.getElementPartClass(selElems[i - 1]);

                            if (cat1 != cat2 || cls1 != cls2)
                                allSameCat = false;
                        }

                        if (allSameCat)
                            selElem = selElems[0];
                    }
                }

                // Every tree is filled with the same preselection element.
                initCategoryTree(m_trvCatsAll, Discipline.All, selElem);
                initCategoryTree(m_trvCatsVent, Discipline.Ventilation, selElem);
                initCategoryTree(m_trvCatsPipe, Discipline.Piping, selElem);
                initCategoryTree(m_trvCatsEle, Discipline.Electrical, selElem);
                initCategoryTree(m_trvCatsOther, Discipline.Other, selElem);

                // Runs after the trees are filled so the chosen tab's tree already has nodes to
                // select.
                initCategoryTab(m_tabCats);
            }

            /// <summary>
            /// Refreshes the view after the available tags change: resets the buttons, reapplies
            /// bold marks in all five trees and rebuilds the tag list for the current tree's
            /// selected node.
            /// </summary>
            protected void updateControls()
            {
                m_btnLoadTag.Enabled = true;
                m_btnUnloadTag.Enabled = false;
                m_btnEditTag.Enabled = false;
                m_btnTag.Enabled = true;

                updateCategoryTree(m_trvCatsAll);
                updateCategoryTree(m_trvCatsVent);
                updateCategoryTree(m_trvCatsPipe);
                updateCategoryTree(m_trvCatsEle);
                updateCategoryTree(m_trvCatsOther);

                if (m_trvCatsCurrent.SelectedNode != null)
                    handleCatTreeNodeSelected(m_trvCatsCurrent, m_trvCatsCurrent.SelectedNode);

                GC.KeepAlive(this);
            }

            /// <summary>
            /// Only the top-level nodes are walked here; updateCatTreeNode recurses into their
            /// children.
            /// </summary>
            protected void updateCategoryTree(TreeView trvCats)
            {
                if (trvCats == null)
                    throw new ArgumentException("trvCats is null");

                if (trvCats.Nodes != null)
                {
                    foreach (TreeNode node in trvCats.Nodes)
                        updateCatTreeNode(node);
                }

                GC.KeepAlive(this);
            }

            /// <summary>
            /// Picks the tab from the discipline remembered for this document, overridden by the
            /// preselection tree's discipline when there is one. The page is found through its
            /// tree's Discipline tag; when none matches, the current tab stays.
            /// </summary>
            protected void initCategoryTab(TabControl tabCats)
            {
                if (tabCats == null)
                    throw new ArgumentException("tabCats is null");

                // Select the proper tab page: Either the preselection, or the selection of the currently selected item.
                Discipline selTab = getCurrentDiscipline();
                if (m_trvCatsPreselection != null)
                    selTab = (Discipline)(m_trvCatsPreselection.Tag);

                TabPage tabPageFound = null;
                foreach (TabPage tabPage in tabCats.TabPages)
                {
                    if (tabPage == null)
                        continue;

                    TreeView trvCats = tabPage.Tag as TreeView;
                    if (trvCats == null)
                        continue;

                    Discipline dsc = (Discipline)(trvCats.Tag);
                    if (dsc == selTab)
                    {
                        tabPageFound = tabPage;
                        break;
                    }
                }
                if (tabPageFound != null)
                    tabCats.SelectedTab = tabPageFound;

                GC.KeepAlive(this);
            }

            /// <summary>
            /// A null NodeFont makes the node use the tree's own font; the walk covers the node and
            /// all its descendants.
            /// </summary>
            protected void updateCatTreeNode(TreeNode node)
            {
                if (node == null)
                    return;

                CRevTagTool.CTaggableItem taggableItem = node.Tag as CRevTagTool.CTaggableItem;
                CRevTagTool.CTagType tagType = null;
                if (taggableItem != null)
                    tagType = taggableItem.tag;

                node.NodeFont = (tagType != null ? sm_fontBold : null);

                if (node.Nodes != null)
                {
                    foreach (TreeNode nd2 in node.Nodes)
                        updateCatTreeNode(nd2);
                }

                GC.KeepAlive(this);
            }

            /// <summary>
            /// Resets buttons, preview and list before checking the node, so a null node or one
            /// without an item leaves an empty list and no preview. The remembered item is first
            /// set to null and replaced only when the node carries an item.
            /// </summary>
            protected void handleCatTreeNodeSelected(TreeView trvCats, TreeNode node)
            {
                if (trvCats == null)
                    throw new ArgumentException("trvCats is null");

                // Disable the tag buttons; they are enabled again when a tag is selected.
                m_btnUnloadTag.Enabled = false;
                m_btnEditTag.Enabled = false;

                // Make sure there is no preview.
                setTagPreview(null);

                // Flush list box.
                m_lbxTags.Items.Clear();
                m_lbxTags.Tag = null;

                // Remember the current category in the tab.
                setCurrentItem((Discipline)(trvCats.Tag), null);

                if (node == null)
                {
                    GC.KeepAlive(this);
                    return;
                }

                // Nodes whose Tag is not a CTaggableItem have no tags to list.
                CTaggableItem item = node.Tag as CTaggableItem;
                if (item == null)
                {
                    GC.KeepAlive(this);
                    return;
                }

                setCurrentItem((Discipline)(trvCats.Tag), item);

                // The list's Tag is set before rows are added, so check and selection handlers can
                // find the node.
                m_lbxTags.Tag = node;

                // A part class without its own list gets its category's tags through
                // getTagsAvailable; when none are available the list stays empty.
                IList<CTagType> tagsAvailable = item.getTagsAvailable();
                if (tagsAvailable == null || tagsAvailable.Count <= 0)
                {
                    GC.KeepAlive(this);
                    return;
                }

                // The current tag is matched by fullName, so both family and type must agree.
                string currentTagName = (item.tag == null ? null : item.tag.fullName);
                if (currentTagName == null)
                    currentTagName = String.Empty;

                // Rows are ordered by fullName with NaturalStringOrderComparer; SortedList.Add
                // throws ArgumentException on a repeated key, so the available tags need distinct
                // full names.
                SortedList<string, CTagType> tagsAvailableSorted = new SortedList<string, CTagType>(tagsAvailable.Count, new NaturalStringOrderComparer());
                foreach (CTagType tag in tagsAvailable)
                {
                    if (tag == null)
                        continue;

                    tagsAvailableSorted.Add(tag.fullName, tag);
                }

                CTagType curTag = null;

                foreach (CTagType tag in tagsAvailableSorted.Values)
                {
                    if (tag == null)
                        continue;

                    bool selected = (String.Compare(tag.fullName, currentTagName) == 0);
                    // The row matching the item's current tag is added checked and all others
                    // unchecked.
                    m_lbxTags.Items.Add(tag, selected);
                    if (selected)
                        curTag = tag;
                }

                // Selecting the checked row raises SelectedIndexChanged, which runs OnTagSelected
                // to enable the buttons and start its preview.
                if (curTag != null)
                    m_lbxTags.SelectedItem = curTag;

                GC.KeepAlive(this);
            }

            /// <summary>
            /// Stops any pending load first. A preview equal to the current one (areSame) keeps the
            /// shown image; null or a different preview disposes the shown image and, when
            /// non-null, starts a timer to load the new one. areSame returns false for null, so
            /// null always clears.
            /// </summary>
            protected void setTagPreview(TagPreview tagPreview)
            {
                stopAsyncPreviewTimer();

                if (tagPreview == null || !TagPreview.areSame(tagPreview, m_tagPreview))
                {
                    Image previewImageOrig = m_picTag.Image;
                    if (previewImageOrig != null)
                    {
                        m_picTag.Image = null;
                        previewImageOrig.Dispose();
                        previewImageOrig = null;
                    }

                    m_tagPreview = tagPreview;

                    if (m_tagPreview != null)
                        startAsyncPreviewTimer(m_tagPreview.tagCategory, m_tagPreview.tagFamily, m_tagPreview.tagName);
                }

                GC.KeepAlive(this);
            }

            /// <summary>
            /// With a Windows Forms timer at 1 ms, the tick runs on the UI thread once the message
            /// loop handles it, so the slow preview export runs after the current selection change
            /// has been processed.
            /// </summary>
            protected void startAsyncPreviewTimer(long category, string tagFamily, string tagName)
            {
                stopAsyncPreviewTimer();
                m_AsyncPreviewTimer = new AsyncPreviewTimer(this, category, tagFamily, tagName);
                m_AsyncPreviewTimer.Interval = 1;
                m_AsyncPreviewTimer.Start();
                GC.KeepAlive(this);
            }

            /// <summary>
            /// A stopped timer does not tick, so the preview it carried is never loaded; a null
            /// field means no load is pending.
            /// </summary>
            protected void stopAsyncPreviewTimer()
            {
                if (m_AsyncPreviewTimer != null)
                {
                    m_AsyncPreviewTimer.Stop();
                    m_AsyncPreviewTimer = null;
                }
            }

            /// <summary>
            /// Items are equal only when they have the same runtime type and, for categories, equal
            /// ids, or for part classes, equal ids and recursively equal parents. A null on either
            /// side or a missing parent gives false; any other derived type throws
            /// InvalidOperationException.
            /// </summary>
            protected static bool areEqualItems(CTaggableItem o1, CTaggableItem o2)
            {
                if (o1 == null || o2 == null)
                    return false;

                if (o1.GetType() != o2.GetType())
                    return false;

                if (o1.GetType() == typeof(CCategory))
                {
                    CCategory o1c = (CCategory)(o1);
                    CCategory o2c = (CCategory)(o2);

                    if (o1c.id != o2c.id)
                        return false;
                }
                else if (o1.GetType() == typeof(CPartClass))
                {
                    CPartClass o1pc = (CPartClass)(o1);
                    CPartClass o2pc = (CPartClass)(o2);

                    if (o1pc.id != o2pc.id)
                        return false;

                    if (o1pc.parent == null || o2pc.parent == null)
                        return false;

                    if (!areEqualItems(o1pc.parent, o2pc.parent))
                        return false;
                }
                else
                    throw new InvalidOperationException("Unsupported CTaggableItem-derived type.");

                return true;
            }

            /// <summary>
            /// Returns null when no record exists for this document or nothing, or null, was stored
            /// for the discipline.
            /// </summary>
            protected CTaggableItem getCurrentItem(Discipline discipline)
            {
                CatTreeViewRecent catTreeViewRecent = null;
                if (!sm_catTreeViewRecent.TryGetValue(document, out catTreeViewRecent) || catTreeViewRecent == null)
                {
                    GC.KeepAlive(this);
                    return null;
                }

                CRevTagTool.CTaggableItem curItem = null;
                if (!catTreeViewRecent.items.TryGetValue(discipline, out curItem) || curItem == null)
                {
                    GC.KeepAlive(this);
                    return null;
                }

                return curItem;
            }

            /// <summary>
            /// Creates the document's record on demand, so it works even when onOpenDocument was
            /// not called; storing null records that nothing is selected.
            /// </summary>
            protected void setCurrentItem(Discipline discipline, CTaggableItem item)
            {
                CatTreeViewRecent catTreeViewRecent = null;
                if (!sm_catTreeViewRecent.TryGetValue(document, out catTreeViewRecent) || catTreeViewRecent == null)
                {
                    catTreeViewRecent = new CatTreeViewRecent();
                    sm_catTreeViewRecent[document] = catTreeViewRecent;
                }

                catTreeViewRecent.items[discipline] = item;

                GC.KeepAlive(this);
            }

            /// <summary>
            /// All is returned when no record exists for this document.
            /// </summary>
            protected Discipline getCurrentDiscipline()
            {
                CatTreeViewRecent catTreeViewRecent = null;

                if (!sm_catTreeViewRecent.TryGetValue(document, out catTreeViewRecent) || catTreeViewRecent == null)
                {
                    GC.KeepAlive(this);
                    return Discipline.All;
                }

                Discipline res = catTreeViewRecent.discipline;
                GC.KeepAlive(this);

                return res;
            }

            /// <summary>
            /// Creates the document's record on demand, as setCurrentItem does.
            /// </summary>
            protected void setCurrentDiscipline(Discipline discipline)
            {
                CatTreeViewRecent catTreeViewRecent = null;

                if (!sm_catTreeViewRecent.TryGetValue(document, out catTreeViewRecent) || catTreeViewRecent == null)
                {
                    catTreeViewRecent = new CatTreeViewRecent();
                    sm_catTreeViewRecent[document] = catTreeViewRecent;
                }

                catTreeViewRecent.discipline = discipline;

                GC.KeepAlive(this);
            }

            #endregion

            #region Known members

            /// <summary>
            /// A checked list that keeps at most one row checked; rows are two pixels taller than
            /// the default.
            /// </summary>
            protected class TagListBox : CheckedListBox
            {
                public override int ItemHeight
                {
                    get { return base.ItemHeight + 2; }
                }

                /// <summary>
                /// When an in-range row is becoming checked in a list of more than one row, every
                /// other row is unchecked before base.OnItemCheck raises ItemCheck for that row.
                /// </summary>
                protected override void OnItemCheck(ItemCheckEventArgs e)
                {
                    if (e != null && e.Index >= 0 && e.Index < Items.Count && Items.Count > 1 && e.NewValue == CheckState.Checked)
                    {
                        for (int i = 0; i < Items.Count; ++i)
                            if (i != e.Index)
                                SetItemChecked(i, false);
                    }

                    base.OnItemCheck(e);
                }
            }

            /// <summary>
            /// An immutable key describing one preview request, used by setTagPreview to skip
            /// reloading the same preview.
            /// </summary>
            protected class TagPreview
            {
                public TagPreview(long tagCategory, string tagFamily, string tagName)
                {
                    m_tagCategory = tagCategory;
                    m_tagFamily = tagFamily;
                    m_tagName = tagName;
                }

                public long tagCategory
                {
                    get { return m_tagCategory; }
                }

                public string tagFamily
                {
                    get { return m_tagFamily; }
                }

                public string tagName
                {
                    get { return m_tagName; }
                }

                /// <summary>
                /// Null on either side gives false; otherwise category, family and type name must
                /// all match, the names by String.Compare.
                /// </summary>
                public static bool areSame(TagPreview o1, TagPreview o2)
                {
                    if (o1 == null || o2 == null)
                        return false;

                    if (o1.tagCategory != o2.tagCategory)
                        return false;

                    if (String.Compare(o1.tagFamily, o2.tagFamily) != 0)
                        return false;

                    if (String.Compare(o1.tagName, o2.tagName) != 0)
                        return false;

                    return true;
                }

                protected long m_tagCategory;
                protected string m_tagFamily;
                protected string m_tagName;
            }

            /// <summary>
            /// A one-shot Windows Forms timer that loads one preview image into the dialog's
            /// picture box.
            /// </summary>
            protected class AsyncPreviewTimer : Timer
            {
                public AsyncPreviewTimer(CRevTagTool.CDialog2 dlg, long category, string tagFamily, string tagName)
                {
                    m_dlg = dlg;
                    m_category = category;
                    m_tagFamily = tagFamily;
                    m_tagName = tagName;
                }

                /// <summary>
                /// Stopping first makes the timer fire only once; setTagPreview already emptied the
                /// picture box before starting it.
                /// </summary>
                protected override void OnTick(EventArgs e)
                {
                    Stop();
                    m_dlg.m_picTag.Image = getPreviewImage(m_dlg.document, m_category, m_tagFamily, m_tagName);
                    GC.KeepAlive(this);
                }

                protected CDialog2 m_dlg;
                protected long m_category;
                protected string m_tagFamily;
                protected string m_tagName;
            }

            // Remember the last open category tab, and the last category tree item
            // selected for each tab page.
            protected class CatTreeViewRecent
            {
                /// <summary>
                /// A new record starts on the All tab with no remembered items.
                /// </summary>
                public CatTreeViewRecent()
                {
                    m_currentDiscipline = Discipline.All;
                    m_currentItems = new Dictionary<Discipline, CTaggableItem>();
                }

                public Discipline discipline
                {
                    get { return m_currentDiscipline; }
                    set { m_currentDiscipline = value; }
                }

                public Dictionary<Discipline, CTaggableItem> items
                {
                    get { return m_currentItems; }
                }

                protected Discipline m_currentDiscipline;
                protected Dictionary<Discipline, CTaggableItem> m_currentItems;
            }

            #endregion

            #region Data fields

            protected Document m_doc;
            protected List<CTaggableItem> m_items;
            /// <summary>
            /// The starting state of the tags-enabled checkbox; the checkbox holds the edited
            /// value.
            /// </summary>
            protected bool m_tagsEnabled;

            protected TabControl m_tabCats;
            protected TreeView m_trvCatsAll;
            protected TreeView m_trvCatsVent;
            protected TreeView m_trvCatsPipe;
            protected TreeView m_trvCatsEle;
            protected TreeView m_trvCatsOther;
            /// <summary>
            /// The tree on the shown tab; handlers and updateControls read its selected node.
            /// </summary>
            protected TreeView m_trvCatsCurrent;
            /// <summary>
            /// When not null, its discipline decides the opening tab instead of the remembered one.
            /// </summary>
            protected TreeView m_trvCatsPreselection;
            protected TagListBox m_lbxTags;
            protected PictureBox m_picTag;
            protected CheckBox m_chkTagsEnabled;
            protected CheckBox m_chkTagOnPlacement;
            protected Button m_btnLoadTag;
            protected Button m_btnUnloadTag;
            protected Button m_btnEditTag;
            protected Button m_btnTag;
            /// <summary>
            /// The pending preview load, or null when none is pending.
            /// </summary>
            protected AsyncPreviewTimer m_AsyncPreviewTimer;
            /// <summary>
            /// The preview currently requested, compared by setTagPreview with each new request.
            /// </summary>
            protected TagPreview m_tagPreview;

            /// <summary>
            /// Keyed by Document and shared by all dialog instances, so the last tab and items
            /// survive between dialogs on the same document.
            /// </summary>
            protected static Dictionary<Document, CatTreeViewRecent> sm_catTreeViewRecent = new Dictionary<Document, CatTreeViewRecent>();

            protected static Font sm_fontBold = null;

            #endregion
        }

        #endregion
    }
}
