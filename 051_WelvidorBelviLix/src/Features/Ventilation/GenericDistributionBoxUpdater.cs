/*
 * Lets the user pick generic distribution boxes (duct fittings of one part class) and, for each
 * box, adds connectors where ducts enter it and connects those ducts, keeping or rolling back the
 * changes per box. The constructor first counts how many qualifying instances each family has, and
 * Do uses that count to refuse boxes whose family has more than one instance. Do wraps the whole
 * run in one transaction group. Inside it, UpdateDistributionBox opens a group per box, a
 * transaction for the connections and a sub-transaction per duct. Messages for each box gather in
 * a shared result list that is shown at the end.
 */
using System;
using System.Collections.Generic;

using System.Reflection;

using Autodesk.Revit.UI;

using Welvidor.BelviLix.Common.Element;
using Welvidor.BelviLix.Features.Common;
using Welvidor.BelviLix.GUI.Utility;
using Welvidor.BelviLix.Interop.Utils;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Welvidor.RevitAPI.Common;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitAPI.Parameter;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix.Features.Ventilation
{
  public class GenericDistributionBoxUpdater : FeatureImplementationBase
  {
    /// <summary>
    /// Part class that a selected element's PartTypeQpd must equal for it to count as a generic
    /// distribution box.
    /// </summary>
    private readonly int partClassId;
    /// <summary>
    /// Maps family id to true while exactly one qualifying instance of that family has been seen,
    /// and to false once a second one turns up.
    /// </summary>
    private Dictionary<long, bool> allProjectBoxes = new Dictionary<long, bool>();
    /// <summary>
    /// Shared message list, recreated at the start of each Do run; every box appends its own
    /// messages to it.
    /// </summary>
    private CRevOperationResult results = null;

    /// <summary>
    /// allBoxes must be non-null; each element goes through the same generic-box test as selected
    /// elements before it is counted per family.
    /// </summary>
    public GenericDistributionBoxUpdater(UIApplication uiApp, int partCId, List<FamilyInstance> allBoxes) : base(uiApp)
    {
      partClassId = partCId;
      allProjectBoxes = new Dictionary<long, bool>();
      allBoxes.ForEach(item => AddToDistributionBoxes(item));
    }

    /// <summary>
    /// Returns true if at least one selected box was updated and committed, because each per-box
    /// result is OR-ed in. If the outer group fails to commit, the message list is replaced by one
    /// error, but the return value stays as it was.
    /// </summary>
    public override bool Do()
    {
      using (new MTraceFunc(MethodInfo.GetCurrentMethod()))
      {
        results = new CRevOperationResult();
        List<Element> gdbs = GetElements();
        bool anyError = false;
        if (gdbs != null && gdbs.Count > 0)
        {
          // One outer group, so that all per-box groups that were assimilated are merged into a
          // single undo step.
          using (TransactionGroup tg = new TransactionGroup(Document, CRevString.localStr(71710, "Distribution box update")))
          {
            tg.Start();
            gdbs.ForEach(item => anyError |= UpdateDistributionBox(item));
            tg.Assimilate();

            if (tg.GetStatus() != TransactionStatus.Committed)
            {
              MTrace.WriteLine("Do: Update failed, transaction group state " + tg.GetStatus().ToString());
              results.Clear();
              results.addResultMessage(CRevString.localStr(71712, "Distribution box update failed"), 71712, CRevResultMessage.ResultType.RESULT_ERROR);
            }

            // The report appears only when some box added a message, so cancelling the selection
            // shows nothing.
            if (results.Count > 0)
            {
              CRevResultReportView.show(UiApplication, results, false);
            }
          }
        }
        return anyError;
      }
    }

    /// <summary>
    /// Restricts the interactive selection to instances in the duct fitting category with the
    /// configured part class. It then filters the result again with the full generic-box test. A
    /// cancelled or empty selection becomes an empty list rather than null.
    /// </summary>
    private List<Element> GetElements()
    {
      using (new MTraceFunc(MethodInfo.GetCurrentMethod()))
      {
        List<Element> res = null;

        CRevSelection sel = new CRevSelection(UiDocument);
        CRevInstanceFilterRule fr = new CRevInstanceFilterRule();
        sel.filter.addRule(fr);
        sel.filter.addRule(new CRevCategoryFilterRule(BuiltInCategory.OST_DuctFitting));
        sel.filter.addRule(new CRevPartClassFilterRule(partClassId));
        res = sel.selectElements(true, CRevString.localStr(71714, "Select the distribution boxes that you want to update"));

        if (res != null)
        {
          res = res.FindAll(item => IsGenericDistributionBox(item));
        }
        else
        {
          res = new List<Element>();
        }
        return res;
      }
    }

    /// <summary>
    /// Returns true only for a valid element whose detailed wrapper has the configured part type
    /// and is a non-dataset third-party product. If the wrapper is null, the nullable comparison is
    /// false and the &amp;&amp; stops before the second call.
    /// </summary>
    private bool IsGenericDistributionBox(Element elem)
    {
      bool isAppl = false;
      if (elem != null && elem.IsValidObject)
      {
        CRevDetailedElement detailElem = CRevElementFactory.instance.createDetailedElement(elem);
        int? partClassQpd = detailElem?.PartTypeQpd;
        isAppl = (partClassQpd == partClassId) && detailElem.isNonDataset3rdPartyProduct();
      }
      return isAppl;
    }

    /// <summary>
    /// Example: boxes A and B of family 5 and box C of family 7 give {5: false, 7: true}, so later
    /// only C can be updated.
    /// </summary>
    private void AddToDistributionBoxes(FamilyInstance elem)
    {
      if (IsGenericDistributionBox(elem))
      {
        if (elem?.Symbol?.Family?.Id != null)
        {
          long famId = (long)elem.Symbol.Family.Id.GetValue();
          if (allProjectBoxes.ContainsKey(famId))
          {
            allProjectBoxes[famId] = false;
          }
          else
          {
            allProjectBoxes.Add(famId, true);
          }
        }
      }
    }

    /// <summary>
    /// A family that is absent from the map counts as unique. Only families seen twice or more in
    /// the constructor list are rejected.
    /// </summary>
    private bool IsUniqueFamilyInstance(FamilyInstance elem)
    {
      bool isUnique = true;
      if (elem?.Symbol?.Family?.Id != null)
      {
        long famId = (long)elem.Symbol.Family.Id.GetValue();
        if (allProjectBoxes.ContainsKey(famId))
        {
          isUnique = allProjectBoxes[famId];
        }
      }
      return isUnique;
    }
    /// <summary>
    /// Returns true only when connectors were added, every duct connection committed, the HVAC
    /// system check passed and both the transaction and the group committed. All other outcomes and
    /// non-family-instance elements return false. Each path adds its messages to a local result,
    /// which is then appended to the shared list.
    /// </summary>
    private bool UpdateDistributionBox(Element elem)
    {
      bool anyError = false;
      using (new MTraceFunc(MethodInfo.GetCurrentMethod()))
      {
        if (elem != null && elem.IsValidObject)
        {
          if (elem is FamilyInstance)
          {
            MTrace.WriteLine($"UpdateDistributionBox/ {elem?.Name} ({elem.Id.GetValue()}): Update started");
            // Set to true ahead of time, and then overwritten by the connector update result or
            // reset to false on each failure path.
            anyError = true;
            CRevOperationResult elemResult = new CRevOperationResult();
            FamilyInstance box = elem as FamilyInstance;
            if (IsUniqueFamilyInstance(box))
            {
              // Edit permission is checked on the box's type (Symbol), not on the instance itself.
              if (ElementBase.PermissionToEditElement(Document, box.Symbol.Id))
              {
                using (TransactionGroup tg = new TransactionGroup(Document, "Update"))
                {
                  tg.Start();
                  List<Tuple<Connector, XYZ>> connectorList = new List<Tuple<Connector, XYZ>>();
                  List<Duct> boxIntersectingDucts = IntersectingDucts(box);
                  CRevMEPDistributionPartEditor updater = new CRevMEPDistributionPartEditor(box);
                  // Fills connectorList with pairs of a duct connector and the point where that
                  // duct meets the box. These pairs drive the connection loop below.
                  anyError = updater.updateDuctConnectors(boxIntersectingDucts, connectorList);

                  if (anyError)
                  {
                    MTrace.WriteLine($"UpdateDistributionBox/ {elem?.Name} ({elem.Id.GetValue()}): Connectors have been added.");
                    using (Transaction t = new Transaction(Document, "Update"))
                    {
                      t.Start();
                      bool result = true;
                      // Stops at the first failed connection; later pairs are not attempted.
                      foreach (Tuple<Connector, XYZ> data in connectorList)
                      {
                        Connector ductConn = data.Item1;
                        XYZ intersectionPoint = data.Item2;
                        result = Connect(ductConn, box, intersectionPoint, elemResult);
                        if (!result)
                          break;
                      }
                      // The transaction is committed even after a failure. The enclosing group's
                      // RollBack then undoes both this commit and the connector changes made
                      // before it.
                      t.Commit();
                      if (!result)
                      {
                        tg.RollBack();
                        MTrace.WriteLine($"UpdateDistributionBox/ {elem?.Name} ({elem.Id.GetValue()})): Error / Update failed. Connection to a duct failed. Changes rolled back");
                        elemResult.addResultMessage(CRevString.localStr(71718, "Generic distribution box update failed. Connection to a duct failed."), 71718, CRevResultMessage.ResultType.RESULT_ERROR, box);
                        anyError = false;
                      }
                      else if (!CheckSystemValidity(box))
                      {
                        tg.RollBack();
                        MTrace.WriteLine($"UpdateDistributionBox/ {elem?.Name} ({elem.Id.GetValue()})): Error / System inconsistency, only one system can be connected. Changes rolled back");
                        // The connection messages gathered so far are cleared so that only the
                        // inconsistency error is reported for this box.
                        elemResult.Clear();
                        elemResult.addResultMessage(CRevString.localStr(71720, "System inconsistency, only one system can be connected"), 71720, CRevResultMessage.ResultType.RESULT_ERROR, box);
                        anyError = false;
                      }
                      else
                      {
                        tg.Assimilate();
                        // The post-check runs only when both the inner transaction and the per-box
                        // group report Committed.
                        if (t.GetStatus() == TransactionStatus.Committed && tg.GetStatus() == TransactionStatus.Committed)
                        {
                          CheckDuctConnections(box, elemResult);
                        }
                        else
                        {
                          MTrace.WriteLine($"UpdateDistributionBox/ {elem?.Name} ({elem.Id.GetValue()})): Error / Distribution box update failed. Commit failed");
                          elemResult.Clear();
                          elemResult.addResultMessage(CRevString.localStr(71712, "Distribution box update failed"), 71712, CRevResultMessage.ResultType.RESULT_ERROR, box);
                          anyError = false;
                        }
                      }
                    }
                  }
                  else
                  {
                    MTrace.WriteLine($"UpdateDistributionBox/ {elem?.Name} ({elem.Id.GetValue()})): Error / Distribution box update failed. Connectors could not be added");
                    elemResult.addResultMessage(CRevString.localStr(71712, "Distribution box update failed"), 71712, CRevResultMessage.ResultType.RESULT_ERROR, box);
                    anyError = false;
                  }
                }
              }
              else
              {
                MTrace.WriteLine($"UpdateDistributionBox/ {elem?.Name} ({elem.Id.GetValue()}): Error / No permission to update the element.");
                elemResult.addResultMessage(CRevString.localStr(62734, "No permission to update the element"), 62734, CRevResultMessage.ResultType.RESULT_ERROR, box);
                anyError = false;
              }
            }
            else
            {
              MTrace.WriteLine($"UpdateDistributionBox/ {elem?.Name} ({elem.Id.GetValue()}): Error / There can be only one instance of the generic distribution box family if the connectors are updated.");
              elemResult.addResultMessage(CRevString.localStr(71724, "There can be only one instance of the generic distribution box family if the connectors are updated"), 71724, CRevResultMessage.ResultType.RESULT_ERROR, box);
              anyError = false;
            }
            results.append(elemResult);
          }
        }
      }
      return anyError;
    }

    /// <summary>
    /// Moves the duct's connector to the intersection point and connects it to the box connector at
    /// that point, inside a sub-transaction. Returns true when the commit succeeds, and also when
    /// any argument is null or the duct is no longer valid; those cases count as skipped, not
    /// failed. Returns false only when permission is denied or the commit fails.
    /// </summary>
    private bool Connect(Connector ductConn, Element boxElem, XYZ intersectionPoint, CRevOperationResult result)
    {
      if (ductConn != null && boxElem != null && intersectionPoint != null)
      {
        CRevConnector c1 = new CRevConnector(ductConn);
        Element ductElem = c1.owner;
        if (ductElem != null && ductElem.IsValidObject)
        {
          if (ElementBase.PermissionToEditElement(Document, ductElem.Id))
          {
            using (SubTransaction st = new SubTransaction(Document))
            {
              st.Start();

              // The duct end is moved first so that its position matches the box connector that
              // FindCorrectConnector looks up by location.
              c1.moveNextTo(intersectionPoint);
              Connector c2 = FindCorrectConnector(boxElem, intersectionPoint);
              // If no box connector lies at the point, the duct is still moved and the
              // sub-transaction still commits, so the call reports success.
              if (c2 != null)
              {
                ductConn.ConnectTo(c2);
              }
              bool success = false;
              st.Commit();
              if (st.GetStatus() == TransactionStatus.Committed)
              {
                success = true;
                MTrace.WriteLine($"Connect/ {boxElem.Name} ({boxElem.Id.GetValue()}), duct {ductElem.Name} ({ductElem.Id.GetValue()}): Connection updated ok");
              }
              else
              {
                MTrace.WriteLine($"Connect/ {boxElem.Name} ({boxElem.Id.GetValue()}), duct {ductElem.Name} ({ductElem.Id.GetValue()}): Connection update commit failed");
                result?.addResultMessage(CRevString.localStr(71716, "Connection failed"), 71716, CRevResultMessage.ResultType.RESULT_ERROR, ductElem);
              }
              return success;
            }
          }
          else
          {
            result?.addResultMessage(CRevString.localStr(62734, "No permission to update the element"), 62734, CRevResultMessage.ResultType.RESULT_ERROR, ductElem);
            MTrace.WriteLine($"Connect/ {boxElem.Name} ({boxElem.Id.GetValue()}), duct {ductElem.Name} ({ductElem.Id.GetValue()}): No permission to update the duct.");
            return false;
          }
        }
        else
        {
          MTrace.WriteLine($"Connect/ {boxElem?.Name} ({boxElem?.Id.GetValueOrNull()}): Invalid duct skipped");
        }
      }
      return true;
    }
    /// <summary>
    /// Finds candidate ducts in two stages. A bounding-box search finds duct curves near the box.
    /// Each one is then tested against the box's length, width and height parameters. If the box
    /// has no bounding box, finds no ducts, or lacks any dimension, or has one at or below 0.001,
    /// the result is an empty list.
    /// </summary>
    private List<Duct> IntersectingDucts(FamilyInstance box)
    {
      List<Duct> ductList = new List<Duct>();
      BoundingBoxXYZ boundingBox = box.get_BoundingBox(null);

      if (boundingBox != null)
      {
        var ductElems = ElementIter.ElementInstancesIntersecting(Document, boundingBox, BuiltInCategory.OST_DuctCurves);

        if (ductElems.Count > 0)
        {
          bool haveOk = true;
          double length_f = 0.0;
          double width_f = 0.0;
          double height_f = 0.0;
          CElementParameters boxParams = new CElementParameters(box);
          haveOk &= boxParams.tryGetValue(CSharedParamId.Mkv_Comp_Length, ref length_f);
          haveOk &= boxParams.tryGetValue(CSharedParamId.Mkv_Comp_Width, ref width_f);
          haveOk &= boxParams.tryGetValue(CSharedParamId.Mkv_Comp_Height, ref height_f);

          // All three dimension values must be read and each must exceed 0.001 before any exact
          // intersection test runs.
          if (haveOk && length_f > 0.001 && width_f > 0.001 && height_f > 0.001)
          {
            ductElems.ForEach(item => AddIntersectingDuctToList(item, box, length_f, width_f, height_f, ductList));
          }
          else
          {
            MTrace.WriteLine(MTrace.Note, $"IntersectingDucts: Dimension values are not ok: Element {box.Id.GetValue()}");
          }
        }
      }
      MTrace.WriteLine(MTrace.Note, $"Found {ductList.Count} ducts that may intersect {box.Id.GetValue()}");
      return ductList;
    }

    /// <summary>
    /// Adds the duct and returns true only when it collides with the box and the colliding
    /// connector is an unconnected end connector. Ducts whose end is already connected are left
    /// out.
    /// </summary>
    private bool AddIntersectingDuctToList(Element ductElem, FamilyInstance box, double length_f, double width_f, double height_f, List<Duct> ductList)
    {
      if (ductList == null)
      {
        ductList = new List<Duct>();
      }

      bool found = false;
      if (ductElem is Duct)
      {
        if (ductElem is Duct duct)
        {
          XYZ intersectionPoint = null;
          XYZ closestPoint = null;
          Connector mepConn = null;

          bool isCollision = MEPCurveCollision.GetIntersectionToBoxForInstance(box, length_f, width_f, height_f, duct, out mepConn, out closestPoint, out intersectionPoint);

          // The && order matters: mepConn is only read after isCollision is true.
          if (isCollision && mepConn.ConnectorType == ConnectorType.End && !mepConn.IsConnected)
          {
            ductList.Add(duct);
            found = true;
          }
        }
      }
      return found;
    }

    /// <summary>
    /// Returns the first box connector whose origin almost equals connLoc, or null if there is
    /// none, if the box has no connector manager, or if connLoc is null.
    /// </summary>
    private Connector FindCorrectConnector(Element box, XYZ connLoc)
    {
      Connector connector = null;

      ConnectorSet elConnectors = box?.ConnectorManager()?.Connectors;

      if (elConnectors != null && connLoc != null)
      {
        foreach (Connector item in elConnectors)
        {
          if (CRevGeomUtils.isAlmostEqualPoint(item.Origin, connLoc))
          {
            connector = item;
            break;
          }
        }
      }
      return connector;
    }

    /// <summary>
    /// Reads the HVAC systems on the box's end connectors and on their neighbours and fails on any
    /// mix. Examples: {S1} and {S1} pass, {S1} and {} pass, {} and {} pass. {S1} and {S2} fail, and
    /// two systems on either side fail.
    /// </summary>
    private bool CheckSystemValidity(Element box)
    {
      bool ok = true;
      CRevDetailedElement detailElem = CRevElementFactory.instance.createDetailedElement(box);
      List<MEPSystem> endBoxes = detailElem.endConnectors.get_domainSystems(Domain.DomainHvac);
      List<MEPSystem> endNeighbours = detailElem.endNeighbours.get_domainSystems(Domain.DomainHvac);
      if (endBoxes.Count > 1 || endNeighbours.Count > 1 || (endBoxes.Count == 1 && endNeighbours.Count == 1 && endBoxes[0].Id != endNeighbours[0].Id))
      {
        MTrace.WriteLine(MTrace.Note, $"CheckSystemValidity: System inconsistency, only one system can be connected: ({endBoxes.Count} /{endNeighbours.Count} )");
        ok = false;
      }
      return ok;
    }

    /// <summary>
    /// Checks after a committed update whether any connected ducts lie partly outside the box
    /// dimensions. It adds one general warning plus one warning per duct that still exists. If none
    /// do, it adds an OK message and returns true. If a dimension is missing or too small, it only
    /// writes a trace and adds no message.
    /// </summary>
    private bool CheckDuctConnections(FamilyInstance boxInstance, CRevOperationResult elemResult)
    {
      bool anyError = false;
      if (boxInstance?.IsValidObject == true)
      {
        bool isOk = true;
        double length_f = 0.0;
        double width_f = 0.0;
        double height_f = 0.0;
        CElementParameters boxParams = new CElementParameters(boxInstance);
        isOk &= boxParams.tryGetValue(CSharedParamId.Mkv_Comp_Length, ref length_f);
        isOk &= boxParams.tryGetValue(CSharedParamId.Mkv_Comp_Width, ref width_f);
        isOk &= boxParams.tryGetValue(CSharedParamId.Mkv_Comp_Height, ref height_f);

        if (isOk && length_f > 0.001 && width_f > 0.001 && height_f > 0.001)
        {
          List<ElementId> notFullDucts = CRevMEPDistributionPartEditor.partiallyConnectedDucts(boxInstance, length_f, width_f, height_f);
          if (notFullDucts != null && notFullDucts.Count > 0)
          {
            MTrace.WriteLine(MTrace.Note, $"Some duct connections are partly outside the distribution box ({notFullDucts.Count}).");
            elemResult.addResultMessage(CRevString.localStr(71734, "Some duct connections are partly outside the distribution box."), 71734, CRevResultMessage.ResultType.RESULT_WARNING, boxInstance);
            foreach (var ductId in notFullDucts)
            {
              Element duct = Document.GetElement(ductId);
              // Duct ids that no longer resolve to a valid element get no warning of their own.
              if (duct?.IsValidObject == true)
              {
                elemResult.addResultMessage(CRevString.localStr(71736, "The duct is partly outside the distribution box."), 71736, CRevResultMessage.ResultType.RESULT_WARNING, duct);
              }
            }
          }
          else
          {
            MTrace.WriteLine(MTrace.Note, $"CheckDuctConnections: Update done. Ducts are all connected ok: Element {boxInstance?.Name} {boxInstance.Id.GetValue()}");
            elemResult.addResultMessage(CRevString.localStr(71722, "The distribution box has been updated"), 71722, CRevResultMessage.ResultType.RESULT_OK, boxInstance);
            anyError = true;
          }
        }
        else
        {
          MTrace.WriteLine(MTrace.Error, $"CheckDuctConnections: Dimension values are not ok: Element {boxInstance.Id.GetValue()}");
        }
      }
      return anyError;
    }
  }
}
