/*
 * Aligns schematic line elements onto the unbounded extension of a chosen reference line, reusing
 * the move machinery of the base class. DoMove asks for the reference, draws a long temporary
 * detail line along it, and lets the user pick the objects to move. It then calls the base move
 * repeatedly: SelectElement hands out one picked element per call through currentIndex, and Move
 * projects that element's location point onto the reference line. All steps run in one transaction
 * group, and problems are collected in results and shown as a report at the end. The temporary
 * line and its subcategory are deleted only when some base move call returned true.
 */
using System;
using System.Collections.Generic;

using Autodesk.Revit.DB;

using Welvidor.BelviLix.Features.Common.Utils;
using Welvidor.BelviLix.GUI.Utility;
using Welvidor.BelviLix.Interop;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitAPI.Geometry;


namespace Welvidor.BelviLix.Features.Common {
    public class SchematicAlign : SchematicMove {

        private Element referenceElement;
        private Element dummyLineElement = null;
        private Category dummyLineCategory = null;

        private List<Element> elements;
        private int currentIndex;

        private CRevOperationResult results;

        /// <summary>
        /// Half the length of the guide line: it runs from -10000 mm to +10000 mm along its axis,
        /// converted to internal units in CreateDummyLine.
        /// </summary>
        private readonly double helpLineMM = 10000.0; // given in mm;

        public SchematicAlign(Autodesk.Revit.UI.UIApplication uiApp)
            : base(uiApp) {
            // Preselection is turned off, and SelectElements passes that setting on to the picker.
            AllowPreselection = false;
            elements = new List<Element>();
            results = new CRevOperationResult();
        }

        /// <summary>
        /// Per-run state is reset first, so a second run of the same instance starts at index 0
        /// with empty lists and results.
        /// </summary>
        public override bool DoMove() {
            using(new MTraceFunc(System.Reflection.MethodBase.GetCurrentMethod())) {

                bool ret = false;
                currentIndex = 0;
                results.Clear();
                elements.Clear();

                // If no move succeeds, the group is disposed without Assimilate, which rolls back
                // everything done inside it, including the guide line.
                using(TransactionGroup group = new TransactionGroup(Document, CRevString.localStr(73602, "Align"))) {
                    group.Start();
                    referenceElement = SelectRefElement();

                    if(referenceElement != null) {
                        CreateDummyLine();

                        List<Element> list = null;
                        // The reference id goes into the ignore set so the filter below drops it
                        // from the picked objects; it is removed again after the moves.
                        IgnoredElemIds.Add(referenceElement.Id);
                        // Repeats the prompt only when the pick was non-empty but held nothing but
                        // ignored elements. Example: picking just the reference line gives a list
                        // of 1 and elements of 0, so the prompt repeats; a null pick or an empty
                        // pick ends the loop.
                        do {
                            list = SelectElements();
                            elements = list?.FindAll(el => !IgnoredElemIds.Contains(el.Id));
                        }
                        while(elements != null && elements.Count == 0 && list != null && elements.Count != list.Count);

                        if(elements != null && elements.Count > 0) {
                            // The loop relies on each base.DoMove call taking one element through
                            // SelectElement, which advances currentIndex.
                            while(currentIndex < elements.Count) {
                                ret |= base.DoMove();
                            }
                        }
                        IgnoredElemIds.Remove(referenceElement.Id);
                    }

                    if(ret) {
                        // The guide line is deleted inside the group before Assimilate, so its
                        // creation and its deletion merge into the same undo step.
                        DeleteDummyLine();
                        TransactionStatus status = group.Assimilate();
                        if(status != TransactionStatus.Committed) {
                            HandleErrorMessage(null, 73606, "The move failed.");
                        }
                    }

                    // The report is shown whether or not any move succeeded.
                    if(results.Count > 0) {
                        CRevResultReportView.show(this.UiApplication, results, false);
                    }
                }
                return ret;
            }
        }

        protected List<Element> SelectElements() {
            string msg = CRevString.localStr(73612, "Select the moved object(s) or exit with ESC");

            CRevSelection selection = Selection();
            List<Element> elemSel = selection.selectElements(AllowPreselection, msg);
            return elemSel;
        }

        /// <summary>
        /// Replaces interactive picking with the pre-picked list: returns the next element and
        /// advances currentIndex, or returns null once the list is used up.
        /// </summary>
        protected override Element SelectElement() {
            Element selectedElement = null;
            if(currentIndex < elements.Count) {
                selectedElement = elements[currentIndex];
                MTrace.WriteLine(MTrace.Note, string.Format("SelectElement for align: {0}", ElemId.GetValueOrNull(selectedElement?.Id)));
                currentIndex++;
            }
            return selectedElement;
        }

        protected Element SelectRefElement() {
            string msg = CRevString.localStr(73604, "Select the reference line or exit with ESC");
            Element selectedElement = SelectElement(msg);

            return selectedElement;
        }

        /// <summary>
        /// Adds the schematic line rule on top of the base filter, so picks made through
        /// SelectElements only accept schematic lines.
        /// </summary>
        protected override CRevSelection Selection() {
            CRevSelection selection = base.Selection();

            SchematicLineFilterRule groupCurveFilter = new SchematicLineFilterRule();
            selection.filter.addRule(groupCurveFilter);

            return selection;
        }

        /// <summary>
        /// Returns false only when the reference or the current element is missing. A failed
        /// projection, non-parallel lines or a failed final move are recorded as messages, and the
        /// method still returns true.
        /// </summary>
        protected override bool Move() {
            using(new MTraceFunc(System.Reflection.MethodBase.GetCurrentMethod())) {
                XYZ pointAfterMove = null;
                bool keepgoing = true;

                if(referenceElement != null && CurrentElement.element != null) {
                    var refElementId = ElemId.GetValue(referenceElement.Id);
                    var currentElementId = ElemId.GetValue(CurrentElement.element.Id);
                    Line lineref = SchematicMoveUtils.GetLine(referenceElement);
                    Line lineelem = SchematicMoveUtils.GetLine(CurrentElement.element);

                    MTrace.WriteLine(MTrace.Note, string.Format("Start move for align: ({0} - {1}) ", refElementId, currentElementId));
                    if(lineref != null && lineelem != null) {
                        // The lines count as parallel within the 0.1 tolerance passed to
                        // isParallel; otherwise the element is reported and not moved.
                        if(CRevGeomUtils.isParallel(lineelem.Direction, lineref.Direction, 0.1)) {
                            IntersectionResult result = null;
                            try {
                                // Projecting onto the unbound line rather than the reference
                                // segment lets points beyond the segment's ends still find a
                                // target. Example: a reference from (0,0,0) to (10,0,0) and a
                                // location point (20,5,0) project to (20,0,0).
                                Line infinitLine = Line.CreateUnbound(lineref.Origin, lineref.Direction);
                                result = ((Curve)infinitLine).Project(CurrentElement.locationPoint);
                            }
                            catch(InvalidOperationException e) {
                                MTrace.WriteLine(MTrace.Note, string.Format("The move failed ({0} - {1}): InvalidOperationException: {2}", refElementId, currentElementId, e.Message));
                                HandleErrorMessage(CurrentElement.element, 73606, "The move failed.");
                            }

                            if(result != null) {
                                CRevElement elementRef = new CRevElement(referenceElement);
                                pointAfterMove = new XYZ(result.XYZPoint.X, result.XYZPoint.Y, result.XYZPoint.Z);

                                MTrace.WriteLine(MTrace.Note, "Starting transaction: SchematicAlign");
                                bool success = MakeFinalMove(pointAfterMove);
                                if(!success) {
                                    HandleErrorMessage(CurrentElement.element, 73610, "The move failed. The objects could not be reconnected or the symbols would have new connections after the move.");
                                    MTrace.WriteLine(MTrace.Note, string.Format("The move failed ({0} - {1}). The objects could not be reconnected or the symbols would have new connections after the move.", refElementId, currentElementId));
                                }
                                MTrace.WriteLine(MTrace.Note, $"Align ({refElementId} - {currentElementId}): " + (success ? "OK" : "The move failed"));
                            }
                        }
                        else {
                            HandleErrorMessage(CurrentElement.element, 73608, "The move failed. The lines are not parallel");
                            MTrace.WriteLine(MTrace.Note, string.Format("The move failed ({0} - {1}). The lines are not parallel", refElementId, currentElementId));
                        }
                    }
                    MTrace.WriteLine(MTrace.Note, string.Format("Actions done ({0} - {1})", refElementId, currentElementId));
                }
                else {
                    keepgoing = false;
                    MTrace.WriteLine(MTrace.Note, $"Move cancelled. Reference element not selected");
                }
                return keepgoing;
            }
        }

        /// <summary>
        /// No extra point picking is needed, because Move takes the target from the projection.
        /// </summary>
        protected override bool GetPoints() {
            return true;
        }

        /// <summary>
        /// A message with an element is attached to that element in the report; a message without
        /// one is added on its own. Both kinds are traced.
        /// </summary>
        protected override void HandleMessage(Element elem, int errorMsgId, string defErrorText, CRevResultMessage.ResultType resultType) {
            string strMsg = CRevString.localStr(errorMsgId, defErrorText);

            if(elem != null) {
                results.addResultMessage(strMsg, errorMsgId, resultType, elem);
                MTrace.WriteLine(MTrace.Note, $"{strMsg} : elemId {ElemId.GetValue(elem.Id)}");
            }
            else {
                results.addResultMessage(strMsg, errorMsgId, resultType);
                MTrace.WriteLine(MTrace.Note, strMsg);
            }
        }

        /// <summary>
        /// Builds a dash-space pattern with 0.01 internal-unit segments and a light grey projection
        /// style in a subcategory of Lines. Returns null when the pattern cannot be created. The
        /// created subcategory is passed out so DeleteDummyLine can remove it later.
        /// </summary>
        private GraphicsStyle GuideLineStyle(out Category newSubcategory) {
            newSubcategory = null;
            var lpattern = new System.Collections.Generic.List<Autodesk.Revit.DB.LinePatternSegment>();
            lpattern.Add(new Autodesk.Revit.DB.LinePatternSegment(LinePatternSegmentType.Dash, 0.01));
            lpattern.Add(new Autodesk.Revit.DB.LinePatternSegment(LinePatternSegmentType.Space, 0.01));
            Autodesk.Revit.DB.LinePatternElement pe = LineStyleUtils.CreateLinePattern(Document, "Dash", lpattern);
            if(pe == null) {
                return null;
            }

            string guideLineCategoryName = "Magi_temporary_align_line";
            var color = new Autodesk.Revit.DB.Color(230, 230, 230);

            var gs = LineStyleUtils.CreateGraphicsStyle(Document, BuiltInCategory.OST_Lines, guideLineCategoryName, color, pe.Id, GraphicsStyleType.Projection, out newSubcategory);
            return gs;
        }

        /// <summary>
        /// Only reference lines parallel to the X or Y axis get a guide line; any other direction
        /// leaves the status Uninitialized and returns false. The guide lies at Z 0 through the
        /// reference's first endpoint. Example: a reference along X at Y 3 gives a line from (-len,
        /// 3, 0) to (len, 3, 0). Exceptions are traced and return false.
        /// </summary>
        private bool CreateDummyLine() {
            var status = TransactionStatus.Uninitialized;
            if(referenceElement != null) {
                try {
                    double len = UnitUtils.ConvertToInternalUnits(helpLineMM, UnitTypeId.Millimeters);
                    Line lineref = SchematicMoveUtils.GetLine(referenceElement);
                    Line dummyLine = null;
                    if(CRevGeomUtils.areParallelWithRevitTolerance(lineref.Direction, XYZ.BasisX, 0.01)) {
                        dummyLine = Line.CreateBound(
                            new XYZ(-len, lineref.GetEndPoint(0).Y, 0.0), new XYZ(len, lineref.GetEndPoint(0).Y, 0.0));
                    }
                    else if(CRevGeomUtils.areParallelWithRevitTolerance(lineref.Direction, XYZ.BasisY, 0.01)) {
                        dummyLine = Line.CreateBound(
                            new XYZ(lineref.GetEndPoint(0).X, -len, 0.0), new XYZ(lineref.GetEndPoint(0).X, len, 0.0));
                    }

                    if(dummyLine != null) {
                        // If the style comes back null, the transaction is disposed without a
                        // commit, which rolls back the pattern created inside it.
                        using(Transaction dltr = new Transaction(Document, "Create help line")) {
                            dltr.Start();
                            Category category = null;
                            var style = GuideLineStyle(out category);
                            dummyLineCategory = category;
                            if(style != null) {
                                var detailLine = Document.Create.NewDetailCurve(Document.ActiveView, dummyLine);
                                detailLine.LineStyle = style;
                                dummyLineElement = detailLine;
                                // The guide line id is added to the ignore set, so picking the
                                // guide among the objects to move filters it out.
                                IgnoredElemIds.Add(detailLine.Id);
                                MTrace.WriteLine(MTrace.Note, $"Dummy line added: {ElemId.GetValue(detailLine.Id)} style {ElemId.GetValueOrNull(style?.Id)} categ {ElemId.GetValueOrNull(category?.Id)}");
                                status = dltr.Commit();
                            }
                        }
                    }
                }
                catch(Exception e) {
                    MTrace.WriteLine(MTrace.Note, $"CreateDummyLine failed with exception: {e.Message}");
                    return false;
                }
            }
            return status == TransactionStatus.Committed;
        }

        /// <summary>
        /// The subcategory is deleted only once the line is gone, because the line uses the
        /// subcategory's style; both deletions happen in the same transaction.
        /// </summary>
        private bool DeleteDummyLine() {
            var status = TransactionStatus.Uninitialized;
            Document doc = Document;
            using(Transaction dltr = new Transaction(doc, "Delete dummy line")) {
                dltr.Start();
                if(dummyLineElement != null) {
                    ElementId id = dummyLineElement.Id;
                    ICollection<ElementId> deleted = doc.Delete(id);
                    // The id leaves the ignore set only when Delete reports removed elements.
                    if(deleted.Count > 0) {
                        dummyLineElement = null;
                        IgnoredElemIds.Remove(id);
                    }
                }
                if(dummyLineElement == null && dummyLineCategory != null) {
                    ICollection<ElementId> deleted = doc.Delete(dummyLineCategory?.Id);
                    dummyLineCategory = null;
                }
                status = dltr.Commit();
            }
            return status == TransactionStatus.Committed;
        }
    }
}
