/*
 * Lets the user pick cable packet segments in the active view and collects the cables of the
 * circuits that run through them, grouped by system code. It then opens a dialog to choose a tray
 * filling configuration and draws a layout element showing how those cables pack into the tray
 * slots. The layout element and the packets are linked to each other through "LinkedIds" element
 * settings. The layout element also stores its configuration item as XML together with its view's
 * unique id, so it can later be edited or redrawn in place. ReadConfigFile must run first, because
 * it fills the config and configPath fields that the dialog and SaveConfigFile use.
 */
#pragma warning disable 1591

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Welvidor.BelviLix.Common.Data.Serialization;
using Welvidor.BelviLix.Common.Element;
using Welvidor.BelviLix.Features.Common;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.BelviLix.Interop.Calculation;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.BelviLix.ViewModels;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitAPI.Electrical;
using Welvidor.RevitCommonUtils;
using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.Features.Electrical
{
    /// <summary>
    /// Entry points: Do creates a new layout element, EditLayoutObject reopens the dialog for an
    /// existing one, and UpdateLayoutObjects redraws existing ones without any dialog.
    /// </summary>
    public class CableTrayFilling : GuiFeatureImplementationBase
    {
        public CableTrayFilling(UIApplication uiApp) : base(uiApp)
        {
        }
        /// <summary>
        /// vmId is a static GUID created once per process, so every instance of this feature
        /// reports the same view model identifier.
        /// </summary>
        public override string MainVMIdentifier { get { return vmId; } }
        /// <summary>
        /// Starts from a fresh selection. A null location makes the user pick a point later, and a
        /// null configuration item makes the dialog start without a preset item, using the scale of
        /// the active view.
        /// </summary>
        public override bool Do()
        {
            using (new MTraceFunc(MethodBase.GetCurrentMethod()))
            {
                // SelectCablePackets returns an empty list both on cancel and when any picked
                // packet fails its checks, so the count test covers every way of getting nothing.
                List<Reference> selectedPacketReferences = SelectCablePackets();
                if (selectedPacketReferences == null || selectedPacketReferences.Count == 0)
                {
                    return false;
                }
                if (!CreateLayoutElement(ref selectedPacketReferences, null, null))
                {
                    return false;
                }

                return true;
            }
        }
        /// <summary>
        /// Redraws each given layout element from its stored configuration and the current cables
        /// of its linked packets, all inside one transaction. An element whose data cannot be read
        /// gets a Fatal message in result and is skipped, and the loop moves on. The method returns
        /// true whenever the configuration file could be read, even if single elements failed.
        /// </summary>
        public bool UpdateLayoutObjects(List<Autodesk.Revit.DB.Element> elements, CRevOperationResult result)
        {
            using (new MTraceFunc(MethodBase.GetCurrentMethod()))
            {
                // A missing or unreadable configuration file stops the whole batch before the
                // transaction is started.
                if (!ReadConfigFile(result))
                {
                    return false;
                }

                Transaction transaction = new Transaction(Document, "Update Layout Objects");
                transaction.Start();
                foreach (Autodesk.Revit.DB.Element layoutElement in elements)
                {
                    List<Autodesk.Revit.DB.Element> linkedElements = new List<Autodesk.Revit.DB.Element>();
                    if (!GetLinkedElements(layoutElement, linkedElements))
                    {
                        result.addResultMessage("Cable layout element is not linked to any cable packets", 73658, CRevResultMessage.ResultType.Fatal, layoutElement);
                        continue;
                    }
                    List<ElementId> linkedElementIds = linkedElements.Select(x => x.Id).ToList();
                    Dictionary<string, List<CableData>> selectedCables = null;
                    // The return value is not checked. When no cables are found, a warning goes
                    // into result and the element is still redrawn with an empty dictionary,
                    // because GetSelectedCables always assigns a new one.
                    GetSelectedCables(linkedElementIds, out selectedCables, result);
                    CableTrayFillingConfigItem configItem = null;
                    string viewId = null;
                    if (!GetElementData(layoutElement, out configItem, out viewId))
                    {
                        result.addResultMessage("Could not get the data that was used to create the layout element", 73664, CRevResultMessage.ResultType.Fatal, layoutElement);
                        continue;
                    }
                    // viewId holds the view's UniqueId as written by SaveElementData, and
                    // Document.GetElement(string) resolves unique ids.
                    Autodesk.Revit.DB.Element view = Document.GetElement(viewId);
                    View validView = null;
                    if (view != null)
                    {
                        validView = view as View;
                    }
                    if (view == null)
                    {
                        result.addResultMessage("The view of the cable layout element could not be found", 73662, CRevResultMessage.ResultType.Fatal, layoutElement);
                        continue;
                    }

                    bool hasMissingTray = false;
                    bool widthWasUpdated = false;
                    // Without a stored reference tray, the dimensions and shape kept in the
                    // configuration item are used unchanged.
                    if (!string.IsNullOrEmpty(configItem.ReferenceCableTrayId))
                    {
                        Autodesk.Revit.DB.Element cableTrayElement = Document.GetElement(configItem.ReferenceCableTrayId);
                        // The tray counts as missing both when it was deleted and when its unique
                        // id now resolves to an element that is not in the cable tray category.
                        if (cableTrayElement == null || (long)ElemId.GetCategoryValue(cableTrayElement.Category.Id) != (long)BuiltInCategory.OST_CableTray)
                        {
                            // The cable tray has been removed from the project, layout object will be updated
                            // using the dimensions of the tray as they were last time when layout object was edited
                            configItem.ReferenceCableTrayId = string.Empty;
                            // Clearing the id means later updates stop looking for the tray, and
                            // the effective width falls back to the value of
                            // EffectiveWidthFromSlots().
                            configItem.EffectiveWidth = configItem.EffectiveWidthFromSlots();
                            hasMissingTray = true;
                        }
                        else
                        {
                            double width_mm = 0;
                            double height_mm = 0;
                            if (GetEffectiveDimensions(cableTrayElement, out width_mm, out height_mm))
                            {
                                // Both sides are whole millimetres, because the tray width is
                                // truncated. A tray of 300.7 mm compares as 300.
                                if (configItem.EffectiveWidthFromSlots() != (int)width_mm)
                                {
                                    widthWasUpdated = true;

                                    // Width of the reference cable tray was updated
                                    // So we'll update the slot that is the lowest in the list and in use
                                    // Unless the cable tray is too wide
                                    int w = (int)width_mm;
                                    CableTraySlotItem lowestSlot = null;
                                    foreach (CableTraySlotItem slot in configItem.SlotItems)
                                    {
                                        if (slot.SlotInUse)
                                        {
                                            lowestSlot = slot;
                                            // Once the earlier slots have used up the whole width,
                                            // every later in-use slot is set to 0.
                                            if (w <= 0)
                                            {
                                                slot.Width = 0;
                                            }
                                            else if (w < slot.Width)
                                            {
                                                slot.Width = w;
                                            }
                                            w -= slot.Width;
                                        }
                                    }
                                    // Any width left over goes to the last in-use slot, so the
                                    // in-use slot widths add up to the new tray width whenever the
                                    // tray is at least as wide as before.
                                    if (lowestSlot != null)
                                    {
                                        if (w > 0)
                                        {
                                            lowestSlot.Width = lowestSlot.Width + w;
                                        }
                                    }
                                }
                                // Stored on every successful read, also when the width did not
                                // change. The height has the bottom rail height already taken off
                                // by GetEffectiveDimensions.
                                configItem.EffectiveWidth = (int)width_mm;
                                configItem.EffectiveHeight = (int)height_mm;
                            }

                            // Channel trays force Shape 0. Ladder trays set Shape 1 unless it is
                            // already 2, so a stored 2 is kept. Any other tray shape leaves Shape
                            // as it was.
                            if (cableTrayElement is CableTray reference)
                            {
                                switch (reference.GetShapeType())
                                {
                                    case CableTrayShape.Channel:
                                        configItem.Shape = 0;
                                        break;
                                    case CableTrayShape.Ladder:
                                        if (configItem.Shape != 2)
                                        {
                                            configItem.Shape = 1;
                                        }
                                        break;
                                }
                            }
                        }
                    }

                    XYZ origin = null;
                    // The old element's position in its own stored view becomes the target, so the
                    // redrawn element lands where the old one was.
                    if (!GetLayoutElementOrigin(layoutElement, validView, out origin))
                    {
                        result.addResultMessage("Could not get the location of the cable layout element", 73666, CRevResultMessage.ResultType.Fatal, layoutElement);
                        continue;
                    }
                    // In case of error the last CRevOperationResult message 
                    // should be transferred to the original CRevOperationResult object
                    Autodesk.Revit.DB.Element newLayoutElement = null;
                    // Messages added by the inner call carry no element, so the old layout element
                    // is attached here. The old element still exists at this point, because it is
                    // deleted only after a successful redraw.
                    if (!CreateLayoutElement(validView, configItem, selectedCables, origin, result, out newLayoutElement) && result.lastResultMessage != null)
                    {
                        result.lastResultMessage.reference = layoutElement;
                        continue;
                    }
                    // Points the same packet elements at the new element. Their LinkedIds settings
                    // are overwritten with the new unique id.
                    CreateLink(newLayoutElement, linkedElements);
                    SetParameters(configItem, selectedCables, newLayoutElement);

                    // Deleted only after the replacement exists and is linked, so a failure
                    // earlier in the loop leaves the old element in place.
                    Document.Delete(layoutElement.Id);

                    // At most one warning is added, and a missing tray takes precedence over a
                    // width mismatch. The success message follows in both cases.
                    if (hasMissingTray)
                    {
                        result.addResultMessage("Reference cable tray is missing from project", 73659, CRevResultMessage.ResultType.Warning, newLayoutElement);
                    }
                    else if (widthWasUpdated)
                    {
                        result.addResultMessage("Effective width of reference cable tray does not match the combined width of slots", 73661, CRevResultMessage.ResultType.Warning, newLayoutElement);
                    }
                    result.addResultMessage("Cable layout element updated", 73670, CRevResultMessage.ResultType.Success, newLayoutElement);
                }
                transaction.Commit();
                return true;
            }
        }
		/// <summary>
		/// Reopens the dialog prefilled from the element's stored configuration and places the new
		/// element at the old element's spot in the active view. The new element is created in its
		/// own transaction by CreateLayoutObject. A second transaction then deletes the old element
		/// and cleans up packets the user dropped from the selection.
		/// </summary>
		public bool EditLayoutObject(Autodesk.Revit.DB.Element element)
        {
            using (new MTraceFunc(MethodBase.GetCurrentMethod()))
            {
                XYZ origin = new XYZ();
                // Measured in the active view, not in the view stored with the element.
                if (!GetLayoutElementOrigin(element, Document.ActiveView, out origin))
                {
                    CRevUIUtils.errMsg(73666, "Could not get the location of the cable layout element");
                    return false;
                }

                List<Autodesk.Revit.DB.Element> elements = new List<Autodesk.Revit.DB.Element>();
                if (!GetLinkedElements(element, elements))
                {
                    // This error and the one below are shown without returning. The dialog then
                    // opens with no packets or without a preset configuration item.
                    CRevUIUtils.errMsg(73658, "Cable layout element is not linked to any cable packets");
                }
                List<Reference> selectedPacketReferences = elements.Select(x => new Reference(x)).ToList();

                CableTrayFillingConfigItem configItem = null;
                string viewId = null;
                if (!GetElementData(element, out configItem, out viewId))
                {
                    CRevUIUtils.errMsg(73664, "Could not get the data that was used to create the layout element");
                }
                // Passed by ref because the dialog loop can replace the list when the user
                // reselects packets. Afterwards it holds the final selection.
                if (!CreateLayoutElement(ref selectedPacketReferences, origin, configItem))
                {
                    return false;
                }

                Transaction transaction = new Transaction(Document, "Delete Layout Element");
                transaction.Start();
                Document.Delete(element.Id);
                // Ids are compared as long values taken from ElemId.GetValue.
                HashSet<long> validElementIds = new HashSet<long>(selectedPacketReferences.Select(x => ElemId.GetValue(x.ElementId)));
                foreach (Autodesk.Revit.DB.Element linkedElement in elements)
                {
                    // A packet that was linked before but is no longer selected is handed to
                    // CRevCurveElement.deleteUnionAndJoinCurves.
                    if (!validElementIds.Contains(ElemId.GetValue(linkedElement.Id)))
                    {
                        CRevDetailedElement detailedPacket = new CRevDetailedElement(Document, linkedElement.Id);
                        if (detailedPacket != null)
                        {
                            CRevCurveElement newPacketElement = null;
                            CRevCurveElement.deleteUnionAndJoinCurves(detailedPacket, ref newPacketElement);
                        }
                    }
                }
                transaction.Commit();

                return true;
            }
        }
        /// <summary>
        /// Resets config to null first, so a failed read never leaves an earlier configuration
        /// behind. On failure it adds a Fatal message and returns false. On success, config holds
        /// at least one item.
        /// </summary>
        private bool ReadConfigFile(CRevOperationResult result)
        {
            using (new MTraceFunc(MethodBase.GetCurrentMethod()))
            {
                config = null;
                configPath = CRevDocumentUtil.getConfFilePath(Document, ConfFolderId.BelviLix_Electrical);
                if (string.IsNullOrEmpty(configPath))
                {
                    result.addResultMessage("No configuration file path defined. Please, check the BelviLix options.",
                                            45504,
                                            CRevResultMessage.ResultType.Fatal);
                    return false;
                }

                config = CableTrayFillingConfig.Create(configPath);
                if (config == null)
                {
                    result.addResultMessage("Could not read configuration file",
                                            73698,
                                            CRevResultMessage.ResultType.Fatal);
                    return false;
                }

                // Add a default configuration item if no items are defined
                if (config.Items.Count == 0)
                {
                    // The default item gets a localized name and a new GUID as its id. It exists
                    // only in memory until SaveConfigFile writes the configuration.
                    CableTrayFillingConfigItem defaultItem = new CableTrayFillingConfigItem(CRevString.localStr(73696, "Default"), System.Guid.NewGuid().ToString());
                    config.Items.Add(defaultItem);
                }

                return true;
            }
        }
		/// <summary>
		/// Runs the dialog loop. The configuration and electrical systems are read once. Each pass
		/// then gathers cables for the current packets and shows the window. Interrupt 1 reselects
		/// packets and interrupt 2 reselects the reference tray, and then the loop shows the dialog
		/// again with the same view model. Closing the window by ShowWindow returning false cancels
		/// everything. Any other close ends the loop and creates the element.
		/// </summary>
		private bool CreateLayoutElement(ref List<Reference> selectedPacketReferences, XYZ location, CableTrayFillingConfigItem configItem)
        {
            using (new MTraceFunc(MethodBase.GetCurrentMethod()))
            {
                CRevOperationResult result = new CRevOperationResult();
                if (!ReadConfigFile(result))
                {
                    if (result.lastResultMessage != null)
                    {
                        CRevUIUtils.errMsg(result.lastResultMessage.code, result.lastResultMessage.message);
                    }
                    return false;
                }
                List<CRevSystemData> elecSystems = new List<CRevSystemData>();
                List<CRevSystemData> pwrSystems = new List<CRevSystemData>();
                CRevSystem.getElectricalSystemsFromDataset(Document, elecSystems, pwrSystems);
                CableTrayFillingVM viewModel = null;
                // A new element starts with no reference tray and a scale taken from the view. An
                // edited one reuses the values stored in its configuration item.
                string referenceTrayUniqueId = configItem != null ? configItem.ReferenceCableTrayId : string.Empty;
                double scaleFactor = configItem != null ? configItem.ScaleFactor : ScaleFactorOfView();
                Dictionary<string, List<CableData>> selectedCables = null;
                while (true)
                {
                    // Cleared on each pass, so any message shown below concerns only the current
                    // selection.
                    result.Clear();

                    List<ElementId> selectedPacketIds = selectedPacketReferences.Select(x => x.ElementId).ToList();
                    selectedCables = null;
                    // Problems while gathering cables are only reported. The dialog still opens,
                    // possibly with an empty cable dictionary.
                    if (!GetSelectedCables(selectedPacketIds, out selectedCables, result) || !result.isOverallSuccess)
                    {
                        if (result.lastResultMessage != null)
                        {
                            CRevUIUtils.errMsg(result.lastResultMessage.code, result.lastResultMessage.message);
                        }
                    }
                    if (viewModel == null)
                    {
                        viewModel = new CableTrayFillingVM(Document, config, configItem,
                                                           elecSystems, pwrSystems,
                                                           UpdatePreview,
                                                           SaveConfigFile,
                                                           selectedCables,
                                                           referenceTrayUniqueId,
                                                           selectedPacketReferences.Count,
                                                           scaleFactor);
                    }
                    else
                    {
                        // Reusing the view model keeps the choices already made in the dialog and
                        // only swaps in the new cables, tray and packet count.
                        viewModel.InitUserSelections(selectedCables,
                                                     referenceTrayUniqueId,
                                                     selectedPacketReferences.Count);
                    }

                    CableTrayFillingWindow window = new CableTrayFillingWindow();
                    if (!WindowManager.Instance.ShowWindow(window, CreateDefaultWindowConfiguration(viewModel)))
                    {
                        return false;
                    }

                    if (viewModel.Interrupted && viewModel.InterruptId == 1) // Change cable packets
                    {
                        // An empty result leads to zero packets on the next pass.
                        // GetSelectedCables then returns false without adding a message.
                        selectedPacketReferences = SelectCablePackets();
                    }
                    else if (viewModel.Interrupted && viewModel.InterruptId == 2) // Change reference cable tray
                    {
                        // Cancelling the tray pick yields null, which is handed to the dialog on
                        // the next pass.
                        referenceTrayUniqueId = SelectCableTray();
                    }
                    else
                    {
                        break;
                    }
                }

                // Uses the cables and packet references from the last pass and the item chosen in
                // the dialog.
                return CreateLayoutObject(viewModel.SelectedConfigItem, selectedCables, selectedPacketReferences, location);
            }
        }
        /// <summary>
        /// Converts the tray's width and height from internal units to millimetres. The left rail
        /// height is subtracted from the width and the bottom rail height from the height, each
        /// only when the type has that parameter. Example: a 300 mm wide tray with a 20 mm left
        /// rail gives 280. Returns false only when the element is not a CableTray.
        /// </summary>
        public static bool GetEffectiveDimensions(Autodesk.Revit.DB.Element cableTrayElement,
                                                  out double width_mm,
                                                  out double height_mm)
        {
            width_mm = 0;
            height_mm = 0;

            CableTray cableTray = cableTrayElement as CableTray;
            if (cableTray == null)
            {
                return false;
            }
            CableTrayType typeSettings = cableTray.Document.GetElement(cableTray.GetTypeId()) as CableTrayType;

            double width = cableTray.Width;
            double height = cableTray.Height;
            width_mm = UnitUtils.ConvertFromInternalUnits(width, UnitTypeId.Millimeters);
            height_mm = UnitUtils.ConvertFromInternalUnits(height, UnitTypeId.Millimeters);
            double sideRailHeight = 0;
            if (CElementParameters.tryGetValue(typeSettings, CSharedParamId.LinkValueCableTrayLeftRailHeight, ref sideRailHeight, UnitTypeId.Millimeters))
            {
                width_mm = width_mm - sideRailHeight;
            }
            double bottomRailHeight = 0;
            if (CElementParameters.tryGetValue(typeSettings, CSharedParamId.LinkValueCableTrayBottomRailHeight, ref bottomRailHeight, UnitTypeId.Millimeters))
            {
                height_mm = height_mm - bottomRailHeight;
            }
            return true;
        }
        /// <summary>
        /// Finds a stable reference point for a layout element in a view. Two probe points are
        /// placed 10 internal units left and right of the bounding box minimum and 10 below it,
        /// along the view's directions. The geometry point nearest each probe is taken, and the
        /// midpoint of the two is returned. Example: a bottom edge from (0,0) to (2,0) gives the
        /// corners (0,0) and (2,0), so the origin is (1,0).
        /// </summary>
        public static bool GetLayoutElementOrigin(Autodesk.Revit.DB.Element element, View view, out XYZ origin)
        {
            origin = XYZ.Zero;
            // A null bounding box means the element has no extent in this view.
            BoundingBoxXYZ boundingBox = element.get_BoundingBox(view);
            if (boundingBox == null)
            {
                return false;
            }
            XYZ left = boundingBox.Min.Subtract(view.RightDirection.Multiply(10));
            left = left.Subtract(view.UpDirection.Multiply(10));
            XYZ right = boundingBox.Min.Add(view.RightDirection.Multiply(10));
            right = right.Subtract(view.UpDirection.Multiply(10));
            /*
             * The bounding box min point is not necessarily on the outer line
             * if it has shading. Also the outer line has two points.
             * So both left and right points are used to get the middle point of the element.
             */
            CRevElementGeometry geo = new CRevElementGeometry(element, false);
            Autodesk.Revit.DB.Options options = new Autodesk.Revit.DB.Options();
            options.View = view;
            List<XYZ> geoPts = geo.getGeometryPoints(options);
            XYZ geoMinPoint = null;
            XYZ geoMaxPoint = null;
            double minLen = double.MaxValue;
            double maxLen = double.MaxValue;
            foreach (var pt in geoPts)
            {
                double tmp = pt.DistanceTo(left);
                // The strict comparison keeps the first point found when two points are equally
                // close.
                if (tmp < minLen)
                {
                    minLen = tmp;
                    geoMinPoint = pt;
                }
                tmp = pt.DistanceTo(right);
                if (tmp < maxLen)
                {
                    maxLen = tmp;
                    geoMaxPoint = pt;
                }
            }
            origin = new XYZ((geoMinPoint.X + geoMaxPoint.X) / 2.0,
                             (geoMinPoint.Y + geoMaxPoint.Y) / 2.0,
                             (geoMinPoint.Z + geoMaxPoint.Z) / 2.0);
            return true;
        }
        /// <summary>
        /// True only when the element has a stored ViewId that equals viewUniqueId exactly, by a
        /// case-sensitive ordinal comparison.
        /// </summary>
        public static bool IsOwnedByView(Autodesk.Revit.DB.Element element, string viewUniqueId)
        {
            CRevElementSettings settings = new CRevElementSettings(element);
            string viewId = settings.value("ViewId");
            if (string.IsNullOrEmpty(viewId))
            {
                return false;
            }
            if (!viewUniqueId.Equals(viewId))
            {
                return false;
            }
            return true;
        }
		/// <summary>
		/// Draws a layout element with the packer in the given view and moves it so that its
		/// reference point lands on location. It then stores the configuration and view id on it.
		/// It must run inside an open transaction. It reports failures only through result, and
		/// those messages carry no element.
		/// </summary>
		private bool CreateLayoutElement(View view, CableTrayFillingConfigItem configItem, Dictionary<string, List<CableData>> selectedCables,
                                                XYZ location, CRevOperationResult result, out Autodesk.Revit.DB.Element layoutElement)
        {
            layoutElement = null;
            CRevCableTrayPacker packer = new CRevCableTrayPacker(configItem, selectedCables);
            ElementId elementId = ElementId.InvalidElementId;
            if (!packer.drawToProject(view, location, ref elementId))
            {
                result.addResultMessage("Could not create the cable layout element", 73668, CRevResultMessage.ResultType.Fatal);
                return false;
            }
            // Regenerating makes the new element's bounding box and geometry current before they
            // are measured.
            Document.Regenerate();

            layoutElement = Document.GetElement(elementId);
            XYZ origin = null;
            if (!GetLayoutElementOrigin(layoutElement, view, out origin))
            {
                result.addResultMessage("Could not get the location of the cable layout element", 73666, CRevResultMessage.ResultType.Fatal);
                return false;
            }
            // Move the drawn item to the actual target location
            ElementTransformUtils.MoveElement(Document, layoutElement.Id, location.Subtract(origin));

            // The view's UniqueId is stored so that UpdateLayoutObjects can later redraw the
            // element in the same view.
            if (!SaveElementData(layoutElement, configItem, view.UniqueId))
            {
                result.addResultMessage("Could not save data of the layout element",
                                        73663,
                                        CRevResultMessage.ResultType.Fatal);
                return false;
            }
            return true;
        }
		/// <summary>
		/// Makes sure the view has a work plane and asks for a point when none is given. One
		/// transaction then creates the element and connects each selected packet to it. Leaving
		/// the using block without Commit rolls the transaction back, so a failure on any packet
		/// also removes the element created earlier in it. When the point pick gives null, nothing
		/// is created and true is returned.
		/// </summary>
		private bool CreateLayoutObject(CableTrayFillingConfigItem configItem, Dictionary<string, List<CableData>> selectedCables,
                                               List<Reference> cablePacketParts, XYZ location)
        {
            using (new MTraceFunc(MethodBase.GetCurrentMethod()))
            {
                // Make sure that the work plane is set before trying to create an object
                bool workPlaneSet = false;
                try
                {
                    // An exception from ensureWorkplane is logged and treated the same as a work
                    // plane that could not be set.
                    workPlaneSet = CRevView.ensureWorkplane(UiDocument.ActiveView, "Setting work plane");
                }
                catch (Exception ex)
                {
                    MTrace.WriteLine(MTrace.Error, ex.Message);
                }
                if (!workPlaneSet)
                {
                    CRevUIUtils.errMsg(73672, "Work plane is not set for current view");
                    return false;
                }
                if (location == null)
                {
                    location = CRevSelection.selectPoint(UiDocument, CRevString.localStr(73674, "Show location for layout element"));
                }

                if (location != null)
                {
                    using (Transaction transaction = new Transaction(Document, "Create Layout Element"))
                    {
                        transaction.Start();

                        Autodesk.Revit.DB.Element layoutElement = null;
                        CRevOperationResult result = new CRevOperationResult();
                        if (!CreateLayoutElement(Document.ActiveView, configItem, selectedCables, location, result, out layoutElement))
                        {
                            if (result.lastResultMessage != null)
                            {
                                CRevUIUtils.errMsg(result.lastResultMessage.code, result.lastResultMessage.message);
                            }
                            return false;
                        }

                        List<Autodesk.Revit.DB.Element> linkedElements = new List<Autodesk.Revit.DB.Element>();
                        bool showedFitErrMsg = false;

                        foreach (Reference packetRef in cablePacketParts)
                        {
                            Autodesk.Revit.DB.Element element = Document.GetElement(packetRef.ElementId);
                            CRevElement resultElement = null;
                            // Fittings are linked as they are. Conduit segments are split at the
                            // clicked GlobalPoint, and the part returned in resultElement is
                            // linked instead of the original segment.
                            if ((long)ElemId.GetCategoryValue(element.Category.Id) == (long)BuiltInCategory.OST_ConduitFitting)
                            {
                                linkedElements.Add(element);
                            }
                            else
                            {
                                CRevCurveElement packetToSplit = new CRevCurveElement(element);
                                if (!CRevCablePacket.splitCablePacket(packetToSplit, packetRef.GlobalPoint, "Union-Filling-PACKET", ref resultElement))
                                {
                                    CRevUIUtils.errMsg(73676, "Could not create the cable packet connection");
                                    return false;
                                }

                                ShowCableLayoutConnection connection = new ShowCableLayoutConnection(UiApplication);
                                // A failed connection drawing does not stop the loop. Its message
                                // is shown at most once per call.
                                if (!connection.DrawConnection(layoutElement.Id, resultElement.ElemID) && !showedFitErrMsg)
                                {
                                    CRevUIUtils.errMsg(66918,
                                                       "Could not show cable packet connections");
                                    showedFitErrMsg = true;
                                }
                                linkedElements.Add(resultElement.element);
                            }
                        }
                        CreateLink(layoutElement, linkedElements);
                        SetParameters(configItem, selectedCables, layoutElement);
                        transaction.Commit();
                    }
                }
                return true;
            }
        }
        /// <summary>
        /// Passed to the view model as a save callback. It writes the whole configuration back to
        /// the path used by the last ReadConfigFile, and returns false when there is nothing loaded
        /// or the write fails.
        /// </summary>
        private bool SaveConfigFile()
        {
            if (config == null || string.IsNullOrEmpty(configPath))
            {
                return false;
            }
            if (config.SaveToFile(configPath) != BelviLix.Common.Utility.IO.FileStatus.Success)
            {
                return false;
            }
            return true;
        }
		/// <summary>
		/// Elevations and sections use a factor of 1. Other views use the view scale divided by 25
		/// as a double, so 1:50 gives 2.0, 1:100 gives 4.0 and 1:60 gives 2.4.
		/// </summary>
		private double ScaleFactorOfView()
        {
            if (Document.ActiveView.ViewType == ViewType.Elevation || Document.ActiveView.ViewType == ViewType.Section)
            {
                return 1;
            }
            return Document.ActiveView.Scale / 25.0;
        }
        /// <summary>
        /// Resolves the ';'-separated unique ids in the element's LinkedIds setting and appends the
        /// found elements to the caller's list, silently skipping ids that no longer resolve. It
        /// returns true only when at least one id resolved. For example, "a;b" with b deleted adds
        /// one element and returns true.
        /// </summary>
        private bool GetLinkedElements(Autodesk.Revit.DB.Element element, List<Autodesk.Revit.DB.Element> linkedElements)
        {
            CRevElementSettings settings = new CRevElementSettings(element);
            string linkedIds = settings.value("LinkedIds");
            if (string.IsNullOrEmpty(linkedIds))
            {
                return false;
            }
            string[] ids = linkedIds.Split(';');
            foreach (string id in ids)
            {
                Autodesk.Revit.DB.Element elem = Document.GetElement(id);
                if (elem != null)
                {
                    linkedElements.Add(elem);
                }
            }
            return linkedElements.Count != 0;
        }
        /// <summary>
        /// Both the ConfigData and ViewId settings must be present. Otherwise, or when the XML
        /// cannot be deserialized, the method returns false with configItem null.
        /// </summary>
        private bool GetElementData(Autodesk.Revit.DB.Element element, out CableTrayFillingConfigItem configItem, out string viewId)
        {
            configItem = null;
            CRevElementSettings settings = new CRevElementSettings(element);
            string data = settings.value("ConfigData");
            viewId = settings.value("ViewId");
            if (string.IsNullOrEmpty(data) || string.IsNullOrEmpty(viewId))
            {
                return false;
            }
            configItem = CXmlSerializeUtils.DeserializeObject<CableTrayFillingConfigItem>(data, null);
            if (configItem == null)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Writes the XML of the configuration item and the view id into the element's settings
        /// with saveWithoutCommit, so the caller's transaction must be open. An empty serialization
        /// returns false before anything is written.
        /// </summary>
        private bool SaveElementData(Autodesk.Revit.DB.Element element, CableTrayFillingConfigItem configItem, string viewId)
        {
            string data = CXmlSerializeUtils.SerializeObject<CableTrayFillingConfigItem>(configItem, null);
            if (string.IsNullOrEmpty(data))
            {
                return false;
            }
            CRevElementSettings settings = new CRevElementSettings(element);
            settings.setValue("ConfigData", data);
            settings.setValue("ViewId", viewId);
            settings.saveWithoutCommit();
            return true;
        }
		/// <summary>
		/// Builds a two-way link. Each packet element's LinkedIds is replaced by the layout
		/// element's unique id, and the layout element gets all the packet unique ids joined with
		/// ';'. An empty list stores an empty string, which GetLinkedElements later treats as
		/// unlinked.
		/// </summary>
		private void CreateLink(Autodesk.Revit.DB.Element layoutElement, List<Autodesk.Revit.DB.Element> unionElements)
        {
            List<string> allIds = new List<string>();
            foreach (Autodesk.Revit.DB.Element e in unionElements)
            {
                CRevElementSettings scs = new CRevElementSettings(e);
                scs.setValue("LinkedIds", layoutElement.UniqueId);
                scs.saveWithoutCommit();
                allIds.Add(e.UniqueId);
            }
            string[] ids = allIds.ToArray();
            string val = string.Join(";", ids);

            CRevElementSettings cores = new CRevElementSettings(layoutElement);
            cores.setValue("LinkedIds", val);
            cores.saveWithoutCommit();
        }
		/// <summary>
		/// Names the element and copies that name into its comments. For each in-use slot it
		/// computes a fill percentage and writes the fill and slot width to the slot parameter set
		/// chosen by the slot's position in SlotItems. Positions that are not in use are skipped
		/// but still counted, and positions above 5 only affect the maximum fill and the weight.
		/// The method always returns true.
		/// </summary>
		private bool SetParameters(CableTrayFillingConfigItem configItem, Dictionary<string, List<CableData>> cables, Autodesk.Revit.DB.Element layoutElement)
        {
            CElementParameters parameters = new CElementParameters(layoutElement);

            layoutElement.Name = CRevString.localStr(73678, "Cable layout element");
            parameters.setValue(BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS, layoutElement.Name);
            double totalWeight = 0.0;
            double maxFillValue = 0.0;
            int slotNumber = 1;
            foreach (CableTraySlotItem cableTraySlot in configItem.SlotItems)
            {
                if (cableTraySlot.SlotInUse == false)
                {
                    ++slotNumber;
                    continue;
                }
                double volumeTotalMm3 = 0.0; // mm3
                // A system code listed in several in-use slots adds its cables, including their
                // weight, once per such slot.
                foreach (string code in cableTraySlot.SelectedSystemCodes)
                {
                    List<CableData> cablesForSystemCode = null;
                    if (cables.TryGetValue(code, out cablesForSystemCode))
                    {
                        foreach (CableData cable in cablesForSystemCode)
                        {
                            double weight = cable.weight;
                            double width = cable.width;
                            double height = cable.height;
                            // Cables with zero width are skipped entirely, weight included. A zero
                            // height is treated as a round cable of the given width.
                            if (width == 0)
                            {
                                continue;
                            }
                            if (height == 0)
                            {
                                height = width;
                            }
                            // Spacing scales both dimensions. Example: a 10 mm round cable with
                            // spacing 1.2 adds 10·1.2·10·1.2 = 144.
                            volumeTotalMm3 += width * cableTraySlot.Spacing * height * cableTraySlot.Spacing;
                            totalWeight += weight;
                        }
                    }
                }
                double fillValue = 0.0;
                if (cableTraySlot.Width == 0)
                {
                    // A zero-width slot gets a fill of 999999, which then also becomes the maximum
                    // total fill.
                    fillValue = 999999;
                }
                else
                {
                    // Fill is the cable area over slot width times effective height, as a
                    // percentage with one decimal. Example: 1440 over 100·60 gives 24.0.
                    fillValue = Math.Round((volumeTotalMm3 / (cableTraySlot.Width * configItem.EffectiveHeight)) * 100.0, 1);
                }

                if (fillValue > maxFillValue)
                {
                    maxFillValue = fillValue;
                }
                switch (slotNumber)
                {
                    case 1:
                        parameters.setValue(CSharedParamId.LinkValCableTrayFillSlot1, fillValue);
                        parameters.setValue(CSharedParamId.LinkValCableTrayFillWidthSlot1, cableTraySlot.Width, UnitTypeId.Millimeters);
                        break;
                    case 2:
                        parameters.setValue(CSharedParamId.LinkValCableTrayFillSlot2, fillValue);
                        parameters.setValue(CSharedParamId.LinkValCableTrayFillWidthSlot2, cableTraySlot.Width, UnitTypeId.Millimeters);
                        break;
                    case 3:
                        parameters.setValue(CSharedParamId.LinkValCableTrayFillSlot3, fillValue);
                        parameters.setValue(CSharedParamId.LinkValCableTrayFillWidthSlot3, cableTraySlot.Width, UnitTypeId.Millimeters);
                        break;
                    case 4:
                        parameters.setValue(CSharedParamId.LinkValCableTrayFillSlot4, fillValue);
                        parameters.setValue(CSharedParamId.LinkValCableTrayFillWidthSlot4, cableTraySlot.Width, UnitTypeId.Millimeters);
                        break;
                    case 5:
                        parameters.setValue(CSharedParamId.LinkValCableTrayFillSlot5, fillValue);
                        parameters.setValue(CSharedParamId.LinkValCableTrayFillWidthSlot5, cableTraySlot.Width, UnitTypeId.Millimeters);
                        break;
                    default:
                        break;
                }
                ++slotNumber;
            }
            parameters.setValue(CSharedParamId.LinkValCableTrayMaxTotalFill, Math.Round(maxFillValue, 1));
            // The weight is the sum over all in-use slots, written in kilograms per metre.
            parameters.setValue(CSharedParamId.LinkValCableTrayCableWeight, Math.Round(totalWeight, 1), UnitTypeId.KilogramsPerMeter);
            return true;
        }
        /// <summary>
        /// Passed to the view model to render previews with the same packer that draws the element.
        /// Returns null when drawing the preview fails.
        /// </summary>
        private Image UpdatePreview(CableTrayFillingConfigItem configItem, Dictionary<string, List<CableData>> cables)
        {
            using (new MTraceFunc(MethodBase.GetCurrentMethod()))
            {
                CRevCableTrayPacker packer = new CRevCableTrayPacker(configItem, cables);
                Image previewImage = null;
                if (packer.drawPreview(ref previewImage))
                {
                    return previewImage;
                }
                return null;
            }
        }
		/// <summary>
		/// Lets the user pick conduit-category elements. If any picked element cannot be edited or
		/// is shorter than 12 mm, a message is shown and the whole selection is discarded, so the
		/// caller gets an empty list.
		/// </summary>
		private List<Reference> SelectCablePackets()
        {
            CRevSelection selector = new CRevSelection(UiDocument);
            selector.filter.addRule(new CRevCategoryFilterRule(BuiltInCategory.OST_Conduit));
            selector.statusBarTip = CRevString.localStr(73680, "Click points on cable packets");

            List<Reference> selectedReferences = selector.selectReferences();
            if (selectedReferences == null)
            {
                return new List<Reference>(); // return empty list
            }
            foreach (Reference r in selectedReferences)
            {
                CRevCurveElement packet = new CRevCurveElement(Document, r.ElementId);
                if (!packet.PermissionToEdit)
                {
                    CRevUIUtils.errMsg(11040, "You don't have permission to edit this element");
                    selectedReferences.Clear();
                    break;
                }
                if (packet.length_mm < 12)
                {
                    CRevUIUtils.errMsg(66913,
                                       "Selected segment is too short, could not create the cable packet connection");
                    selectedReferences.Clear();
                    break;
                }
            }
            return selectedReferences;
        }
        /// <summary>
        /// Returns the unique id of the picked cable tray, or null when the pick is cancelled or
        /// the element is not a CableTray.
        /// </summary>
        private string SelectCableTray()
        {
            CRevSelection selector = new CRevSelection(UiDocument);
            selector.filter.addRule(new CRevCategoryFilterRule(BuiltInCategory.OST_CableTray));

            Autodesk.Revit.DB.Element selectedElement = selector.selectElement(false, CRevString.localStr(73652, "Select cable tray"));
            if (selectedElement == null)
            {
                return null;
            }
            CableTray tray = selectedElement as CableTray;
            if (tray == null)
            {
                return null;
            }
            return tray.UniqueId;
        }
        /// <summary>
        /// Collects one CableData per electrical system found through the given packets, keyed by
        /// the system's code. It throws when an argument is null and always assigns a new
        /// dictionary. An empty id list returns false without a message. When no cable is found at
        /// all, it adds a warning and returns false.
        /// </summary>
        private bool GetSelectedCables(List<ElementId> selectedCablePacketIds, out Dictionary<string, List<CableData>> selectedCables, CRevOperationResult result)
        {
            if (selectedCablePacketIds == null || result == null)
            {
                throw new ArgumentNullException("param is null");
            }
            selectedCables = new Dictionary<string, List<CableData>>();
            if (selectedCablePacketIds.Count == 0)
            {
                return false;
            }
            HashSet<ElementId> circuitSet = new HashSet<ElementId>();
            // Get cables from the circuits connected to the cable packets
            foreach (ElementId id in selectedCablePacketIds)
            {
                CRevElement packet = new CRevElement(Document, id);
                if (packet != null)
                {
                    if (packet.isFitting()) // Use the curve instead of the fitting
                    {
                        // For a fitting, the first element from neighbourElements(0) is used when
                        // it is a conduit. Otherwise the fitting itself is searched.
                        Autodesk.Revit.DB.Element element = packet.neighbourElements(0).FirstOrDefault();
                        if (element != null)
                        {
                            if ((long)ElemId.GetCategoryValue(element.Category.Id) == (long)BuiltInCategory.OST_Conduit)
                            {
                                packet = new CRevElement(element);
                            }
                        }
                    }
                    HashSet<ElementId> circuits = GetCircuits(packet, result);
                    if (circuits == null)
                    {
                        continue;
                    }
                    foreach (ElementId circuitId in circuits)
                    {
                        Autodesk.Revit.DB.Element element = Document.GetElement(circuitId);
                        if (element != null)
                        {
                            ElectricalSystem system = ElectricalUtils.GetElectricalSystem(element);
                            // circuitSet spans all packets, so a circuit that passes through
                            // several selected packets contributes one cable only.
                            if (!circuitSet.Contains(system.Id))
                            {
                                circuitSet.Add(system.Id);
                                WireType wt = CRevCircuit.getCircuitWireType(system);
                                if (wt != null)
                                {
                                    string circuitCode = string.Empty;
                                    // A missing or empty system code is replaced by "-1" for power
                                    // circuits and by "-2" for all other circuits.
                                    if (CElementParameters.tryGetValue(system, CSharedParamId.LinkValueSystemCode, ref circuitCode))
                                    {
                                        if (string.IsNullOrEmpty(circuitCode))
                                        {
                                            if (system.IsPowerCircuit())
                                            {
                                                circuitCode = "-1";
                                            }
                                            else
                                            {
                                                circuitCode = "-2";
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (system.IsPowerCircuit())
                                        {
                                            circuitCode = "-1";
                                        }
                                        else
                                        {
                                            circuitCode = "-2";
                                        }
                                    }

                                    CableData cableData;
                                    if (GetCableData(system, wt, out cableData))
                                    {
                                        if (selectedCables.ContainsKey(circuitCode))
                                        {
                                            selectedCables[circuitCode].Add(cableData);
                                        }
                                        else
                                        {
                                            List<CableData> list = new List<CableData>();
                                            list.Add(cableData);
                                            selectedCables.Add(circuitCode, list);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            if (selectedCables.Count == 0)
            {
                result.addResultMessage("Could not find cables from the cable packets", 73667, CRevResultMessage.ResultType.Warning);
                return false;
            }
            return true;
        }
		/// <summary>
		/// Builds the cable tray and conduit network around the given part. For every union part
		/// with a non-empty circuit selection rule, the circuits at that union are added to each
		/// conduit part on its path to the panel board. The method then returns the circuits
		/// gathered on the part for the starting element, or null with a warning when there are
		/// none.
		/// </summary>
		private HashSet<ElementId> GetCircuits(CRevElement conduitPart, CRevOperationResult result)
        {
            if (conduitPart == null || result == null)
            {
                throw new ArgumentNullException("param is null");
            }
            CRevNetWorkBuilderNew builder = new CRevNetWorkBuilderNew();
            CRevNetworkNew globalNetwork = builder.buildNetwork(
                conduitPart, Autodesk.Revit.DB.Domain.DomainCableTrayConduit, 0);
            // Without any cable packet union in the network, no circuits can reach the part.
            if (!globalNetwork.containsCablePacketUnion())
            {
                result.addResultMessage("Cable packet is not connected to any circuits", 73669, CRevResultMessage.ResultType.Warning, conduitPart.element);
                return null;
            }

            try
            {
                CRevCablePacket cablePacket = new CRevCablePacket(globalNetwork);
                string selectSetting = "";
                foreach (CRevCablePacketPart partConduit in cablePacket.cablePacketParts)
                {
                    if (partConduit.isUnion)
                    {
                        partConduit.Parameters.tryGetValue(CSharedParamId.arg09ElementCircuitSelectionRuleHidden, ref selectSetting);
                        if (!string.IsNullOrEmpty(selectSetting))
                        {
                            // Get the circuits connected to the union fitting
                            List<CRevElement> terminalElements = new List<CRevElement>();
                            List<ElectricalSystem> unionPartCircuitsList = CRevCablePacketPart.getCircuitsAtPart(partConduit, ref terminalElements);
                            if (unionPartCircuitsList.Count != 0)
                            {
                                // Find the path to the panel board
                                List<CRevCablePacketPart> pathToPanelBoard = cablePacket.getPathToPanelBoard(partConduit);
                                foreach (CRevCablePacketPart cableTrayPart in pathToPanelBoard)
                                {
                                    if (cableTrayPart.isConduit())
                                    {
                                        // Add circuits of union fitting to the cable trays that are on the path
                                        foreach (ElectricalSystem system in unionPartCircuitsList)
                                        {
                                            cableTrayPart.addCircuit(system);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // The starting element is matched by element id among the packet parts.
                foreach (CRevCablePacketPart partConduit in cablePacket.cablePacketParts)
                {
                    // Find the original cable tray
                    if (partConduit.element.Id == conduitPart.element.Id)
                    {
                        if (partConduit.circuits != null && partConduit.circuits.Count > 0)
                        {
                            return partConduit.circuits;
                        }
                    }
                }
            }
            catch (ERevCablePacketInvalidOperationException ex)
            {
                // Adds one Fatal message for each element listed in the exception, pointing at
                // that element, and then falls through to the common warning.
                if (ex.elementIds != null)
                {
                    // Set origin references to all cable trays where the conflict is found
                    foreach (long elemId in ex.elementIds)
                    {
                        ElementId id = ElemId.Create(elemId);
                        Autodesk.Revit.DB.Element element = Document.GetElement(id);
                        result.addResultMessage(ex.MessageWithoutElementIds, ex.messageWithoutElementIdsCode, CRevResultMessage.ResultType.Fatal, element);
                    }
                }
            }
            result.addResultMessage("Cable packet is not connected to any circuits", 73669, CRevResultMessage.ResultType.Warning, conduitPart.element);
            return null;
        }
        /// <summary>
        /// Reads the cable type, weight and size for a circuit's wire type and converts them from
        /// internal units to kg/m and mm. Null input gives a zeroed CableData and returns false.
        /// </summary>
        private bool GetCableData(ElectricalSystem circuit, WireType circuitWireType, out CableData cableData)
        {
            if (circuit == null || circuitWireType == null)
            {
                cableData = new CableData(null, 0, 0, 0);
                return false;
            }
            double weight = 0;
            double width = 0;
            double height = 0;
            string cableType = null;
            CRevCablePacketPart.getCableData(circuit, circuitWireType, ref cableType, ref weight, ref width, ref height);
            double weight_kgM = Autodesk.Revit.DB.UnitUtils.ConvertFromInternalUnits(weight, UnitTypeId.KilogramsPerMeter);
            double width_mm = Autodesk.Revit.DB.UnitUtils.ConvertFromInternalUnits(width, UnitTypeId.Millimeters);
            double height_mm = Autodesk.Revit.DB.UnitUtils.ConvertFromInternalUnits(height, UnitTypeId.Millimeters);
            cableData = new CableData(cableType, weight_kgM, width_mm, height_mm);
            return true;
        }

        /// <summary>
        /// Set by ReadConfigFile and shared with the dialog through the view model and
        /// SaveConfigFile.
        /// </summary>
        private CableTrayFillingConfig config;
        /// <summary>
        /// The path the current configuration was read from, and the path SaveConfigFile writes to.
        /// </summary>
        private string configPath;
        private static readonly string vmId = System.Guid.NewGuid().ToString();
    }
}
