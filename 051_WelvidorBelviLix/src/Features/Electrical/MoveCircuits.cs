// ReSharper disable once CheckNamespace
namespace Welvidor.BelviLix.Features.Electrical
{
    using System;
    using System.Collections.Generic;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.DB.Electrical;
    using Autodesk.Revit.DB.ExtensibleStorage;
    using Autodesk.Revit.UI;
    using BelviLix.Common.Data;
    using Interop.Utils;
    using BelviLix.Features.Common;
    using RevitAPI;
    using RevitAPI.Common;
    using RevitAPI.Element;
    using RevitAPI.ExtStorage;
    using RevitAPI.Parameter;
    using RevitCommonUtils;

    using ElemId = RevitAPI.Element.ElemId;

    /// <summary>
    /// Runs the move-circuits command on the active schematic sheet. Each round reads the sheet's
    /// data rows and gets a source range and a target row, either from the pre-selection or from
    /// picks. It passes them to CRevSwbSchematicSheets.moveRows, and repeats until a selection step
    /// returns false.
    /// </summary>
    public class MoveCircuits : FeatureImplementationBase
    {
        /// <summary>
        /// When true, a contiguous range of rows is moved and a pre-selection of several elements
        /// is accepted. When false, one row is picked and a pre-selection of more than one element
        /// is rejected.
        /// </summary>
        private bool moveMultipleCircuits;
        /// <summary>
        /// Starts true in the constructor and is cleared after the first selection attempt. The
        /// editor's pre-selection is therefore consulted at most once per command instance, and
        /// later rounds always pick interactively.
        /// </summary>
        private bool preSelection;

        public MoveCircuits(UIApplication uiApp, bool moveMultipleCircuits) : base(uiApp)
        {
            this.moveMultipleCircuits = moveMultipleCircuits;
            this.preSelection = true;
        }

        public override bool Do()
        {
            MTrace.WriteLine(MTrace.Note, "Start: move circuits");
            // Without an active view there is no sheet to read rows from, so the command stops
            // before any selection starts.
            if (null == Document.ActiveView)
            {
                CRevUIUtils.errMsg(74806, "Command can not be used in this sheet.");
                MTrace.WriteLine(MTrace.Error, "Command can not be used in this sheet.");
                return false;
            }
            ViewSheet activeSheet = Document.ActiveView as ViewSheet;
            if (null == activeSheet)
            {
                MTrace.WriteLine(MTrace.Error, "Failed type conversion from view to ViewSheet");
                return false;
            }
            // Each pass calls SelectDataRows again, which re-reads the rows, so row numbers
            // reflect the previous move. The loop ends only when selection returns false, for
            // example on a cancelled pick, and Do still returns true in that case.
            while (SelectDataRows(activeSheet, out List<CRevSwbSchematicRow> rows, out string startRowNumber, out string targetRowNumber, out string nRowsToMove))
            {
                MTrace.WriteLine(MTrace.Note, "Move");
                // Row numbers travel as decimal strings and are parsed here. When moveRows returns
                // false, an error is shown and the loop offers a new selection instead of ending
                // the command.
                if (CRevSwbSchematicSheets.moveRows(Document, new List<ViewSheet>() { activeSheet }, rows, Convert.ToInt32(startRowNumber), Convert.ToInt32(targetRowNumber), Convert.ToInt32(nRowsToMove)))
                    continue;
                CRevUIUtils.errMsg(74952, "Invalid selection!");
                MTrace.WriteLine(MTrace.Warning, "Invalid selection");
            }

            MTrace.WriteLine(MTrace.Note, "End: move circuits");
            return true;
        }

        /// <summary>
        /// Selects data rows that are moved along with target row
        /// </summary>
        /// <param name="sheet">ViewSheet where data rows are searched</param>
        /// <param name="schmRows">A list of schematic rows for moving</param>
        /// <param name="startRowNumber">start data row index</param>
        /// <param name="targetRowNumber">target data row index</param>
        /// <param name="nRowsToMove">how many data rows to move</param>
        /// <returns>True for success, False otherwise</returns>
        private bool SelectDataRows(ViewSheet sheet, out List<CRevSwbSchematicRow> schmRows, out string startRowNumber, out string targetRowNumber, out string nRowsToMove)
        {
            startRowNumber = null;
            nRowsToMove = null;
            targetRowNumber = null;
            // Row numbers are rebuilt from the sheet on every call, so the indices picked below
            // match the current row order.
            if (!GetSchematicRows(sheet, out schmRows, out Dictionary<ElementId, int> rowNumbers))
            {
                CRevUIUtils.errMsg(74807, "No circuits in this sheet.");
                MTrace.WriteLine(MTrace.Error, "No circuits in this sheet.");
                return false;
            }

            // repeat the selection until the target row differs from the start row
            do
            {
                if (!SelectDataRows(rowNumbers, out startRowNumber, out targetRowNumber, out nRowsToMove))
                    return false;
                // The flag is cleared after the first attempt whatever its outcome. If the
                // pre-selected start equals the chosen target, the repeat therefore falls back to
                // interactive picking.
                if (preSelection)
                    preSelection = false;
            }
            while ((startRowNumber == targetRowNumber));

            return true;
        }

        /// <summary>
        /// Gets the rows to move and then the target row. A Succeeded pre-selection skips picking.
        /// Cancelled, meaning nothing was pre-selected, falls back to picking silently. Failed
        /// shows an error first and then falls back. Any cancelled pick returns false, which ends
        /// the loop in Do.
        /// </summary>
        private bool SelectDataRows(Dictionary<ElementId, int> rowNumbers, out string startRowNumber, out string targetRowNumber, out string nRowsToMove)
        {
            MTrace.WriteLine(MTrace.Note, "Get Data rows to move");
            targetRowNumber = null;
            if (preSelection)
            {
                Result catchResult = CatchPreSelectedMovingRows(rowNumbers, out startRowNumber, out nRowsToMove);
                if (Result.Failed == catchResult)
                {
                    CRevUIUtils.errMsg(74952, "Invalid selection!");
                    MTrace.WriteLine(MTrace.Warning, "Invalid selection");
                }
                if (catchResult != Result.Succeeded)
                {
                    if (!SelectMovingDataRows(rowNumbers, out startRowNumber, out nRowsToMove))
                        return false;
                }
            }
            else
            {
                if (!SelectMovingDataRows(rowNumbers, out startRowNumber, out nRowsToMove))
                    return false;
            }

            // The target is always chosen after the source, whichever way the source was obtained.
            return SelectTargetRow(rowNumbers, out targetRowNumber);
        }

        /// <summary>
        /// Turns the current editor selection into a start row and a row count. For example,
        /// pre-selected rows 4, 5 and 6 give start "4" and count "3". Rows 4 and 6 give Failed,
        /// because 2 elements do not fill the span 6 - 4 + 1 = 3.
        /// </summary>
        private Result CatchPreSelectedMovingRows(Dictionary<ElementId, int> dataRows, out string startRowNumber, out string nRowsToMove)
        {
            startRowNumber = null;
            nRowsToMove = null;
            if (dataRows == null)
                return Result.Failed;
            List<Element> preSelectedElements = UiDocument.Selection.SelectionElements(Document);
            if (preSelectedElements == null || preSelectedElements.Count < 1)
                return Result.Cancelled;
            MTrace.WriteLine(MTrace.Note, "Get moving datarows from pre-selection");
            if (moveMultipleCircuits == false && preSelectedElements.Count > 1)
                return Result.Failed;
            int minRowNumber = -1;
            int maxRowNumber = -1;
            foreach (Element preSelected in preSelectedElements)
            {
                // Each element must be valid, owned by the active view, of the checked category, a
                // data row, and a numbered row of this sheet. A single element that fails any test
                // rejects the whole pre-selection.
                if (!preSelected.IsValidObject)
                    return Result.Failed;
                if (preSelected.OwnerViewId != Document.ActiveView.Id)
                    return Result.Failed;
                if ((long)ElemId.GetCategoryValue(preSelected.Category.Id) != -2000150)
                    return Result.Failed;
                if (CRevSwbSchematicSheets.rowType(preSelected) != CRevSwbSchematicRowType.DataRow)
                    return Result.Failed;
                if (!dataRows.TryGetValue(preSelected.Id, out int rowNumber))
                    return Result.Failed;

                // Tracks the lowest and highest row seen, and maxRowNumber stays -1 until a second
                // row arrives. For example, rows 6 then 4: the first sets min to 6, and the second
                // takes the last branch, which moves 6 into max and sets min to 4.
                if (minRowNumber == -1)
                    minRowNumber = rowNumber;
                else if (minRowNumber < rowNumber && maxRowNumber < rowNumber)
                    maxRowNumber = rowNumber;
                else if (minRowNumber > rowNumber)
                {
                    if (maxRowNumber < minRowNumber)
                        maxRowNumber = minRowNumber;
                    minRowNumber = rowNumber;
                }
            }
            // Each element maps to a distinct row, so the count equals the span only when the rows
            // have no gaps. A single element needs no span check because max is still -1.
            if (preSelectedElements.Count == 1 || preSelectedElements.Count == (maxRowNumber - minRowNumber + 1))
            {
                startRowNumber = minRowNumber.ToString();
                nRowsToMove = preSelectedElements.Count.ToString();
                return Result.Succeeded;
            }

            return Result.Failed;
        }

        private bool SelectMovingDataRows(Dictionary<ElementId, int> rowNumbers, out string startRowNumber, out string nRowsToMove)
        {
            MTrace.WriteLine(MTrace.Note, "Select Data rows to move");
            startRowNumber = null;
            nRowsToMove = null;
            // One filter instance is reused for both picks in range mode.
            CRevSelection selection = DataRowSelectionFilter();
            if (moveMultipleCircuits)
            {
                if (!SelectRow(rowNumbers, selection, CRevString.localStr(74808, "Select first circuit to move"), out int firstSelectedRowNumber))
                    return false;
                if (!SelectRow(rowNumbers, selection, CRevString.localStr(74809, "Select last circuit to move"), out int lastSelectedRowNumber))
                    return false;
                // The two picks may come in either order. For example, first 7 and last 3 give
                // start "3" and count 7 - 3 + 1 = "5". Equal picks take the else branch and give
                // count "1".
                if (firstSelectedRowNumber < lastSelectedRowNumber)
                {
                    startRowNumber = firstSelectedRowNumber.ToString();
                    nRowsToMove = (lastSelectedRowNumber - firstSelectedRowNumber + 1).ToString();
                }
                else
                {
                    startRowNumber = lastSelectedRowNumber.ToString();
                    nRowsToMove = (firstSelectedRowNumber - lastSelectedRowNumber + 1).ToString();
                }
                return true;
            }

            if (!SelectRow(rowNumbers, selection, CRevString.localStr(74810, "Select a circuit to move"), out int selectedRowNumber))
                return false;

            startRowNumber = selectedRowNumber.ToString();
            nRowsToMove = "1";
            return true;
        }

        private bool SelectTargetRow(Dictionary<ElementId, int> rowNumbers, out string targetRowNumber)
        {
            MTrace.WriteLine(MTrace.Note, "Select Target rows");
            // Passing null makes SelectRow build the same data-row filter, so the target must also
            // be a data row of this sheet.
            if (SelectRow(rowNumbers, null, CRevString.localStr(938, "Select the new location"), out int targetIndex))
            {
                targetRowNumber = targetIndex.ToString();
                return true;
            }
            targetRowNumber = null;
            return false;
        }

        /// <summary>
        /// Returns false with -1 when the map is null or the pick is cancelled. A picked element
        /// that is not in the map also returns false, with TryGetValue leaving 0, and this ends the
        /// current selection.
        /// </summary>
        private bool SelectRow(Dictionary<ElementId, int> rowNumbers, CRevSelection selection, string selectionTipText, out int selectedRowNumber)
        {
            if (rowNumbers == null)
            {
                selectedRowNumber = -1;
                return false;
            }
            if (selection == null)
                selection = DataRowSelectionFilter();
            Element pickedDataRow = selection.selectElement(false, selectionTipText);
            if (pickedDataRow == null)
            {
                MTrace.WriteLine(MTrace.Note, "User canceled data row selection");
                selectedRowNumber = -1;
                return false;
            }
            if (!rowNumbers.TryGetValue(pickedDataRow.Id, out selectedRowNumber))
                return false;
            return true;
        }

        /// <summary>
        /// A row's number is its index in the list from getDataRowsInSheet, and schmRows is filled
        /// in the same order, so row number i refers to schmRows[i]. A null or empty list returns
        /// false, which the caller reports as no circuits.
        /// </summary>
        private bool GetSchematicRows(ViewSheet sheet, out List<CRevSwbSchematicRow> schmRows, out Dictionary<ElementId, int> rowNumbers)
        {
            schmRows = null;
            rowNumbers = null;
            if (sheet == null)
                return false;

            List<FamilyInstance> dataRowsAsFamilyInstances = CRevSwbSchematicSheets.getDataRowsInSheet(sheet);
            if (dataRowsAsFamilyInstances == null || dataRowsAsFamilyInstances.Count < 1)
                return false;

            schmRows = new List<CRevSwbSchematicRow>(dataRowsAsFamilyInstances.Count);
            rowNumbers = new Dictionary<ElementId, int>(dataRowsAsFamilyInstances.Count);
            for (int i = 0; i < dataRowsAsFamilyInstances.Count; i++)
            {
                rowNumbers.Add(dataRowsAsFamilyInstances[i].Id, i);
                schmRows.Add(new CRevSwbSchematicRow(dataRowsAsFamilyInstances[i]));
            }
            return true;
        }

        /// <summary>
        /// Builds a new selection limited to detail components whose family name exactly matches
        /// one of the two row identifiers. Both the moving-row picks and the target pick use it.
        /// </summary>
        private CRevSelection DataRowSelectionFilter()
        {
            CRevSelection selection = new CRevSelection(UiDocument);
            CRevFamilyNameFilterRule dataRowFilterRule = new CRevFamilyNameFilterRule();
            dataRowFilterRule.addFilterText(CRevSwitchBoardSchematic.RowFamilyIdentifier);
            dataRowFilterRule.addFilterText(CRevSwitchBoardSchematic.DataRowFamilyIdentifier);
            dataRowFilterRule.matchExactly = true;
            selection.filter.addRule(dataRowFilterRule);
            selection.filter.addRule(new CRevCategoryFilterRule(BuiltInCategory.OST_DetailComponents));
            return selection;
        }

    }
}
