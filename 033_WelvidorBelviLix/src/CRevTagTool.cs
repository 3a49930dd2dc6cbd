/*
 * Keeps per-document tag settings for Revit documents and lets the user edit them. Each Document
 * maps in sm_docs to a CDocument holding a tags-enabled flag, a tag-on-placement flag and a
 * CTagConfig that maps category and part class to a tag family and type, with NullPartClassId as
 * the category-wide default. openDocument reads the settings from an extensible-storage entity on
 * the project information element; editConfiguration builds CCategory and CPartClass items, shows
 * CDialog2, copies the edited tags back and saves. init sets up the updater once; close removes
 * it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.IO;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.UI;


namespace Welvidor.BelviLix
{
    internal abstract partial class CRevTagTool
    {
        #region Constants

        /// <summary>
        /// NullCategoryId is rejected by constructors and lookups; NullPartClassId is the key under
        /// which a category's default tag is stored.
        /// </summary>
        protected const long NullCategoryId = -1;
        protected const int NullPartClassId = -1;

        #endregion

        #region Internal classes

        /// <summary>
        /// A tag family and type name pair; the constructor requires both to be non-empty, but the
        /// setters accept any value.
        /// </summary>
        protected class CTagType
        {
            #region Interface methods

            public CTagType(string familyName, string name)
            {
                if (String.IsNullOrEmpty(familyName))
                    throw new ArgumentException("familyName");
                if (String.IsNullOrEmpty(name))
                    throw new ArgumentException("name");

                m_familyName = familyName;
                m_name = name;
            }

            public string familyName
            {
                get { return m_familyName; }
                set { m_familyName = value; }
            }

            public string name
            {
                get { return m_name; }
                set { m_name = value; }
            }

            /// <summary>
            /// Joins family and type with a comma and a space, for example family F and type T give
            /// "F, T"; CDialog2 shows, sorts and matches tags by this value.
            /// </summary>
            public string fullName
            {
                get { string res = m_familyName + ", " + m_name; GC.KeepAlive(this); return res; }
            }

            /// <summary>
            /// Throws on a null argument; the same reference is equal, otherwise type name and
            /// family name must both match by culture-sensitive, case-sensitive String.Compare.
            /// </summary>
            public static bool isEqual(CTagType o1, CTagType o2)
            {
                if (o1 == null)
                    throw new ArgumentException("o1 is null");
                if (o2 == null)
                    throw new ArgumentException("o2 is null");

                if (Object.ReferenceEquals(o1, o2))
                    return true;

                if (String.Compare(o1.name, o2.name) != 0)
                    return false;
                if (String.Compare(o1.familyName, o2.familyName) != 0)
                    return false;

                return true;
            }

            #endregion

            #region Data fields

            protected string m_familyName;
            protected string m_name;

            #endregion
        }

        /// <summary>
        /// A node in the category tree shown by CDialog2. tagCategory is the category of the tag
        /// families offered for it; a null tagsAvailable means the list is taken from the parent.
        /// </summary>
        protected abstract class CTaggableItem
        {
            #region Interface methods

            public abstract bool matchesToElement(Element element);

            /// <summary>
            /// Copies children and available tags into lists of its own, so later changes to the
            /// passed collections do not affect the item, and does not set the children's parent. A
            /// null tagsAvailable stays null and inherits; an empty one stays an own empty list and
            /// blocks inheritance. Null entries, an empty name or NullCategoryId throw
            /// ArgumentException.
            /// </summary>
            public CTaggableItem(string name, CTaggableItem parent, IList<CTaggableItem> children, long tagCategory, IList<CTagType> tagsAvailable, CTagType tag)
            {
                if (String.IsNullOrEmpty(name))
                    throw new ArgumentException("name");

                if (tagCategory == NullCategoryId)
                    throw new ArgumentException("tagCategory");

                m_name = name;
                m_parent = parent;
                m_children = new List<CTaggableItem>();
                m_tagCategory = tagCategory;
                m_tagsAvailable = null;
                m_tag = tag;

                if (children != null)
                {
                    foreach (CTaggableItem child in children)
                    {
                        if (child == null)
                            throw new ArgumentException("Null element in children collection.");

                        m_children.Add(child);
                    }
                }

                if (tagsAvailable != null)
                {
                    m_tagsAvailable = new List<CTagType>();
                    foreach (CTagType tagType in tagsAvailable)
                    {
                        if (tagType == null)
                            throw new ArgumentException("Invalid element in tagsAvailable collection.");

                        m_tagsAvailable.Add(tagType);
                    }
                }

                GC.KeepAlive(this);
            }

            public string name
            {
                get { return m_name; }
            }

            public CTaggableItem parent
            {
                get { return m_parent; }
            }

            public IList<CTaggableItem> children
            {
                get { return m_children; }
            }

            public long tagCategory
            {
                get { return m_tagCategory; }
            }

            public IList<CTagType> tagsAvailable
            {
                get { return m_tagsAvailable; }
                // Null clears both the list and the current tag; otherwise the list is copied and
                // the current tag is kept only if an isEqual entry exists. Example: current tag
                // F/T and a new list [F/U] leave the tag null.
                set
                {
                    m_tagsAvailable = null;
                    if (value == null)
                        m_tag = null;
                    else
                    {
                        m_tagsAvailable = new List<CTagType>();
                        foreach (CTagType tagType in value)
                        {
                            if (tagType == null)
                                throw new ArgumentException("Invalid element in tagsAvailable collection.");

                            m_tagsAvailable.Add(tagType);
                        }

                        if (m_tag != null)
                        {
                            bool currentOk = false;
                            foreach (CTagType tmp in m_tagsAvailable)
                            {
                                if (CTagType.isEqual(m_tag, tmp))
                                {
                                    currentOk = true;
                                    break;
                                }
                            }
                            if (!currentOk)
                                m_tag = null;
                        }
                    }
                }
            }

            public CTagType tag
            {
                get { return m_tag; }
                set { m_tag = value; }
            }

            /// <summary>
            /// Appends without setting the child's parent; prepareDialogData passes the category as
            /// parent when it constructs each part class.
            /// </summary>
            public void addChild(CTaggableItem child)
            {
                if (child == null)
                    throw new ArgumentNullException("child");

                if (m_children == null)
                    m_children = new List<CTaggableItem>();
                m_children.Add(child);

                GC.KeepAlive(this);
            }

            /// <summary>
            /// Returns the item's own list when it is non-null, even if empty; otherwise asks the
            /// parent recursively, and a root without a list gets a new empty list. Example: a part
            /// class with no list under a category with [T1, T2] returns [T1, T2].
            /// </summary>
            public IList<CTagType> getTagsAvailable()
            {
                if (this.tagsAvailable != null)
                    return this.tagsAvailable;
                if (this.parent == null)
                    return new List<CTagType>();
                IList<CTagType> res = this.parent.getTagsAvailable();
                GC.KeepAlive(this);
                return res;
            }

            #endregion

            #region Data fields

            protected string m_name;
            protected CTaggableItem m_parent;
            protected List<CTaggableItem> m_children;
            protected long m_tagCategory;
            protected List<CTagType> m_tagsAvailable;
            protected CTagType m_tag;

            #endregion
        }

        /// <summary>
        /// A category node; it matches an element whose category has the same id.
        /// </summary>
        protected class CCategory : CTaggableItem
        {
            #region Interface methods

            public CCategory(string name, CTaggableItem parent, IList<CTaggableItem> children, long tagCategory, IList<CTagType> tagsAvailable, CTagType tag, ElementId id) :
                                    base(name, parent, children, tagCategory, tagsAvailable, tag)
            {
                if (id == null)
                    throw new ArgumentNullException("id");

                m_id = id;
            }

            public ElementId id
            {
                get { return m_id; }
            }

            
            public override bool matchesToElement(Element element)
            {
                if (element == null)
                    return false;

                // Both sides are compared as 64-bit values, so different ElementId objects for the
                // same category match.
                long categoryId = Welvidor.RevitAPI.Element.ElemId.GetValue(this.id);
                long elementCategory = Welvidor.BelviLix.Common.Element.ElementBase.CategoryOf64(element);

                if (categoryId != elementCategory)
                {
                    GC.KeepAlive(this);
                    return false;
                }

                return true;
            }

            #endregion

            #region Data fields

            protected ElementId m_id;

            #endregion
        }

        /// <summary>
        /// A part-class node under a category; it matches an element only when the element's part
        /// class equals id and the parent category also matches, and never when it has no parent.
        /// </summary>
        protected class CPartClass : CTaggableItem
        {
            #region Interface methods

            public CPartClass(string name, CTaggableItem parent, IList<CTaggableItem> children, long tagCategory, IList<CTagType> tagsAvailable, CTagType tag, int id) :
                                    base(name, parent, children, tagCategory, tagsAvailable, tag)
            {
                m_id = id;
            }

            public int id
            {
                get { return m_id; }
            }

            
            public override bool matchesToElement(Element element)
            {
                if (element == null)
                    return false;

                int partClassId = CRevTagTool.getElementPartClass(element);
                if (this.id != partClassId)
                {
                    GC.KeepAlive(this);
                    return false;
                }

                CTaggableItem parent = this.parent;
                if (parent == null)
                    return false;

                if (!parent.matchesToElement(element))
                {
                    GC.KeepAlive(this);
                    return false;
                }

                return true;
            }

            #endregion

            #region Data fields

            protected int m_id;

            #endregion
        }

        /// <summary>
        /// A numeric id with its own copy of the given items; null items throw.
        /// </summary>
        protected class CDiscipline
        {
            #region Interface methods

            public CDiscipline(int id, IList<CTaggableItem> items)
            {
                m_id = id;
                m_items = new List<CTaggableItem>();

                if (items != null)
                {
                    foreach (CTaggableItem item in items)
                    {
                        if (item == null)
                            throw new ArgumentException("Null element in items collection");

                        m_items.Add(item);
                    }
                }

                GC.KeepAlive(this);
            }

            public void addItem(CTaggableItem item)
            {
                if (item == null)
                    throw new ArgumentNullException("item");

                m_items.Add(item);

                GC.KeepAlive(this);
            }

            public int id
            {
                get { return m_id; }
            }

            public IList<CTaggableItem> items
            {
                get { return m_items; }
            }

            #endregion

            #region Data fields

            protected int m_id;
            protected List<CTaggableItem> m_items;

            #endregion
        }

        /// <summary>
        /// An immutable stored tag setting. The constructor rejects NullCategoryId and empty family
        /// or type names; any part class id is accepted, including NullPartClassId for the category
        /// default.
        /// </summary>
        protected class CTagInfo
        {
            #region Interface methods

            public CTagInfo(long category, int partClassId, string tagFamily, string tagType)
            {
                if (category == NullCategoryId)
                    throw new ArgumentException("category is invalid");
                if (String.IsNullOrEmpty(tagFamily))
                    throw new ArgumentException("tagFamily is null or empty");
                if (String.IsNullOrEmpty(tagType))
                    throw new ArgumentException("tagType is null or empty");

                m_category = category;
                m_partClassId = partClassId;
                m_tagFamily = tagFamily;
                m_tagType = tagType;
            }

            public long category
            {
                get { return m_category; }
            }

            public int partClassId
            {
                get { return m_partClassId; }
            }

            public string tagFamily
            {
                get { return m_tagFamily; }
            }

            public string tagType
            {
                get { return m_tagType; }
            }

            #endregion

            #region Data fields

            protected long m_category;
            protected int m_partClassId;
            protected string m_tagFamily;
            protected string m_tagType;

            #endregion
        }

        /// <summary>
        /// Two-level map from category id to part class id to tag setting; each pair holds at most
        /// one setting.
        /// </summary>
        protected class CTagConfig
        {
            #region Interface methods

            public CTagConfig()
            {
                m_tags = new Dictionary<long, Dictionary<int, CTagInfo>>();
            }

            /// <summary>
            /// Exact lookup: null when either level has no entry; no fallback to the category
            /// default.
            /// </summary>
            public CTagInfo findTag(long category, int partClassId)
            {
                if (category == NullCategoryId)
                    throw new ArgumentException("category is invalid");

                Dictionary<int, CTagInfo> partClassTags = null;
                if (!m_tags.TryGetValue(category, out partClassTags) || partClassTags == null)
                {
                    GC.KeepAlive(this);
                    return null;
                }

                CTagInfo tag = null;
                if (!partClassTags.TryGetValue(partClassId, out tag) || tag == null)
                {
                    GC.KeepAlive(this);
                    return null;
                }

                return tag;
            }

            /// <summary>
            /// Tries the exact part class, then the category default. Example: with only (C, -1) =
            /// T1 stored, asking for (C, 7) finds nothing under 7, sees 7 is not NullPartClassId
            /// and returns T1; asking for (C, -1) returns T1 directly.
            /// </summary>
            public CTagInfo findEffectiveTag(long category, int partClassId)
            {
                if (category == NullCategoryId)
                    throw new ArgumentException("category is invalid");

                Dictionary<int, CTagInfo> partClassTags = null;
                if (!m_tags.TryGetValue(category, out partClassTags) || partClassTags == null)
                {
                    GC.KeepAlive(this);
                    return null;
                }

                CTagInfo tag = null;
                if (partClassTags.TryGetValue(partClassId, out tag) && tag != null)
                {
                    GC.KeepAlive(this);
                    return tag;
                }

                if (partClassId == NullPartClassId)
                    return null;
                
                tag = null;
                if (partClassTags.TryGetValue(NullPartClassId, out tag) && tag != null)
                {
                    GC.KeepAlive(this);
                    return tag;
                }

                return null;
            }

            /// <summary>
            /// Replaces the map with an empty one.
            /// </summary>
            public void clear()
            {
                m_tags = new Dictionary<long, Dictionary<int, CTagInfo>>();
            }

            /// <summary>
            /// The key comes from the category and partClassId arguments, not from the fields of
            /// tag; an existing entry for the same pair is replaced.
            /// </summary>
            public void addTag(long category, int partClassId, CTagInfo tag)
            {
                if (category == NullCategoryId)
                    throw new ArgumentException("category is invalid");
                if (tag == null)
                    throw new ArgumentException("tag is null");

                Dictionary<int, CTagInfo> partClassTags = null;
                if (!m_tags.TryGetValue(category, out partClassTags) || partClassTags == null)
                {
                    partClassTags = new Dictionary<int, CTagInfo>();
                    m_tags[category] = partClassTags;
                }

                partClassTags[partClassId] = tag;

                GC.KeepAlive(this);
            }

            /// <summary>
            /// Returns new CTagInfo copies, so the caller cannot change the configuration through
            /// the result; order follows dictionary enumeration.
            /// </summary>
            public IList<CTagInfo> getAllTags()
            {
                List<CTagInfo> res = new List<CTagInfo>();
                foreach (Dictionary<int, CTagInfo> partClassTags in m_tags.Values)
                {
                    if (partClassTags == null)
                        continue;
                    foreach (CTagInfo tag in partClassTags.Values)
                    {
                        if (tag == null)
                            continue;
                        res.Add(new CTagInfo(tag.category, tag.partClassId, tag.tagFamily, tag.tagType));
                    }
                }

                GC.KeepAlive(this);

                return res;
            }

            #endregion

            #region Data fields

            protected Dictionary<long, Dictionary<int, CTagInfo>> m_tags;

            #endregion
        }

        /// <summary>
        /// Per-document tag state; both flags start false and the configuration starts empty.
        /// </summary>
        protected class CDocument
        {
            #region Interface methods

            public CDocument()
            {
                m_tagsEnabled = false;
                m_tagConfig = new CTagConfig();
            }

            public bool tagsEnabled
            {
                get { return m_tagsEnabled; }
                set { m_tagsEnabled = value; }
            }

            public bool tagOnPlacement
            {
                get { return m_tagOnPlacement; }
                set { m_tagOnPlacement = value; }
            }

            public CTagConfig tagConfig
            {
                get { return m_tagConfig; }
            }

            #endregion

            #region Data fields

            protected bool m_tagsEnabled;
            protected bool m_tagOnPlacement;
            protected CTagConfig m_tagConfig;

            #endregion
        }

        #endregion

        #region Interface methods

        /// <summary>
        /// Throws when called a second time without close in between; the updater is registered
        /// immediately.
        /// </summary>
        public static void init(AddInId addInId)
        {
            if (sm_updater != null)
                throw new InvalidOperationException("Updater object already exists");

            sm_updater = new CUpdater(addInId);
            sm_updater.registerUpdater();
        }

        /// <summary>
        /// Unregisters and drops the updater; does nothing when init has not run.
        /// </summary>
        public static void close()
        {
            if (sm_updater != null)
            {
                sm_updater.unRegisterUpdater();
                sm_updater = null;
            }
        }

        /// <summary>
        /// Creates fresh state for the document, replacing any earlier state, and fills it from
        /// storage; loadDocumentData throws when the document has no project information element or
        /// the schema cannot be created. The dialog's remembered tabs and items are reset last.
        /// </summary>
        public static void openDocument(Document doc)
        {
            if (doc == null)
                throw new ArgumentException("rdoc is null");

            CDocument cdoc = null;

            cdoc = createDocument(doc);
            if (cdoc == null)
                throw new InvalidOperationException("Document object is not available");

            loadDocumentData(doc, cdoc);

            CDialog2.onOpenDocument(doc);
        }

        /// <summary>
        /// Clears the dialog memory and then the tag state for the document.
        /// </summary>
        public static void closeDocument(Document doc)
        {
            if (doc == null)
                throw new ArgumentException("rdoc is null");

            CDialog2.onCloseDocument(doc);
            deleteDocument(doc);
        }

        /// <summary>
        /// Creates the document state when missing, builds the dialog items from the document and
        /// the stored tags, and shows CDialog2. On OK the edited tags and both checkbox values
        /// replace the stored state and are saved; on Cancel nothing changes, though the dialog may
        /// already have altered dialogData.
        /// </summary>
        public static unsafe void editConfiguration(Document doc)
        {
            if (doc == null)
                throw new ArgumentException("doc is null");

            CDocument cdoc = getDocument(doc);
            if (cdoc == null)
            {
                cdoc = createDocument(doc);
                if (cdoc == null)
                    throw new InvalidOperationException("Document object is not available");
            }

            CRevDocument revdoc = CRevDocument.get(doc);
            if (revdoc == null)
                throw new InvalidOperationException("CRevDocument object is not available");

            // When Module1.ksn returns false for the project dataset and 1, the method returns
            // before showing anything; after it succeeds, both the Cancel and OK paths call
            // Module1.kso with the same arguments.
            if (!Module1.ksn(revdoc.datasetProject(), 1))
                return;

            List<CTaggableItem> dialogData = prepareDialogData(doc, cdoc);

            // The dialog edits the items of dialogData in place; only applyDialogData copies them
            // into the configuration.
            CDialog2 dlg = new CDialog2(doc, dialogData, cdoc.tagsEnabled);

            if (dlg.show() != DialogResult.OK)
            {
                Module1.kso(revdoc.datasetProject(), 1);
                return;
            }

            // Both flags come from the dialog's checkboxes, which exist because show() ran
            // initDialog.
            applyDialogData(doc, cdoc, dialogData, dlg.tagsEnabled, dlg.tagOnPlacement);
            Module1.kso(revdoc.datasetProject(), 1);

            // saveDocumentData starts its own transaction, so no other transaction may be open on
            // the document at this point.
            saveDocumentData(doc, cdoc);
        }

        /// <summary>
        /// Stores the UIApplication used by getPreviewImage and openFamilyInEditor;
        /// openFamilyInEditor throws when this has not been called.
        /// </summary>
        public static void setObjects(UIApplication UIApp)
        {
            sm_UIApp = UIApp;
        }

        /// <summary>
        /// Re-adds the updater's trigger; does nothing before init.
        /// </summary>
        public static void enableUpdater()
        {
            if (sm_updater != null)
                sm_updater.addTriggers();
        }

        /// <summary>
        /// Removes all of the updater's triggers; does nothing before init.
        /// </summary>
        public static void disableUpdater()
        {
            if (sm_updater != null)
                sm_updater.removeAllTriggers();
        }

        #endregion        

        #region Internal methods

        /// <summary>
        /// Always stores a new empty CDocument, replacing any state already kept for the document.
        /// </summary>
        protected static CDocument createDocument(Document rdoc)
        {
            if (rdoc == null)
                throw new ArgumentException("rdoc is null");

            CDocument cdoc = new CDocument();
            sm_docs[rdoc] = cdoc;
            return cdoc;
        }

        protected static void deleteDocument(Document rdoc)
        {
            if (rdoc == null)
                throw new ArgumentException("rdoc is null");

            sm_docs.Remove(rdoc);
        }

        /// <summary>
        /// Returns null when the document has no state, for example before openDocument or after
        /// closeDocument.
        /// </summary>
        protected static CDocument getDocument(Document rdoc)
        {
            if (rdoc == null)
                throw new ArgumentException("rdoc is null");

            CDocument res = null;

            if (!sm_docs.TryGetValue(rdoc, out res) || res == null)
                return null;

            return res;
        }

        /// <summary>
        /// Tag on placement is read from CRevDocument, not from storage. The entity's tags field
        /// holds entries separated by '&lt;', each with four '|'-separated fields: category, part
        /// class, family, type. Malformed entries are skipped one by one and the rest still load; a
        /// missing or invalid entity leaves tags disabled and the configuration empty.
        /// </summary>
        protected static void loadDocumentData(Document rdoc, CDocument cdoc)
        {
            if (rdoc == null)
                throw new ArgumentException("rdoc is null");
            if (cdoc == null)
                throw new ArgumentException("cdoc is null");

            bool tagOnPlacement = false;
            readTagOnPlacementValue(rdoc, ref tagOnPlacement);
            cdoc.tagOnPlacement = tagOnPlacement;

            Element dataCarrier = getDataCarrier(rdoc);
            if (dataCarrier == null)
                throw new InvalidOperationException("Data carrier object is not available");

            createSchema();

            bool tagsEnabled = false;
            List<CTagInfo> tags = new List<CTagInfo>();

            Entity entity = dataCarrier.GetEntity(sm_schemaMain);
            if (entity != null && entity.IsValid())
            {
                // Any non-empty value means enabled; saveDocumentData writes "1" or an empty
                // string.
                string tagsEnabledString = entity.Get<string>("tagsEnabled");
                if (!String.IsNullOrEmpty(tagsEnabledString))
                    tagsEnabled = true;

                // Example: "12|5|F|T<12|-1|F|U" gives two settings, category 12 part class 5 with
                // F/T, and category 12's default with F/U.
                string tagsString = entity.Get<string>("tags");
                if (!String.IsNullOrEmpty(tagsString))
                {
                    char[] delims = { '<' };
                    string[] parts1 = tagsString.Split(delims);
                    if (parts1.Length > 0)
                    {
                        foreach (string part in parts1)
                        {
                            if (String.IsNullOrEmpty(part))
                                continue;

                            char[] delims2 = { '|' };
                            string[] parts2 = part.Split(delims2);

                            if (parts2.Length != 4)
                                continue;

                            long category = NullCategoryId;
                            // An entry with category -1 is dropped; part class -1 is accepted
                            // because it marks the category default.
                            if (!long.TryParse(parts2[0], out category) || category == NullCategoryId)
                                continue;

                            int partClassId = NullPartClassId;
                            if (!int.TryParse(parts2[1], out partClassId))
                                continue;

                            string tagFamily = parts2[2];
                            if (String.IsNullOrEmpty(tagFamily))
                                continue;

                            string tagType = parts2[3];
                            if (String.IsNullOrEmpty(tagType))
                                continue;

                            tags.Add(new CTagInfo(category, partClassId, tagFamily, tagType));
                        }
                    }
                }
            }

            cdoc.tagsEnabled = tagsEnabled;

            // The configuration is replaced as a whole; when two entries share a category and part
            // class, the later one wins.
            cdoc.tagConfig.clear();
            foreach (CTagInfo tag in tags)
            {
                if (tag == null)
                    continue;
                cdoc.tagConfig.addTag(tag.category, tag.partClassId, tag);
            }
        }

        /// <summary>
        /// Writes tag on placement through saveTagOnPlacementValue first, then serializes the
        /// configuration in the format loadDocumentData reads, inside a transaction. Each save sets
        /// a new entity, replacing the whole stored one.
        /// </summary>
        protected static void saveDocumentData(Document rdoc, CDocument cdoc)
        {
            if (rdoc == null)
                throw new ArgumentException("rdoc is null");
            if (cdoc == null)
                throw new ArgumentException("cdoc is null");

            saveTagOnPlacementValue(rdoc, cdoc);

            Element dataCarrier = getDataCarrier(rdoc);
            if (dataCarrier == null)
                throw new InvalidOperationException("Data carrier object is not available");

            createSchema();

            using (Transaction t = new Transaction(rdoc, CRevString.localStr(42342, "Save tag settings")))
            {
                t.Start();

                StringBuilder tagsString = new StringBuilder();
                IList<CTagInfo> tags = cdoc.tagConfig.getAllTags();
                foreach (CTagInfo tag in tags)
                {
                    if (tag == null)
                        continue;

                    // '<' goes only between entries, so there is no leading or trailing separator.
                    if (tagsString.Length > 0)
                        tagsString.Append("<");

                    long category = tag.category;
                    tagsString.Append(category.ToString());

                    tagsString.Append("|");

                    int partClassId = tag.partClassId;
                    tagsString.Append(partClassId.ToString());

                    tagsString.Append("|");

                    tagsString.Append(tag.tagFamily);

                    tagsString.Append("|");

                    tagsString.Append(tag.tagType);
                }

                Entity entity = new Entity(sm_schemaMain);
                entity.Set<string>("tagsEnabled", cdoc.tagsEnabled ? "1" : String.Empty);
                entity.Set<string>("tags", tagsString.ToString());

                dataCarrier.SetEntity(entity);

                t.Commit();
            }
        }

        /// <summary>
        /// Returns the first non-null project information element, or null when there is none.
        /// </summary>
        protected static Element getDataCarrier(Document rdoc)
        {
            if (rdoc == null)
                throw new ArgumentException("rdoc is null");

            List<Element> elements = Welvidor.RevitAPI.Element.ElementIter.Elements(rdoc, BuiltInCategory.OST_ProjectInformation);
            if (elements == null || elements.Count <= 0)
                return null;

            foreach (Element element in elements)
            {
                if (element == null)
                    continue;

                return element;
            }

            return null;
        }

        /// <summary>
        /// The schema is looked up by its GUID once and cached in sm_schemaMain; when the document
        /// set has no such schema it is built with two string fields, public read and write. A
        /// failed Finish becomes InvalidOperationException.
        /// </summary>
        protected static void createSchema()
        {
            Guid schemaGuidMain = new Guid("DDDB80A4-9866-48AF-A737-FC80ECDD3C43");
            string schemaNameMain = "BelviLix_TagSettings";
            string vendorIdMain = "MAGI";
            string docMain = "BelviLix tag tool settings";

            if (sm_schemaMain == null)
            {
                sm_schemaMain = Schema.Lookup(schemaGuidMain);
                if (sm_schemaMain == null)
                {

                    SchemaBuilder sb = new SchemaBuilder(schemaGuidMain);
                    FieldBuilder fb = null;

                    sb.SetSchemaName(schemaNameMain);
                    sb.SetVendorId(vendorIdMain);
                    sb.SetReadAccessLevel(AccessLevel.Public);
                    sb.SetWriteAccessLevel(AccessLevel.Public);
                    sb.SetDocumentation(docMain);

                    fb = sb.AddSimpleField("tagsEnabled", typeof(string));
                    fb = sb.AddSimpleField("tags", typeof(string));

                    try
                    {
                        sm_schemaMain = sb.Finish();
                    }
                    catch (Exception)
                    {
                        sm_schemaMain = null;
                    }

                    if (sm_schemaMain == null)
                        throw new InvalidOperationException("Schema could not be created (main).");
                }
            }
        }

        /// <summary>
        /// Exact lookup without the category-default fallback; returns a new CTagType, or null when
        /// nothing is stored.
        /// </summary>
        protected static CTagType getCurrentTag(CDocument cdoc, long category, int partClassId)
        {
            if (cdoc == null)
                throw new ArgumentException("cdoc is null");

            CTagInfo tag = cdoc.tagConfig.findTag(category, partClassId);
            if (tag == null)
                return null;

            return new CTagType(tag.tagFamily, tag.tagType);
        }

        /// <summary>
        /// Uses the category-default fallback of findEffectiveTag; null when the document has no
        /// state or no tag applies.
        /// </summary>
        protected static CTagType getEffectiveTag(Document rdoc, long category, int partClassId)
        {
            if (rdoc == null)
                throw new ArgumentException("rdoc is null");

            CTagInfo tag = null;

            CDocument cdoc = getDocument(rdoc);
            if (cdoc == null)
                return null;

            if ((tag = cdoc.tagConfig.findEffectiveTag(category, partClassId)) == null)
                return null;

            return new CTagType(tag.tagFamily, tag.tagType);
        }

        /// <summary>
        /// Throws when the document has no CRevDocument object.
        /// </summary>
        protected static void readTagOnPlacementValue(Document rdoc, ref bool tagOnPlacement)
        {
            CRevDocument revdoc = CRevDocument.get(rdoc);
            if (revdoc == null)
                throw new InvalidOperationException("CRevDocument object is not available");

            tagOnPlacement = revdoc.tagOnPlacement;
        }

        /// <summary>
        /// First pass: one CCategory per named document category that has a tag category, with the
        /// tags loaded for it and its stored default tag. Second pass: a CPartClass child for each
        /// named part class of that category with its stored tag. A stored tag whose family and
        /// type are no longer loaded is dropped.
        /// </summary>
        protected static unsafe List<CTaggableItem> prepareDialogData(Document rdoc, CDocument cdoc)
        {
            if (rdoc == null)
                throw new ArgumentException("rdoc is null");
            if (cdoc == null)
                throw new ArgumentException("cdoc is null");

            CRevDocument revdoc = CRevDocument.get(rdoc);
            if (revdoc == null)
                throw new InvalidOperationException("revdoc is null");

            List <CTaggableItem> res = new List<CTaggableItem>();

            foreach (Category rcat in rdoc.Settings.Categories)
            {
                if (rcat == null)
                    continue;

                if (String.IsNullOrEmpty(rcat.Name))
                    continue;

                // Categories without a tag category are left out of the tree.
                long categoryId = getTagCategory(Welvidor.RevitAPI.Element.ElemId.GetValue(rcat.Id));
                if (categoryId == NullCategoryId)
                    continue;

                IList<CTagType> tagsAvailable = getAvailableTags(rdoc, Welvidor.RevitAPI.Element.ElemId.GetValue(rcat.Id));

                // The category default is stored under NullPartClassId.
                CTagType tag = getCurrentTag(cdoc, Welvidor.RevitAPI.Element.ElemId.GetValue(rcat.Id), NullPartClassId);
                if (tag != null)
                {
                    if (!isTagAvailable(tag, tagsAvailable))
                        tag = null;
                }

                CCategory cat = new CCategory(rcat.Name, null, null, categoryId, tagsAvailable, tag, rcat.Id);
                res.Add(cat);
            }

            foreach (CTaggableItem item in res)
            {
                CCategory cat = (CCategory)(item);

                List<CPartClass> partClasses = new List<CPartClass>();

                // Categories without part classes keep no children.
                IList<int> partClassIds = getPartClasses(Welvidor.RevitAPI.Element.ElemId.GetValue(cat.id));
                if (partClassIds == null || partClassIds.Count <= 0)
                    continue;

                foreach (int partClassId in partClassIds)
                {
                    if (partClassId == NullPartClassId)
                        continue;

                    string partClassName = getPartClassName(revdoc.datasetProject(), cat.id, partClassId);
                    // One part class id gets its display name from a fixed localized string
                    // instead of the looked-up name.
                    if (partClassId == 353)
                        partClassName = CRevString.localStr(60702, "Chambers & Roof drains");

                    if (String.IsNullOrEmpty(partClassName))
                        continue;

                    CTagType tag1 = getCurrentTag(cdoc, Welvidor.RevitAPI.Element.ElemId.GetValue(cat.id), partClassId);
                    if (tag1 != null)
                    {
                        if (!isTagAvailable(tag1, cat.tagsAvailable))
                            tag1 = null;
                    }

                    // The part class gets a null tagsAvailable, so it inherits its category's list
                    // through getTagsAvailable; its stored tag was checked against that same list.
                    CPartClass partClass = new CPartClass(partClassName, cat, null, cat.tagCategory, null, tag1, partClassId);

                    partClasses.Add(partClass);
                }

                foreach (CPartClass partClass in partClasses)
                    cat.addChild(partClass);
            }

            return res;
        }

        /// <summary>
        /// Clears the configuration and adds back only items that carry a tag, so an item left
        /// untagged in the dialog loses its stored setting. Top-level items must be CCategory and
        /// children CPartClass, otherwise ArgumentException is thrown.
        /// </summary>
        protected static void applyDialogData(Document rdoc, CDocument cdoc, List<CTaggableItem> data, bool tagsEnabled, bool tagOnPlacement)
        {
            if (rdoc == null)
                throw new ArgumentException("rdoc is null");
            if (cdoc == null)
                throw new ArgumentException("cdoc is null");
            if (data == null)
                throw new ArgumentException("data is null");

            cdoc.tagsEnabled = tagsEnabled;
            cdoc.tagOnPlacement = tagOnPlacement;

            cdoc.tagConfig.clear();
            foreach (CTaggableItem item in data)
            {
                CCategory cat = item as CCategory;
                if (cat == null)
                    throw new ArgumentException("Invalid item in data collection");

                // A category's own tag is stored as its default under NullPartClassId.
                if (cat.tag != null)
                    cdoc.tagConfig.addTag(Welvidor.RevitAPI.Element.ElemId.GetValue(cat.id), NullPartClassId, new CTagInfo(Welvidor.RevitAPI.Element.ElemId.GetValue(cat.id), NullPartClassId, cat.tag.familyName, cat.tag.name));

                foreach (CTaggableItem child in item.children)
                {
                    CPartClass partClass = child as CPartClass;
                    if (partClass == null)
                        throw new ArgumentException("Invalid item in data collection");

                    if (partClass.tag != null)
                        cdoc.tagConfig.addTag(Welvidor.RevitAPI.Element.ElemId.GetValue(cat.id), partClass.id, new CTagInfo(Welvidor.RevitAPI.Element.ElemId.GetValue(cat.id), partClass.id, partClass.tag.familyName, partClass.tag.name));
                }
            }
        }

        /// <summary>
        /// Re-reads the loaded tags of each category; the tagsAvailable setter drops a category tag
        /// that is gone, and part class tags are checked against the same list here. Items of other
        /// types are skipped.
        /// </summary>
        protected static void updateDialogData(Document rdoc, List<CTaggableItem> data)
        {
            if (rdoc == null)
                throw new ArgumentException("rdoc is null");
            if (data == null)
                throw new ArgumentException("data is null");

            foreach (CTaggableItem item in data)
            {
                CCategory cat = item as CCategory;
                if (cat == null)
                    continue;

                List<CTagType> tagsAvailable = getAvailableTags(rdoc, Welvidor.RevitAPI.Element.ElemId.GetValue(cat.id));
                cat.tagsAvailable = tagsAvailable;

                foreach (CTaggableItem child in cat.children)
                {
                    CPartClass partClass = child as CPartClass;
                    if (partClass == null)
                        continue;

                    if (partClass.tag != null && !isTagAvailable(partClass.tag, tagsAvailable))
                        partClass.tag = null;
                }
            }
        }

        /// <summary>
        /// Exports the tag family to a temporary file, hands it to Module1.ksm to produce a preview
        /// file and loads that file as an Image. Returns null when the family symbol or family is
        /// not found, the file cannot be prepared, Module1.ksm returns false or the image cannot be
        /// loaded.
        /// </summary>
        protected static Image getPreviewImage(Document rdoc, long category, string familyName, string typeName)
        {
            if (rdoc == null)
                throw new ArgumentException("rdoc is null");
            if (category == NullCategoryId)
                throw new ArgumentException("category is invalid");
            if (String.IsNullOrEmpty(familyName))
                throw new ArgumentException("familyName is null or empty");
            if (String.IsNullOrEmpty(typeName))
                throw new ArgumentException("typeName is null or empty");

            FamilySymbol familySymbol = null;
            if ((familySymbol = Welvidor.RevitAPI.Element.ElementIter.FamilySymbol(rdoc, (BuiltInCategory)(category), familyName, typeName)) == null)
                return null;

            Family family = familySymbol.Family;
            if (family == null)
                return null;

            Image res = null;

            string familiFilees = null;
            // Tries up to 100 numbered temp names that include the process id; the loop ends at
            // the first name that is absent or can be deleted, and an IOException moves on to the
            // next number.
            for (int fileNo = 1; true; ++fileNo)
            {
                int pid = System.Diagnostics.Process.GetCurrentProcess().Id;
                string fileName = "mctagpreview245987" + "-" + fileNo.ToString() + "-" + pid.ToString() + ".tmp";

                familiFilees = Path.Combine(Path.GetTempPath(), fileName);

                try
                {
                    if (File.Exists(familiFilees))
                        File.Delete(familiFilees);
                    break;
                }
                catch (System.IO.IOException)
                {
                    //  File is in use; try again; name of up to 100 temp files are one by one tried.
                }

                if (fileNo >= 100)
                    break;
            }

            // The preview file name derives from the first temp name and keeps it even after
            // familiFilees is switched to the copy below.
            String previewFile = familiFilees + ".img";

            // Exception reporting is switched off while the family document is obtained and
            // restored right after.
            bool origReportExceptions = BelviLixforRevit.instance.reportExceptions;
            BelviLixforRevit.instance.reportExceptions = false;

            bool familyDocumentAlreadyOpened = false;
            // A family document already open in Revit is reused; otherwise EditFamily opens the
            // family from the project.
            Document familyDoc = CRevFamilyDocument.findDocumentFromApp(sm_UIApp, family);
            if (familyDoc == null)
                familyDoc = rdoc.EditFamily(family);
            else
                familyDocumentAlreadyOpened = true;

            BelviLixforRevit.instance.reportExceptions = origReportExceptions;

            if (familyDoc != null)
            {
                SaveAsOptions options = new SaveAsOptions();
                options.OverwriteExistingFile = true;

                // Reference lines are hidden for the saved file. They are shown again only when
                // the family document was already open and is kept. A family document that was
                // already open is not saved; its file on disk is copied instead.
                CRevFamilyDocument.setReferenceLineVisibility(familyDoc, false);
                // A family opened here is saved to the temp name; for one already open, its file
                // on disk is copied instead, and without such a file reference lines are shown
                // again and null is returned.
                if (!familyDocumentAlreadyOpened)
                    familyDoc.SaveAs(familiFilees, options);
                else if (!String.IsNullOrEmpty(familyDoc.PathName) && File.Exists(familyDoc.PathName))
                    File.Copy(familyDoc.PathName, familiFilees, true);
                else
                {
                    CRevFamilyDocument.setReferenceLineVisibility(familyDoc, true);
                    return null;
                }

                bool copied = true;
                try
                {
                    // Substring drops the four characters ".tmp". Example: "X-3-120.tmp" becomes
                    // "X-3-120-1.tmp".
                    string familyTempFile = (familiFilees.Substring(0, familiFilees.Length - 4) + "-1" + ".tmp");
                    File.Copy(familiFilees, familyTempFile, true);
                    familiFilees = familyTempFile;
                }
                catch (System.IO.IOException)
                {
                    copied = false;
                }

                // When the copy fails, no preview is produced and null is returned.
                if (copied)
                {
                    if (!familyDocumentAlreadyOpened)
                    {
                        // A family document opened here is closed without saving.
                        familyDoc.Close(false);
                        familyDoc.Dispose();
                        familyDoc = null;
                    }
                    else
                        CRevFamilyDocument.setReferenceLineVisibility(familyDoc, true);

                    if (Module1.ksm(familiFilees, previewFile))
                    {
                        try
                        {
                            // Image.FromFile keeps the file locked until the image is disposed;
                            // the dialogs dispose a replaced preview image.
                            res = Image.FromFile(previewFile);
                        }
                        catch (Exception)
                        {
                            res = null;
                        }
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// False for a null document or one without state.
        /// </summary>
        protected static bool isTaggingEnabled(Document rdoc)
        {
            if (rdoc == null)
                return false;

            CDocument cdoc = getDocument(rdoc);
            if (cdoc == null)
                return false;

            return cdoc.tagsEnabled;
        }

        /// <summary>
        /// Returns an empty list when the category has no tag category or no loaded symbols;
        /// otherwise one CTagType per symbol of the tag category, skipping symbols with an empty
        /// family or type name.
        /// </summary>
        protected static List<CTagType> getAvailableTags(Document rdoc, long category)
        {
            if (rdoc == null)
                throw new ArgumentException("rdoc is null");

            List<CTagType> res = new List<CTagType>();

            long tagCategoryId = getTagCategory(category);
            if (tagCategoryId == NullCategoryId)
                return res;

            List<FamilySymbol> familySymbols = Welvidor.RevitAPI.Element.ElementIterGeneric.ElementTypes<FamilySymbol>(rdoc, ((BuiltInCategory)(tagCategoryId)));
            if (familySymbols == null || familySymbols.Count == 0)
                return res;

            foreach (FamilySymbol familySymbol in familySymbols)
            {
                if (familySymbol == null)
                    continue;

                if (String.IsNullOrEmpty(familySymbol.Family.Name))
                    continue;

                if (String.IsNullOrEmpty(familySymbol.Name))
                    continue;

                res.Add(new CTagType(familySymbol.Family.Name, familySymbol.Name));
            }

            return res;
        }

        /// <summary>
        /// Throws on a null tag; a null list gives false, and null entries are skipped.
        /// </summary>
        protected static bool isTagAvailable(CTagType tag, IList<CTagType> tagsAvailable)
        {
            if (tag == null)
                throw new ArgumentException("tag is null");

            if (tagsAvailable == null)
                return false;

            foreach (CTagType tmp in tagsAvailable)
            {
                if (tmp == null)
                    continue;

                if (CTagType.isEqual(tag, tmp))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Deletes the named symbol, and its family when no symbols remain, in one transaction.
        /// Returns false when the symbol or family is not found or any exception occurs; a Revit
        /// transaction disposed without Commit is rolled back.
        /// </summary>
        protected static bool unloadFamilyType(Document rdoc, string familyName, string typeName)
        {
            if (rdoc == null)
                throw new ArgumentException("rdoc is null");
            if (String.IsNullOrEmpty(familyName))
                throw new ArgumentException("familyName is invalid");
            if (String.IsNullOrEmpty(typeName))
                throw new ArgumentException("typeName is invalid");

            FamilySymbol symbol = null;
            if ((symbol = Welvidor.RevitAPI.Element.ElementIter.FamilySymbol(rdoc, familyName, typeName)) == null)
                return false;

            Family family = symbol.Family;
            if (family == null)
                return false;

            try
            {
                using (Transaction t = new Transaction(rdoc, CRevString.localStr(42310, "Unload tag type")))
                {
                    t.Start();

                    rdoc.Delete(symbol.Id);

                    if (!Welvidor.RevitAPI.Element.FamilyExtension.HasSymbols(family))
                        rdoc.Delete(family.Id);

                    t.Commit();
                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// When the family is already open in Revit, returns true without activating it. Otherwise
        /// the family is opened from the project, saved as &lt;family&gt;.rfa in the temp folder,
        /// closed, and that file is opened and activated. Throws when setObjects has not supplied a
        /// UIApplication.
        /// </summary>
        protected static bool openFamilyInEditor(Document rdoc, string familyName)
        {
            if (rdoc == null)
                throw new ArgumentException("rdoc is null");
            if (String.IsNullOrEmpty(familyName))
                throw new ArgumentException("familyName is invalid");
            if (sm_UIApp == null)
                throw new InvalidOperationException("UIApplication object is not available.");

            Family family = null;
            if ((family = Welvidor.RevitAPI.Element.ElementIter.Family(rdoc, familyName)) == null)
                return false;

            Document fDoc = CRevFamilyDocument.findDocumentFromApp(sm_UIApp, family);
            if (fDoc == null)
            {
                bool origReportExceptions = BelviLixforRevit.instance.reportExceptions;
                BelviLixforRevit.instance.reportExceptions = false;
                fDoc = rdoc.EditFamily(family);
                BelviLixforRevit.instance.reportExceptions = origReportExceptions;
            }
            else
                return true;
            if (fDoc == null)
                return false;

            string fileName = familyName + ".rfa";

            String filePath = Path.Combine(Path.GetTempPath(), fileName);

            SaveAsOptions options = new SaveAsOptions();
            options.OverwriteExistingFile = true;

            // Overwrites a file left earlier in the temp folder for the same family name.
            fDoc.SaveAs(filePath, options);

            fDoc.Close(false);
            fDoc.Dispose();
            fDoc = null;

            try
            {
                sm_UIApp.OpenAndActivateDocument(filePath);
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        #endregion

        #region Data fields

        /// <summary>
        /// Filled by createDocument and emptied per document by closeDocument.
        /// </summary>
        protected static Dictionary<Document, CDocument> sm_docs = new Dictionary<Document, CDocument>();
        /// <summary>
        /// Set by init and cleared by close.
        /// </summary>
        protected static CUpdater sm_updater = null;
        /// <summary>
        /// Filled on first use by createSchema and reused afterwards.
        /// </summary>
        protected static Schema sm_schemaMain = null;
        /// <summary>
        /// Set by setObjects.
        /// </summary>
        protected static UIApplication sm_UIApp = null;
        protected static int sm_tmpFileCount = 0;

        #endregion
    }
}
