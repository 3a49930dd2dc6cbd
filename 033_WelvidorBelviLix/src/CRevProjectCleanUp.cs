/*
 * Deletes every revision other than a freshly created one, and keeps a failure map and an event
 * for callers.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
  internal partial class CRevProjectCleanUp
  {
    private Document m_document;
    private Dictionary<long, string> m_failed;
    private EventArgs m_dmyArgs;

    public event EventHandler itemGeneralized;

    public CRevProjectCleanUp(Document doc)
    {
      m_document = doc;
      m_failed = new Dictionary<long, string>();
      m_dmyArgs = new EventArgs();
    }

    public Dictionary<long, string> failed
    {
      get { return m_failed; }
    }

    public bool deleteAllReversions()
    {
      List<Element> oldRevisions = new List<Element>();
      ElementId newRevisionId = null;

      // The new revision is committed before the old ones are gathered.
      using (Transaction transaction = new Transaction(m_document, "creating new revision in project"))
      {
        transaction.Start();
        // If Create returns null, newRevisionId stays null and every existing revision is
        // collected for deletion.
        Revision revision = Revision.Create(m_document);
        if (revision != null)
          newRevisionId = revision.Id;
        transaction.Commit();

        foreach (ElementId revisionId in Revision.GetAllRevisionIds(m_document))
        {
          Element element = m_document.GetElement(revisionId);
          // Skips the new revision and any id whose element is missing or no longer valid.
          if (revisionId != newRevisionId && element != null && element.IsValidObject)
            oldRevisions.Add(element);
        }

        return deleteElements(oldRevisions);
      }
    }
  }
}
