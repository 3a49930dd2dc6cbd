/*
 * Hides and unhides stretches of conduit in the active view by means of union fittings. Do first
 * binds a shared parameter to the conduit category in its own transaction. It then repeats: the
 * user picks two points on conduit, a union of the family named by UnionFamilyName is inserted at
 * each point by splitting the conduit there, and the single conduit that both new unions connect
 * to is hidden. UnHideConduit runs the reverse loop: selected fittings of that family lead through
 * their connectors to conduits, which are then unhidden. Both loops end when the user cancels a
 * selection, and a regeneration failure ends the command with false.
 */
using System.Collections.Generic;
using System.Reflection;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Welvidor.BelviLix.Features.Common;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.RevitAPI.Common;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix.Features.Electrical
{
    public class HideConduit : FeatureImplementationBase
    {
        /// <summary>
        /// This name is used both to create unions when splitting and to recognise them when
        /// unhiding, so hiding and unhiding only work together while it matches the family actually
        /// placed.
        /// </summary>
        public string UnionFamilyName => "Union-Hide-CONDUIT";

        public HideConduit(Autodesk.Revit.UI.UIApplication uiApp) : base(uiApp) {}

        public override bool Do()
        {
            using (var trace = new MTraceFunc(MethodInfo.GetCurrentMethod()))
            {
                // "Shared Parameter OFF CEILING ELEMENT" is bound to the built-in conduit category
                using (var t = new Transaction(Document, "Bind shared parameters to built-in categories"))
                {
                    t.Start();
                    // The binding is made on every call to Do, before any pick. It is committed in
                    // its own transaction, so it stays even if every later hide is rolled back.
                    CSharedParamDef OffCeilingSharedParamDef 
                        = CParamDefs.instance(Application).definition(CSharedParamId._ID_OFF_CEILING);
                    OffCeilingSharedParamDef.bindToCategory(Document, BuiltInCategory.OST_Conduit);
                    t.Commit();
                }

                while (true)
                {
                    // Each pass handles one pair of picks. A null here means a pick was cancelled,
                    // which ends the loop and makes Do return true.
                    HashSet<Reference> selectedPointsOfConduit = SelectPointsOfConduit();
              
                    if (selectedPointsOfConduit == null)
                    {
                        break;
                    }

                    using (var t = new Transaction(Document, "Hide conduit"))
                    {
                        t.Start();
                        // Unions are added inside the hide transaction. Every continue below
                        // therefore leaves the using block without Commit, and Revit rolls the
                        // split back when the transaction is disposed.
                        List<Element> selectedUnions = AddNewUnions(selectedPointsOfConduit);
                        
                        if (selectedUnions == null)
                        {
                            continue;
                        }

                        // Exactly one union per picked point is required. Fewer appear when a
                        // picked reference or its element is null.
                        if (selectedUnions.Count != 2)
                        {
                            CRevUIUtils.errMsg((int)ECommandMessages.UnionAdditionFailed, 
                                "Adding unions to cable packet failed");
                            continue;
                        }

                        // The order of the two unions does not matter, because the result is the
                        // conduit that both of them reach.
                        HashSet<ElementId> conduitPartToHide 
                            = GetConduitPartToHide(selectedUnions[0] as FamilyInstance, selectedUnions[1] as FamilyInstance);
                    
                        if (conduitPartToHide == null)
                        {
                            continue;
                        }

                        // An ArgumentException shows a message and the loop asks for new points,
                        // leaving the transaction uncommitted. An InvalidOperationException ends
                        // the whole command with false.
                        try
                        {
                            Document.ActiveView.HideElements(conduitPartToHide);
                            t.Commit();
                        }
                        catch (Autodesk.Revit.Exceptions.ArgumentException)
                        {
                            CRevUIUtils.errMsg((int)ECommandMessages.ConduitHidingFailed, 
                                "Conduit part could not be hidden");
                        }
                        catch (Autodesk.Revit.Exceptions.InvalidOperationException)
                        {
                            CRevUIUtils.errMsg((int)ECommandMessages.DocumentRegenerationFailed, 
                                "Document regeneration failed");
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        public bool UnHideConduit()
        {
            using (var trace = new MTraceFunc(MethodInfo.GetCurrentMethod()))
            {
                while (true)
                {
                    // A null selection ends the loop with true; every other pass unhides the
                    // conduits reached from the chosen unions.
                    List<Element> selectedUnions = SelectUnionsToUnhideConduit();
              
                    if (selectedUnions == null)
                    {
                        break;
                    }

                    // The current selection is emptied before each unhide, so the next pass starts
                    // with nothing selected.
                    UiDocument.Selection.ClearSelection();

                    using (var t = new Transaction(Document, "Unhide conduit"))
                    {
                        t.Start();
                        // Ids already queued are tracked by value, so a conduit reached from two
                        // selected unions, such as the segment between a pair, is queued only
                        // once.
                        HashSet<long> processedConduit = new HashSet<long>();
                        HashSet<ElementId> conduitsToUnhide = new HashSet<ElementId>();

                        foreach (var element in selectedUnions)
                        {
                            if (element != null)
                            {
                                if (element is FamilyInstance union)
                                {
                                    // Fittings of any other family are skipped, so selecting
                                    // ordinary conduit fittings unhides nothing.
                                    if (union.Symbol?.Family.Name.Equals(UnionFamilyName) == true)
                                    {
                                        // A fresh dictionary for each union means only that
                                        // union's own connections are read. The ids returned by
                                        // GetConduitsConnectedWithUnion are ignored here, and the
                                        // dictionary values are used instead.
                                        Dictionary<long, Element> unionsConnectedWithConduit 
                                            = new Dictionary<long, Element>();
                                        GetConduitsConnectedWithUnion(union, unionsConnectedWithConduit);
                                
                                        foreach (var conduit in unionsConnectedWithConduit.Values)
                                        {
                                            if (processedConduit.Add(conduit.Id.GetValue()))
                                            {
                                                conduitsToUnhide.Add(conduit.Id);                        
                                            }
                                        }
                                    }
                                }
                            }
                        }
                
                        // With nothing to unhide, the transaction is left uncommitted and the loop
                        // asks for a new selection.
                        if (conduitsToUnhide.Count == 0)
                        {
                            continue;
                        }

                        // Errors are handled as in Do: an argument error shows a message and loops
                        // again, while a regeneration error returns false.
                        try
                        {
                            Document.ActiveView.UnhideElements(conduitsToUnhide);
                            t.Commit();
                        }
                        catch (Autodesk.Revit.Exceptions.ArgumentException)
                        {
                            CRevUIUtils.errMsg((int)ECommandMessages.UnhideFailed, 
                                "Conduit part could not be unhidden");
                        }
                        catch (Autodesk.Revit.Exceptions.InvalidOperationException)
                        {
                            CRevUIUtils.errMsg((int)ECommandMessages.DocumentRegenerationFailed, 
                                "Document regeneration failed");
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        private HashSet<Reference> SelectPointsOfConduit()
        {
            // Both picks share this selection object, so the conduit category rule set here still
            // applies to the second pick.
            CRevSelection selection = new CRevSelection(UiDocument);
            selection.filter.addRule(new CRevCategoryFilterRule(BuiltInCategory.OST_Conduit));
            selection.statusBarTip = CRevString.localStr(
                (int)ECommandMessages.HideFirstPoint, "Select first point");

            // Cancelling either pick returns null, which Do treats as the end of the command.
            Reference firstHidePoint = selection.selectReference();
            if (firstHidePoint == null)
            {
                return null;
            }

            // For the second pick, a rule built from the first pick's element id, with inversed
            // set to false, is added alongside the category rule.
            CRevElementIdFilterRule elementIdRule = new CRevElementIdFilterRule(firstHidePoint.ElementId);
            elementIdRule.inversed = false;
            selection.filter.addRule(elementIdRule);
            selection.statusBarTip = CRevString.localStr((int)ECommandMessages.HideSecondPoint, 
                "Select second point");

            Reference secondHidePoint = selection.selectReference();
            if (secondHidePoint == null)
            {
                return null;
            }

            // AddNewUnions reads each returned reference's element id and global point to place
            // one union.
            return new HashSet<Reference> { firstHidePoint, secondHidePoint };
        }

        private List<Element> SelectUnionsToUnhideConduit()
        {
            CRevSelection selection = new CRevSelection(UiDocument);
            // Only conduit fittings can be selected here; UnHideConduit later narrows them to the
            // union family.
            selection.filter.addRule(new CRevCategoryFilterRule(BuiltInCategory.OST_ConduitFitting));
            List<Element> selectedElements = selection.selectElements(PreSelectionMode.ACCEPT_CLASSES_PART_OF,
                CRevString.localStr((int)ECommandMessages.UnhideBetweenUnions, "Select unions"));

            return selectedElements;
        }

        private List<Element> AddNewUnions(HashSet<Reference> selectedPointsOfConduit)
        {
            if (selectedPointsOfConduit == null)
            {
                return null;
            }

            List<Element> addedUnions = new List<Element>();
            // Each picked reference is split at its global point on its own conduit element.
            // splitCablePacket returns the created union through its ref parameter.
            foreach (var refElement in selectedPointsOfConduit)
	        {
                if (refElement != null)
                {
                    CRevElement union = null;
                    Element conduit = Document.GetElement(refElement.ElementId);
                  
                    if (conduit != null)
                    {
                        CRevCurveElement element = new CRevCurveElement(conduit);
                        if (element != null)
                        {
                            // The first failed split shows a message and returns null. Do then
                            // moves on without committing, so a union added for an earlier point
                            // is rolled back as well.
                            if (!CRevCablePacket.splitCablePacket(element, refElement.GlobalPoint, 
                                UnionFamilyName, ref union))
                            {
                                CRevUIUtils.errMsg((int)ECommandMessages.UnionAdditionFailed,
                                    "Adding unions to cable packet failed");
                                return null;
                            }

                            addedUnions.Add(union.element);
                        }
                    }                    
                }	
            }

            return addedUnions;
        }

        private HashSet<ElementId> GetConduitPartToHide(FamilyInstance firstUnion, FamilyInstance nextUnion)
        {
            if (firstUnion == null || nextUnion == null)
            {
                return null;
            }

            // The first call only records the conduits reached from firstUnion. The second call
            // returns those reached from nextUnion that were already recorded. Example: if the
            // first union joins conduits A and B and the second joins B and C, the dictionary
            // holds A and B, the second union finds B again, and {B} is returned.
            Dictionary<long, Element> unionsConnectedWithConduit = new Dictionary<long, Element>();
            GetConduitsConnectedWithUnion(firstUnion, unionsConnectedWithConduit);
            HashSet<ElementId> selectedPartToHide = GetConduitsConnectedWithUnion(nextUnion, unionsConnectedWithConduit);
            
            if (selectedPartToHide == null)
            {
                return null;
            }

            // Anything other than exactly one shared conduit, including none, returns null, so Do
            // hides nothing.
            if (selectedPartToHide.Count == 1)
            {
                return selectedPartToHide;
            }

            return null;
        }

        /// <summary>
        /// The dictionary serves as both input and output: conduits not seen before are added to
        /// it, and conduits already in it are returned as ids.
        /// </summary>
        private HashSet<ElementId> GetConduitsConnectedWithUnion(FamilyInstance union, 
            Dictionary<long, Element> conduitsConnectedWithUnions)
        {
            if (union == null)
            {
                return null;
            }

            HashSet<ElementId> hiddenElementIds = new HashSet<ElementId>();
            // Each connector's AllRefs yields the connectors joined to it. Only those whose owner
            // is in the conduit category are counted, so other elements attached to the union are
            // ignored.
            foreach (Connector connector in union.MEPModel.ConnectorManager.Connectors)
            {
                foreach (Connector conRef in connector.AllRefs)
                {
                    if ((BuiltInCategory)conRef.Owner.Category.Id.GetCategoryValue() == BuiltInCategory.OST_Conduit)
                    {
                        // Because entries are keyed by id value, a conduit reached twice within
                        // the same call is also returned on its second appearance.
                        if (conduitsConnectedWithUnions.ContainsKey(conRef.Owner.Id.GetValue()))
                        {
                            hiddenElementIds.Add(conRef.Owner.Id);
                        }
                        else
                        {
                            conduitsConnectedWithUnions.Add(conRef.Owner.Id.GetValue(), conRef.Owner);
                        }
                    }
                }
            }

            return hiddenElementIds;
        }
    }
}
