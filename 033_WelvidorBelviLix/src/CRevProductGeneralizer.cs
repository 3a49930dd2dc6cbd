using System;
using Autodesk.Revit;
using Autodesk.Revit.UI;
using Welvidor;

using Autodesk.Revit.DB;
using Welvidor.RevitCommonUtils;
using System.Resources;
using System.Windows;

using Welvidor.BelviLix.Interfaces;
using System.Collections.Generic;
using Autodesk.Revit.DB.Structure;
using System.Runtime.CompilerServices;

namespace Welvidor.BelviLix
{
  /// <summary>
  /// Class which generalize products.
  /// </summary>
  class CRevProductGeneralizer : IRevProgressible
  {
    /// <summary>
    /// List of categories which products are created and assigned to.
    /// </summary>
    private List<BuiltInCategory> m_cats;

    /// <summary>
    /// Revit document
    /// </summary>
    private Document m_doc;

    /// <summary>
    /// Progress sttus new aregs.
    /// </summary>
    private CRevProgressEventArgs m_progressArgs;

    /// <summary>
    /// List of error messages, if some errors occur when removing the product hash codes
    /// </summary>
    private readonly List<string> m_errors;

    /// <summary>
    /// Progress step event is raised.
    /// </summary>
    public virtual event EventHandler<CRevProgressEventArgs> progressStepped;

    /// <summary>
    /// Progress Event is raised.
    /// </summary>
    public virtual event EventHandler<CRevProgressEventArgs> progressEnded;

    /// <summary>
    /// Progress event is raised.
    /// </summary>
    public virtual event EventHandler<CRevProgressEventArgs> progressStarted;

    /// <summary>
    /// Progress event is raised.
    /// </summary>
    public virtual event EventHandler<CRevProgressEventArgs> progressReset;

    /// <summary>
    /// An object for generalizing products.
    /// </summary>
    /// <param name="doc">The document.</param>
    /// <param name="cats">The categories.</param>
    public CRevProductGeneralizer(Document doc, List<Autodesk.Revit.DB.BuiltInCategory> cats)
    {
      // The list is kept by reference, so later changes by the caller affect which categories are
      // processed.
      m_cats = cats;
      m_doc = doc;
      // Errors are collected across all categories for one generalizer run.
      m_errors = new List<string>();
    }

    /// <summary>
    /// Store the occurred errors.
    /// </summary>
    /// <param name="prCat">The product category.</param>
    private void storeErrors(CRevBaseProductCategory prCat)
    {
      // A category with no failures may leave failed null, so it is checked before enumerating.
      if (prCat.failed != null)
      {
        foreach (KeyValuePair<long, string> err in prCat.failed)
        {
          // The same message can come from many elements, so it is recorded only once. The element
          // ids in the keys are dropped.
          if (!m_errors.Contains(err.Value))
          {
            m_errors.Add(err.Value);
          }
        }
      }
      GC.KeepAlive(this);
    }
  }
}
