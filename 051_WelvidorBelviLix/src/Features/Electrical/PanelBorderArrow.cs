// ReSharper disable once CheckNamespace
namespace Welvidor.BelviLix.Features.Electrical
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.DB.Electrical;
    using Autodesk.Revit.UI;
    using BelviLix.Common.Data;
    using GUI.Views;
    using Interop.Utils;
    using BelviLix.Features.Common;
    using Welvidor.RevitCommonUtils;
    using RevitAPI;
    using RevitAPI.Element;
    using ViewModels;
    using WPFAPI.ViewModels;
    using WPFAPI.Views.Utils;

    /// <summary>
    /// Shows the panel border arrow options window. It either places a new symbol instance or edits
    /// the pre-selected ones, writing the chosen primary and secondary panels into instance
    /// parameters and stored settings.
    /// </summary>
    public class PanelBorderArrow : GuiFeatureImplementationBase
    {
        /// <summary>
        /// Created once per process, so every instance of this feature shares one main view-model
        /// identifier.
        /// </summary>
        private static readonly string VmId = Guid.NewGuid().ToString();
        private PanelBorderArrowVM panelBorderArrowVM;
        /// <summary>
        /// Static, so a chosen symbol outlives one command run. The constructor copies a remembered
        /// symbol into a new one, and ShowWindow clears it after a modify run.
        /// </summary>
        private static IRevMcsSymbol mcsSymbol;
        /// <summary>
        /// Filled from the current selection in the constructor and extended with newly installed
        /// instances. Every element in it receives the panel values when Apply is clicked.
        /// </summary>
        private List<Element> preSelectedElements;
        /// <summary>
        /// True when matching instances were pre-selected. The window then edits those instances
        /// instead of placing a new symbol.
        /// </summary>
        private bool isModifySymbol;
        /// <summary>
        /// Set when a symbol carried over from an earlier run. For a new symbol it makes the window
        /// show that symbol's preview instead of blank panel choices.
        /// </summary>
        private bool isEnablePreSelection;

        public PanelBorderArrow(UIApplication uiApp, UIDocument uiDocument, Document document)
            : base(uiApp)
        {
            // The pre-selection must be read first, because its count decides the mode and how the
            // view-model is built.
            this.preSelectedElements = this.GetPreSelectedElements();
            this.isModifySymbol = this.preSelectedElements.Count > 0;
            this.panelBorderArrowVM = new PanelBorderArrowVM(this.FetchPanels(), !this.isModifySymbol);

            this.isEnablePreSelection = false;
            if (mcsSymbol == null)
            {
                // Symbol is not yet selected.
                mcsSymbol = new CRevPanelBorderArrowSymbol(document, uiDocument);
            }
            else
            {
                // Symbol is already selected, enable preselection for new symbols.
                mcsSymbol = new CRevPanelBorderArrowSymbol(mcsSymbol as CRevPanelBorderArrowSymbol, document, uiDocument);
                this.isEnablePreSelection = true;
            }
        }

        public override string MainVMIdentifier => PanelBorderArrow.VmId;

        public override bool Do()
        {
            using (new MTraceFunc(MethodBase.GetCurrentMethod()))
            {
                MTrace.WriteLine(MTrace.Note, "Show options window");

                // Start a transaction group for placement, so Ctrl+Z works properly.
                string transactionGroupInfo = CRevString.localStr(74153, "Add Panel Border Arrow Symbol");
                if (this.isModifySymbol)
                {
                    transactionGroupInfo = CRevString.localStr(74154, "Modify Panel Border Arrow Symbol");
                }

                // Every transaction opened while the window runs, including those in
                // UpdateInstance, SaveSettings and symbol installation, falls inside this group.
                // Returning before Assimilate disposes the started group, which rolls those
                // transactions back.
                using (var tg = new TransactionGroup(this.Document, transactionGroupInfo))
                {
                    tg.Start();

                    if (!this.ShowWindow())
                    {
                        // Cancel transactions.
                        return false;
                    }

                    // Assimilate merges the inner transactions into one undo step named by
                    // transactionGroupInfo.
                    tg.Assimilate();

                    MTrace.WriteLine(MTrace.Note, "Actions done");
                }

                MTrace.WriteLine(MTrace.Note, "End");
                return true;
            }
        }

        /// <summary>
        /// Displays options window for the panel border arrow symbol attributes.
        /// </summary>
        /// <returns> Return true if Apply button was clicked. False otherwise.</returns>
        private bool ShowWindow()
        {
            using (new MTraceFunc(MethodBase.GetCurrentMethod()))
            {
                // The window calls SymbolSelectionClicked when the user asks to choose a symbol,
                // so the preview can change while the window is open.
                PanelBorderArrowWindow window = new PanelBorderArrowWindow { ExternalUICallback = this.SymbolSelectionClicked };
                if (this.isModifySymbol)
                {
                    // Set defaults.
                    this.ReadSettings();
                }
                else
                {
                    // New symbol.
                    if (this.isEnablePreSelection)
                    {
                        this.SetPreviewImage();
                    }
                    else
                    {
                        this.panelBorderArrowVM.SelectedPrimaryPanel = this.GetElementData(string.Empty);
                        this.panelBorderArrowVM.SelectedSecondaryPanel = this.GetElementData(string.Empty);
                    }
                }

                // Blocks until the window closes. Only an Apply result leads to the writes below.
                bool applyClicked = WindowManager.Instance.ShowWindow(window, this.panelBorderArrowVM, this.MainVMIdentifier, !this.isModifySymbol);

                if (applyClicked)
                {
                    IList<Element> selected = null;

                    // In new mode nothing is written unless both createSymbol and installSymbol
                    // return non-null. Installed elements join preSelectedElements so the loop
                    // below writes to them.
                    if (!this.isModifySymbol)
                    {
                        // New symbol.
                        FamilySymbol symbol = mcsSymbol.createSymbol();
                        if (symbol != null)
                        {
                            selected = mcsSymbol.installSymbol(symbol);
                        }

                        if (selected != null)
                        {
                            // Place the selected element for settings updates.
                            this.preSelectedElements.AddRange(selected);

                            this.isEnablePreSelection = true;
                        }
                    }

                    // An element that is not a FamilyInstance becomes null after the cast, and
                    // both methods return early on null. The result of UpdateInstance is
                    // discarded.
                    foreach (Element selectedDoor in this.preSelectedElements)
                    {
                        FamilyInstance selectedDoorAsInstance = selectedDoor as FamilyInstance;
                        _ = this.UpdateInstance(selectedDoorAsInstance);
                        this.SaveSettings(selectedDoorAsInstance);
                    }
                }

                // After a modify run the remembered symbol is dropped, so the next run starts
                // without carry-over. After a new placement it is kept.
                if (this.isModifySymbol)
                {
                    // Clear temp memory.
                    mcsSymbol = null;
                }

                return applyClicked;
            }
        }

        /// <summary>
        /// Returns 0 in every case. The preview changes only when selectSymbol reports that a
        /// symbol was chosen.
        /// </summary>
        private int SymbolSelectionClicked(IntPtr owner, object param)
        {
            using (new MTraceFunc(MethodBase.GetCurrentMethod()))
            {
                if (mcsSymbol.selectSymbol(owner))
                {
                    // Create new preview image based on selected symbol.
                    this.SetPreviewImage();
                }

                return 0;
            }
        }

        private void SetPreviewImage()
        {
            // A fixed pixel size is passed to getPreviewImg. A null image leaves the previous
            // preview in place.
            const int width = 724;
            const int height = 466;

            System.Drawing.Image previewImg = mcsSymbol.getPreviewImg(width, height);
            if (previewImg != null)
            {
                this.panelBorderArrowVM.PreviewImage = previewImg;
            }
        }

        /// <summary>
        /// The list begins with a blank item so that no panel can be chosen. Transformers are
        /// excluded, and each item is built from the panel's name, UniqueId and numeric id.
        /// </summary>
        private List<SimpleItemVM> FetchPanels()
        {
            using (new MTraceFunc(MethodBase.GetCurrentMethod()))
            {
                List<Element> elements = ElementIter.ElementInstances(this.Document, BuiltInCategory.OST_ElectricalEquipment);
                List<SimpleItemVM> panels = new List<SimpleItemVM> { new SimpleItemVM() };
                foreach (Element panel in elements)
                {
                    if (BelviLix.Electrical.Element.ElectricalPanel.IsElectricalPanel(panel))
                    {
                        var belviLixPanel = new BelviLix.Electrical.Element.ElectricalPanel(panel);
                        if (belviLixPanel.PanelType != PartType.Transformer)
                        {
                            SimpleItemVM vm = new SimpleItemVM(panel.Name, panel.UniqueId, ElemId.GetValue(panel.Id));
                            panels.Add(vm);
                        }
                    }
                }

                return panels;
            }
        }

        /// <summary>
        /// Writes Text1 of the selected primary and secondary items into the instance's "BC" and
        /// "B2" parameters inside one committed transaction. A missing parameter is skipped, and
        /// the method returns true if either set succeeds.
        /// </summary>
        private bool UpdateInstance(FamilyInstance instance)
        {
            if (instance == null)
            {
                return false;
            }

            using (Transaction transaction = new Transaction(this.Document, "Update Instance Parameter"))
            {
                transaction.Start();
                CElementParameters instanceParams = new CElementParameters(instance);
                bool retVal = false;

                // Primary panel.
                CParameter param = instanceParams.parameter("BC");
                if (param != null)
                {
                    retVal |= param.set(this.panelBorderArrowVM.SelectedPrimaryPanel.Text1);
                }

                // Secondary panel.
                param = instanceParams.parameter("B2");
                if (param != null)
                {
                    retVal |= param.set(this.panelBorderArrowVM.SelectedSecondaryPanel.Text1);
                }

                transaction.Commit();

                return retVal;
            }
        }

        /// <summary>
        /// Stores Text2 of the selected items as the panel element ids in the instance settings and
        /// commits. The symbol's family is then saved through mcsSymbol outside that transaction.
        /// </summary>
        private void SaveSettings(FamilyInstance instance)
        {
            if (instance == null)
            {
                return;
            }

            using (Transaction tx = new Transaction(this.Document, "Update instance settings"))
            {
                tx.Start();

                PanelBorderArrowSettings settings = new PanelBorderArrowSettings(instance)
                {
                    GroupId = "960",
                    PrimaryPanelElementId = this.panelBorderArrowVM.SelectedPrimaryPanel.Text2,
                    SecondaryPanelElementId = this.panelBorderArrowVM.SelectedSecondaryPanel.Text2
                };

                settings.SaveSettings();

                tx.Commit();
            }

            mcsSymbol.saveSymbol(instance.Symbol.Family);
        }

        /// <summary>
        /// Merges the stored values of all pre-selected instances into one value per field. The
        /// do-while reads element 0 unconditionally, so it needs a non-empty list; modify mode, the
        /// only caller path, guarantees this. The stored panel ids are resolved through
        /// GetElementData.
        /// </summary>
        private void ReadSettings()
        {
            string primaryPanelId = null;
            string secondaryPanelId = null;
            string id = null;
            Family symbolFamily = null;
            int i = 0;

            do
            {
                Element instance = this.preSelectedElements[i];
                if (instance != null)
                {
                    PanelBorderArrowSettings settings = new PanelBorderArrowSettings(instance);

                    // Compare to existing settings. If does not match or null, string.Empty will be the value.
                    primaryPanelId = this.StringCompare(primaryPanelId, settings.PrimaryPanelElementId);
                    secondaryPanelId = this.StringCompare(secondaryPanelId, settings.SecondaryPanelElementId);
                    if (instance is FamilyInstance instanceAsFamilyInstance)
                    {
                        symbolFamily = instanceAsFamilyInstance.Symbol?.Family;
                        if (symbolFamily != null)
                        {
                            id = this.StringCompare(id, mcsSymbol.readSymbolId(symbolFamily));
                        }
                        else
                        {
                            id = string.Empty;
                        }
                    }

                    // Once all three merged values are empty, later instances cannot change them,
                    // because StringCompare keeps an empty result against any differing value.
                    if (primaryPanelId.Equals(string.Empty) && secondaryPanelId.Equals(string.Empty) && id.Equals(string.Empty))
                    {
                        // No need to compare further.
                        break;
                    }
                }

                i++;
            }
            while (i < this.preSelectedElements.Count);

            this.panelBorderArrowVM.SelectedPrimaryPanel = this.GetElementData(primaryPanelId);
            this.panelBorderArrowVM.SelectedSecondaryPanel = this.GetElementData(secondaryPanelId);

            // The symbol preview is restored only when every inspected instance gave the same
            // symbol id. readSymbol receives the family of the last inspected instance.
            if (!id.Equals(string.Empty))
            {
                if (mcsSymbol.readSymbol(symbolFamily))
                {
                    this.SetPreviewImage();
                }
            }
        }

        /// <summary>
        /// Adopts the first value, and any later mismatch gives an empty string. For example, "A"
        /// then "A" gives "A", while "A" then "B" gives "". After that, "" stays "" against any
        /// non-empty value.
        /// </summary>
        private string StringCompare(string merged, string value)
        {
            if (merged == null)
            {
                // Override null.
                merged = value;
            }
            else if (!merged.Equals(value))
            {
                // Used to validate that all instances share then same value.
                merged = string.Empty;
            }

            return merged;
        }

        private SimpleItemVM GetElementData(string elementUId)
        {
            // A null or empty id, or an id that no longer resolves to an element, gives a blank
            // item.
            if (string.IsNullOrEmpty(elementUId))
            {
                return new SimpleItemVM();
            }

            Element elem = this.Document.GetElement(elementUId);

            SimpleItemVM ret = new SimpleItemVM();

            if (elem != null)
            {
                ret = new SimpleItemVM(elem.Name, elementUId, ElemId.GetValue(elem.Id));
            }

            return ret;
        }

        /// <summary>
        /// Limits matches to detail components whose family name exactly matches the two filter
        /// texts, then lets checkPreSelection fill the list. An empty result puts the feature in
        /// new-symbol mode.
        /// </summary>
        private List<Element> GetPreSelectedElements()
        {
            List<Element> symbols = new List<Element>();

            CRevFamilyNameFilterRule ruleFilter = new CRevFamilyNameFilterRule();
            ruleFilter.addFilterText("MCX");
            ruleFilter.addFilterText("960");
            ruleFilter.matchExactly = true;
            CRevElementFilter filter = new CRevElementFilter();
            filter.addRule(ruleFilter);
            filter.addRule(new CRevCategoryFilterRule(BuiltInCategory.OST_DetailComponents));

            CRevSelection selection = new CRevSelection(this.UiDocument) { filter = filter };
            selection.checkPreSelection(symbols);

            return symbols;
        }
    }
}
