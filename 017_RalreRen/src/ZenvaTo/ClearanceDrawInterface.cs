/*
 * Draws clearance-height results into Revit plan views. It prepares one filled region type per
 * result color and a text note type, then duplicates or reuses a plan view. For each analysed
 * room, space, floor or filled region it creates a colored filled region and a text note (a prefix
 * line plus the height in millimetres), and it places or rebuilds a grouped legend. Each drawn
 * region and text is tagged through ClearanceDrawSchema with its host link id and object id, and
 * GetCurrentRegionToDrawingElements reads those tags back to rebuild the
 * ClearanceAnalysisContainer's record of what is drawn. That container is the shared state: the
 * creation and update methods consult and update its drawn-element pairs, stored profiles and
 * sub-elements. Types are found by name containment, so InitClearanceDrawStyleInTransaction must
 * create the color types before drawing, and methods called with startTransaction false need the
 * caller's transaction to be open.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.Attributes;

using RalreRen;
using Welvidor.RevitAPI.Element;

namespace ZenvaTo
{
    /// <summary>
    /// Holds only static helpers and no instance state; the public static fields below act as
    /// shared configuration that every method reads.
    /// </summary>
    public class ClearanceDrawInterface
    {
        /// <summary>
        /// Base name of the per-color filled region types. Lookups use string Contains, so every
        /// type made by CreateColorFilledRegionTypes (this name followed by a packed RGB number) is
        /// recognised as a color region type.
        /// </summary>
        public static string FilledRegionTypeNameForColorRegion = "FilledRegionType for BelviLix Clearance Height Result";
        //Here preset the name for the legend filled region to have minimum requirements for paremeters customization.
        public static string TextNoteTypeNameForColorRegion = "TextNoteType for BelviLix Clearance Height Result";

        /// <summary>
        /// Legend group type names are this name plus a counter; any group type whose name contains
        /// it is treated as a clearance legend by CreateClearanceLegend and UpdateClearanceLegend.
        /// </summary>
        public static string ClearanceLegendName = "BelviLix Clearance Legend";
        /// <summary>
        /// Text note type for legend labels; GetLegendTextNoteOptions creates it on first use by
        /// duplicating the first text note type in the document.
        /// </summary>
        public static string TextNoteTypeNameForLegend = "TextNoteType for BelviLix Clearance Legend";

        /// <summary>
        /// Shared, mutable report names passed to ClearanceInteractionManager.GetRegionElementPPs
        /// every time a text prefix is built, so whatever they hold at draw or update time affects
        /// every prefix line.
        /// </summary>
        public static string m_floorNameInClearanceReport = String.Empty;
        public static string m_regionNameInClearanceReport = String.Empty;

        /// <summary>
        /// Category value compared with the subcategories of the Lines category to pick the
        /// graphics style that ActivateOrCreateViewForGridClearance applies to silhouette edges.
        /// </summary>
        private const long SilhouetteLineStyleCategoryValue = -2000286;

        #region implement color related functions
        /// <summary>
        /// Opens and commits its own transaction, so it must not be called while another
        /// transaction is open on the document. It creates a filled region type for each distinct
        /// color in colorRegionValues that the document lacks, makes sure the region text note type
        /// exists, and optionally rebuilds the legend inside the same transaction.
        /// </summary>
        public static void InitClearanceDrawStyleInTransaction(Document doc, List<RalreRen.ColorRegionData> colorRegionValues,
                                                               bool bNeedUpdateLegend)
        {
            try
            {
                // The failure handler stays attached only for the duration of this call; the
                // finally block detaches it even when type creation throws.
                doc.Application.FailuresProcessing +=
                    new EventHandler<Autodesk.Revit.DB.Events.FailuresProcessingEventArgs>(
                        RalreRen.RevitCommon.HandleRoomFailures);
                Transaction trans = new Transaction(doc);
                trans.Start("Initialize clearance drawing elements");

                // Each ColorRegionData contributes its RGB triple. Repeated colors are allowed
                // because CreateColorFilledRegionTypes collapses them with a color comparer set.
                List<Color> colorValues = new List<Color>();
                foreach (RalreRen.ColorRegionData colorData in colorRegionValues)
                {
                    colorValues.Add(new Color(colorData.m_colorR, colorData.m_colorG, colorData.m_colorB));
                }
                // Both helpers look types up by name containment, so a second call finds the
                // existing types and only adds colors that are still missing.
                CreateColorFilledRegionTypes(doc, ClearanceDrawInterface.FilledRegionTypeNameForColorRegion, colorValues);
                CreateColorTextNoteType(doc, ClearanceDrawInterface.TextNoteTypeNameForColorRegion);

                if (bNeedUpdateLegend)
                {
                    // Regenerating first lets the legend update work on the types just created in
                    // this transaction. UpdateClearanceLegend is passed false so it runs inside
                    // this transaction instead of starting its own.
                    doc.Regenerate();
                    UpdateClearanceLegend(doc, colorRegionValues, false);
                }

                trans.Commit();
            }
            finally
            {
                // A fresh delegate still detaches the handler because delegate equality compares
                // the target method, so this removes the one added above.
                doc.Application.FailuresProcessing -=
                    new EventHandler<Autodesk.Revit.DB.Events.FailuresProcessingEventArgs>(
                        RalreRen.RevitCommon.HandleRoomFailures);
            }
        }

        /// <summary>
        /// Rebuilds the container's record of drawn elements from the document. Every filled region
        /// of a color type and every text note of the color text type is read back. A region and a
        /// text are paired when they share an owner view and carry the same host link id and object
        /// id in their schema data, and each pair is registered in clearDB. Nothing is done when
        /// clearDB is null.
        /// </summary>
        public static void GetCurrentRegionToDrawingElements(Document doc, ClearanceAnalysisContainer clearDB)
        {
            string hostLinkId = null;
            string hostModelId = null;
            string hostObjectId = null;
            string textObjectId = null;
            if (clearDB != null)
            {
                // These filters select only filled regions whose type is one of the color region
                // types and text notes whose type is the color text type, so annotations of other
                // types are ignored.
                ElementFilter colorRegionFilter = CreateColorRegionFilter(GetColorRegionTypeIds(doc));
                ElementFilter colorTextFilter = CreateColorTextFilter(GetColorTextNoteType(doc, ClearanceDrawInterface.TextNoteTypeNameForColorRegion).Id);

                IList<Element> allFilled = new FilteredElementCollector(doc).WherePasses(colorRegionFilter).ToElements();
                IList<Element> allText = new FilteredElementCollector(doc).WherePasses(colorTextFilter).ToElements();
                // Caches each text note's schema ids so a text is read once, even though the inner
                // loop revisits all texts for every filled region.
                Dictionary<Element, KeyValuePair<string, string>> allRegionsDict = new Dictionary<Element, KeyValuePair<string, string>>();
                foreach (Element filled in allFilled)
                {
                    // The host defaults to the current project before the schema read; filled
                    // regions without readable schema data are skipped.
                    hostModelId = RevitCommon.CurrentProjectId;

                    hostObjectId = string.Empty;
                    if (!ClearanceDrawSchema.ReadSchema(filled, ref hostModelId, ref hostObjectId))
                        continue;
                    // An empty host id, or one equal to the current project id ignoring case,
                    // becomes the exact current project id string, so ids from regions and texts
                    // compare equal in the != check below.
                    if (string.IsNullOrEmpty(hostModelId) ||
                        string.Compare(hostModelId, RevitCommon.CurrentProjectId, true) == 0)
                        hostModelId = RevitCommon.CurrentProjectId;

                    //for text note if old version elements exist, the schema defined property will have null value
                    foreach (Element text in allText)
                    {
                        // Only texts placed in the same view as this filled region can belong to
                        // it.
                        if (text.OwnerViewId != filled.OwnerViewId)
                            continue;

                        hostLinkId = RevitCommon.CurrentProjectId;
                        textObjectId = string.Empty;
                        KeyValuePair<string, string> tempKeyValuePair = new KeyValuePair<string, string>();
                        // On a cache hit the stored pair is reused. Otherwise the schema is read,
                        // and a text without readable data is skipped and never cached.
                        if (allRegionsDict.TryGetValue(text, out tempKeyValuePair))
                        {
                            hostLinkId = tempKeyValuePair.Key;
                            textObjectId = tempKeyValuePair.Value;
                        }
                        else
                        {
                            if (!ClearanceDrawSchema.ReadSchema(text, ref hostLinkId, ref textObjectId))
                                continue;
                            KeyValuePair<string, string> addRegion = new KeyValuePair<string, string>(hostLinkId, textObjectId);
                            allRegionsDict.Add(text, addRegion);
                        }
                        // Applies the same normalisation as for the region. It runs after the
                        // cache lookup, so cached raw values are handled the same way.
                        if (string.IsNullOrEmpty(hostLinkId) ||
                            string.Compare(hostLinkId, RevitCommon.CurrentProjectId, true) == 0)
                            hostLinkId = RevitCommon.CurrentProjectId;

                        // A region and a text pair up only when both the host link id and the
                        // object id match.
                        if (hostLinkId != hostModelId || textObjectId != hostObjectId)
                            continue;

                        //could modify the clearance db to add text element here
                        TextNote thisText = text as TextNote;
                        string tempText;
                        double resultHeight;
                        try
                        {
                            tempText = thisText.Text;
                            char[] newLines = { '\r' };
                            tempText = tempText.TrimEnd(newLines);
                            tempText = tempText.Substring(tempText.LastIndexOfAny(new char[] { '\r', '\n' }) + 1);
                            resultHeight = System.Convert.ToDouble(tempText); //如果不是数值，那么不是我们插入并更新的文字，正在被用户编辑修改中
                            // A height is recorded only when the last line parses as a number. A
                            // parse failure skips this call, but the pair below is still
                            // registered.
                            clearDB.addObjectIdInDraw(hostLinkId, textObjectId, resultHeight);
                        }
                        catch (System.Exception)
                        {
                        }
                        // Runs for every matching pair, whether or not the height parsed.
                        clearDB.addColorElementId(hostLinkId, textObjectId, filled.Id, text.Id);
                    }
                }
            }
        }

        /// <summary>
        /// 为height result数据创建或者修改现有的楼层平面视图
        /// </summary>
        /// <param name="_uidoc">当前UI界面</param>
        /// <param name="startTransaction">标识是否需要进行事务</param>
        /// <returns>新增或者修改过的视图</returns>
        public static View ActivateOrCreateViewForClearance(UIDocument _uidoc, string suffixName, bool startTransaction)
        {
            // Works only when the active view's runtime type is exactly ViewPlan; otherwise
            // nothing is created, the active view stays as it is, and null is returned. The result
            // is always a fresh duplicate, and an existing result view is never reused here.
            View newCreateView = null;

            Document document = _uidoc.Document;
            View originalView = document.ActiveView;
            if (originalView.GetType() == typeof(ViewPlan))
            {
                //viewplan类型的视图包含了antishading plan等不是楼层平面视图，需要进行一定的筛选避免命名冲突
                List<string> existingViewPlanNames = new List<string>();
                // Names of all plan views are collected so the new view's name can avoid every one
                // of them.
                ElementClassFilter viewPlanFilter = new ElementClassFilter(typeof(Autodesk.Revit.DB.ViewPlan));
                foreach (Element viewPlanEle in new FilteredElementCollector(document).WherePasses(viewPlanFilter).ToElements())
                {
                    existingViewPlanNames.Add(viewPlanEle.Name);
                }

                // The base name is the active view name, " - ", then the suffix. If that is taken,
                // a counter is appended with no separator: with "L1 - Clear" and "L1 - Clear1"
                // both taken, the loop settles on "L1 - Clear2".
                string newFloorPlanName = originalView.Name + " - " + suffixName;
                string viewPlanName = newFloorPlanName;
                if (existingViewPlanNames.Contains(newFloorPlanName))
                {
                    int lastNumberAdd = 0;
                    do
                    {
                        lastNumberAdd++;
                        viewPlanName = newFloorPlanName + lastNumberAdd;
                    } while (existingViewPlanNames.Contains(viewPlanName));
                }

                // With startTransaction false the caller must already hold an open transaction,
                // because duplicating and renaming modify the document.
                if (startTransaction)
                {
                    Transaction transaction = new Transaction(document);
                    transaction.Start("Duplicate a view for clear height results");

                    // ViewDuplicateOption.Duplicate copies the view without its view-specific
                    // detail elements, so regions and texts in the source view are not carried
                    // into the new view.
                    ElementId newViewId = originalView.Duplicate(ViewDuplicateOption.Duplicate);
                    newCreateView = (document.GetElement(newViewId) as View);
                    newCreateView.Name = viewPlanName;

                    transaction.Commit();
                }
                else
                {
                    // The same duplication and rename as above, relying on the caller's
                    // transaction.
                    ElementId newViewId = originalView.Duplicate(ViewDuplicateOption.Duplicate);
                    newCreateView = (document.GetElement(newViewId) as View);
                    newCreateView.Name = viewPlanName;
                }
            }

            if (newCreateView != null)
                _uidoc.ActiveView = newCreateView;

            return newCreateView;
        }

        /// <summary>
        /// Unlike ActivateOrCreateViewForClearance, this reuses a view when it can. It takes the
        /// active plan view itself when its name already contains the suffix, else an existing plan
        /// view named active name plus " - " plus suffix, and duplicates only when neither is
        /// found. The chosen view is then set up for grid results: no template, a fixed graphics
        /// style, the coordination discipline, a transparent display model and category overrides.
        /// Returns null when the active view is not exactly a ViewPlan.
        /// </summary>
        public static View ActivateOrCreateViewForGridClearance(UIDocument _uidoc, string suffixName, bool startTransaction)
        {
            View newCreateView = null;

            Document document = _uidoc.Document;
            View originalView = document.ActiveView;
            string suffixCheckName = originalView.Name;
            string newViewName = originalView.Name + " - " + suffixName;
            newCreateView = null;
            if (originalView.GetType() == typeof(ViewPlan))
            {
                // The first argument equals the number of ProgressIncrementStable calls that
                // follow in this branch (eight); adding or removing a step should keep the two in
                // line.
                RalreRen.ProgressManager.GetInstance().ProgressAddNewRange(8, 0.15);

                // A name containing the suffix marks the active view as one produced by an earlier
                // run, so it is reused instead of being duplicated again.
                if (suffixCheckName.Contains(suffixName))
                    newCreateView = originalView;

                if (newCreateView == null)
                {
                    ElementClassFilter viewPlanFilter = new ElementClassFilter(typeof(Autodesk.Revit.DB.ViewPlan));
                    foreach (Element viewPlanEle in new FilteredElementCollector(document).WherePasses(viewPlanFilter).ToElements())
                    {
                        // The name must match exactly and case-sensitively; the view found is
                        // activated at once.
                        if (viewPlanEle.Name.Equals(newViewName))
                        {
                            newCreateView = viewPlanEle as View;
                            _uidoc.ActiveView = newCreateView;
                            break;
                        }
                    }
                }

                RalreRen.ProgressManager.GetInstance().ProgressIncrementStable();

                Transaction transaction = null;
                // When startTransaction is false the caller must hold an open transaction, because
                // every step below changes the view.
                if (startTransaction)
                {
                    transaction = new Transaction(document);
                    transaction.Start("Activate or create a view and modify some settings");
                }

                if (newCreateView == null)
                {
                    ElementId newViewId = originalView.Duplicate(ViewDuplicateOption.Duplicate);
                    newCreateView = (document.GetElement(newViewId) as View);
                    newCreateView.Name = newViewName;
                }

                RalreRen.ProgressManager.GetInstance().ProgressIncrementStable();

                // Detaching the view template lets the parameter and override changes below take
                // effect on the view itself.
                newCreateView.ViewTemplateId = ElementId.InvalidElementId;

                if (newCreateView.HasDisplayStyle() && newCreateView.CanModifyDisplayStyle())
                {
                    // The graphics style parameter is written only when the view has a display
                    // style that it allows to be changed; the value is set as given.
                    newCreateView.get_Parameter(BuiltInParameter.MODEL_GRAPHICS_STYLE).Set(3);
                }

                RalreRen.ProgressManager.GetInstance().ProgressIncrementStable();

                if (newCreateView.HasViewDiscipline() && newCreateView.CanModifyViewDiscipline())
                {
                    // The discipline becomes Coordination, again guarded by the view's own
                    // capability checks.
                    newCreateView.get_Parameter(BuiltInParameter.VIEW_DISCIPLINE).Set((int)ViewDiscipline.Coordination);
                }

                RalreRen.ProgressManager.GetInstance().ProgressIncrementStable();

                ViewDisplayModel viewModel = newCreateView.GetViewDisplayModel();
                // Display model settings are applied only when transparency is not already 20, so
                // a reused view that was set up before is left alone. Any failure in this block is
                // swallowed and the view keeps its previous display model.
                if (viewModel.Transparency != 20)
                {
                    try
                    {
                        viewModel.Transparency = 20;
                        viewModel.EnableSilhouettes = false;
                        viewModel.ShowHiddenLines = ShowHiddenLinesValues.None;
                        // Searches the Lines subcategories for the one whose category value equals
                        // SilhouetteLineStyleCategoryValue and uses its projection graphics style
                        // for silhouette edges. If none matches, the silhouette style is left
                        // unchanged.
                        foreach (Category cate in document.Settings.Categories[BuiltInCategory.OST_Lines].SubCategories)
                        {
                            if ((long)ElemId.GetCategoryValue(cate.Id) == SilhouetteLineStyleCategoryValue)
                            {
                                viewModel.SilhouetteEdgesGStyleId = cate.GetGraphicsStyle(GraphicsStyleType.Projection).Id;
                                break;
                            }
                        }
                        // Changes to the display model copy reach the view only when it is written
                        // back here.
                        newCreateView.SetViewDisplayModel(viewModel);
                    }
                    catch (System.Exception e)
                    {
                    }
                }

                RalreRen.ProgressManager.GetInstance().ProgressIncrementStable();

                // Walls, columns, structural columns, doors and windows stay opaque. A non-zero
                // transparency override on them is reset to zero, and the category loop below
                // skips them.
                List<BuiltInCategory> ignoredCategories = new List<BuiltInCategory>();
                ignoredCategories.Add(BuiltInCategory.OST_Walls);
                ignoredCategories.Add(BuiltInCategory.OST_Columns);
                ignoredCategories.Add(BuiltInCategory.OST_StructuralColumns);
                ignoredCategories.Add(BuiltInCategory.OST_Doors);
                ignoredCategories.Add(BuiltInCategory.OST_Windows);
                foreach (BuiltInCategory builtInCategory in ignoredCategories)
                {
                    ElementId categoryId = new ElementId(builtInCategory);
                    OverrideGraphicSettings overrideSettings = newCreateView.GetCategoryOverrides(categoryId);
                    // Only categories whose override transparency is non-zero are rewritten, so
                    // untouched categories keep their overrides as they are.
                    if (overrideSettings.Transparency != 0)
                    {
                        overrideSettings.SetSurfaceTransparency(0);
                        newCreateView.SetCategoryOverrides(categoryId, overrideSettings);
                    }
                }

                RalreRen.ProgressManager.GetInstance().ProgressIncrementStable();

                // Every other category in the document is processed. Floors, roofs, parking,
                // ceilings, structural foundations and ramps are hidden, and each remaining
                // category that can be overridden gets surface transparency 55. Categories that
                // cannot be overridden are left unchanged.
                foreach (Category category in document.Settings.Categories)
                {
                    ElementId categoryId = category.Id;
                    BuiltInCategory biggestCategory = ElemId.GetCategoryValue(categoryId);
                    if (ignoredCategories.Contains(biggestCategory))
                        continue;
                    if (biggestCategory == BuiltInCategory.OST_Floors ||
                        biggestCategory == BuiltInCategory.OST_Roofs ||
                        biggestCategory == BuiltInCategory.OST_Parking ||
                        biggestCategory == BuiltInCategory.OST_Ceilings ||
                        biggestCategory == BuiltInCategory.OST_StructuralFoundation ||
                        biggestCategory == BuiltInCategory.OST_Ramps)
                    {
                        // A hidden category skips the transparency override.
                        newCreateView.SetCategoryHidden(categoryId, true);
                        continue;
                    }

                    if (!newCreateView.IsCategoryOverridable(categoryId))
                        continue;

                    OverrideGraphicSettings overrideSettings = newCreateView.GetCategoryOverrides(categoryId);
                    overrideSettings.SetSurfaceTransparency(55);
                    newCreateView.SetCategoryOverrides(categoryId, overrideSettings);
                }
                RalreRen.ProgressManager.GetInstance().ProgressIncrementStable();


                // The transaction is committed here only when this method started it.
                if (startTransaction)
                    transaction.Commit();

                RalreRen.ProgressManager.GetInstance().ProgressIncrementStable();
            }

            // Activation also covers a freshly duplicated view. If the active view was not a
            // ViewPlan, null is returned and the active view is unchanged.
            if (newCreateView != null)
                _uidoc.ActiveView = newCreateView;

            return newCreateView;
        }

        /// <summary>
        /// Draws one colored filled region and one height text in viewForClearanceHeight for each
        /// selected element that has a non-negative height, then adds a legend. selectedRegionIds
        /// maps a link id (a link instance UniqueId, or RevitCommon.CurrentProjectId for the host
        /// model) to object ids, and regionClearanceHeight uses the same keys. Each height is
        /// multiplied by 304.8 (feet to millimetres) and appended to infoForUser. Nothing happens
        /// when the selection is null or empty, or when the document or view is null.
        /// </summary>
        public static void CreateColorRegionAndHeightText(Document document, View viewForClearanceHeight,
                                                          Dictionary<string, HashSet<string>> selectedRegionIds,
                                                          Dictionary<string, Dictionary<string, double>> regionClearanceHeight,
                                                          ClearanceAnalysisContainer clearanceDB,
                                                          List<RalreRen.ColorRegionData> colorRegionValues,
                                                          string textHeight,
                                                          string textColor,
                                                          ref string infoForUser,
                                                          bool startTransaction)
        //regionClearanceHeight: key, linkid, value,<key, modelId, value<double>>, result height
        {
            if (selectedRegionIds != null && selectedRegionIds.Count > 0 && document != null && viewForClearanceHeight != null)
            {
                // With startTransaction false, everything runs in the caller's transaction,
                // including the legend creation at the end.
                Transaction transaction = null;
                if (startTransaction)
                {
                    transaction = new Transaction(document);
                    transaction.Start("Create FilledRegion for clear height results");
                }
                FilledRegionType defaultFilledRegionType = null;
                // GetFilledRegionType falls back to the first of these types, so at least one
                // color type must already exist.
                List<FilledRegionType> colorRegionTypes = GetColorRegionTypes(document, ClearanceDrawInterface.FilledRegionTypeNameForColorRegion, out defaultFilledRegionType);

                TextNoteOptions colorTextOption = GetColorTextNoteOptions(document);

                // Ids of the filled regions and text notes already in the target view, used to
                // tell whether an element drawn before is still fully present here.
                FilteredElementCollector origFeCollForFilledRegion = new FilteredElementCollector(document, viewForClearanceHeight.Id);
                ElementClassFilter filterRegion = new ElementClassFilter(typeof(Autodesk.Revit.DB.FilledRegion));
                ICollection<ElementId> allExistingFilledRegion = origFeCollForFilledRegion.WherePasses(filterRegion).ToElementIds();

                FilteredElementCollector origFeCollForTextNote = new FilteredElementCollector(document, viewForClearanceHeight.Id);
                ElementClassFilter filterTextNote = new ElementClassFilter(typeof(Autodesk.Revit.DB.TextNote));
                ICollection<ElementId> allExistingText = origFeCollForTextNote.WherePasses(filterTextNote).ToElementIds();

                // Maps every link instance UniqueId to its document and total transform, and the
                // current project id to this document with the identity transform, so every
                // selected id resolves through one lookup. Selection keys with no entry are
                // skipped.
                Dictionary<string, KeyValuePair<Document, Transform>> linkIdToLinkDocAndTransform = new Dictionary<string, KeyValuePair<Document, Transform>>();
                var filterExternalLink = new ElementClassFilter(typeof(Autodesk.Revit.DB.RevitLinkInstance));
                foreach (Element link in new FilteredElementCollector(document).WherePasses(filterExternalLink).ToElements())
                {
                    // A link's document and transform are read once here and then used for all of
                    // its selected objects.
                    Autodesk.Revit.DB.RevitLinkInstance linkItance = link as Autodesk.Revit.DB.RevitLinkInstance;
                    if (linkItance == null)
                        continue;

                    KeyValuePair<Document, Transform> value = new KeyValuePair<Document, Transform>(
                                linkItance.GetLinkDocument(), linkItance.GetTotalTransform());
                    linkIdToLinkDocAndTransform.Add(link.UniqueId, value);
                }
                KeyValuePair<Document, Transform> valueSelf = new KeyValuePair<Document, Transform>(
                            document, Transform.Identity);
                linkIdToLinkDocAndTransform.Add(RalreRen.RevitCommon.CurrentProjectId, valueSelf);

                Dictionary<string, Element> modelObjIdToElement = new Dictionary<string, Element>();
                List<Tuple<string, string, double>> allResults = new List<Tuple<string, string, double>>();
                foreach (var selectedEle in selectedRegionIds)
                {
                    string linkId = selectedEle.Key;
                    KeyValuePair<Document, Transform> linkDocAndTransform = new KeyValuePair<Document, Transform>();
                    if (linkIdToLinkDocAndTransform.TryGetValue(linkId, out linkDocAndTransform))
                    {
                        Document linkDocument = linkDocAndTransform.Key;
                        Transform linkTransform = linkDocAndTransform.Value;

                        // Each selected object is resolved in its own document, and its bounding
                        // box is computed through the link transform, so heights compare in host
                        // coordinates.
                        foreach (var objId in selectedEle.Value)
                        {
                            Element tempEle = linkDocument.GetElement(ClearanceVirtualInterface.ToRealObjectId(objId));
                            BoundingBoxXYZ box = RalreRen.RevitCommon.ElementBoundingBox(tempEle, linkTransform);
                            if (tempEle != null)
                            {
                                // The key is the link id followed by the object id, so equal
                                // object ids from different links stay apart.
                                modelObjIdToElement[linkId + objId] = tempEle;
                                // A floor is ordered by the top of its box and any other element
                                // by the bottom; an element without a box keeps -100000 and sorts
                                // first.
                                double z = -100000.0;
                                if (box != null)
                                {
                                    if (typeof(Floor) == tempEle.GetType())
                                    {
                                        z = box.Max.Z;
                                    }
                                    else
                                    {
                                        z = box.Min.Z;
                                    }
                                }
                                // The insertion keeps allResults sorted by ascending z, placing
                                // equal values after the existing ones. With z values 1 and 3
                                // present, a new z of 2 stops at index 1 and lands between them,
                                // and a z of 3 passes both and goes to the end. Lower elements are
                                // therefore drawn first, and their texts claim positions before
                                // higher ones.
                                int resultCounter = 0;
                                if (0 < allResults.Count)
                                {
                                    while (resultCounter < allResults.Count)
                                    {
                                        double zTemp = allResults[resultCounter].Item3;
                                        if (z < zTemp)
                                        {
                                            break;
                                        }
                                        resultCounter++;
                                    }
                                    if (resultCounter >= 0)
                                    {
                                        allResults.Insert(resultCounter, new Tuple<string, string, double>(linkId, objId, z));
                                        continue;
                                    }
                                }
                                allResults.Add(new Tuple<string, string, double>(linkId, objId, z));
                            }
                        }
                    }
                }
                // Boxes of the texts already placed in this call; each new text is checked against
                // them to avoid overlap.
                List<ClearanceTextPosInfo> tempAllTextPosInfo = new List<ClearanceTextPosInfo>();

                foreach (Tuple<string, string, double> aResult in allResults)
                {
                    string linkId = aResult.Item1;
                    string modelObjId = aResult.Item2;

                    // The link is registered as drawn even when the element is skipped later.
                    clearanceDB.addLinkIdInDraw(linkId);

                    KeyValuePair<Document, Transform> linkDocAndTransform = new KeyValuePair<Document, Transform>();
                    Document linkDocument = null;
                    Transform linkTransform = Transform.Identity;
                    if (linkIdToLinkDocAndTransform.TryGetValue(linkId, out linkDocAndTransform))
                    {
                        linkDocument = linkDocAndTransform.Key;
                        linkTransform = linkDocAndTransform.Value;
                    }

                    Element picked = null;
                    if (!modelObjIdToElement.TryGetValue(linkId + modelObjId, out picked))
                    {
                        continue;
                    }

                    bool proceed = true;
                    //前次相同modelObjId数据的删除
                    List<ElementId> preEleDel = new List<ElementId>();
                    // Handles an element that was drawn before. When both the region and the text
                    // of a recorded pair are still in this view, drawing is skipped. When only one
                    // of them remains, both ids are queued for deletion and the pair is dropped,
                    // so the element is redrawn. Only the first pair that meets either case is
                    // acted on.
                    ClearanceDrawElement addedEleCateg = clearanceDB.getClearanceDrawData(linkId, modelObjId);
                    if (addedEleCateg != null)
                    {
                        List<KeyValuePair<ElementId, ElementId>> addedORTXsId = addedEleCateg.m_drawElements;
                        if (addedORTXsId != null && addedORTXsId.Count > 0)
                        {
                            foreach (var specFilled_Text in addedEleCateg.m_drawElements)
                            {
                                ElementId regionId = specFilled_Text.Key;
                                ElementId textId = specFilled_Text.Value;
                                if (allExistingFilledRegion.Contains(regionId) &&
                                    allExistingText.Contains(textId))
                                {
                                    proceed = false;
                                    break;
                                }
                                else if (allExistingFilledRegion.Contains(regionId) ||
                                         allExistingText.Contains(textId))
                                {
                                    preEleDel.Add(regionId);
                                    preEleDel.Add(textId);
                                    // Removing from the list being enumerated is followed at once
                                    // by break, so the enumerator is never advanced after the
                                    // change.
                                    addedEleCateg.m_drawElements.Remove(specFilled_Text);
                                    break;
                                }
                            }
                        }
                    }
                    // The leftover half of a broken pair is deleted before the element is redrawn,
                    // so the new region and text do not sit beside stale ones.
                    if (preEleDel.Count > 0)
                        RevitCommon.SafeDeleteElementIds(document, preEleDel);

                    if (proceed == false)
                        continue;

                    // A missing link, a missing object or a negative height leaves clearHeight
                    // negative, and the element is skipped without any message.
                    double clearHeight = -1.0;
                    if (regionClearanceHeight.ContainsKey(linkId))
                    {
                        if (!regionClearanceHeight[linkId].TryGetValue(modelObjId, out clearHeight))
                            clearHeight = -1.0;
                    }

                    if (clearHeight >= 0)
                    {
                        // The factor 304.8 converts feet to millimetres: 8.2 becomes 2499.36,
                        // which the F1 format below shows as 2499.4.
                        clearHeight *= 304.8;
                        infoForUser += "The clear height of " + picked.Name + " is: " + clearHeight + "\n";
                    }
                    else
                    {
                        continue;
                    }

                    //According to height result, get filled region and text type.
                    FilledRegionType regionType = GetFilledRegionType(clearHeight, colorRegionValues, colorRegionTypes);
                    XYZ textPos = null;
                    //Get the region profile and the middle point for text
                    IList<CurveLoop> region = GetRegionElementCurveAndTextPosition(linkId, modelObjId, picked, linkTransform, clearanceDB, out textPos);

                    //Create drawing elements
                    if (region != null)
                    {
                        // F1 gives one decimal place; this value becomes the last text line, which
                        // GetCurrentRegionToDrawingElements parses back.
                        double clearHeigtNew = clearHeight;
                        string text = clearHeigtNew.ToString("F1");
                        if (viewForClearanceHeight != null)
                        {
                            try
                            {
                                IList<CurveLoop> corectedRegion = region;
                                // The boundary loops are cleaned against the application's short
                                // curve tolerance before use. corectedRegion starts as the
                                // original list and receives the result.
                                int setPretreat = RevitCommon.PretreatCurveLoopList(document.Application.ShortCurveTolerance,
                                                                                    region,
                                                                                    ref corectedRegion);
                                // Both the region and the text are tagged with the link id and
                                // object id through schema data.
                                FilledRegion createFilled = CreateColorFilledRegion(document, linkId, modelObjId,
                                                                                    regionType.Id,
                                                                                    viewForClearanceHeight.Id,
                                                                                    corectedRegion);
                                TextNote createText = CreateColorText(document, clearanceDB, linkId, modelObjId,
                                                                      viewForClearanceHeight.Id,
                                                                      textPos,
                                                                      text,
                                                                      colorTextOption);

                                //must regenerate here, otherwise the following intersect judge will not consider these 
                                //recently created elements.
                                document.Regenerate();

                                ClearanceTextPosInfo tempNormalPos = new ClearanceTextPosInfo(createText, document.ActiveView);

                                // On overlap, the code searches for a free spot around the text's
                                // centre. The first offset points straight down, at 1.001 times
                                // the value MoveDistance returns. Each round turns the offset 18
                                // degrees, so 20 rounds make a full circle. After each full circle
                                // the radius grows by 10 percent, and the search stops once it
                                // exceeds half the diagonal of the filled region's box.
                                bool bIntersected = tempNormalPos.Intersects(tempAllTextPosInfo);
                                if (bIntersected)
                                {
                                    double dis = tempNormalPos.MoveDistance(tempAllTextPosInfo);
                                    XYZ disXYZ = new XYZ(0, -dis * 1.001, 0);
                                    XYZ oldDisXYZ = disXYZ;
                                    int maxRoundCounter = 20;
                                    int roundCounter = 0;
                                    // The integer division 360 / 20 is exactly 18, so oneRound is
                                    // 18 degrees expressed in radians.
                                    double oneRound = (Math.PI / 180.0) * (360 / 20);
                                    Transform rotTran = Transform.CreateRotation(XYZ.BasisZ, oneRound);
                                    XYZ globalTextMidPoint = (tempNormalPos.max + tempNormalPos.min) / 2.0;
                                    XYZ finalMoveTransform = disXYZ;
                                    // A candidate is accepted only when it overlaps no placed text
                                    // and lies inside the filled region's bounding box; only then
                                    // does the text move.
                                    bool bSavedIsValid = false;
                                    BoundingBoxXYZ savedEleBox = createFilled.get_BoundingBox(document.ActiveView);
                                    while (bIntersected)
                                    {
                                        XYZ tempMin = new XYZ();
                                        XYZ tempMax = new XYZ();
                                        tempMin = tempNormalPos.min.Add(disXYZ);
                                        tempMax = tempNormalPos.max.Add(disXYZ);
                                        ClearanceTextPosInfo tempMoved = new ClearanceTextPosInfo(tempMin, tempMax);

                                        bIntersected = tempMoved.Intersects(tempAllTextPosInfo);
                                        if (bIntersected == false && savedEleBox != null)
                                        {
                                            Outline outLine = new Outline(savedEleBox.Min, savedEleBox.Max);
                                            if (tempMoved.isContaindedByOutLine(outLine))
                                            {
                                                bSavedIsValid = true;
                                                break;
                                            }
                                        }

                                        roundCounter++;

                                        disXYZ = rotTran.OfVector(disXYZ);
                                        if (roundCounter == maxRoundCounter)
                                        {
                                            // The radius grows from the previous circle's radius:
                                            // starting at 2.0, circles are tried at 2.0, 2.2, 2.42
                                            // and so on.
                                            oldDisXYZ = oldDisXYZ.Multiply(1.1);
                                            disXYZ = oldDisXYZ;

                                            // Half the diagonal of the filled region's box caps
                                            // the search; once the radius goes past it, the text
                                            // keeps its default point.
                                            XYZ crossUnit = (savedEleBox.Max - savedEleBox.Min) / 2.0;
                                            if (oldDisXYZ.GetLength() > crossUnit.GetLength())
                                            {
                                                break; //超过的话，使用以前默认的位置
                                            }

                                            roundCounter = 0;
                                            continue;
                                        }
                                    }

                                    // The new text point is the centre of the text's original box
                                    // plus the accepted offset. When no candidate was accepted,
                                    // the text keeps its original point.
                                    finalMoveTransform = globalTextMidPoint.Add(disXYZ);
                                    if (bSavedIsValid)
                                    {
                                        createText.Coord = finalMoveTransform;
                                        document.Regenerate();
                                    }

                                    // The final box, moved or not, is recorded so that later texts
                                    // avoid it.
                                    ClearanceTextPosInfo tempIntersectPos = new ClearanceTextPosInfo(createText, document.ActiveView);
                                    tempAllTextPosInfo.Add(tempIntersectPos);
                                }
                                else
                                {
                                    tempAllTextPosInfo.Add(tempNormalPos);
                                }

                                // A pair is recorded only after both elements were created. A
                                // failure for one element is caught and the loop continues with
                                // the next.
                                clearanceDB.addColorElementId(linkId, modelObjId, createFilled.Id, createText.Id);
                            }
                            catch (System.Exception e)
                            {
                                string errorInfo = e.Message;
                            }
                        }
                    }
                }

                // Regeneration comes before the legend so that GetLegendLocation sees the new
                // regions' boxes. The legend goes to a computed position, inside this method's
                // transaction.
                document.Regenerate();

                XYZ legendLocation = null;
                CreateClearanceLegend(document,
                                      viewForClearanceHeight,
                                      legendLocation, colorRegionValues,
                                      textHeight, textColor, false);

                if (startTransaction && transaction != null)
                    transaction.Commit();
            }
        }

        /// <summary>
        /// Chooses the filled region type for a height. The first ColorRegionData whose range
        /// contains the height gives a target RGB, and the first color type with that foreground
        /// color is returned. If no range matches, or no type has that color, the first type in the
        /// list is returned, so the list must not be empty: indexing an empty list throws.
        /// </summary>
        public static FilledRegionType GetFilledRegionType(double clearHeight, List<RalreRen.ColorRegionData> colorRegionSettings, List<FilledRegionType> colorRegionTypes)
        {
            Color targetColor = null;
            foreach (RalreRen.ColorRegionData colorRangeData in colorRegionSettings)
            {
                if (colorRangeData.isInRange(clearHeight))
                {
                    targetColor = new Color(colorRangeData.m_colorR,
                                                           colorRangeData.m_colorG,
                                                           colorRangeData.m_colorB);
                    break;
                }
            }

            FilledRegionType targetRegionType = colorRegionTypes[0];
            if (targetColor != null)
            {
                foreach (FilledRegionType regionType in colorRegionTypes)
                {
                    Color foreGroundColor = regionType.ForegroundPatternColor;
                    if (foreGroundColor.Red == targetColor.Red &&
                        foreGroundColor.Green == targetColor.Green &&
                        foreGroundColor.Blue == targetColor.Blue)
                    {
                        targetRegionType = regionType;
                        break;
                    }
                }
            }

            return targetRegionType;
        }

        //For Update FilledRegionType
        public static void UpdateColorRegionAndHeightText(Autodesk.Revit.DB.Document document,
                                                          Dictionary<string, List<string>> updatedRegionEles,
                                                          Dictionary<string, List<string>> deletedRegionEles,
                                                          Dictionary<string, Dictionary<string, double>> roomClearanceHeight,
                                                          ClearanceAnalysisContainer clearanceDB,
                                                          List<RalreRen.ColorRegionData> colorRegionValues,
                                                          bool startTransaction)
        //roomClearanceHeight: key, linkid, value,<key, modelId, value<double>>, 按模型们的id计算出号的数据，考虑拾取时的坐标系会有不同
        {
            // Refreshes the drawing after heights change. Each updated object has its old regions
            // and texts removed and recreated in every view it was drawn in, along with its
            // sub-elements that have no drawing yet. Deleted objects lose their drawings. Finally
            // every remaining recorded pair gets its region type and text rewritten from the new
            // heights, multiplied by 304.8 as in creation.
            Transaction transaction = null;
            if (startTransaction)
            {
                transaction = new Transaction(document);
                transaction.Start("Update FilledRegion for clear height results");
            }

            FilledRegionType defaultFilledRegionType = null;
            List<FilledRegionType> colorRegionTypes = GetColorRegionTypes(document, ClearanceDrawInterface.FilledRegionTypeNameForColorRegion, out defaultFilledRegionType);

            TextNoteOptions colorTextOption = GetColorTextNoteOptions(document);

            // Link documents and transforms are resolved on first use for each host id and cached;
            // the current project is preloaded with the identity transform.
            Dictionary<string, Document> linkIdToLinkDoc = new Dictionary<string, Document>();
            linkIdToLinkDoc.Add(RalreRen.RevitCommon.CurrentProjectId, document);
            Dictionary<string, Transform> linkObjIdToLinkTransform = new Dictionary<string, Transform>();
            linkObjIdToLinkTransform.Add(RalreRen.RevitCommon.CurrentProjectId, Transform.Identity);
            List<ElementId> regionAndTextDeleteIds = new List<ElementId>();

            if (updatedRegionEles != null)
            {
                foreach (KeyValuePair<string, List<string>> updated in updatedRegionEles)
                {
                    string hostId = updated.Key;
                    Document linkDocument = null;
                    Transform linkTransform = Transform.Identity;
                    // A host id not yet cached is looked up as a UniqueId in the host document;
                    // when it is not a link instance, the whole entry is skipped.
                    if (!linkIdToLinkDoc.TryGetValue(hostId, out linkDocument))
                    {
                        //校验本项目工程Id和link的id
                        RevitLinkInstance tempExternalLink = document.GetElement(hostId) as RevitLinkInstance;
                        if (tempExternalLink != null)
                        {
                            linkDocument = tempExternalLink.GetLinkDocument();
                            linkIdToLinkDoc.Add(hostId, linkDocument);
                            linkObjIdToLinkTransform.Add(hostId, tempExternalLink.GetTotalTransform());
                        }
                    }
                    if (linkDocument == null)
                        continue;
                    // This lookup always succeeds, because a document in the cache is always
                    // stored together with its transform.
                    linkTransform = linkObjIdToLinkTransform[hostId];

                    foreach (var updateObj in updated.Value)
                    {
                        // The existing draw data is fetched before removeObjectIdInDraw, and its
                        // pairs are read below to find the views to redraw in. The removal queues
                        // the old element ids into regionAndTextDeleteIds, which are deleted only
                        // after all updates.
                        ClearanceDrawElement clearDrawEle = clearanceDB.getClearanceDrawData(hostId, updateObj);
                        //先删除原始的数据以免去因为显示不全而没有删除的老数据
                        clearanceDB.removeObjectIdInDraw(updated.Key, updateObj, ref regionAndTextDeleteIds);

                        // Objects with no recorded pairs, or with a missing or negative height,
                        // end up removed from the drawing and not redrawn.
                        if (clearDrawEle == null || clearDrawEle.m_drawElements.Count == 0)
                            continue;

                        if (roomClearanceHeight.ContainsKey(hostId) == false)
                            continue;

                        Dictionary<string, double> dict = roomClearanceHeight[hostId];
                        if (dict.ContainsKey(updateObj) == false)
                            continue;

                        double clearHeight = dict[updateObj];
                        if (clearHeight < 0)
                            continue;
                        clearHeight *= 304.8;
                        Element picked = linkDocument.GetElement(ClearanceVirtualInterface.ToRealObjectId(updateObj));

                        XYZ textPos = null;
                        IList<CurveLoop> region = GetRegionElementCurveAndTextPosition(hostId, updateObj, picked, linkTransform, clearanceDB, out textPos);

                        if (region != null)
                        {
                            string text = clearHeight.ToString("F1");
                            FilledRegionType regionType = GetFilledRegionType(clearHeight, colorRegionValues, colorRegionTypes);
                            // The new height is recorded for the object before the per-view
                            // redraw.
                            clearanceDB.addObjectIdInDraw(hostId, updateObj, clearHeight);

                            List<ElementId> currentSpecificViewIds = new List<ElementId>();
                            // The key of each pair is its filled region, and the region's owner
                            // view is where the new text and region are created. A pair whose
                            // region no longer exists is skipped, so the object is not redrawn in
                            // that view.
                            foreach (KeyValuePair<ElementId, ElementId> filledText in clearDrawEle.m_drawElements)
                            {
                                ElementId viewId = filledText.Key;
                                Element viewEle = document.GetElement(viewId);
                                if (viewEle != null)
                                {
                                    ElementId elementOwnerViewId = viewEle.OwnerViewId;
                                    currentSpecificViewIds.Add(elementOwnerViewId);

                                    // The text and region are built inline here rather than
                                    // through CreateColorText and CreateColorFilledRegion, with
                                    // the same prefix line, line break and schema tagging.
                                    TextNote textNote = Autodesk.Revit.DB.TextNote.Create(document, elementOwnerViewId, textPos, GetPrefixNameForColorRegionText(document, clearanceDB, hostId, updateObj) + "\r\n" + text, colorTextOption);
                                    ClearanceDrawSchema.RestoreSchema(textNote, hostId, updateObj);

                                    ElementId typeId = regionType.Id;
                                    FilledRegion newFilledRegion = FilledRegion.Create(document, typeId, elementOwnerViewId, region);
                                    ClearanceDrawSchema.RestoreSchema(newFilledRegion, hostId, updateObj);

                                    //储存绘制结果的door，对应的fillRrgion和文字
                                    clearanceDB.addColorElementId(hostId, updateObj, newFilledRegion.Id, textNote.Id);
                                }
                            }

                            //draw the sub elements that have no drawing yet in the same views
                            if (!ClearanceVirtualInterface.IsVirtualElement(updateObj))
                            {
                                // A sub-element is drawn only when it has no recorded pairs yet,
                                // and only in the views just redrawn for its parent. Its link is
                                // resolved and cached the same way as the parent's.
                                List<KeyValuePair<string, string>> subElements = clearanceDB.getSubElements(hostId, updateObj);
                                if (subElements != null)
                                {
                                    foreach (KeyValuePair<string, string> subElement in subElements)
                                    {
                                        ClearanceDrawElement subDrawEle = clearanceDB.getClearanceDrawData(subElement.Key, subElement.Value);
                                        if (subDrawEle != null && subDrawEle.m_drawElements.Count > 0)
                                            continue;

                                        string subLinkId = subElement.Key;
                                        string subObjId = subElement.Value;
                                        Document subLinkDocument = null;
                                        if (!linkIdToLinkDoc.TryGetValue(subLinkId, out subLinkDocument))
                                        {
                                            RevitLinkInstance subExternalLink = document.GetElement(subLinkId) as RevitLinkInstance;
                                            if (subExternalLink != null)
                                            {
                                                subLinkDocument = subExternalLink.GetLinkDocument();
                                                linkIdToLinkDoc.Add(subLinkId, subLinkDocument);
                                                linkObjIdToLinkTransform.Add(subLinkId, subExternalLink.GetTotalTransform());
                                            }
                                        }
                                        if (subLinkDocument == null)
                                            continue;
                                        Transform subLinkTransform = linkObjIdToLinkTransform[subLinkId];

                                        if (roomClearanceHeight.ContainsKey(subLinkId) == false)
                                            continue;

                                        Dictionary<string, double> subDict = roomClearanceHeight[subLinkId];
                                        if (subDict.ContainsKey(subObjId) == false)
                                            continue;

                                        double subClearHeight = subDict[subObjId];
                                        if (subClearHeight < 0)
                                            continue;
                                        subClearHeight *= 304.8;
                                        Element subPicked = subLinkDocument.GetElement(ClearanceVirtualInterface.ToRealObjectId(subObjId));

                                        XYZ subTextPos = null;
                                        IList<CurveLoop> subRegion = GetRegionElementCurveAndTextPosition(subLinkId, subObjId, subPicked, subLinkTransform, clearanceDB, out subTextPos);
                                        if (subRegion == null)
                                            continue;

                                        string subText = subClearHeight.ToString("F1");
                                        FilledRegionType subRegionType = GetFilledRegionType(subClearHeight, colorRegionValues, colorRegionTypes);
                                        clearanceDB.addObjectIdInDraw(subLinkId, subObjId, subClearHeight);

                                        foreach (ElementId ownerViewId in currentSpecificViewIds)
                                        {
                                            // A failure in one view is caught so the other views
                                            // still get their elements.
                                            try
                                            {
                                                FilledRegion subFilled = CreateColorFilledRegion(document, subLinkId, subObjId,
                                                                                                 subRegionType.Id,
                                                                                                 ownerViewId,
                                                                                                 subRegion);
                                                TextNote subTextNote = CreateColorText(document, clearanceDB, subLinkId, subObjId,
                                                                                       ownerViewId,
                                                                                       subTextPos,
                                                                                       subText,
                                                                                       colorTextOption);
                                                clearanceDB.addColorElementId(subLinkId, subObjId, subFilled.Id, subTextNote.Id);
                                            }
                                            catch (System.Exception e)
                                            {
                                                string errorInfo = e.Message;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // For deleted objects, only their element ids are queued; nothing is redrawn.
            if (deletedRegionEles != null)
            {
                foreach (KeyValuePair<string, List<string>> deleted in deletedRegionEles)
                {
                    foreach (var deletedId in deleted.Value)
                    {
                        clearanceDB.removeObjectIdInDraw(deleted.Key, deletedId, ref regionAndTextDeleteIds);
                    }
                }
            }

            // All queued regions and texts, from both updates and deletions, are removed in one
            // call.
            if (regionAndTextDeleteIds.Count > 0)
            {
                RevitCommon.SafeDeleteElementIds(document, regionAndTextDeleteIds);
            }

            // Every recorded pair in the container is refreshed, including those created above.
            // The region switches to the color type for the height, and the text is rewritten with
            // a freshly built prefix. Regions or texts that no longer exist are passed over.
            Dictionary<string, Dictionary<string, ClearanceDrawElement>> allDrawElements = clearanceDB.getResultColorElementList();
            foreach (var specLink in allDrawElements)
            {
                string linkId = specLink.Key;

                foreach (KeyValuePair<string, ClearanceDrawElement> objDrawElement in specLink.Value)
                {
                    string objId = objDrawElement.Key;
                    ClearanceDrawElement eleRelationship = objDrawElement.Value;

                    if (eleRelationship.m_drawElements == null || eleRelationship.m_drawElements.Count == 0)
                        continue;

                    if (roomClearanceHeight.ContainsKey(linkId) == false)
                        continue;

                    Dictionary<string, double> dict = roomClearanceHeight[linkId];
                    if (dict.ContainsKey(objId) == false)
                        continue;

                    double clearHeight = dict[objId];
                    if (clearHeight < 0)
                        continue;

                    clearHeight *= 304.8;
                    string text = ((double)clearHeight).ToString("F1");

                    FilledRegionType regionType = GetFilledRegionType(clearHeight, colorRegionValues, colorRegionTypes);
                    //sometimes the filled region id and text id are corresponding; but sometimes not!
                    foreach (KeyValuePair<ElementId, ElementId> filledText in eleRelationship.m_drawElements)
                    {
                        FilledRegion cfr = document.GetElement(filledText.Key) as FilledRegion;
                        TextNote textNote = document.GetElement(filledText.Value) as TextNote;

                        //ChangeTypeId is only possible between two FilledRegionTypes that do not have Model or Drafting FillPatternType.
                        if (cfr != null && cfr.GetTypeId() != regionType.Id)
                        {
                            cfr.ChangeTypeId(regionType.Id);
                        }

                        string regionPrefixName = GetPrefixNameForColorRegionText(document, clearanceDB, linkId, objId);
                        if (textNote != null)
                        {
                            textNote.Text = regionPrefixName + "\r\n" + text;
                        }
                    }
                }
            }

            if (startTransaction && transaction != null)
                transaction.Commit();
        }

        /// <summary>
        /// Returns the ids of every filled region type whose name contains the color type base
        /// name, in collector order.
        /// </summary>
        public static List<ElementId> GetColorRegionTypeIds(Document doc)
        {
            List<ElementId> filledRegionTypeIds = new List<ElementId>();
            ElementClassFilter filter = new ElementClassFilter(typeof(FilledRegionType));
            foreach (Element element in new FilteredElementCollector(doc).WherePasses(filter).ToElements())
            {
                if (element.Name.Contains(ClearanceDrawInterface.FilledRegionTypeNameForColorRegion))
                {
                    filledRegionTypeIds.Add(element.Id);
                }
            }

            return filledRegionTypeIds;
        }

        /// <summary>
        /// True when the type's name contains the color type base name, which covers every
        /// per-color type.
        /// </summary>
        public static bool IsColorRegionType(FilledRegionType filledRegionType)
        {
            return ( filledRegionType.Name.Contains(ClearanceDrawInterface.FilledRegionTypeNameForColorRegion) ?
                    (true) : (false) );
        }

        /// <summary>
        /// Returns the first text note type whose name contains the given name. Otherwise it
        /// returns the first text note type found, or null when the document has none; it never
        /// creates a type.
        /// </summary>
        private static TextNoteType GetColorTextNoteType(Document doc, string textNoteTypeName)
        {
            TextNoteType defaultTextNoteType = null;
            ElementClassFilter filter = new ElementClassFilter(typeof(TextNoteType));
            foreach (Element element in new FilteredElementCollector(doc).WherePasses(filter).ToElements())
            {
                if (element.Name.Contains(textNoteTypeName))
                {
                    return (element as TextNoteType);
                }

                if (null == defaultTextNoteType)
                {
                    defaultTextNoteType = (element as TextNoteType);
                }
            }

            return (defaultTextNoteType);
        }

        public static TextNoteType GetColorTextNoteType(Document doc)
        {
            return GetColorTextNoteType(doc, ClearanceDrawInterface.TextNoteTypeNameForColorRegion);
        }

        /// <summary>
        /// Builds centred options from the color text type. The document needs at least one text
        /// note type, because a null type would throw when its Id is read.
        /// </summary>
        public static TextNoteOptions GetColorTextNoteOptions(Document document)
        {
            TextNoteType textNoteType = GetColorTextNoteType(document, ClearanceDrawInterface.TextNoteTypeNameForColorRegion);

            TextNoteOptions colorTextOption = new TextNoteOptions(textNoteType.Id);
            colorTextOption.HorizontalAlignment = HorizontalTextAlignment.Center;

            return colorTextOption;
        }

        //Assuming that all the sub elements of the group are FillRegion/Text, besides one Text is the title.
        public static void CreateClearanceLegend(Document document, View viewForClearanceHeight, XYZ legendPos,
                                                    List<RalreRen.ColorRegionData> colorRegionData,
                                                    string textHeight, string textColor,
                                                    bool startTransaction)
        {
            // Returns without doing anything when the document, view or color data is null.
            // Otherwise it either places an existing legend group type in the view or builds a new
            // legend from the color data. Any exception is swallowed, and a transaction started by
            // this method is then rolled back.
            if (document == null || viewForClearanceHeight == null || colorRegionData == null)
            {
                return;
            }

            FilteredElementCollector groupCollector = new FilteredElementCollector(document);
            IList<Element> groupTypeCollections = groupCollector.OfClass(typeof(GroupType)).ToElements();
            GroupType legendTypeForclearHeight = null;

            //first store all the self-owned group types then delete,
            //if we don't do this in two steps, then the index will be out-of-range!
            List<string> allCustomizedGroupNames = new List<string>();
            List<ElementId> allCustomizedGroupTypes = new List<ElementId>();
            // Every legend group type's name is kept so that a new legend's name avoids all of
            // them.
            foreach (Element grpType in groupTypeCollections)
            {
                if (grpType.Name.Contains(ClearanceLegendName))
                {
                    if (legendTypeForclearHeight == null)
                    {
                        legendTypeForclearHeight = grpType as GroupType;
                        // A type with no placed groups is not reused, and the search goes on with
                        // the next legend type.
                        if (legendTypeForclearHeight.Groups.Size == 0)
                        {
                            legendTypeForclearHeight = null;
                        }
                    }

                    allCustomizedGroupNames.Add(grpType.Name);
                    allCustomizedGroupTypes.Add(grpType.Id);
                }
            }

            Transaction transaction = null;
            try
            {
                if (startTransaction)
                {
                    transaction = new Transaction(document);
                    transaction.Start("Create Color Legend");
                }

                FilledRegionType defaultFilledRegionType = null;
                List<FilledRegionType> colorRegionTypes = GetColorRegionTypes(document, ClearanceDrawInterface.FilledRegionTypeNameForColorRegion, out defaultFilledRegionType);

                TextNoteOptions colorTextOption = GetLegendTextNoteOptions(document);
                // These are layout values in document units. defaultOffsetX is the swatch width.
                // defaultOffsetY is the swatch height and half the distance between rows.
                // defaultHeight is the gap between a swatch's right edge and its label.
                double defaultOffsetX = 11.4829396325;
                double defaultOffsetY = 4.92125984251;
                double defaultHeight = 4.92125984251;
                // A reusable legend type is placed only when no group of any legend type already
                // sits in this view, so repeated runs do not stack legends.
                if (null != legendTypeForclearHeight && legendTypeForclearHeight.Groups.Size > 0)
                {
                    FilteredElementCollector collector = new FilteredElementCollector(document, viewForClearanceHeight.Id);
                    ICollection<Element> allGrps = collector.OfClass(typeof(Autodesk.Revit.DB.Group)).ToElements();
                    bool bFoundGroup = false;
                    foreach (Element oneGrpEle in allGrps)
                    {
                        Autodesk.Revit.DB.Group dwGrp = oneGrpEle as Autodesk.Revit.DB.Group;
                        if (allCustomizedGroupTypes.Contains(dwGrp.GroupType.Id))
                        {
                            bFoundGroup = true;
                            break;
                        }
                    }

                    if (bFoundGroup == false)
                    {
                        if (legendPos == null)
                        {
                            legendPos = GetLegendLocation(document, viewForClearanceHeight);
                        }
                        // The group goes to legendPos when it is given, otherwise to the position
                        // from GetLegendLocation.
                        document.Create.PlaceGroup(legendPos, legendTypeForclearHeight);
                    }
                }
                else
                {
                    List<ElementId> allElementsInLegend = new List<ElementId>();

                    if (legendPos == null)
                    {
                        legendPos = GetLegendLocation(document, viewForClearanceHeight);
                    }

                    if (textHeight != null && textColor != null)
                    {
                        // The header row uses row index -1: both terms subtract a negative offset,
                        // so pointDown sits 2 × defaultOffsetY above legendPos. The color and
                        // height headers are created only when both strings are given. The color
                        // header sits at the swatch column and the height header at the label
                        // column, both left-aligned.
                        XYZ pointDown = legendPos - XYZ.BasisY * (-1) * defaultOffsetY - XYZ.BasisY * (-1) * defaultOffsetY;
                        XYZ pointLeft = pointDown + XYZ.BasisX * defaultOffsetX;
                        XYZ pointTop = pointLeft - XYZ.BasisY * defaultOffsetY;
                        XYZ pointRight = pointTop - XYZ.BasisX * defaultOffsetX;

                        TextNote textColorNote = TextNote.Create(document,
                                                                 viewForClearanceHeight.Id,
                                                                 (pointDown + pointRight) / 2,
                                                                 textColor,
                                                                 colorTextOption);

                        TextNote textHeightNote = TextNote.Create(document,
                                                                  viewForClearanceHeight.Id,
                                                                  (pointDown + pointRight) / 2 + XYZ.BasisX * defaultOffsetX + XYZ.BasisX * defaultHeight,
                                                                  textHeight,
                                                                  colorTextOption);
                        allElementsInLegend.Add(textColorNote.Id);
                        allElementsInLegend.Add(textHeightNote.Id);
                    }

                    // Row i has its top-left corner at legendPos moved down by 2 × i ×
                    // defaultOffsetY. The swatch spans defaultOffsetX to the right and
                    // defaultOffsetY down, leaving a gap of one swatch height between rows; for i
                    // = 2 the swatch top is 4 × defaultOffsetY below legendPos. The label shows
                    // the range's m_clearanceHeight to one decimal and sits defaultHeight right of
                    // the swatch, at its mid-height.
                    int index = 0;
                    while (index < colorRegionData.Count)
                    {
                        RalreRen.ColorRegionData colorRangeData = colorRegionData[index];
                        // The swatch's type comes from passing the range's own m_clearanceHeight
                        // through GetFilledRegionType, the same lookup used for drawn regions.
                        FilledRegionType regionType = GetFilledRegionType(colorRangeData.m_clearanceHeight, colorRegionData, colorRegionTypes);

                        //设置4个点
                        double indexMoved = index;
                        XYZ pointDown = legendPos - XYZ.BasisY * indexMoved * defaultOffsetY - XYZ.BasisY * indexMoved * defaultOffsetY;
                        XYZ pointLeft = pointDown + XYZ.BasisX * defaultOffsetX;
                        XYZ pointTop = pointLeft - XYZ.BasisY * defaultOffsetY;
                        XYZ pointRight = pointTop - XYZ.BasisX * defaultOffsetX;
                        CurveLoop boundary = new CurveLoop();
                        boundary.Append(Line.CreateBound(pointDown, pointLeft));
                        boundary.Append(Line.CreateBound(pointLeft, pointTop));
                        boundary.Append(Line.CreateBound(pointTop, pointRight));
                        boundary.Append(Line.CreateBound(pointRight, pointDown));
                        List<CurveLoop> eleRegion = new List<CurveLoop>();
                        eleRegion.Add(boundary);

                        FilledRegion legendFilled = FilledRegion.Create(document,
                                                                        regionType.Id,
                                                                        viewForClearanceHeight.Id,
                                                                        eleRegion);

                        double clearHeight = colorRangeData.m_clearanceHeight;
                        string text = clearHeight.ToString("F1");
                        TextNote legendText = TextNote.Create(document,
                                                              viewForClearanceHeight.Id,
                                                              (pointDown + pointRight) / 2 + XYZ.BasisX * defaultOffsetX + XYZ.BasisX * defaultHeight,
                                                              text,
                                                              colorTextOption);

                        allElementsInLegend.Add(legendFilled.Id);
                        allElementsInLegend.Add(legendText.Id);
                        ++index;
                    }

                    if (null != legendTypeForclearHeight)
                    {
                        document.Delete(legendTypeForclearHeight.Id);
                    }

                    //这里会出现单个元素移动后，group内对应的元素也会跟着移动的情况！！！使用Undo可以undo这个操作
                    document.Regenerate();
                    // All headers, swatches and labels become members of one group.
                    Autodesk.Revit.DB.Group legendGroup = document.Create.NewGroup(allElementsInLegend);

                    //set a name for the group type, otherwise always duplicate
                    int legendNameCounter = 1;
                    string tempName;
                    // The first free name of the form legend name plus counter is used. For
                    // example, "BelviLix Clearance Legend1" is taken, so "BelviLix Clearance
                    // Legend2" is chosen.
                    while (true)
                    {
                        tempName = ClearanceLegendName + legendNameCounter;
                        if (!allCustomizedGroupNames.Contains(tempName))
                        {
                            break;
                        }
                        ++legendNameCounter;
                    }

                    // Naming the new group type with the legend base name lets later calls
                    // recognise it; the name is also added to the local list.
                    legendGroup.GroupType.Name = tempName;

                    allCustomizedGroupNames.Add(tempName);
                }

                if (startTransaction && transaction != null)
                    transaction.Commit();
            }
            catch (Exception)
            {
            }
            finally
            {
                // The rollback applies only to a transaction opened here that never reached
                // Commit. With startTransaction false, the caller's transaction is left as it is.
                if (transaction != null && transaction.HasStarted() && !transaction.HasEnded())
                {
                    transaction.RollBack();
                }
            }
        }

        //如果有用户自定义修改，那么自动情况下legend会进行增加和删除，以适应最新版本图例
        public static void UpdateClearanceLegend(Document document, List<RalreRen.ColorRegionData> colorRegionData,
                                                    bool startTransaction)
        {
            // Rebuilds every placed legend group to match colorRegionData. Each group is ungrouped
            // and deleted. Its swatches and labels are trimmed or padded, retyped and moved row by
            // row from the group's top-left corner, then regrouped under a new legend type name.
            // Returns at once when the document or the color data is null.
            if (document == null || colorRegionData == null)
            {
                return;
            }

            Transaction transaction = null;
            if (startTransaction)
            {
                transaction = new Transaction(document);
                transaction.Start("Update Color Legend");
            }

            //user-modified group maintainence
            FilteredElementCollector groupCollector = new FilteredElementCollector(document);
            // Legend group types with no placed groups are deleted here; the others are kept, and
            // their names are recorded so new names avoid them.
            IList<Element> groupTypeCollections = groupCollector.OfClass(typeof(GroupType)).ToElements();
            List<GroupType> allCustomizedLegend = new List<GroupType>();
            List<string> allCustomizedGroupNames = new List<string>();
            foreach (Element grpType in groupTypeCollections)
            {
                if (grpType.Name.Contains(ClearanceLegendName))
                {
                    GroupType temp = grpType as GroupType;
                    if (temp.Groups.Size == 0)
                    {
                        document.Delete(temp.Id);
                        continue;
                    }
                    allCustomizedLegend.Add(grpType as GroupType);
                    allCustomizedGroupNames.Add(grpType.Name);
                }
            }
            foreach (GroupType customizedLegend in allCustomizedLegend)
            {
                foreach (Autodesk.Revit.DB.Group groupIle in customizedLegend.Groups)
                {
                    XYZ legendPos = (groupIle.Location as LocationPoint).Point; //The original group location
                    // When the group has a bounding box, its top-left corner (min X, max Y)
                    // replaces the location point as the legend origin, keeping the point's Z.
                    BoundingBoxXYZ tempBox = groupIle.get_BoundingBox(null);
                    if (tempBox != null)
                        legendPos = new XYZ(tempBox.Transform.OfPoint(tempBox.Min).X,
                                                  tempBox.Transform.OfPoint(tempBox.Max).Y,
                                                  legendPos.Z);

                    //Clean up group elements
                    List<FilledRegion> eleRegions = new List<FilledRegion>();
                    List<TextNote> eleTexts = new List<TextNote>();
                    // Member ids are taken before ungrouping and deleting the group instance, so
                    // the freed members can still be found afterwards.
                    IList<ElementId> groupElementIds = groupIle.GetMemberIds();
                    groupIle.UngroupMembers(); //free the group-element relationship!
                    document.Delete(groupIle.Id);

                    foreach (ElementId eleId in groupElementIds)
                    {
                        Element groupMemberEle = document.GetElement(eleId);
                        if (groupMemberEle == null)
                            continue;
                        // Members are sorted by exact runtime type; any other kind of element is
                        // ignored and stays ungrouped.
                        if (groupMemberEle.GetType() == typeof(FilledRegion))
                        {
                            FilledRegion tempRegion = groupMemberEle as FilledRegion;
                            eleRegions.Add(tempRegion);
                        }
                        else if (groupMemberEle.GetType() == typeof(TextNote))
                        {
                            TextNote textNote = groupMemberEle as TextNote;
                            eleTexts.Add(textNote);
                        }
                    }

                    List<ElementId> allElementsInLegend = new List<ElementId>();

                    FilledRegionType defaultFilledRegionType = null;
                    List<FilledRegionType> colorRegionTypes = GetColorRegionTypes(document, ClearanceDrawInterface.FilledRegionTypeNameForColorRegion, out defaultFilledRegionType);
                    TextNoteOptions colorTextOption = GetLegendTextNoteOptions(document);
                    double defaultOffsetX = 11.4829396325;
                    double defaultOffsetY = 4.92125984251;
                    double defaultHeight = 4.92125984251;
                    // Swatches beyond the number of ranges are deleted. Missing ones are created
                    // as placeholder rectangles in the first swatch's view, using the first color
                    // type, and are retyped and moved below. Nothing is added when the group held
                    // no swatches.
                    if (null != eleRegions && eleRegions.Count > 0)
                    {
                        //1.delete un-necessary elements
                        if (eleRegions.Count > colorRegionData.Count)
                        {
                            // Deleted surplus swatches stay in the list, but only the first
                            // colorRegionData.Count entries are used later.
                            for (int index = colorRegionData.Count; index < eleRegions.Count; ++index)
                            {
                                document.Delete(eleRegions[index].Id);
                            }
                        }
                        //2.append missing elements!
                        if (eleRegions.Count > 0 && eleRegions.Count < colorRegionData.Count)
                        {
                            int moreDlt = colorRegionData.Count - eleRegions.Count;
                            for (int idx = 0; idx < moreDlt; idx++)
                            {
                                // Every placeholder is the same swatch-sized rectangle, with its
                                // top-left corner 2 × defaultOffsetY below the origin; the row
                                // loop then moves it into place.
                                XYZ pointDownLst = XYZ.Zero - XYZ.BasisY * defaultOffsetY - XYZ.BasisY * defaultOffsetY;
                                XYZ pointLeftLst = pointDownLst + XYZ.BasisX * defaultOffsetX;
                                XYZ pointTopLst = pointLeftLst - XYZ.BasisY * defaultOffsetY;
                                XYZ pointRightLst = pointTopLst - XYZ.BasisX * defaultOffsetX;
                                CurveLoop boundaryLst = new CurveLoop();
                                boundaryLst.Append(Line.CreateBound(pointDownLst, pointLeftLst));
                                boundaryLst.Append(Line.CreateBound(pointLeftLst, pointTopLst));
                                boundaryLst.Append(Line.CreateBound(pointTopLst, pointRightLst));
                                boundaryLst.Append(Line.CreateBound(pointRightLst, pointDownLst));
                                List<CurveLoop> eleRegionLst = new List<CurveLoop>();
                                eleRegionLst.Add(boundaryLst);

                                FilledRegion legendFilledLst = FilledRegion.Create(document,
                                                                                    colorRegionTypes[0].Id,
                                                                                    eleRegions[0].OwnerViewId,
                                                                                    eleRegionLst);
                                eleRegions.Add(legendFilledLst);
                            }
                        }
                    }

                    //the non numeric texts are the legend titles, they stay in the legend as they are
                    int titleCounter = 0;
                    // Up to two non-numeric texts go straight into the new group and are removed
                    // from the label list. The index steps back after RemoveAt so the following
                    // text is not skipped. Parsing uses the current culture.
                    for (int textIndex = 0; textIndex < eleTexts.Count; ++textIndex)
                    {
                        double legendValue;
                        if (double.TryParse(eleTexts[textIndex].Text, out legendValue))
                            continue;

                        allElementsInLegend.Add(eleTexts[textIndex].Id);
                        eleTexts.RemoveAt(textIndex);
                        --textIndex;
                        ++titleCounter;
                        if (titleCounter == 2)
                            break;
                    }

                    // Surplus numeric labels are deleted. Missing ones are created in the first
                    // label's view, and their value and position are set below. Nothing is added
                    // when no numeric label remains.
                    if (eleTexts.Count > colorRegionData.Count)
                    {
                        for (int index = colorRegionData.Count; index < eleTexts.Count; ++index)
                        {
                            document.Delete(eleTexts[index].Id);
                        }
                    }
                    if (eleTexts.Count > 0 && eleTexts.Count < colorRegionData.Count)
                    {
                        int moreTexts = colorRegionData.Count - eleTexts.Count;
                        for (int idx = 0; idx < moreTexts; idx++)
                        {
                            // Placeholder labels carry the text "T" until the row loop sets their
                            // value and position.
                            XYZ textLocationLst = XYZ.Zero + XYZ.BasisX * defaultOffsetX + XYZ.BasisX * defaultHeight;
                            TextNote legendTextLst = TextNote.Create(document,
                                                                     eleTexts[0].OwnerViewId,
                                                                     textLocationLst,
                                                                     "T",
                                                                     colorTextOption);
                            eleTexts.Add(legendTextLst);
                        }
                    }

                    {
                        // Runs only when there are enough swatches and labels for every range.
                        // Otherwise the freed members stay as loose elements in the view and no
                        // new group is made for this legend.
                        if (eleRegions.Count >= colorRegionData.Count && eleTexts.Count >= colorRegionData.Count)
                        {
                            for (int index = 0; index < colorRegionData.Count; ++index)
                            {
                                RalreRen.ColorRegionData colorRangeData = colorRegionData[index];
                                FilledRegionType regionType = GetFilledRegionType(colorRangeData.m_clearanceHeight, colorRegionData, colorRegionTypes);

                                double indexMoved = index;
                                FilledRegion tempRegion = eleRegions[index];
                                if (tempRegion.GetTypeId() != regionType.Id)
                                {
                                    tempRegion.ChangeTypeId(regionType.Id);
                                }

                                // Each swatch is moved so that its box's top-left corner lands on
                                // its row's pointDown: rows are 2 × defaultOffsetY apart, starting
                                // at the legend origin, as in CreateClearanceLegend. Its label is
                                // placed defaultHeight beyond the swatch's right edge on the row's
                                // top line and rewritten with the range value to one decimal.
                                XYZ pointDown = legendPos - XYZ.BasisY * indexMoved * defaultOffsetY - XYZ.BasisY * indexMoved * defaultOffsetY;
                                XYZ newTempLocation = new XYZ(tempRegion.get_BoundingBox(null).Min.X,
                                                              tempRegion.get_BoundingBox(null).Max.Y,
                                                              pointDown.Z);
                                XYZ transMove = pointDown - newTempLocation;
                                ElementTransformUtils.MoveElement(document, tempRegion.Id, transMove);

                                TextNote legendText = eleTexts[index];
                                double clearHeightUp = colorRangeData.m_clearanceHeight;
                                string textUp = clearHeightUp.ToString("F1");
                                XYZ ori = pointDown + XYZ.BasisX * defaultOffsetX + XYZ.BasisX * defaultHeight;
                                legendText.Coord = ori;
                                legendText.Text = textUp;

                                allElementsInLegend.Add(tempRegion.Id);
                                allElementsInLegend.Add(legendText.Id);
                            }

                            //This regeneration is must, due to in batch update, the group member may not update correspondingly
                            //causes the group unchanged after update, sadly!
                            //2015.5.22 Appended, document.ActiveView.TemporaryViewModes.IsShadingActive seems block the regeneration
                            document.Regenerate();
                            if (allElementsInLegend.Count == 0)
                            {
                                continue; //avoid of only one member group exists!
                            }
                            int legendNameCounter = 1;
                            string tempName;
                            while (true)
                            {
                                tempName = ClearanceLegendName + legendNameCounter;
                                if (!allCustomizedGroupNames.Contains(tempName))
                                {
                                    break;
                                }
                                ++legendNameCounter;
                            }

                            // The rebuilt members form a new group whose type takes the first free
                            // legend name.
                            document.Create.NewGroup(allElementsInLegend).GroupType.Name = tempName;
                            allCustomizedGroupNames.Add(tempName);
                        }
                    }//update legend corresponding elements
                }//one sub-group update
                // The old group type is deleted once all of its groups have been replaced.
                if (customizedLegend.Groups.Size == 0)
                {
                    document.Delete(customizedLegend.Id);
                } //clean the empty group definition
            }

            if (startTransaction && transaction != null)
                transaction.Commit();
        }

        /// <summary>
        /// Returns left-aligned options for legend text. The legend text note type is found by
        /// name. If it is missing, the first text note type is duplicated under the legend name
        /// with justification 0, width scale 0 and a text size chosen by the active view scale, the
        /// larger one at a scale of 50 or less. If the document has no text note types at all,
        /// legendTextType stays null and reading its Id throws.
        /// </summary>
        public static TextNoteOptions GetLegendTextNoteOptions(Document document)
        {
            TextNoteType legendTextType = null;
            TextNoteType defaultTextType = null;
            ElementClassFilter textFilter = new ElementClassFilter(typeof(TextNoteType));
            foreach (Element element in new FilteredElementCollector(document).WherePasses(textFilter).ToElements())
            {
                if (element.Name.Contains(ClearanceDrawInterface.TextNoteTypeNameForLegend))
                {
                    legendTextType = element as TextNoteType;
                    break;
                }
                if (null == defaultTextType)
                {
                    defaultTextType = element as TextNoteType;
                }
            }

            //create the desired text note type automatically
            if (legendTextType == null && defaultTextType != null)
            {
                legendTextType = (TextNoteType)
                            defaultTextType.Duplicate(ClearanceDrawInterface.TextNoteTypeNameForLegend);
                legendTextType.get_Parameter(BuiltInParameter.TEXT_JUSTIFY).Set(0);

                legendTextType.get_Parameter(BuiltInParameter.TEXT_SIZE).Set(0.02952755905511811);
                if (document.ActiveView.Scale <= 50)
                {
                    legendTextType.get_Parameter(BuiltInParameter.TEXT_SIZE).Set(0.03937007874015748);
                }

                legendTextType.get_Parameter(BuiltInParameter.TEXT_WIDTH_SCALE).Set(0);
            }

            TextNoteOptions legendTextOption = new TextNoteOptions(legendTextType.Id);
            legendTextOption.HorizontalAlignment = HorizontalTextAlignment.Left;

            return legendTextOption;
        }

        /// <summary>
        /// Finds a free place for the legend. It merges the in-view bounding boxes of all non-type
        /// elements, except cameras, elevations, viewers, piping systems, duct systems and section
        /// boxes. The legend goes 20 units to the right of and 40 units below the top-right corner
        /// of that union, in document units.
        /// </summary>
        public static XYZ GetLegendLocation(Document document, View lengendInView)
        {
            List<BuiltInCategory> ignoreBics = new List<BuiltInCategory>();
            ignoreBics.Add(BuiltInCategory.OST_Cameras);
            ignoreBics.Add(BuiltInCategory.OST_Elev);
            ignoreBics.Add(BuiltInCategory.OST_Viewers);
            ignoreBics.Add(BuiltInCategory.OST_PipingSystem);
            ignoreBics.Add(BuiltInCategory.OST_DuctSystem);
            ignoreBics.Add(BuiltInCategory.OST_SectionBox);
            // The true argument inverts the filter, so the listed categories are excluded rather
            // than kept.
            ElementMulticategoryFilter muliCategories = new ElementMulticategoryFilter(ignoreBics, true);

            FilteredElementCollector collector = new FilteredElementCollector(document, lengendInView.Id);
            collector.WhereElementIsNotElementType().WherePasses(muliCategories);

            List<BoundingBoxXYZ> allRegionsInView = new List<BoundingBoxXYZ>();
            foreach (Element element in collector)
            {
                BoundingBoxXYZ viewBbx = element.get_BoundingBox(lengendInView);
                if (viewBbx != null)
                {
                    allRegionsInView.Add(viewBbx);
                }
            }

            BoundingBoxXYZ maxArea = RalreRen.RevitCommon.CalculateTotalBoundingBox(allRegionsInView);

            XYZ finaleLocation = new XYZ(maxArea.Max.X + 20, maxArea.Max.Y - 40, maxArea.Max.Z);
            return finaleLocation;
        }

        /// <summary>
        /// Returns the outline loops of a region element in host coordinates, plus a text point
        /// computed from them. A profile stored in clearanceDB is used as it is. Otherwise the
        /// loops come from the element's exact type (Room, Space, FilledRegion or Floor) and are
        /// moved by the link transform unless it is null or the identity. Returns null, with a null
        /// text point, when no loops were found, and callers skip such elements.
        /// </summary>
        private static IList<CurveLoop> GetRegionElementCurveAndTextPosition(string linkId, string objectId, Element regionElement, Transform linkTrans, ClearanceAnalysisContainer clearanceDB, out XYZ textLocation)
        {
            List<Autodesk.Revit.DB.CurveLoop> answer = new List<Autodesk.Revit.DB.CurveLoop>();
            if (clearanceDB.getElementProfile(linkId, objectId, answer) == false)
            {
                if (regionElement.GetType() == typeof(Room))
                {
                    answer = RalreRen.RevitCommon.GetRoomSpaceProfileByGeometry(regionElement);
                }
                else if (regionElement.GetType() == typeof(Space))
                {
                    answer = RalreRen.RevitCommon.GetRoomSpaceProfileByGeometry(regionElement);
                }
                else if (regionElement.GetType() == typeof(FilledRegion))
                {
                    IList<CurveLoop> temp = (regionElement as FilledRegion).GetBoundaries();
                    answer.AddRange(temp);
                }
                else if (regionElement.GetType() == typeof(Floor))
                {
                    XYZ normal = null;
                    answer = RalreRen.RevitCommon.GetFloorProfiles(regionElement as Floor, Transform.Identity, ref normal);
                }

                if (linkTrans != null && !linkTrans.IsIdentity)
                {
                    List<CurveLoop> transAns = new List<CurveLoop>();
                    foreach (CurveLoop aCurveLoopTrans in answer)
                    {
                        transAns.Add(Autodesk.Revit.DB.CurveLoop.CreateViaTransform(aCurveLoopTrans, linkTrans));
                    }
                    answer = transAns;
                }
            }
            if (answer.Count == 0)
            {
                //maybe no region founded or the local space not submitted yet.
                textLocation = null;
                return null;
            }

            // The text point is computed from the loops after any link transform, so it lies in
            // host coordinates.
            textLocation = RalreRen.RevitCommon.CalculateTextPositionForCurveLoopList(answer);
            return answer;
        }

        /// <summary>
        /// Adds one filled region type for each requested color that no color type has yet, by
        /// duplicating the first filled region type in the document. Colors are compared with
        /// RevitColorComparer, so repeated input colors create a single type. Nothing is created
        /// when every color already exists or the document has no filled region type.
        /// </summary>
        private static void CreateColorFilledRegionTypes(Document doc, string name, List<Color> colorValues)
        {
            FilledRegionType defaultFilledRegionType = null;
            List<FilledRegionType> colorRegionTypes = GetColorRegionTypes(doc, name, out defaultFilledRegionType);

            HashSet<Color> colorInDocument = new HashSet<Color>(new RalreRen.RevitColorComparer());
            foreach (FilledRegionType regionType in colorRegionTypes)
            {
                Color color = regionType.ForegroundPatternColor;
                colorInDocument.Add(color);
            }

            HashSet<Color> setupColor = new HashSet<Color>(new RalreRen.RevitColorComparer());
            foreach (Color color in colorValues)
            {
                if (!colorInDocument.Contains(color))
                {
                    setupColor.Add(color);
                }
            }

            if (setupColor.Count > 0 && null != defaultFilledRegionType)
            {

                // A drafting pattern with the base name is looked up first and then replaced by
                // the first solid drafting fill pattern found, if any. Only when neither exists is
                // a drafting pattern of that name created, once, and shared by all new types.
                FillPatternElement fillPatternElement = FillPatternElement.GetFillPatternElementByName(doc, FillPatternTarget.Drafting, name);
                ElementClassFilter filterPattern = new ElementClassFilter(typeof(Autodesk.Revit.DB.FillPatternElement));
                foreach (Element element in new FilteredElementCollector(doc).WherePasses(filterPattern).ToElements())
                {
                    FillPatternElement draftingPattern = element as FillPatternElement;
                    if (draftingPattern.GetFillPattern().Target == FillPatternTarget.Drafting && draftingPattern.GetFillPattern().IsSolidFill)
                    {
                        fillPatternElement = draftingPattern;
                        break;
                    }
                }

                foreach (Color color in setupColor)
                {
                    int tmpR, tmpG, tmpB, colorValue;

                    tmpR = color.Red;
                    tmpG = color.Green;
                    tmpB = color.Blue;
                    // The type name is the base name plus the packed RGB value B + G × 256 + R ×
                    // 65536; for example RGB 255, 128, 0 gives 16744448.
                    colorValue = tmpB + (tmpG << 8) + (tmpR << 16);
                    string newName = colorValue.ToString();

                    FilledRegionType tempNewType = (FilledRegionType)defaultFilledRegionType.Duplicate(name + newName);
                    if (fillPatternElement == null)
                    {
                        FillPattern pattern = new FillPattern(name, FillPatternTarget.Drafting, FillPatternHostOrientation.ToView);
                        fillPatternElement = FillPatternElement.Create(doc, pattern);
                    }

                    ElementId preSetId = fillPatternElement.Id;
                    tempNewType.ForegroundPatternId = preSetId;

                    // The foreground color is written only when it differs from the color of the
                    // duplicated type.
                    SetFilledRegionTypeColor(tempNewType, color);
                }
            }
        }

        /// <summary>
        /// Returns the first text note type whose name contains the given name. When none exists,
        /// it duplicates the first text note type under that name with justification 0, width scale
        /// 0 and a text size chosen by the active view scale, the larger one at a scale of 50 or
        /// less. Returns null when the document has no text note types.
        /// </summary>
        private static TextNoteType CreateColorTextNoteType(Document doc, string textNoteTypeName)
        {
            TextNoteType defaultTextNoteType = null;
            ElementClassFilter filter = new ElementClassFilter(typeof(TextNoteType));
            foreach (Element element in new FilteredElementCollector(doc).WherePasses(filter).ToElements())
            {
                if (element.Name.Contains(textNoteTypeName))
                {
                    return (element as TextNoteType);
                }

                if (null == defaultTextNoteType)
                {
                    defaultTextNoteType = (element as TextNoteType);
                }
            }

            if (defaultTextNoteType != null)
            {
                TextNoteType regionTextType = (TextNoteType)
                            defaultTextNoteType.Duplicate(textNoteTypeName);
                regionTextType.get_Parameter(BuiltInParameter.TEXT_JUSTIFY).Set(0);
                regionTextType.get_Parameter(BuiltInParameter.TEXT_SIZE).Set(0.011482939632545932);
                if (doc.ActiveView.Scale <= 50)
                {
                    regionTextType.get_Parameter(BuiltInParameter.TEXT_SIZE).Set(0.016404199475065617);
                }
                regionTextType.get_Parameter(BuiltInParameter.TEXT_WIDTH_SCALE).Set(0);
                return regionTextType;
            }

            return null;
        }

        /// <summary>
        /// Returns every filled region type whose name contains the given name. Through the out
        /// parameter it also returns the first filled region type of any name, which serves as the
        /// template for new color types. The list is empty and the out value null when the document
        /// has no filled region types.
        /// </summary>
        private static List<FilledRegionType> GetColorRegionTypes(Document doc, string colorRegionTypeName,
                                                                  out FilledRegionType defaultFilledRegionType)
        {
            List<FilledRegionType> allColorRegionTypes = new List<FilledRegionType>();
            defaultFilledRegionType = null;
            ElementClassFilter filter = new ElementClassFilter(typeof(FilledRegionType));
            foreach (Element element in new FilteredElementCollector(doc).WherePasses(filter).ToElements())
            {
                if (element.Name.Contains(colorRegionTypeName))
                {
                    allColorRegionTypes.Add(element as FilledRegionType);
                }

                if (null == defaultFilledRegionType)
                {
                    defaultFilledRegionType = (element as FilledRegionType);
                }
            }

            return (allColorRegionTypes);
        }

        private static List<FilledRegionType> GetColorRegionTypes(Document doc)
        {
            FilledRegionType defaultFilledRegionType;
            return (GetColorRegionTypes(doc, ClearanceDrawInterface.FilledRegionTypeNameForColorRegion, out defaultFilledRegionType));
        }

        /// <summary>
        /// True when any color in the list has the same red, green and blue as the target; an empty
        /// list gives false.
        /// </summary>
        private static bool ContainsColor(List<Color> colorValues, Color targetColor)
        {
            foreach (Color color in colorValues)
            {
                if (color.Red == targetColor.Red && color.Green == targetColor.Green && color.Blue == targetColor.Blue)
                {
                    return (true);
                }
            }

            return (false);
        }

        /// <summary>
        /// Matches filled regions whose type id equals any of the given ids. It ORs one type-id
        /// parameter rule per id and ANDs the result with the FilledRegion class filter.
        /// </summary>
        private static ElementFilter CreateColorRegionFilter(List<ElementId> filledRegionTypeIdsForColorRegion)
        {
            ElementClassFilter filterRegion = new ElementClassFilter(typeof(FilledRegion));
            List<ElementFilter> filterRegionTypes = new List<ElementFilter>();
            ParameterValueProvider provider = new ParameterValueProvider(new ElementId((int)BuiltInParameter.SYMBOL_ID_PARAM));
            FilterNumericEquals evaluator = new FilterNumericEquals();
            foreach (ElementId id in filledRegionTypeIdsForColorRegion)
            {
                ElementParameterFilter tempEleFilter = new ElementParameterFilter(new FilterElementIdRule(provider, evaluator, id));
                filterRegionTypes.Add(tempEleFilter);
            }
            LogicalOrFilter elementTypeFilter = new LogicalOrFilter(filterRegionTypes);

            LogicalAndFilter colorRegionTypeFilter = new LogicalAndFilter(filterRegion, elementTypeFilter);
            return (colorRegionTypeFilter);
        }

        /// <summary>
        /// Matches text notes whose type id equals the given id, by ANDing the TextNote class
        /// filter with a single type-id rule.
        /// </summary>
        private static ElementFilter CreateColorTextFilter(ElementId textNoteType)
        {
            ElementClassFilter colorTextNoteFilter = new ElementClassFilter(typeof(TextNote));
            ParameterValueProvider provider = new ParameterValueProvider(new ElementId((int)BuiltInParameter.SYMBOL_ID_PARAM));
            FilterNumericEquals evaluator = new FilterNumericEquals();
            ElementParameterFilter tempEleFilter = new ElementParameterFilter(new FilterElementIdRule(provider, evaluator, textNoteType));
            LogicalAndFilter colorElementFilter = new LogicalAndFilter(colorTextNoteFilter, tempEleFilter);
            return (colorElementFilter);
        }

        /// <summary>
        /// The text is the prefix from GetPrefixNameForColorRegionText, a carriage return and line
        /// feed, then the height; that last line is what GetCurrentRegionToDrawingElements parses
        /// back. The note is tagged with the host link id and object id.
        /// </summary>
        private static TextNote CreateColorText(Document document, ClearanceAnalysisContainer clearanceDB, string hostlinkId, string hostobjectId, ElementId viewId, XYZ position,
                                                string text, TextNoteOptions options)
        {
            string prefixName = GetPrefixNameForColorRegionText(document, clearanceDB, hostlinkId, hostobjectId) + "\r\n";

            TextNote result = Autodesk.Revit.DB.TextNote.Create(document, viewId, position, (prefixName + text), options);

            ClearanceDrawSchema.RestoreSchema(result, hostlinkId, hostobjectId);

            return (result);
        }

        /// <summary>
        /// Creates the region and tags it with the host link id and object id so that it can later
        /// be paired with its text.
        /// </summary>
        private static FilledRegion CreateColorFilledRegion(Document document, string hostlinkId, string hostobjectId, ElementId typeId,
                                                                ElementId viewId, IList<CurveLoop> boundaries)
        {
            FilledRegion result = FilledRegion.Create(document, typeId, viewId, boundaries);
            ClearanceDrawSchema.RestoreSchema(result, hostlinkId, hostobjectId);

            return (result);
        }

        private static Color FilledRegionTypeColor(FilledRegionType filledRegionType)
        {
            return filledRegionType.ForegroundPatternColor;
        }

        private static void SetFilledRegionPatternId(FilledRegionType filledRegionType, ElementId id)
        {
            filledRegionType.ForegroundPatternId = id;
        }

        /// <summary>
        /// Writes the color only when at least one channel differs.
        /// </summary>
        private static void SetFilledRegionTypeColor(FilledRegionType filledRegionType, Color color)
        {
            if (filledRegionType.ForegroundPatternColor.Red != color.Red
                || filledRegionType.ForegroundPatternColor.Green != color.Green
                || filledRegionType.ForegroundPatternColor.Blue != color.Blue)
            {
                filledRegionType.ForegroundPatternColor = color;
            }
        }

        /// <summary>
        /// Builds the first text line for an element through
        /// ClearanceInteractionManager.GetRegionElementPPs, using the shared report names. For a
        /// virtual object that the container maps to a host element, the prefix comes from that
        /// host when the host has exactly one sub-element and a stored profile with no loops. In
        /// every other case the prefix comes from the object itself.
        /// </summary>
        private static string GetPrefixNameForColorRegionText(Document document, ClearanceAnalysisContainer clearanceDB, string linkId, string objectId)
        {
            string prefix = string.Empty;
            string hostObjectId = string.Empty;
            string hostModelId = string.Empty;
            if (ClearanceVirtualInterface.IsVirtualElement(objectId) && clearanceDB.getRegionElementFromGroup(linkId, objectId, ref hostModelId, ref hostObjectId))
            {
                //从clash对应的列表中找到模型、对象的文字类型
                List<KeyValuePair<string, string>> valueTrees = clearanceDB.getSubElements(hostModelId, hostObjectId);
                bool bOnlyNotSub = false;
                List<CurveLoop> virtualInCurves = new List<CurveLoop>();
                if (clearanceDB.getElementProfile(hostModelId, hostObjectId, virtualInCurves))
                {
                    // bOnlyNotSub becomes true only when a profile was found and it has no loops;
                    // a missing profile leaves it false.
                    bOnlyNotSub = ((virtualInCurves.Count == 0) ? true : false);
                }
                //在所有sub-项目中都属于Nil的数据
                if (valueTrees != null && valueTrees.Count == 1 && bOnlyNotSub)
                {
                    string unused = string.Empty;
                    ElementId unused1 = null;
                    XYZ firstPoint = null;
                    XYZ secondPoint = null;
                    RalreRen.ClearanceInteractionManager.GetRegionElementPPs(document, hostModelId, hostObjectId, ref unused,
                                                                 ref unused1, ref prefix, ref firstPoint, ref secondPoint,
                                                                 ClearanceDrawInterface.m_floorNameInClearanceReport,
                                                                 ClearanceDrawInterface.m_regionNameInClearanceReport);
                }
                else
                {
                    string name = string.Empty;
                    ElementId unused = null;
                    XYZ firstPoint = null;
                    XYZ secondPoint = null;
                    RalreRen.ClearanceInteractionManager.GetRegionElementPPs(document, linkId, objectId, ref name,
                                                                 ref unused, ref prefix, ref firstPoint, ref secondPoint,
                                                                 ClearanceDrawInterface.m_floorNameInClearanceReport,
                                                                 ClearanceDrawInterface.m_regionNameInClearanceReport);
                }
            }
            else
            {
                string name = string.Empty;
                ElementId unused = null;
                XYZ firstPoint = null;
                XYZ secondPoint = null;
                RalreRen.ClearanceInteractionManager.GetRegionElementPPs(document, linkId, objectId, ref name,
                                                             ref unused, ref prefix, ref firstPoint, ref secondPoint,
                                                             ClearanceDrawInterface.m_floorNameInClearanceReport,
                                                             ClearanceDrawInterface.m_regionNameInClearanceReport);
            }

            return prefix;
        }
        #endregion
    }
}
