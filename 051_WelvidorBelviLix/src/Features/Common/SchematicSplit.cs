/*
 * Splits schematic curve-based family instances where branch lines end on a main line, and repeats
 * select-and-split rounds until the user cancels a selection. Do drives the loop: GetSelection
 * stores the picked main and branch elements in fields, and the parameterless DoSplit tries every
 * branch against the main line and every piece split off it so far, inside one transaction group.
 * Each single split runs in its own transaction, which checks edit permission and piece length
 * before calling Split, then sends the new piece to back, unlinks it and copies parameters to it.
 * Refusals are collected per element in splitResults and reported once in a result window after
 * the loop ends.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Common.Element;
using Welvidor.BelviLix.GUI.Utility;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.RevitAPI.Document;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Welvidor.BelviLix.Features.Common
{
    public class SchematicSplit : FeatureImplementationBase
    {
        /// <summary>
        /// Lower bound in millimetres for each resulting piece: IsSplitValid compares both
        /// converted distances against it, and a split that leaves a piece of 3 mm or less is
        /// refused with error 66110 unless the point sits on an endpoint.
        /// </summary>
        private const int MinLineLenghtMm = 3; //Min allowed line length is 3 mm (when splitting)
        /// <summary>
        /// Set by GetSelection and read by the parameterless DoSplit, so each round's selection has
        /// to come before its split.
        /// </summary>
        private Element mainElement = null;
        private IList<Element> branchElements = null;
        /// <summary>
        /// Maps an element id to the localized text id of the first error recorded for it; cleared
        /// at the start of each Do run and turned into report messages by ShowResultWindow.
        /// </summary>
        private Dictionary<ElementId, int> splitResults;
        public SchematicSplit(UIApplication uiApp) : base(uiApp)
        {
            splitResults = new Dictionary<ElementId, int>();
        }
        public override bool Do()
        {
            using (new MTraceFunc(MethodBase.GetCurrentMethod()))
            {
                // Without this, errors from an earlier run on the same instance would be reported
                // again.
                splitResults.Clear();
                bool repeat = true;
                bool preselectionAllowed = true;
                // The parameterless DoSplit always returns true, so the loop ends only when
                // GetSelection returns false. Only the first round may use elements that were
                // already selected.
                do
                {
                    repeat = GetSelection(preselectionAllowed);
                    if (repeat)
                    {
                        repeat = DoSplit();
                        preselectionAllowed = false;
                    }
                } while (repeat);

                ShowResultWindow();
                return true;
            }
        }
        /// <summary>
        /// Returns the id of the new element split off mainCurve, or InvalidElementId when either
        /// input is null, no longer valid or not curve-located, when the curves do not meet at
        /// exactly one point, or when the split is refused.
        /// </summary>
        public ElementId DoSplit(FamilyInstance mainCurve, FamilyInstance branchCurve)
        {
            using (new MTraceFunc(MethodBase.GetCurrentMethod()))
            {
                if (mainCurve == null || branchCurve == null) return ElementId.InvalidElementId;
                if (mainCurve.IsValidObject == false) return ElementId.InvalidElementId;
                MTrace.WriteLine(MTrace.Note, "The input main element is " + ElemId.GetValue(mainCurve.Id).ToString());
                if (branchCurve.IsValidObject == false) return ElementId.InvalidElementId;
                MTrace.WriteLine(MTrace.Note, "The input branch element is " + ElemId.GetValue(branchCurve.Id).ToString());
                ElementId splitCurve = ElementId.InvalidElementId;

                LocationCurve mainLine = mainCurve.Location as LocationCurve;
                if (mainLine == null)
                {
                    MTrace.WriteLine(MTrace.Note, "The input main element is not valid, It's not curve based family. " + ElemId.GetValue(mainCurve.Id).ToString());
                    return ElementId.InvalidElementId;
                }

                LocationCurve branchLine = branchCurve.Location as LocationCurve;
                if (branchLine == null)
                {
                    MTrace.WriteLine(MTrace.Note, "The input branch element is not valid, It's not curve based family. " + ElemId.GetValue(branchCurve.Id).ToString());
                    return ElementId.InvalidElementId;
                }
                IntersectionResultArray intersectionResultArray = null;
                SetComparisonResult result = mainLine.Curve.Intersect(branchLine.Curve, out intersectionResultArray);
                // Overlap with a single intersection point is the only accepted case; any other
                // comparison result or several crossings fall through to the trace message.
                if (result == SetComparisonResult.Overlap && intersectionResultArray.Size == 1)
                {
                    IntersectionResult ir = intersectionResultArray[0];
                    // A split is made only where one of the branch's endpoints lies within this
                    // tolerance of the intersection, so a branch that crosses through the main
                    // line leaves it whole.
                    double tolerance = 0.5;
                    if (CRevGeomUtils.isAlmostEqualPoint(branchLine.Curve.GetEndPoint(0), ir.XYZPoint, tolerance)
                        || CRevGeomUtils.isAlmostEqualPoint(branchLine.Curve.GetEndPoint(1), ir.XYZPoint, tolerance))
                    {
                        splitCurve = DoSplit(ir, mainCurve);
                    }
                    else
                    {
                        MTrace.WriteLine(MTrace.Note, "Intersection point not in the end of the branch line");
                    }
                    if (splitCurve != null)
                    {
                        MTrace.WriteLine(MTrace.Note, string.Format("Split Done (new {0})", ElemId.GetValue(splitCurve)));
                    }
                }
                else
                {
                    MTrace.WriteLine(MTrace.Note, "Input Lines are not Overlap or not support");
                }
                return splitCurve;
            }
        }
        /// <summary>
        /// Tries the branch against each curve in curveList and returns the newly created pieces in
        /// list order, skipping failed splits and new ids that do not resolve to a FamilyInstance.
        /// </summary>
        public List<FamilyInstance> DoSplit(List<FamilyInstance> curveList, FamilyInstance curve)
        {
            List<FamilyInstance> splitted = new List<FamilyInstance>();
            foreach (FamilyInstance mainCurve in curveList)
            {
                ElementId splittedCurveId = DoSplit(mainCurve, curve);
                if (splittedCurveId != ElementId.InvalidElementId)
                {
                    Element e = Document.GetElement(splittedCurveId);
                    FamilyInstance s = e as FamilyInstance;
                    if (s != null)
                    {
                        splitted.Add(s);
                    }
                }
            }
            return splitted;
        }
        /// <summary>
        /// Builds one problem message per recorded error and opens the report only when at least
        /// one message resulted, so a run without errors shows no window.
        /// </summary>
        public void ShowResultWindow()
        {
            CRevOperationResult results = new CRevOperationResult();
            splitResults.ToList().ForEach((item) =>
            {
                SetToResults(item.Key, item.Value, results);
            });

            if (results.Count > 0)
            {
                CRevResultReportView.show(UiApplication, results, false);
            }
        }
        private bool DoSplit()
        {
            using (new MTraceFunc(MethodBase.GetCurrentMethod()))
            {
                // The list grows as pieces are split off, so each branch is tried against the main
                // line and against every piece created by earlier branches. Example: with main
                // line A and branches B1 and B2, B1 splits off A1, and B2 is then tried against
                // both A and A1.
                FamilyInstance mainCurve = mainElement as FamilyInstance;
                List<FamilyInstance> curveLst = new List<FamilyInstance>();
                curveLst.Add(mainCurve);
                // Create a new transaction group.
                using (TransactionGroup transactionGroup = new TransactionGroup(Document, CRevString.localStr(66098, "Split")))
                {
                    // Commence the transaction group.
                    transactionGroup.Start();
                    foreach (Element element in branchElements)
                    {
                        FamilyInstance branchCurve = element as FamilyInstance;
                        List<FamilyInstance> splitted = DoSplit(curveLst, branchCurve);
                        curveLst.AddRange(splitted);
                    }
                    // Assimilate merges the per-split transactions into a single undo entry named
                    // after the group.
                    transactionGroup.Assimilate();
                    MTrace.WriteLine(MTrace.Note, "Actions done");
                }
                return true;
            }
        }
        /// <summary>
        /// Returns true only when a main element and at least one branch element were picked;
        /// cancelling either prompt or picking no branches returns false and ends the loop in Do.
        /// </summary>
        private bool GetSelection(bool preselectionAllowed)
        {
            CRevSelection selector = new CRevSelection(UiDocument);
            CRevInstanceFilterRule instanceRule = new CRevInstanceFilterRule();
            // The same selector serves both prompts, so main and branch picks are both limited to
            // family instances in the schematic categories.
            selector.filter.addRule(instanceRule);
            List<BuiltInCategory> cats = CRevSchematicUtils.schemaCategories;
            selector.filter.addRule(new CRevCategoryFilterRule(cats));
            mainElement = selector.selectElement(preselectionAllowed, CRevString.localStr(66100, "Select the main line or exit with ESC"));
            if (mainElement == null)
            {
                MTrace.WriteLine(MTrace.Note, "User canceled.");
                return false;
            }

            // Branch picking never uses preselection.
            branchElements = selector.selectElements(false, CRevString.localStr(66102, "Select the branch line(s) or exit with ESC"));
            if (branchElements == null)
            {
                MTrace.WriteLine(MTrace.Note, "User canceled.");
                return false;
            }
            if (branchElements.Count < 1)
            {
                MTrace.WriteLine(MTrace.Note, "USer didn't select any branch elements.");
                return false;
            }
            return true;
        }
        /// <summary>
        /// Splits curve at the point given by projecting ir.XYZPoint onto it and returns the new
        /// piece's id. Returns InvalidElementId when the curve has no location curve, cannot be
        /// split, the split point is rejected, or Revit throws.
        /// </summary>
        private ElementId DoSplit(IntersectionResult ir, FamilyInstance curve)
        {
            LocationCurve curveLocation = curve.Location as LocationCurve;
            ElementId elemId = ElementId.InvalidElementId;
            if (curveLocation == null) return ElementId.InvalidElementId;
            IntersectionResult projection = curveLocation.Curve.Project(ir.XYZPoint);
            if (CanSplit(curve) == false) return ElementId.InvalidElementId;
            using (var t = new Transaction(Document, CRevString.localStr(66098, "Split")))
            {
                try
                {
                    int error = 0;
                    // Validation runs before t.Start, so a refused split returns without opening
                    // the transaction; only a positive code is recorded, which makes an
                    // intersection at an endpoint a silent skip.
                    if (IsSplitValid(ir.XYZPoint, curveLocation, ref error) == false)
                    {
                        if (error > 0)
                        {
                            AddError(curve.Id, error);
                        }
                        return ElementId.InvalidElementId;
                    }
                    t.Start();
                    // The projection yields a raw curve parameter; Split expects the normalized
                    // value in the range 0 to 1.
                    double normalizedSplitParameter = curveLocation.Curve.ComputeNormalizedParameter(projection.Parameter);
                    elemId = curve.Split(normalizedSplitParameter);
                    if (elemId != ElementId.InvalidElementId)
                    {
                        // Only the new piece returned by Split is sent to back, unlinked and given
                        // the source's parameters.
                        DetailElementOrderUtils.SendToBack(Document, Document.ActiveView, elemId);
                        UnlinkCurves(elemId);
                        CopyInstanceParams(curve, elemId);
                    }
                    t.Commit();
                }
                catch (Autodesk.Revit.Exceptions.ArgumentException)
                {
                    MTrace.WriteLine(MTrace.Note, "Split failed.");
                    elemId = ElementId.InvalidElementId;
                }
                catch (Autodesk.Revit.Exceptions.InvalidOperationException)
                {
                    MTrace.WriteLine(MTrace.Error, "Split failed.");
                    elemId = ElementId.InvalidElementId;
                }
            }
            return elemId;
        }
        /// <summary>
        /// Records error 66112 when the element may not be edited so that the report names it;
        /// otherwise it defers to the instance's own CanSplit and records nothing.
        /// </summary>
        private bool CanSplit(FamilyInstance curve)
        {
            if (ElementBase.PermissionToEditElement(Document, curve.Id) == false)
            {
                MTrace.WriteLine(MTrace.Note, string.Format("CanSplit: No permission to edit the element {0}", curve.Id));
                AddError(curve.Id, 66112 /*No permission to update the element*/);
                return false;
            }
            return curve.CanSplit;
        }
        /// <summary>
        /// Returns true when the element is missing or no longer valid, otherwise the result of
        /// unlink.
        /// </summary>
        private bool UnlinkCurves(ElementId elemId)
        {
            Element elem = Document.GetElement(elemId);
            bool linked = true;
            if (elem != null)
            {
                if (elem.IsValidObject == true)
                {
                    linked = CRevSchematicUtils.unlink(elem, false);
                    if (linked == true)
                    {
                        MTrace.WriteLine(MTrace.Note, string.Format("SchematicSplit/UnlinkCurves: Unlinking succeeded for {0}", ElemId.GetValue(elem.Id)));
                    }
                    else
                    {
                        MTrace.WriteLine(MTrace.Warning, string.Format("SchematicSplit/UnlinkCurves: Unlinking failed for {0}", ElemId.GetValue(elem.Id)));
                    }
                }
            }
            return linked;
        }
        /// <summary>
        /// Adds a message only for a still-existing, valid element with a positive error id. The
        /// text is "Splitting failed." followed by the detailed text, unless the id is 66108 itself
        /// or the detailed text is empty.
        /// </summary>
        private void SetToResults(ElementId elemId, int errorTextId, CRevOperationResult results)
        {
            if (elemId != ElementId.InvalidElementId)
            {
                Element e = Document.GetElement(elemId);
                if (e != null)
                {
                    if (e.IsValidObject == true)
                    {
                        if (errorTextId > 0)
                        {
                            string txt = CRevString.localStr(66108, "Splitting failed.");
                            // DefaultErrorText supplies the fallback passed to localStr: English
                            // text for the two ids it knows and an empty string for any other.
                            string detailErrorTxt = CRevString.localStr(errorTextId, DefaultErrorText(errorTextId));
                            if (errorTextId.Equals(66108 /*Splitting failed.*/) == false && string.IsNullOrEmpty(detailErrorTxt) == false)
                            {
                                txt += " ";
                                txt += detailErrorTxt;
                            }
                            results.addResultMessage(txt, errorTextId, CRevResultMessage.ResultType.RevProblem, e);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Fallback texts for the two error ids this class records; any other id yields an empty
        /// string, which drops the detail from the message.
        /// </summary>
        private string DefaultErrorText(int errorTextId)
        {
            if (errorTextId == 66112 /*No permission to update the element*/)
            {
                return ("No permission to update the element");
            }
            if (errorTextId == 66110 /*Splitting results to too short line*/)
            {
                return ("Splitting results to too short line");
            }
            return string.Empty;
        }
        /// <summary>
        /// Keeps only the first error for an element; later errors for the same id are ignored.
        /// </summary>
        private void AddError(ElementId elemId, int errorTextId)
        {
            if (!splitResults.ContainsKey(elemId))
            {
                splitResults.Add(elemId, errorTextId);
            }
        }
        /// <summary>
        /// Returns true only when the curve is a Line and the split point leaves more than
        /// MinLineLenghtMm on both sides. errorText becomes 66110 when a piece would be too short
        /// but the point is not on an endpoint; every other refusal leaves it at 0, including
        /// curves that are not lines.
        /// </summary>
        private bool IsSplitValid(XYZ splittingPoint, LocationCurve curve, ref int errorText)
        {
            errorText = 0;
            Line line = curve?.Curve as Line;
            if (line != null)
            {
                double distanceToFirst = splittingPoint.DistanceTo(line.GetEndPoint(0));
                double distanceToSecond = splittingPoint.DistanceTo(line.GetEndPoint(1));
                double lineLength = line.Length;
                double delta = 0.00001; /* delta in feet unit */
                // The point counts as off the line when it is farther than the line's length, plus
                // 0.00001 ft, from either end. Example: for a 10 ft line, a point 10.5 ft from one
                // end is rejected.
                if (distanceToFirst - lineLength > delta || distanceToSecond - lineLength > delta)
                {
                    MTrace.WriteLine(MTrace.Note, "IsSplitValid: intersection not on curve");
                    return false;
                }

                double first = UnitUtils.ConvertFromInternalUnits(splittingPoint.DistanceTo(line.GetEndPoint(0)), UnitTypeId.Millimeters);
                double second = UnitUtils.ConvertFromInternalUnits(splittingPoint.DistanceTo(line.GetEndPoint(1)), UnitTypeId.Millimeters);
                // Example: a 1000 mm line with a point 2 mm from its start gives first = 2 and
                // second = 998, so the middle branch sets error 66110. A point at 0 mm gives first
                // = 0 and reaches the endpoint case, with no error.
                if (first > MinLineLenghtMm && second > MinLineLenghtMm)
                {
                    return true;
                }
                else if (first > 0.000001 && second > 0.000001)
                {
                    MTrace.WriteLine(MTrace.Warning, "IsSplitValid: Too short splitted line");
                    errorText = 66110 /*Splitting results to too short line*/;
                }
                else
                {
                    MTrace.WriteLine(MTrace.Note, "Not split needed: Intersection in the end of the line");
                }
            }
            return false;
        }
        /// <summary>
        /// Copies to the new piece every parameter of refInstance that is writable, has a value and
        /// is not Mark, taking shared ones only when they are user-modifiable. It then calls
        /// resetValue for Mark on the new piece and returns true in every case.
        /// </summary>
        private bool CopyInstanceParams(FamilyInstance refInstance, ElementId elemId)
        {
            if (refInstance != null)
            {
                Element e = Document.GetElement(elemId);
                FamilyInstance fi = e as FamilyInstance;
                if (fi != null)
                {
                    CElementParameters instanceParams = new CElementParameters(fi);
                    var lstParams = refInstance.Parameters
                                                .Cast<Parameter>()
                                                .Where(p => p.IsReadOnly == false
                                                            && p.HasValue == true
                                                            && ElemId.GetValue(p.Id) != (long)BuiltInParameter.ALL_MODEL_MARK
                                                            && (p.IsShared == false || (p.IsShared == true && p.UserModifiable == true)));
                    lstParams.ToList().ForEach(p =>
                    {
                        // Values are matched by definition name, so each named parameter is read
                        // from refInstance and written to the new piece.
                        instanceParams.copyValueFrom(p.Definition.Name, refInstance);
                    });
                    instanceParams.resetValue(BuiltInParameter.ALL_MODEL_MARK);
                }
            }
            return true;
        }
    }
}
