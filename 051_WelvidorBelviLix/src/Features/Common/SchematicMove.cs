/*
 * Moves a schematic element together with its connected network, previewing the move while the
 * mouse travels and placing it at a picked point. Do repeats DoMove: each round selects an
 * element, records the offset from the cursor to the element's location point, gathers and
 * permission-checks the network, then calls Move. Move opens a transaction group and waits in
 * PickPoint while a thread hook calls OnMouseMoved. That handler, throttled by a 60 ms one-shot
 * timer, runs each preview move, reconnect and validation in its own transaction. MakeFinalMove
 * applies the picked point the same way, and the group then becomes one undo step or is rolled
 * back.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Features.Common.Utils;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.RevitAPI.Element;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Timers;
using System.Windows.Forms;

namespace Welvidor.BelviLix.Features.Common
{
  public class SchematicMove : FeatureImplementationBase
  {
    /// <summary>
    /// Last screen position that was handled; MoveElementsWithMouseHook skips the work while the
    /// cursor stays on it.
    /// </summary>
    private System.Drawing.Point currentScreenPt = new System.Drawing.Point();
    /// <summary>
    /// Model point under the cursor, projected from currentScreenPt; it is null when the projection
    /// fails.
    /// </summary>
    private XYZ currentModelPoint;
    /// <summary>
    /// Elements that move along with the selected one; a new network is gathered in each DoMove
    /// round.
    /// </summary>
    private SchematicMoveNetwork network;
    /// <summary>
    /// Location point minus the picked model point, kept so that the grabbed spot stays under the
    /// cursor.
    /// </summary>
    private XYZ pickPointFromLocationPoint = new XYZ();
    /// <summary>
    /// One-shot 60 ms timer created by Move and reused across rounds; its Elapsed handler sets
    /// updateAllowed again.
    /// </summary>
    private System.Timers.Timer moveTimer;
    /// <summary>
    /// Throttle flag: OnMouseMoved runs a preview only while it is true, and leaves it false until
    /// the timer fires.
    /// </summary>
    private bool updateAllowed = true;

    protected CRevElement CurrentElement { get; set; }

    protected bool AllowPreselection { get; set; }

    /// <summary>
    /// Elements that cannot be chosen as the moved object; they are also passed to the network
    /// gathering.
    /// </summary>
    protected List<ElementId> IgnoredElemIds { get; private set; }

    public SchematicMove(UIApplication uiApp)
      : base(uiApp)
    {
      this.CurrentElement = null;
      this.AllowPreselection = false;
      this.IgnoredElemIds = new List<ElementId>();
    }

    /// <summary>
    /// Each DoMove round handles one object. False ends the loop (no selection, cancel, failed
    /// points or permissions), while true lets the user move another object. An exception ends the
    /// command with false.
    /// </summary>
    public override bool Do()
    {
      using (new MTraceFunc(MethodBase.GetCurrentMethod()))
      {
        bool keepMoving = true;
        while (keepMoving)
        {
          try
          {
            keepMoving = this.DoMove();
          }
          catch (Exception ex)
          {
            MTrace.WriteLine(MTrace.Error, "DoMove failed, exception: " + ex.Message);
            return false;
          }
        }
      }
      return true;
    }

    public virtual bool DoMove()
    {
      using (new MTraceFunc(MethodBase.GetCurrentMethod()))
      {
        // Clears the state left by the previous round, so no preview works on an old element or
        // network.
        this.currentModelPoint = null;
        this.CurrentElement = null;
        this.network = null;
        this.updateAllowed = true;
        this.currentScreenPt = new System.Drawing.Point();
        this.pickPointFromLocationPoint = new XYZ();
        bool moved = false;
        Element element;
        // Picks of ignored elements are asked for again rather than rejected; a null pick ends the
        // Do loop.
        do
        {
          element = this.SelectElement();
        }
        while (element != (Element) null && this.IgnoredElemIds.Contains(element.Id));
        if (element == (Element) null)
          return false;
        if (element.IsValidObject)
        {
          MTrace.WriteLine(MTrace.Note, "The selected reference element is " + element.Id.GetValue().ToString());
          this.CurrentElement = new CRevElement(element);
          if (!this.GetPoints())
            return false;
          this.network = new SchematicMoveNetwork(this.UiApplication);
          if (!this.network.GetNetwork(element, this.IgnoredElemIds))
          {
            MTrace.WriteLine(MTrace.Note, "Network could not be gathered. The selected element was not valid.");
            this.HandleErrorMessage(element, 66166, "The selected object cannot be moved.");
            // Returning true keeps Do looping, so the user can pick another object after the error
            // message.
            return true;
          }
          this.network.PrintNetwork();
          if (!this.network.CheckPermissions())
          {
            this.HandleErrorMessage(element, 66094, "No permission to update some element(s)");
            MTrace.WriteLine(MTrace.Note, "No permission to update some element(s)");
            return false;
          }
          moved = this.Move();
        }
        return moved;
      }
    }

    /// <summary>
    /// Called by the thread hook while PickPoint waits, and ignored during middle-button drags.
    /// When a preview moved elements, updateAllowed stays false and the finally block starts the
    /// timer, so the next preview waits about 60 ms. When the cursor had not moved, the flag is set
    /// back at once and no timer starts. Exceptions are only traced, and the flag then also waits
    /// for the timer.
    /// </summary>
    public void OnMouseMoved(object sender, System.Windows.Forms.MouseEventArgs e)
    {
      if (e.Button == MouseButtons.Middle)
        return;
      if (this.updateAllowed)
      {
        this.updateAllowed = false;
        try
        {
          using (CRevCustomTransactionAlsoRollback transactionAlsoRollback = new CRevCustomTransactionAlsoRollback((CRevFailPreprocessor) new CRevCommonFailPreprocessor(), this.Document, CRevString.localStr(66090, "Move & Stretch")))
          {
            transactionAlsoRollback.silentMode = true;
            transactionAlsoRollback.hideUnignorableErrors = true;
            CRevCustomTransaction customTransaction = (CRevCustomTransaction) transactionAlsoRollback;
            customTransaction.Start();
            if (this.MoveElementsWithMouseHook())
            {
              // Reconnection and validation decide whether this preview step is kept; a failed
              // step is rolled back and the earlier committed position stays.
              bool finalized = this.FinalizeMove();
              if (finalized)
              {
                customTransaction.Commit();
              }
              else
              {
                transactionAlsoRollback.RollBack();
              }
            }
            else
              this.updateAllowed = true;
          }
        }
        catch (Exception ex)
        {
          MTrace.WriteLine(MTrace.Error, "SchematicMove (Failed), exception " + ex.Message);
        }
        finally
        {
          if (!this.updateAllowed)
            this.moveTimer.Start();
        }
      }
    }

    /// <summary>
    /// Projects the cursor into the model through the active view and returns false when that
    /// fails. Example: a location point of (10,0,0) picked at (12,0,0) gives an offset of (-2,0,0).
    /// </summary>
    protected virtual bool GetPoints()
    {
      this.currentScreenPt = Control.MousePosition;
      CRevView crevView = new CRevView(this.Document.ActiveView);
      this.currentModelPoint = crevView.toModelCoordinatesInAllViews(this.UiDocument, this.currentScreenPt);
      if (this.currentModelPoint == (XYZ) null)
        return false;
      this.pickPointFromLocationPoint = this.CurrentElement.locationPoint.Subtract(this.currentModelPoint);
      return true;
    }

    protected virtual Element SelectElement()
    {
      return this.SelectElement(CRevString.localStr(66096, "Select the moved object or exit with ESC"));
    }

    protected Element SelectElement(string text)
    {
      return this.Selection().selectElement(this.AllowPreselection, text);
    }

    /// <summary>
    /// Accepts only instances in the schematic move categories; the inversed type rule rejects
    /// FilledRegion elements.
    /// </summary>
    protected virtual CRevSelection Selection()
    {
      CRevSelection checkedCommandSelection = new CRevSelection(this.UiDocument);
      CRevInstanceFilterRule revInstanceFilterRule = new CRevInstanceFilterRule();
      checkedCommandSelection.filter.addRule((CRevElementFilterRuleBase) revInstanceFilterRule);
      List<BuiltInCategory> builtInCategoryList = SchematicMoveUtils.SchematicMoveCategories();
      checkedCommandSelection.filter.addRule((CRevElementFilterRuleBase) new CRevCategoryFilterRule(builtInCategoryList));
      CRevElementTypeFilterRule elementTypeFilterRule = new CRevElementTypeFilterRule(typeof (FilledRegion));
      ((CRevElementFilterRuleBase) elementTypeFilterRule).inversed = true;
      checkedCommandSelection.filter.addRule((CRevElementFilterRuleBase) elementTypeFilterRule);
      return checkedCommandSelection;
    }

    protected virtual bool Move()
    {
      XYZ pickPoint = null;
      TransactionStatus transactionStatus = TransactionStatus.Uninitialized;
      using (TransactionGroup transactionGroup = new TransactionGroup(this.Document, CRevString.localStr(66090, "Move & Stretch")))
      {
        transactionGroup.Start();
        // The timer is created only once; Elapsed is added here and removed in finally, so
        // handlers do not pile up across rounds.
        if (this.moveTimer == null)
          this.moveTimer = new System.Timers.Timer(60.0);
        this.moveTimer.Elapsed += new ElapsedEventHandler(this.OnTimedEvent);
        this.moveTimer.AutoReset = false;
        MagiThreadHook magiThreadHook = new MagiThreadHook();
        try
        {
          magiThreadHook.OnMouseMove += new System.Windows.Forms.MouseEventHandler(this.OnMouseMoved);
          magiThreadHook.Start();
          // PickPoint blocks until the user clicks or cancels. Meanwhile the hook calls
          // OnMouseMoved, whose preview transactions fall inside this group.
          pickPoint = this.UiDocument.Selection.PickPoint(CRevString.localStr(938, "Select the new location"));
        }
        catch (Autodesk.Revit.Exceptions.OperationCanceledException)
        {
          MTrace.WriteLine(MTrace.Note, "Move cancelled");
          return false;
        }
        catch (Exception ex)
        {
          MTrace.WriteLine(MTrace.Error, "Move failed, exception: " + ex.Message);
          return false;
        }
        finally
        {
          // The hook is detached and the timer stopped before MakeFinalMove, so no new preview
          // starts during the final move.
          if (magiThreadHook != null)
          {
            magiThreadHook.OnMouseMove -= new System.Windows.Forms.MouseEventHandler(this.OnMouseMoved);
            magiThreadHook.Stop();
          }
          if (this.moveTimer != null)
          {
            this.moveTimer.Stop();
            this.moveTimer.Elapsed -= new ElapsedEventHandler(this.OnTimedEvent);
          }
        }
        // A failed final move rolls back the whole group, preview steps included, and returns true
        // so the user can try another object.
        if (!this.MakeFinalMove(pickPoint))
        {
          transactionGroup.RollBack();
          this.HandleErrorMessage(this.CurrentElement?.element, 66166, "The selected object cannot be moved.");
          return true;
        }
        // Assimilate merges the preview and final transactions into one undo entry; success is
        // reported only when it returns Committed.
        transactionStatus = transactionGroup.Assimilate();
        MTrace.WriteLine(MTrace.Note, "Actions done");
      }
      return transactionStatus == TransactionStatus.Committed;
    }

    /// <summary>
    /// A null point returns false without opening a transaction. Otherwise the move, reconnection
    /// and validation run in one transaction, which is committed only when FinalizeMove succeeds. A
    /// success message appears only when the commit returns Committed.
    /// </summary>
    protected bool MakeFinalMove(XYZ point)
    {
      using (new MTraceFunc(MethodBase.GetCurrentMethod()))
      {
        TransactionStatus transactionStatus = TransactionStatus.Uninitialized;
        if (point != (XYZ) null)
        {
          MTrace.WriteLine(MTrace.Note, "Starting transaction: MakeFinalMove");
          using (CRevCustomTransactionAlsoRollback transactionAlsoRollback = new CRevCustomTransactionAlsoRollback((CRevFailPreprocessor) new CRevCommonFailPreprocessor(), this.Document, CRevString.localStr(66090, "Move & Stretch")))
          {
            transactionAlsoRollback.silentMode = true;
            transactionAlsoRollback.hideUnignorableErrors = true;
            CRevCustomTransaction customTransaction = (CRevCustomTransaction) transactionAlsoRollback;
            customTransaction.Start();
            this.MoveElements(point);
            bool finalized = this.FinalizeMove();
            if (finalized)
            {
              transactionStatus = customTransaction.Commit();
              if (transactionStatus == TransactionStatus.Committed)
                this.HandleMessage(this.CurrentElement?.element, 73614, "The element was successfully moved", CRevResultMessage.ResultType.rtNoError);
              SchematicMoveUtils.DebugPrint(string.Format("MakeFinalMove/Commit status {0}", transactionStatus));
            }
            else
            {
              transactionStatus = transactionAlsoRollback.RollBack();
              SchematicMoveUtils.DebugPrint(string.Format("MakeFinalMove/Rollback status {0}", transactionStatus));
            }
          }
        }
        return transactionStatus == TransactionStatus.Committed;
      }
    }

    protected void MoveElements(XYZ pickPoint)
    {
      Document document = this.UiApplication.ActiveUIDocument.Document;
      // This vector puts the location point at pickPoint plus the offset. With location (10,0,0),
      // offset (-2,0,0) and pickPoint (15,3,0), the vector is (3,3,0) and the location ends at
      // (13,3,0).
      XYZ destination = pickPoint.Subtract(this.CurrentElement.locationPoint).Add(this.pickPointFromLocationPoint);
      SchematicMoveUtils.DebugPrint("MoveElements/MoveVector " + destination.X + " " + destination.Y + " " + destination.Z);
      List<ElementId> movingElemIds = this.network.MovingElemIds;
      if (movingElemIds != null && movingElemIds.Count > 0)
      {
        ElementTransformUtils.MoveElements(document, (ICollection<ElementId>) this.network.MovingElemIds, destination);
        SchematicMoveUtils.DebugPrint("MoveElements/Lines moved" + movingElemIds.Count.ToString());
      }
      List<ElementId> elementIdList = new List<ElementId>();
      XYZ xyz = destination;
      bool moveSymbols = false;
      // Parallel to Y keeps the X and Z parts of the vector, and parallel to X keeps Y and Z, so
      // (3,3,0) becomes (3,0,0) or (0,3,0). If neither holds, no symbol other than the reference
      // is moved.
      if (this.network.ReferenceParallelToY)
      {
        xyz = new XYZ(destination.X, 0.0, destination.Z);
        moveSymbols = true;
      }
      else if (this.network.ReferenceParallelToX)
      {
        xyz = new XYZ(0.0, destination.Y, destination.Z);
        moveSymbols = true;
      }
      SchematicPart referencePart = null;
      foreach (SchematicPart schematicPart in this.network.MovingSymbols)
      {
        if (schematicPart?.IsValid == true)
        {
          // Reference parts never join the bulk symbol move; a moving reference is kept for
          // MoveReferenceSymbol, and when several qualify the last one is used.
          if (this.network.IsReference(schematicPart.ElemID))
          {
            if (schematicPart.IsMovingReference)
              referencePart = schematicPart;
          }
          else if (moveSymbols)
            elementIdList.Add(schematicPart.ElemID);
        }
      }
      if (moveSymbols && elementIdList.Count > 0)
      {
        ElementTransformUtils.MoveElements(document, (ICollection<ElementId>) elementIdList, xyz);
        SchematicMoveUtils.DebugPrint(string.Format("MoveElements/Symbol Moved: count {0}, move vector: {1}", elementIdList.Count, xyz));
      }
      if (referencePart == null)
        return;
      this.MoveReferenceSymbol(referencePart, destination);
    }

    /// <summary>
    /// Regenerate runs before ValidateMovement so that validation sees the reconnected geometry; a
    /// failed reconnect skips validation and returns false.
    /// </summary>
    protected bool FinalizeMove()
    {
      bool reconnected = this.network.Reconnect();
      bool result = reconnected;
      SchematicMoveUtils.DebugPrint("FinalizeMove reconnectOK: " + (reconnected ? "Ok" : "Failed"));
      if (reconnected)
      {
        this.Document.Regenerate();
        result = this.network.ValidateMovement();
        SchematicMoveUtils.DebugPrint("FinalizeMove ValidateMovement: " + (result ? "Ok" : "Failed"));
      }
      return result;
    }

    protected void HandleErrorMessage(Element elem, int errorMsgId, string defErrorText)
    {
      this.HandleMessage(elem, errorMsgId, defErrorText, CRevResultMessage.ResultType.rtDisruptiveError);
    }

    /// <summary>
    /// Shows a dialog for every result type except rtNoError and always writes a trace line; elem
    /// may be null, and the trace then shows an empty id.
    /// </summary>
    protected virtual void HandleMessage(
      Element elem,
      int errorMsgId,
      string defErrorText,
      CRevResultMessage.ResultType resultType)
    {
      if (resultType != CRevResultMessage.ResultType.rtNoError)
        CRevUIUtils.errMsg(errorMsgId, defErrorText);
      MTrace.WriteLine(MTrace.Note, string.Format("{0} ({1})", defErrorText, elem?.Id?.GetValueOrNull()));
    }

    /// <summary>
    /// Returns false when the cursor is still at the last handled screen point, when the element or
    /// network is missing, or when projection fails. The stored screen point is updated before
    /// projection, so a failing position is not retried until the cursor moves.
    /// </summary>
    private bool MoveElementsWithMouseHook()
    {
      System.Drawing.Point mousePosition = Control.MousePosition;
      if (this.currentScreenPt.Equals((object) mousePosition))
        return false;
      int num;
      if ((this.CurrentElement?.element?.IsValidObject ?? false) && this.network != null)
      {
        this.currentScreenPt = mousePosition;
        CRevView crevView = new CRevView(this.Document.ActiveView);
        this.currentModelPoint = crevView.toModelCoordinatesInAllViews(this.UiDocument, this.currentScreenPt);
        num = this.currentModelPoint != (XYZ) null ? 1 : 0;
      }
      else
        num = 0;
      if (num == 0)
        return false;
      this.MoveElements(this.currentModelPoint);
      return true;
    }

    /// <summary>
    /// Handles only moving reference symbols. The vector comes from the network, based on the
    /// symbol's first connection to a part that is not a symbol, so it can differ from moveVector.
    /// </summary>
    private void MoveReferenceSymbol(SchematicPart refSymbol, XYZ moveVector)
    {
      if (!refSymbol.IsSymbol || !refSymbol.IsMovingReference)
        return;
      SchematicConnection schematicConnection = refSymbol.Connections.Find((Predicate<SchematicConnection>) (con => !con.ConnectedPart.IsSymbol));
      XYZ destination = this.network.MoveVectorForSymbolReference(schematicConnection, moveVector);
      ElementTransformUtils.MoveElement(refSymbol.OwnerDocument, refSymbol.ElemID, destination);
      SchematicMoveUtils.DebugPrint(string.Format("MoveReferenceSymbol/Symbol Moved: Id {0}, move vector: {1}", refSymbol.Id64, destination));
    }

    /// <summary>
    /// Runs when the one-shot timer elapses and only opens the throttle for the next preview.
    /// </summary>
    private void OnTimedEvent(object source, ElapsedEventArgs e)
    {
      this.updateAllowed = true;
    }
  }
}
