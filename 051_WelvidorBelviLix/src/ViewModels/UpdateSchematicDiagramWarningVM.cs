/*
 * Two view-models for a Revit schematic diagram update dialog. WarningElemVM wraps one element's
 * warning data and keeps its warning item view-models behind a ListCollectionView, and cloning
 * copies those items one by one. UpdateSchematicDiagramVM is filled once in its constructor from
 * the element lists, counts and callbacks: it formats the summary texts, wraps both lists in
 * multi-selection views and sets up the commands. Its zoom methods map a selected row to a Revit
 * element that is still valid and hand it to CRevZoomManager to show in that element's own
 * document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Features.Common;
using Welvidor.BelviLix.GUI.Utility;
using Welvidor.BelviLix.Interop.Calculation;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Generic;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// View-Model for grid control column/rows
    /// </summary>
    public class WarningElemVM : SimpleItemVM<CRevWarningElementData>
    {
        private List<SimpleItemVM<CRevWarningItem>> warningItems = null;

        public WarningElemVM() : base()
        {
            warningItems = new List<SimpleItemVM<CRevWarningItem>>();
        }

        public WarningElemVM(string typenName, string familyName, string elemId, int id, CRevWarningElementData  data): base(typenName, familyName, elemId, id, data)
        {
            warningItems = new List<SimpleItemVM<CRevWarningItem>>();
        }

        /// <summary>
        /// Stays null until AddWarnings runs, because neither constructor creates a view.
        /// </summary>
        public ListCollectionView WarningList { get; private set; }
 

        // Adds warning in *warnings to *warningItems and *WarningList
        public void AddWarnings( List<SimpleItemVM<CRevWarningItem>> warnings)
        {
            // Replaces any earlier items rather than appending, and keeps the passed list itself
            // as both the backing field and the view source.
            warningItems = warnings;
            WarningList = new ListCollectionView(warnings);
            // A new ListCollectionView normally makes its first item current, so this clears the
            // current item and the grid opens with no warning row selected.
            WarningList.MoveCurrentTo(null);
        }

        public override object Clone()
        {
            // Creates an empty instance first and lets CloneTo fill it, so base data and warnings
            // are copied in one place. The cast calls the non-generic CloneTo overload that this
            // class overrides.
            WarningElemVM newWarningElemVM = new WarningElemVM();
            CloneTo((SimpleItemVM)newWarningElemVM);
            return newWarningElemVM;
        }

        protected override void CloneTo(SimpleItemVM targetItem)
        {
            if (targetItem == null)
            {
                return;
            }
            base.CloneTo(targetItem);

            WarningElemVM targetElColl = targetItem as WarningElemVM;
            // Clones each warning item so the copy and the source share no item view-models, then
            // builds a fresh view over the copies through AddWarnings.
            targetElColl.AddWarnings(warningItems.Select(c => (SimpleItemVM<CRevWarningItem>)c.Clone()).ToList());
        }
    }

    public class UpdateSchematicDiagramVM : ModelessWindowVM
    {

        private Action updateAllCommand;

        public UpdateSchematicDiagramVM(List<RiserDiagramSchematicElementData> schematicElements, List<SimpleItemVM<Element>> errorMessages, Action<object> actionCommand, Action updateAllCommand,
            int changedElementCount, int unchangedElementCount, bool IsAllowUpdateAll)
        {
            // Each summary line is a format string from CRevString.localStr with the count put in
            // for {0}. For example, 3 changed elements produce "Changed elements: 3" with the
            // fallback text.
            ChangedElemInfo =     String.Format(CRevString.localStr(25140, "Changed elements: {0}"), changedElementCount);
            UnchangedElemInfo =   String.Format(CRevString.localStr(25144, "Unchanged elements: {0}"), unchangedElementCount);
            ErrorInfo =     String.Format(CRevString.localStr(25142, "Errors: {0}"), errorMessages.Count);
            IsEnableUpdateAll = IsAllowUpdateAll;
            DataView = CreateDataView(schematicElements);
            ErrorDataView = CreateErrorDataView(errorMessages);
            // Kept privately instead of being wrapped directly, so UpdateAllCmd can also switch
            // off the Update All button after the callback runs.
            this.updateAllCommand = updateAllCommand;
            // The caller's action is passed straight to the command and gets whatever command
            // parameter the view binds.
            ActionCommand = new RelayCommand(actionCommand);
            UpdateAll = new RelayCommand(UpdateAllCmd);
        }

        public string ChangedElemInfo
        {
            get { return PropertyValue<string>(() => this.ChangedElemInfo); }
            set { SetPropertyValue(() => this.ChangedElemInfo, value); }
        }

        public string UnchangedElemInfo
        {
            get { return PropertyValue<string>(() => this.UnchangedElemInfo); }
            set { SetPropertyValue(() => this.UnchangedElemInfo, value); }
        }

        public string ErrorInfo
        {
            get { return PropertyValue<string>(() => this.ErrorInfo); }
            set { SetPropertyValue(() => this.ErrorInfo, value); }
        }

        public bool IsEnableUpdateAll
        {
            get { return PropertyValue<bool>(() => this.IsEnableUpdateAll); }
            set { SetPropertyValue(() => this.IsEnableUpdateAll, value); }
        }

        public CRevMultiSelListCollectionView<RiserDiagramSchematicElementData> DataView { get; private set; }

        public CRevMultiSelListCollectionView<SimpleItemVM<Element>> ErrorDataView { get; private set; }

        public RelayCommand ActionCommand { get; private set; }

        public RelayCommand UpdateAll { get; private set; }

        /// <summary>
        /// Creates the collection view of the schematic elements
        /// </summary>
        /// <returns>Multi-selection collection view over the given elements</returns>
        private CRevMultiSelListCollectionView<RiserDiagramSchematicElementData> CreateDataView(List<RiserDiagramSchematicElementData> panelsAndDevicesSymbolsInDiagram)
        {
            CRevMultiSelListCollectionView<RiserDiagramSchematicElementData> listCollectionView = new CRevMultiSelListCollectionView<RiserDiagramSchematicElementData>(panelsAndDevicesSymbolsInDiagram);
            return listCollectionView;
        }

        /// <summary>
        /// Creates the collection view of the error elements
        /// </summary>
        /// <returns>Multi-selection collection view over the given errors</returns>
        private CRevMultiSelListCollectionView<SimpleItemVM<Element>> CreateErrorDataView(List<SimpleItemVM<Element>> errorMessages)
        {
            CRevMultiSelListCollectionView<SimpleItemVM<Element>> listCollectionView = new CRevMultiSelListCollectionView<SimpleItemVM<Element>>(errorMessages);
            return listCollectionView;
        }
        /// <summary>
        /// Runs the update-all callback, then disables the command's enabled flag, so the button is
        /// used once per dialog. If the callback throws, the flag stays true.
        /// </summary>
        private void UpdateAllCmd(object obj)
        {
            updateAllCommand();
            IsEnableUpdateAll = false;
        }

        public void ZoomToChangedElement(object obj)
        {
            // Any parameter that is not a schematic element row is ignored.
            RiserDiagramSchematicElementData elementData = obj as RiserDiagramSchematicElementData;
            if (elementData == null)
            {
                return;
            }
            Element elementToZoom = null;
            // Insert-device and update-circuit rows zoom to the supply line returned by
            // GetSchematicSupplyLine. Other rows use the schematic element itself, or fall back to
            // the parent panel symbol when there is none.
            if (elementData.Action == RiserDiagramUpdateActions.InsertDevice || elementData.Action == RiserDiagramUpdateActions.UpdateCircuit)
            {
                elementToZoom = elementData.GetSchematicSupplyLine();
            }
            else if (elementData.SchematicElement != null)
            {
                elementToZoom = elementData.SchematicElement;
            }
            else if (elementData.ParentPanelSymbolElement != null)
            {
                elementToZoom = elementData.ParentPanelSymbolElement;
            }
            if (elementToZoom == null)
            {
                return;
            }
            // A deleted or otherwise invalidated element cannot be shown, so the zoom is skipped
            // quietly.
            if (!elementToZoom.IsValidObject)
            {
                return;
            }
            // The UIDocument is built from the element's own Document, so the zoom targets the
            // document that holds the element.
            UIDocument uiDoc = new UIDocument(elementToZoom.Document);
            CRevZoomManager.showElements(uiDoc, elementToZoom, true);
        }

        public void ZoomToErrorElement(object obj)
        {
            SimpleItemVM<Element> item = obj as SimpleItemVM<Element>;
            if (item == null)
            {
                return;
            }
            if (item.Model == null)
            {
                return;
            }
            // Model is checked for null and for being an Element before use, so error rows with no
            // element, or of another type, do nothing.
            Element element = item.Model as Element;
            if (element == null)
            {
                return;
            }
            // Same validity guard as ZoomToChangedElement: error rows may point to elements that
            // have since been removed.
            if (!element.IsValidObject)
            {
                return;
            }
            UIDocument uiDoc = new UIDocument(element.Document);
            CRevZoomManager.showElements(uiDoc, element, true);
        }
    }
}
