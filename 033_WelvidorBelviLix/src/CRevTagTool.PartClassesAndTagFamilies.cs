/*
 * Static helpers and dialog handlers for the tag tool's part classes and tag families. They
 * collect the part classes present in the active document, name a part class, and store the
 * tag-on-placement choice on the document's CRevDocument. The handlers let the user load, unload
 * or edit tag families. Loading runs inside its own Revit transaction. Unloading and editing act
 * on the tag selected in m_lbxTags, and a successful unload refreshes the dialog data before the
 * controls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Element;

namespace Welvidor.BelviLix
{
    internal abstract partial class CRevTagTool
    {
        /// <summary>The part classes of the category's elements in the active document, smallest first.</summary>
        protected static IList<int> getPartClasses(long category)
        {
            Document rdoc = sm_UIApp?.ActiveUIDocument?.Document;
            // With no UI application, active UI document or document, an empty list is returned
            // instead of an exception.
            if (rdoc == null)
                return new List<int>();
            // Only element instances are counted, not types. NullPartClassId is dropped, repeats
            // removed and the rest sorted ascending, e.g. part classes 5, 3, 5 and null give [3,
            // 5].
            return new FilteredElementCollector(rdoc).OfCategory((BuiltInCategory)category).WhereElementIsNotElementType()
                .Select(getElementPartClass).Where(p => p != NullPartClassId).Distinct().OrderBy(p => p).ToList();
        }

        /// <summary>The name of the part class; the dataset project names none of its own here.</summary>
        protected static unsafe string getPartClassName(CMrvProject* project, ElementId category, int partClassId)
        {
            return CRevUtil.getPartClassName(partClassId);
        }

        /// <summary>Keeps the tag-on-placement choice on the document, where readTagOnPlacementValue reads it.</summary>
        protected static void saveTagOnPlacementValue(Document rdoc, CDocument cdoc)
        {
            CRevDocument revdoc = CRevDocument.get(rdoc);
            // Throws rather than quietly losing the choice when the document has no CRevDocument.
            if (revdoc == null)
                throw new InvalidOperationException("CRevDocument object is not available");

            revdoc.tagOnPlacement = cdoc.tagOnPlacement;
        }

        protected partial class CDialog2
        {
            /// <summary>The user picks a tag family file; it is loaded into the document. False when none is loaded.</summary>
            protected bool loadFamily(Document rdoc)
            {
                using (OpenFileDialog dlg = new OpenFileDialog())
                {
                    dlg.Filter = CRevString.localStr(42334, "Family files") + " (*.rfa)|*.rfa";
                    // A cancelled dialog returns false before any transaction is opened, so the
                    // document is untouched.
                    if (dlg.ShowDialog(this) != DialogResult.OK)
                        return false;

                    // LoadFamily must run inside an open transaction; the transaction name is the
                    // localized text shown for the change.
                    using (Transaction transaction = new Transaction(rdoc, CRevString.localStr(42328, "Load new tag")))
                    {
                        transaction.Start();
                        // When LoadFamily reports no family loaded, the transaction is rolled back
                        // so nothing of the attempt remains.
                        if (!rdoc.LoadFamily(dlg.FileName, out Family family))
                        {
                            transaction.RollBack();
                            return false;
                        }
                        transaction.Commit();
                        return true;
                    }
                }
            }

            protected void OnUnloadTag(object sender, EventArgs e)
            {
                CTagType tagType = m_lbxTags.SelectedItem as CTagType;
                // Nothing is refreshed when no tag is selected or the unload fails.
                if (tagType == null || !unloadFamilyType(document, tagType.familyName, tagType.name))
                    return;

                // The dialog data is rebuilt before updateControls so the controls reflect the
                // list without the unloaded type.
                updateDialogData(document, data);
                updateControls();
            }

            protected void OnEditTag(object sender, EventArgs e)
            {
                CTagType tagType = m_lbxTags.SelectedItem as CTagType;
                // The editor is opened by family name, so every type of that family leads to the
                // same family.
                if (tagType != null)
                    openFamilyInEditor(document, tagType.familyName);
            }
        }
    }
}
