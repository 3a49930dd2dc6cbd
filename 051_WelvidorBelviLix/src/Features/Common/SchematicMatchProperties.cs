/*
 * Copies editable parameter values from one picked element onto other picked elements inside a
 * single transaction, and reports failures for individual elements. Do first takes exactly one
 * primary element, using a preselection if there is one. It then prompts for the secondary
 * elements. Each secondary passes an edit-permission check and either joins secondaryElements or
 * adds an error to results. HandleDocument opens one transaction on the primary's document and
 * runs HandleElement, which calls CopyParameters, for each accepted secondary there other than the
 * primary. After the commit, results is shown only when it holds messages.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Common.Element;
using Welvidor.BelviLix.Features.Common.Utils;
using Welvidor.BelviLix.GUI.Utility;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitAPI.Parameter;
using Welvidor.RevitCommonUtils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Welvidor.BelviLix.Features.Common
{
  public class SchematicMatchProperties : FeatureImplementationBase
  {
    /// <summary>
    /// Distinct documents of the accepted secondary elements, filled by AddElementToList with no
    /// duplicates.
    /// </summary>
    private readonly List<Document> relatedDocuments;
    /// <summary>
    /// Collects the disruptive errors recorded for individual elements; Do shows it only when it is
    /// not empty.
    /// </summary>
    private readonly CRevOperationResult results;
    /// <summary>
    /// Secondaries that passed the permission check; it may include the primary itself, which
    /// HandleDocument skips.
    /// </summary>
    private readonly List<Element> secondaryElements;
    /// <summary>
    /// Set in Do before any secondary is handled; HandleElement checks it and CopyParameters reads
    /// its parameters.
    /// </summary>
    private Element primaryElement;

    public SchematicMatchProperties(UIApplication uiApp)
      : base(uiApp)
    {
      this.secondaryElements = new List<Element>();
      this.relatedDocuments = new List<Document>();
      this.results = new CRevOperationResult();
    }

    public override bool Do()
    {
      using (new MTraceFunc(MethodBase.GetCurrentMethod()))
      {
        // The arguments ask for a single element and accept a preselection only when it holds
        // exactly one element; in any other case the user is prompted.
        List<Element> elements1 = this.GetElements(true, true);
        if (elements1 == null || elements1.Count != 1)
        {
          MTrace.WriteLine(MTrace.Note, "No proper primary object selection, exit");
          return false;
        }
        this.primaryElement = elements1[0];
        List<Element> elements2 = this.GetElements(false, false);
        // The secondary pick must contain at least one element besides the primary. The primary is
        // not removed here; HandleDocument excludes it later.
        if (elements2 == null || elements2.Where(e => e != this.primaryElement).ToList().Count == 0)
        {
          MTrace.WriteLine(MTrace.Note, "No proper secondary object selections, exit");
          return false;
        }
        // Elements without edit permission are reported in results and not queued; the count
        // logged below is of all picked elements, not of the accepted ones.
        elements2.ForEach((Action<Element>) (elem => this.GetAcceptanceForElement(elem)));
        MTrace.WriteLine(MTrace.Note, "Number of secondary elements {0}", (object) elements2.Count);
        // Only the primary element's document is processed, so accepted secondaries that belong to
        // another document are left unchanged.
        this.HandleDocument(this.primaryElement.Document);
        if (this.results.Count > 0)
          CRevResultReportView.show(this.UiApplication, this.results, false);
        MTrace.WriteLine(MTrace.Note, "Match Properties ok, exiting ");
      }
      return true;
    }

    /// <summary>
    /// Builds a selection that accepts only instances in the schematic model and schema categories.
    /// A preselection is kept only when allowed and not empty, and in single mode only when it has
    /// exactly one element. Otherwise it is cleared and the user picks one element or several. Do
    /// treats both a null and an empty result as no selection.
    /// </summary>
    private List<Element> GetElements(bool allowOnlyOneElement, bool allowPreselection)
    {
      CRevSelection checkedCommandSelection = new CRevSelection(this.UiApplication.ActiveUIDocument);
      CRevInstanceFilterRule revInstanceFilterRule = new CRevInstanceFilterRule();
      checkedCommandSelection.filter.addRule((CRevElementFilterRuleBase) revInstanceFilterRule);
      List<BuiltInCategory> modelCategories = CRevSchematicUtils.modelCategories;
      modelCategories.AddRange((IEnumerable<BuiltInCategory>) CRevSchematicUtils.schemaCategories);
      checkedCommandSelection.filter.addRule((CRevElementFilterRuleBase) new CRevCategoryFilterRule(modelCategories));
      List<Element> elementList = new List<Element>();
      if (allowPreselection)
        checkedCommandSelection.checkPreSelection(elementList);
      MTrace.WriteLine(MTrace.Note, "The number of preselected filtered elements " + elementList.Count.ToString());
      if (elementList.Count == 0 || allowOnlyOneElement && elementList.Count > 1)
      {
        MTrace.WriteLine(MTrace.Note, "No proper preselection, ask for the element(s)");
        elementList.Clear();
        if (allowOnlyOneElement)
        {
          Element elem = checkedCommandSelection.selectElement(false, CRevString.localStr(66181, "Select the element, where you want to copy parameters from"));
          if (elem != (Element) null)
            elementList.Add(elem);
        }
        else
          elementList = checkedCommandSelection.selectElements(false, CRevString.localStr(66182, "Select the elements, where you want to copy parameters to"));
      }
      return elementList;
    }

    private void GetAcceptanceForElement(Element elem)
    {
      using (new MTraceFunc(MethodBase.GetCurrentMethod()))
      {
        MTrace.WriteLine(MTrace.Note, "Element ID " + elem.Id.GetValue().ToString());
        // An element is queued only when it is still valid and the edit-permission check for its
        // document passes; otherwise a disruptive error tied to that element is recorded.
        if (elem.IsValidObject && ElementBase.PermissionToEditElement(elem.Document, elem.Id))
        {
          MTrace.WriteLine(MTrace.Note, "Ok, Permission to update the element. Add to the list: " + elem.Id.GetValue().ToString());
          this.AddElementToList(elem);
        }
        else
        {
          this.results.addResultMessage(CRevString.localStr(62734, "No permission to update the element."), 62734, CRevResultMessage.ResultType.rtDisruptiveError, (object) elem);
          MTrace.WriteLine(MTrace.Note, "ID {0}: Match Properties failed (error id {1})", (object) elem.Id.GetValue(), (object) 62734);
        }
      }
    }

    /// <summary>
    /// Returns false without recording anything when the primary or the secondary is null or
    /// invalid. When the copy fails or throws, it records a disruptive error, which is attached to
    /// the element only if the element is still valid.
    /// </summary>
    private bool HandleElement(Element secondaryElement)
    {
      using (new MTraceFunc(MethodBase.GetCurrentMethod()))
      {
        if (this.primaryElement == (Element) null || !this.primaryElement.IsValidObject)
        {
          MTrace.WriteLine(MTrace.Note, "Match Properties: Primary element is invalid.");
          return false;
        }
        if (secondaryElement == (Element) null || !secondaryElement.IsValidObject)
        {
          MTrace.WriteLine(MTrace.Note, "Match Properties: Secondary element is invalid.");
          return false;
        }
        MTrace.WriteLine(MTrace.Note, "Handling element: ID " + secondaryElement.Id.GetValue().ToString());
        try
        {
          if (this.CopyParameters(secondaryElement))
          {
            MTrace.WriteLine(MTrace.Note, "Match Properties (Success)");
          }
          else
          {
            if (secondaryElement.IsValidObject)
            {
              MTrace.WriteLine(MTrace.Error, "Match Properties for element (Failed), ID +", (object) secondaryElement.Id.GetValue());
              this.results.addResultMessage(CRevString.localStr(66183, "Match Properties failed."), 66183, CRevResultMessage.ResultType.rtDisruptiveError, (object) secondaryElement);
            }
            else
            {
              MTrace.WriteLine(MTrace.Error, "Match Properties for element (Failed)");
              this.results.addResultMessage(CRevString.localStr(66183, "Match Properties failed."), 66183, CRevResultMessage.ResultType.rtDisruptiveError);
            }
            return false;
          }
        }
        catch (Exception ex)
        {
          MTrace.WriteLine(MTrace.Error, "Match Properties (Failed), exception" + ex.Message);
          if (secondaryElement.IsValidObject)
            this.results.addResultMessage(CRevString.localStr(66183, "Match Properties failed."), 66183, CRevResultMessage.ResultType.rtDisruptiveError, (object) secondaryElement);
          else
            this.results.addResultMessage(CRevString.localStr(66183, "Match Properties failed."), 66183, CRevResultMessage.ResultType.rtDisruptiveError);
          return false;
        }
        return true;
      }
    }

    /// <summary>
    /// Takes the primary's parameters that are writable, not built-in, user-modifiable when shared,
    /// and outside a fixed set of excluded ids and names. It copies each into the secondary by
    /// definition name through CElementParameters. An exception stops the remaining copies and
    /// returns false; values already copied are not undone here.
    /// </summary>
    private bool CopyParameters(Element secondaryElement)
    {
      CElementParameters instanceParams;
      int count;
      try
      {
        instanceParams = new CElementParameters(secondaryElement);
        IEnumerable<Parameter> source = primaryElement.Parameters.Cast<Parameter>().Where(p =>
        {
          if (!p.IsReadOnly)
            return (!p.IsShared || p.IsShared && p.UserModifiable) && (!p.IsBuiltIn && p.Id.GetValue() != 2030L && p.Definition.Name != "Gap" && (p.Definition.Name != "arcR1" && p.Definition.Name != "arcR2") && (p.Id.GetValue() != -1152385L && p.Id.GetValue() != -1001203L && (p.Id.GetValue() != 1015L && p.Definition.Name != "Gap Enabled")) && (p.Id.GetValue() != 2318L && p.Definition.Name != "arc1Flip") && p.Definition.Name != "arc2Flip");
          return false;
        });
        count = 0;
        source.ToList().ForEach(p =>
        {
          MTrace.WriteLine(MTrace.Note, "Match Property: copying parameter: " + p.Definition.Name);
          ++count;
          instanceParams.copyValueFrom(p.Definition.Name, this.primaryElement);
        });
        MTrace.WriteLine(MTrace.Note, "Match Property: Copied parameters amount " + count.ToString());
      }
      catch (Exception ex)
      {
        MTrace.WriteLine(MTrace.Error, "Match Property: copy parameter caused error: " + ex.Message);
        return false;
      }
      return true;
    }

    private bool HandleDocument(Document doc)
    {
      if (doc == (Document) null)
        return false;
      MTrace.WriteLine(MTrace.Note, "Starting transaction: SchematicMatchProperties in " + doc.Title);
      // One transaction covers every secondary in this document and is committed even when some
      // elements fail, because failures are only recorded in results.
      using (Autodesk.Revit.DB.Transaction transaction = new Autodesk.Revit.DB.Transaction(doc, CRevString.localStr(66184, "BelviLix Schematic Match Properties")))
      {
        transaction.Start();
        // Keeps only secondaries that are still valid and belong to doc, and excludes the primary
        // in case it was also picked as a secondary.
        this.secondaryElements.Where<Element>((Func<Element, bool>) (el => this.RelatesToDocument(el, doc) && el != this.primaryElement)).ToList<Element>().ForEach((Action<Element>) (ele => this.HandleElement(ele)));
        transaction.Commit();
        MTrace.WriteLine(MTrace.Note, "Actions done for the document (%)");
      }
      return true;
    }

    /// <summary>
    /// Null or invalid elements are ignored; an element's document is added to relatedDocuments
    /// only the first time it is seen.
    /// </summary>
    private void AddElementToList(Element elem)
    {
      if (elem == (Element) null || !elem.IsValidObject)
        return;
      this.secondaryElements.Add(elem);
      Document document = elem.Document;
      if (this.relatedDocuments.Contains(document))
        return;
      this.relatedDocuments.Add(document);
    }

    /// <summary>
    /// False for a null or invalid element, or for one whose document is missing or is not doc.
    /// </summary>
    private bool RelatesToDocument(Element secondaryElement, Document doc)
    {
      return secondaryElement != (Element) null && secondaryElement.IsValidObject && (secondaryElement.Document != (Document) null && secondaryElement.Document.Equals((object) doc));
    }
  }
}
