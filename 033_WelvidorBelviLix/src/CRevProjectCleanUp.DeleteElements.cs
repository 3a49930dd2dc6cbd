using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix
{
  internal partial class CRevProjectCleanUp
  {
    /// <summary>
    /// Deletes the elements in one transaction; an element that can't be deleted is recorded in
    /// failed with the reason. Each element handled raises itemGeneralized. False when any failed.
    /// </summary>
    private bool deleteElements(List<Element> elements)
    {
      bool result = true;
      using (Transaction transaction = new Transaction(m_document, "deleting elements"))
      {
        transaction.Start();
        foreach (Element element in elements)
        {
          try
          {
            m_document.Delete(element.Id);
          }
          catch (Exception e) when (e is ArgumentException || e is Autodesk.Revit.Exceptions.ApplicationException)
          {
            m_failed[ElemId.GetValue(element.Id)] = element.Name + ": " + e.Message;
            result = false;
          }
          itemGeneralized?.Invoke(this, m_dmyArgs);
        }
        transaction.Commit();
      }
      return result;
    }
  }
}
