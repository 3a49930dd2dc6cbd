/*
 * Collects what a new schematic assembly needs from the user's selection. Do asks for elements and
 * keeps the supported ones. It repeats the selection without preselection until at least one
 * point-located symbol is included. It stops if any symbol's family is missing from
 * availableSymbols. The user then picks the primary element among those symbols, and its location,
 * or the cursor position as a fallback, becomes the reference point. After the assembly dialog is
 * accepted, the chosen group, description, preview symbol data and XML for the non-primary
 * elements are stored in public properties for the caller.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Command;
using Welvidor.BelviLix.Common;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.BelviLix.Utils;
using Welvidor.WPFAPI.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Welvidor.BelviLix.Features.Common
{
    public class SchematicCreateAssembly : GuiFeatureImplementationBase
    {
        /// <summary>
        /// Pairs of id and display name offered as the assembly groups in the dialog.
        /// </summary>
        private readonly List<Tuple<int, string>> groups;
        private readonly List<string> forbiddenAssemblyNames;
        /// <summary>
        /// Family names the dataset can resolve; a selected symbol whose family is not listed
        /// blocks the assembly.
        /// </summary>
        private readonly List<string> availableSymbols;
        /// <summary>
        /// Model point under the cursor after the primary pick, used when the primary element has
        /// no point location.
        /// </summary>
        private XYZ selectedPoint = null;

        public SchematicCreateAssembly(UIApplication uiApp, List<Tuple<int, string>> groups, List<string> forbiddenNames, List<string> availableSymbols)
            : base(uiApp)
        {
            this.Elements = new List<Element>();
            this.groups = groups;
            this.forbiddenAssemblyNames = forbiddenNames;
            this.availableSymbols = availableSymbols;
        }

        public override string MainVMIdentifier
        {
            get { return CRevSchematicUtils.schematicAssemblyVMId(); }
        }

        public List<Element> Elements { get; set; }
        public int SelectedGroupId { get; set; }
        public string Description { get; set; }
        public string XmlData { get; set; }
        public CRevUCSSymbolData SymbolData { get; set; }
        
        /// <summary>
        /// Valid elements located by a single point, the only candidates for the primary element;
        /// this is null when Elements is null.
        /// </summary>
        public List<Element> SymbolElements => Elements?.FindAll(item => item?.IsValidObject == true && item.Location is LocationPoint);

        public Element PrimaryElement { get; set; }

        /// <summary>
        /// Returns true only when every check passes and the dialog is accepted; every other path
        /// returns false and leaves the result properties as they were.
        /// </summary>
        public override bool Do()
        {
            using (MTraceFunc tf = new MTraceFunc(MethodInfo.GetCurrentMethod()))
            {
                bool done = false, preselect = true;
                int selectedCount = 0;

                while (!done)
                {
                    // The loop ends after one pass unless the selection contains no symbol, and
                    // that is the only case that resets done.
                    done = true;
                    List<Element> list = GetElements(preselect);

                    if (list == null || list.Count == 0)
                    {
                        MTrace.WriteLine(MTrace.Note, "No selected elements, exit");
                        return false;
                    }

                    // The raw count is kept so the unsupported-element warning can compare it with
                    // the filtered count later.
                    selectedCount = list.Count;

                    Elements = list.FindAll(item => IsSupported(item));

                    if (Elements == null || Elements.Count == 0)
                    {
                        MTrace.WriteLine(MTrace.Note, "No proper element selection, exit");
                        return false;
                    }

                    var symbols = SymbolElements;
                    if (symbols.Count < 1)
                    {
                        CRevUIUtils.errMsg(66290, "Symbol assembly must contain at least one schematic symbol, which can be selected as the primary object.");
                        done = false;
                    }
                    else
                    {
                        List<string> notAvailableNames = new List<string>();
                        // The availability check fills notAvailableNames with each missing family
                        // name once; its return value is not used here.
                        symbols.ForEach(el => CheckSymbolAvailability(el, notAvailableNames));

                        if (notAvailableNames.Count > 0)
                        {
                            string noAvailableSymbols = string.Join(", ", notAvailableNames);
                            string cannotCreateText = CRevString.localStr(66291, "The assembly cannot be created.");
                            string missingSymbolsText = CRevString.localStr(66292, "The assembly contains symbols that cannot be found from the dataset");
                            string str = $"{cannotCreateText} {missingSymbolsText} ({noAvailableSymbols})";
                            CRevUIUtils.errMsg(CommonTxtId.CTI_NULL, str);
                            MTrace.WriteLine(MTrace.Note, str);
                            return false;
                        }
                    }
                    // Any repeat of the selection starts from an empty pick instead of the current
                    // selection.
                    preselect = false;
                }

                PrimaryElement = GetPrimaryElement();

                if (PrimaryElement == null || PrimaryElement.IsValidObject == false)
                {
                    MTrace.WriteLine(MTrace.Note, "No proper primary element selection, exit");
                    return false;
                }

                List<SimpleItemVM> VMs = groups.Select(g => new SimpleItemVM(g.Item2, g.Item1)).ToList();
                string description = string.Empty;
                int selectedGroupId = 0;

                var locPoint = PrimaryElement.Location as LocationPoint;
                // Prefers the primary element's location point and falls back to the cursor point
                // captured in GetPrimaryElement.
                XYZ point = locPoint?.Point ?? this.selectedPoint;

                if (point != null)
                {
                    if (Elements.Count != selectedCount)
                    {
                        CRevUIUtils.errMsg(66293, "The selection contains some unsupported elements, which are ignored.");
                        MTrace.WriteLine(MTrace.Note, "Unsupported elements were ignored (selected elements %d, supported %d.", selectedCount, Elements.Count);
                    }
  
                    CRevUCSSymbolData symbolData = null;
                    // The preview is rendered around the reference point, and symbolData is filled
                    // by reference for storing once the dialog is accepted.
                    System.Drawing.Image img = CRevSchematicUtils.createAssemblyPreviewImage(UiApplication.ActiveUIDocument.Document, Elements, point, ref symbolData);

                    if (CRevSchematicUtils.ShowSymbolAssemblyWindow(ref description, ref selectedGroupId, VMs, img, forbiddenAssemblyNames))
                    {
                        this.SelectedGroupId = selectedGroupId;
                        this.Description = description;
                        this.SymbolData = symbolData;

                        // Every selected element except the primary element goes into the XML,
                        // described relative to the same reference point.
                        var children = Elements.FindAll(item => !item.Id.Equals(PrimaryElement.Id));
                        this.XmlData = CRevSchematicUtils.createAssemblyXmlData(UiApplication.ActiveUIDocument.Document, children, PrimaryElement, point);
                        MTrace.WriteLine(MTrace.Note, "Data gathered, exiting ");
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Rejects only model lines whose curve is neither a line nor an arc; lines without a
        /// location curve and elements of other categories pass.
        /// </summary>
        private static bool IsSupported(Element elem)
        {
            BuiltInCategory id = Welvidor.RevitAPI.Element.ElemId.GetCategoryValue(elem.Category.Id);
            if (id == BuiltInCategory.OST_Lines)
            {
                var locCurve = elem.Location as LocationCurve;
                if (locCurve != null)
                    return locCurve.Curve is Line || locCurve.Curve is Arc;
            }
            return true;
        }

        /// <summary>
        /// Returns whether the element's family is available. Elements that are not family
        /// instances, or that have no family name, return false without being added to
        /// notAvailableNames; a missing name is added only once.
        /// </summary>
        private bool CheckSymbolAvailability(Element elem, List<string> notAvailableNames)
        {
            bool ret = false;
            if (elem != null && elem.IsValidObject == true)
            {
                var instance = elem as FamilyInstance;
                var fName = instance?.Symbol?.Family?.Name;
                if (string.IsNullOrEmpty(fName) == false)
                {
                    ret = availableSymbols.Contains(fName);
                    if (ret == false && notAvailableNames.Contains(fName) == false)
                    {
                        notAvailableNames.Add(fName);
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Restricts the pick to instances in the schematic model and schema categories, plus text
        /// notes and lines, and excludes filled regions through an inverted type rule.
        /// </summary>
        private List<Element> GetElements(bool allowPreselection)
        {
            CRevSelection selection = new CRevSelection(UiDocument);
            CRevInstanceFilterRule instanceFltr = new CRevInstanceFilterRule();
            selection.filter.addRule(instanceFltr);
            
            List<BuiltInCategory> allowedCategories = CRevSchematicUtils.modelCategories;
            allowedCategories.AddRange(CRevSchematicUtils.schemaCategories);
            allowedCategories.Add(BuiltInCategory.OST_TextNotes);
            allowedCategories.Add(BuiltInCategory.OST_Lines);
            selection.filter.addRule(new CRevCategoryFilterRule(allowedCategories));

            CRevElementTypeFilterRule filterRule = new CRevElementTypeFilterRule(typeof(FilledRegion));
            filterRule.inversed = true;
            selection.filter.addRule(filterRule);

            List<Element> list = new List<Element>();
            list = selection.selectElements(allowPreselection, CRevString.localStr(66294, "Select elements, which you want to include to the assembly"));
            return list;
        }

        /// <summary>
        /// Uses the same instance and category rules without text notes and lines, and adds an id
        /// rule that allows only the current symbol elements; preselection is not used.
        /// </summary>
        private Element GetPrimaryElement()
        {
            CRevSelection selection = new CRevSelection(UiDocument);
            CRevInstanceFilterRule instanceFltr = new CRevInstanceFilterRule();
            selection.filter.addRule(instanceFltr);
            
            List<BuiltInCategory> allowedCategories = CRevSchematicUtils.modelCategories;
            allowedCategories.AddRange(CRevSchematicUtils.schemaCategories);
            selection.filter.addRule(new CRevCategoryFilterRule(allowedCategories));

            var symbols = this.SymbolElements;
            List<ElementId> symbolIdList = new List<ElementId>();
            symbols.ForEach(item => symbolIdList.Add(item.Id));
            CRevElementIdFilterRule elemFltr = new CRevElementIdFilterRule(symbolIdList);
            selection.filter.addRule(elemFltr);
            Element elem = selection.selectElement(false, CRevString.localStr(66289, "Select the primary element of the assembly"));

            // Converts the screen cursor position right after the pick to model coordinates, and
            // Do uses that point as its fallback reference.
            System.Drawing.Point pt = System.Windows.Forms.Cursor.Position;
            CRevView view = new CRevView(Document.ActiveView);
            this.selectedPoint = view.toModelCoordinatesInAllViews(UiDocument, pt);

            return elem;
        }
    }
}
