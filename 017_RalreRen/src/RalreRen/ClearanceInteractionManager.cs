/*
 * Static helpers for clearance checks in Revit: they resolve host or linked elements to
 * descriptions and boxes in host coordinates, collect element ids by picking or from the active
 * view, build and reuse a named 3D section view, and draw overlays into it through DirectContext3D
 * servers. Element sets move between methods as dictionaries keyed by RevitCommon.CurrentProjectId
 * for the host or by a link instance UniqueId, with element UniqueId strings as values. Two static
 * maps keyed by the document hash code remember the overlay servers last registered for each
 * document, so each redraw or clear first unregisters what that document had.
 * Create3DSectionBoxInTrans opens and commits its own transaction, so DrawClearanceSectionView
 * must be called where a new transaction can be started. The remaining methods list project names,
 * category and family tree data and MEP system types across the host and loaded links, set the
 * selection, and return pick or fixed rectangles.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using ZenvaTo;
using RalreRen;
using System;
using System.Collections.Generic;



namespace RalreRen
{
    public partial class ClearanceInteractionManager
    {

        /// <summary>
        /// Maps a document's GetHashCode() to the id of the server drawing the expected-height
        /// plate in its section view; an entry exists only while that server is registered, and is
        /// removed as soon as it is unregistered.
        /// </summary>
        private static Dictionary<int, Guid> ExpectHeightServerIds = new Dictionary<int, Guid>();
        /// <summary>
        /// Same per-document map for the server that draws the coloured element solids;
        /// DrawClearanceSectionView and ClearDrawingInSectionView both read, unregister and remove
        /// entries here.
        /// </summary>
        private static Dictionary<int, Guid> ElementServerIds = new Dictionary<int, Guid>();

        /// <summary>
        /// Resolves one room, space, filled region or floor, in the host or a link, to a
        /// description and an axis-aligned box in host coordinates. Returns false for a null
        /// document, an unresolved link document, an id that does not resolve, any other element
        /// type, or no box.
        /// </summary>
        public static bool GetRegionElementPPs(Document doc, string linkId, string objectId, ref string linkDocName, ref ElementId rvtId, ref string des, ref XYZ boxMin, ref XYZ boxMax, String floorText, String regionText)
        {
            if (null == doc)
            {
                return false;
            }
            Document linkDoc = doc;
            Transform linkTransform = Transform.Identity;
            // The host marker is the default; it is replaced by the link document's Title only
            // when the link instance resolves below.
            linkDocName = RevitCommon.CurrentProjectId;
            // linkId is either the host marker or a string passed to doc.GetElement, so for links
            // it has the same form as the link instance UniqueId keys produced by the selection
            // methods.
            if (linkId != RevitCommon.CurrentProjectId)
            {
                RevitLinkInstance openedLinkInstance = doc.GetElement(linkId) as RevitLinkInstance;
                // When no link instance matches linkId, linkDoc stays the host document and the
                // transform stays identity, so the element lookup below runs in the host.
                if (null != openedLinkInstance)
                {
                    linkDoc = openedLinkInstance.GetLinkDocument();
                    linkTransform = openedLinkInstance.GetTransform();
                    linkDocName = linkDoc.Title;
                }
            }

            if (null == linkDoc)
            {
                return false;
            }

            
            // The element is looked up in the link's own document, so its box stays in link
            // coordinates until the transform step at the end.
            Element elem = linkDoc.GetElement(ClearanceVirtualInterface.ToRealObjectId(objectId));
            if (null == elem)
            {
                return false;
            }
            // rvtId is the id inside linkDoc, not a host id, and it is written before the type
            // checks, so a caller can get rvtId set even when the method returns false.
            rvtId = elem.Id;
            BoundingBoxXYZ bb = null;
            // Exact type comparisons are used, so only these four classes match and any other
            // element returns false. Rooms and spaces are described as name-number, for example
            // name "Office" and number "101" give "Office-101".
            if (elem.GetType() == typeof(Room))
            {
                Room rm = elem as Room;
                String roomName = elem.get_Parameter(BuiltInParameter.ROOM_NAME).AsString();
                String roomNumber = rm.Number;
                des = roomName + "-" + roomNumber;
                bb = elem.get_BoundingBox(null);
            }
            else if (elem.GetType() == typeof(Space))
            {
                Space sp = elem as Space;
                String roomName = elem.get_Parameter(BuiltInParameter.ROOM_NAME).AsString();
                String roomNumber = sp.Number;
                des = roomName + "-" + roomNumber;
                bb = elem.get_BoundingBox(null);
            }
            else if (elem.GetType() == typeof(FilledRegion))
            {
                // A filled region is described by its mark when one is set, for example regionText
                // "Region" and mark "A1" give "Region-A1"; a blank or whitespace mark gives
                // regionText followed by the element id in parentheses.
                String mark = elem.get_Parameter(BuiltInParameter.ALL_MODEL_MARK).AsString();
                if (!string.IsNullOrWhiteSpace(mark))
                {
                    des = regionText + "-" + mark;
                }
                else
                {
                    des = regionText + "(" + elem.Id + ")";
                }

                bb = elem.get_BoundingBox(null);

                // When get_BoundingBox(null) gives no box for the region, the box is computed from
                // its boundary curves instead.
                if (null == bb)
                {
                    IList<CurveLoop> boundaries = (elem as FilledRegion).GetBoundaries();
                    IList<Curve> crvs = new List<Curve>();
                    // Every loop's curves go into one flat list, so the computed box encloses all
                    // outer and inner boundaries together.
                    foreach (CurveLoop loop in boundaries)
                    {
                        foreach (Curve crv in loop)
                        {
                            crvs.Add(crv);
                        }
                    }

                    bb = RevitCommon.CalculateBoundingBoxForCurves(crvs);
                }
            }
            else if (elem.GetType() == typeof(Floor))
            {
                des = floorText + "(" + elem.Id + ")";
                bb = elem.get_BoundingBox(null);
                // The floor's box is flattened to a thin slab on its top face: Min.Z is raised to
                // Max.Z and Max.Z is raised by 0.01. For example a box from Z 0 to Z 1 becomes Z 1
                // to Z 1.01.
                bb.Min = new XYZ(bb.Min.X, bb.Min.Y, bb.Max.Z);
                bb.Max = new XYZ(bb.Max.X, bb.Max.Y, bb.Max.Z + 0.01);
            }
            else
            {
                return false;
            }
            // A room or space without a box, or a filled region whose curves give no box, ends
            // here with des and rvtId already written.
            if (null == bb)
            {
                return false;
            }

            // In the host, or in a link with identity transform, the box corners are returned
            // unchanged.
            boxMin =  bb.Min;
            boxMax =  bb.Max;

      


            if (false == linkTransform.IsIdentity)
            {
                // For a transformed link, RevitCommon.GetBoundingBoxCoor recomputes boxMin and
                // boxMax from bb and linkTransform so the result is in host coordinates.
                RevitCommon.GetBoundingBoxCoor(bb, linkTransform, ref boxMin, ref boxMax);
            }

            return true;

        }


        /// <summary>
        /// Resolves a host or linked element to its id and a "Category: Name" description, or just
        /// the name when it has no category. The link handling matches GetRegionElementPPs, and a
        /// missing element returns false here too.
        /// </summary>
        public static bool GetCheckElementPPs(Document doc, string linkId, string objectId, ref string linkDocName, ref ElementId rvtId, ref string des)
        {
            if (null == doc)
            {
                return false;
            }
            // The link resolution here follows the same rules as in GetRegionElementPPs, including
            // the fallback to the host when linkId matches no link instance.
            Document linkDoc = doc;
            Transform linkTransform = Transform.Identity;
            linkDocName = RevitCommon.CurrentProjectId;
            if (linkId != RevitCommon.CurrentProjectId)
            {
                RevitLinkInstance openedLinkInstance = doc.GetElement(linkId) as RevitLinkInstance;
                if (null != openedLinkInstance)
                {
                    linkDoc = openedLinkInstance.GetLinkDocument();
                    linkTransform = openedLinkInstance.GetTransform();
                    linkDocName = linkDoc.Title;
                }
            }

            if (null == linkDoc)
            {
                return false;
            }

            Element elem = linkDoc.GetElement(ClearanceVirtualInterface.ToRealObjectId(objectId));
            if (null == elem)
            {
                return false;
            }
            // rvtId is the element's id inside its own document, so for a linked element it cannot
            // be used directly against the host document.
            rvtId = elem.Id;
            // For example category "Walls" and element name "Generic" give "Walls: Generic".
            if (null != elem.Category) 
                des = elem.Category.Name + ": " + elem.Name;
            else
            {
                des = elem.Name;
            }

            return true;

        }


        /// <summary>
        /// Prepares the named section view, then replaces this document's overlays: an optional
        /// thin plate at expectHeight above the box bottom, and optional coloured solids of the
        /// listed elements. A null expectPlaneColor or objectColor only removes that overlay.
        /// Returns false only when no view could be produced; otherwise true, even when nothing was
        /// drawn.
        /// </summary>
        public static bool DrawClearanceSectionView(UIDocument _uidoc, String viewName, BoundingBoxXYZ boundingBox, double expectHeight, ColorWithTransparency expectPlaneColor, Dictionary<String, List<String>> colorObjects, ColorWithTransparency objectColor)
        {
            View3D v3d = Create3DSectionBoxInTrans(_uidoc, viewName, boundingBox);
            if(null == v3d)
            {
                return false;
            }
            Document doc = _uidoc.Document;
            // The same hash is used by ClearDrawingInSectionView, which lets it find the servers
            // registered here.
            int docHash = doc.GetHashCode();
            // The earlier plane server for this document is removed before any new one is added,
            // so at most one plane overlay exists per document.
            if (ExpectHeightServerIds.ContainsKey(docHash))
            {
                bool succ = DirectContext3DServerUtils.UnregisterDirectContext3DServer(ExpectHeightServerIds[docHash], true);
                ExpectHeightServerIds.Remove(docHash);
            }
          
        
            if (null != expectPlaneColor)
            {
                // The plate spans the box in X and Y at Z = Min.Z + expectHeight. For example Min
                // (0,0,10), Max (20,30,25) and expectHeight 7 give a rectangle from (0,0) to
                // (20,30) at Z 17.
                XYZ pt1 = boundingBox.Min;
                XYZ pt3 = boundingBox.Max;
                XYZ pt4 = new XYZ(pt1.X,  pt1.Y, pt1.Z + expectHeight);
                XYZ pt5 = new XYZ(pt3.X,  pt1.Y, pt1.Z + expectHeight);
                XYZ pt6 = new XYZ(pt3.X,  pt3.Y, pt1.Z + expectHeight);
                XYZ pt7 = new XYZ(pt1.X,  pt3.Y, pt1.Z + expectHeight);

                CurveLoop loop = new CurveLoop();
                loop.Append(Autodesk.Revit.DB.Line.CreateBound(pt4, pt5)); 
                loop.Append(Autodesk.Revit.DB.Line.CreateBound(pt5, pt6)); 
                loop.Append(Autodesk.Revit.DB.Line.CreateBound(pt6, pt7)); 
                loop.Append(Autodesk.Revit.DB.Line.CreateBound(pt7, pt4)); 

                List<CurveLoop> bd = new List<CurveLoop>();
                bd.Add(loop);
                // The single loop is extruded upward by 0.01 along Z, so in the example above the
                // plate fills Z 17 to 17.01.
                Autodesk.Revit.DB.Solid geom = GeometryCreationUtilities.CreateExtrusionGeometry(bd, XYZ.BasisZ, 0.01);
                RevitDirectContext3DRenderingServer expectHeightServer = DirectContext3DServerUtils.AddDirectContext3DServer(_uidoc, v3d);
                expectHeightServer.SetFaceRenderingOption(false);
                Guid exHeightId = expectHeightServer.GetServerId();
                // The new server id is stored so the next call or ClearDrawingInSectionView can
                // unregister it.
                ExpectHeightServerIds[docHash] = exHeightId;
                expectHeightServer.DrawSolid(geom, expectPlaneColor);
            }

            // The element overlay is removed independently of the plane, so the two overlays can
            // be changed separately.
            if (ElementServerIds.ContainsKey(docHash))
            {
                bool succ = DirectContext3DServerUtils.UnregisterDirectContext3DServer(ElementServerIds[docHash], true);
                ElementServerIds.Remove(docHash);
            }

            if (null != objectColor)
            {
                List<Solid> geoms = new List<Solid>();
                // colorObjects uses the same shape as the selection output: a link id or the host
                // marker mapped to element id strings.
                if (null != colorObjects && colorObjects.Count > 0)
                {
                    List<Mesh> meshs = new List<Mesh>();
                    foreach (KeyValuePair<String, List<String>> kv in colorObjects)
                    {
                        String linkId = kv.Key;
                        Document linkDoc = _uidoc.Document;
                        Transform linkTransForm = Transform.Identity;
                        // A link id that matches no link instance falls back to the host document
                        // with identity transform, as in GetRegionElementPPs.
                        if (linkId != RevitCommon.CurrentProjectId)
                        {
                            RevitLinkInstance openedLinkInstance = doc.GetElement(linkId) as RevitLinkInstance;
                            if (null != openedLinkInstance)
                            {
                                linkDoc = openedLinkInstance.GetLinkDocument();
                                linkTransForm = openedLinkInstance.GetTransform();
                            }
                        }

                        if (null == linkDoc)
                        {
                            continue;
                        }

                        foreach (String objId in kv.Value)
                        {
                            List<Solid> optionGeoms = new List<Solid>();
                            // The helper fills optionGeoms with solids for one element and appends
                            // meshes to meshs; only the solids go on to be drawn.
                            RevitCommon.GetElementGeometrysByRevit(linkDoc.GetElement(ClearanceVirtualInterface.ToRealObjectId(objId)), optionGeoms, meshs);
                            foreach (Solid sd in optionGeoms)
                            {
                                Solid curSolid = sd;
                                if (false == linkTransForm.IsIdentity)
                                {
                                    // Linked solids are moved into host coordinates so they line
                                    // up with the host section view; host solids are used as
                                    // returned.
                                    curSolid = SolidUtils.CreateTransformed(sd, linkTransForm);
                                }
                                geoms.Add(curSolid);
                            }
                        }


                    }
                }


                // No server is registered when no solids were gathered, so this document then has
                // no entry in ElementServerIds.
                if (geoms.Count > 0)
                {
                    RevitDirectContext3DRenderingServer elementServer = DirectContext3DServerUtils.AddDirectContext3DServer(_uidoc, v3d);
                    elementServer.SetFaceRenderingOption(false);
                    Guid elementId = elementServer.GetServerId();
                    ElementServerIds[docHash] = elementId;
                    elementServer.DrawSolids(geoms, objectColor);
                }

            }
          
            return true;
        }


        /// <summary>
        /// Finds a View3D whose name equals viewName or makes one by duplicating and configuring an
        /// existing 3D view, sets its section box, commits, then makes it the active view and zooms
        /// to the box. Returns null when the UIDocument or box is null. Any exception rolls back
        /// the transaction and is thrown again.
        /// </summary>
        public static View3D Create3DSectionBoxInTrans(UIDocument _uidoc, String viewName, BoundingBoxXYZ boundingBox)
        {
            if (null != _uidoc && null != boundingBox)
            {
                Document doc = _uidoc.Document;
                Transaction trans = new Transaction(doc);
                trans.Start("Create 3D Section Box");
                View3D v3d = null;
                try
                {
                    //查看是否已存在该视图
                    ElementClassFilter elementFilter = new ElementClassFilter(typeof(View3D));
                    IList<Element> views = new FilteredElementCollector(doc).WherePasses(elementFilter).ToElements();
                    foreach (Element ele in views)
                    {
                        // The match is exact and case-sensitive and the first hit is used; a
                        // reused view keeps its existing settings, and only its section box is
                        // reset below.
                        if (viewName == ele.Name)
                        {
                            v3d = ele as View3D;
                            break;
                        }
                    }

                    //不存在则创建新视图,copy其他模型视图
                    if (null == v3d)
                    {
                        //获取第一个模型视图,copy
                        View3D firstV3d = null;
                        // The loop stops at the first View3D that reports it can be duplicated.
                        foreach (Element ele in views)
                        {
                            firstV3d = ele as View3D;
                            if (firstV3d.CanViewBeDuplicated(ViewDuplicateOption.Duplicate))
                            {
                                break;
                            }

                        }
                        ElementId newViewId = firstV3d.Duplicate(ViewDuplicateOption.Duplicate);
                        if (null != newViewId)
                        {
                            Element newviewElement = doc.GetElement(newViewId);
                            if (null != newviewElement)
                            {
                                v3d = (View3D)newviewElement;
                                // Naming the copy viewName lets later calls find it at the name
                                // search instead of duplicating again.
                                v3d.Name = viewName;

                                //移除View Template
                                v3d.ViewTemplateId = ElementId.InvalidElementId;

                                // Filter removal failures are swallowed, so the view is still used
                                // with whatever filters remain.
                                try
                                {
                                    //移除filter
                                    foreach(ElementId fliterId in v3d.GetFilters())
                                    {
                                        v3d.RemoveFilter(fliterId);
                                    }                        
                                }
                                catch(Exception)
                                {

                                }
                               

                                #region 可见性设置
                                // Only categories in the available list, plus the section box
                                // category, are switched visible; other categories keep the
                                // visibility copied from the source view.
                                IList<BuiltInCategory> availableCates = CategoryManager_Clearance.GetAllAvailableCategorys();
                                foreach (Category category in doc.Settings.Categories)
                                {
                                    if (category.get_AllowsVisibilityControl(v3d))
                                    {
                                         if (availableCates.Contains(Welvidor.RevitAPI.Element.ElemId.GetCategoryValue(category.Id)))
                                        {
                                            category.set_Visible(v3d, true);
                                        }

                                         if (Welvidor.RevitAPI.Element.ElemId.GetCategoryValue(category.Id) == BuiltInCategory.OST_SectionBox)
                                         {
                                             category.set_Visible(v3d, true);
                                         }
                                    }
                                }
                                #endregion

                                try
                                {
                                    // If detail level or display style cannot be set, the view
                                    // keeps the copied values and setup continues.
                                    v3d.DetailLevel = ViewDetailLevel.Fine;
                                    v3d.DisplayStyle = DisplayStyle.Wireframe;
                                }
                                catch(Exception)
                                {

                                }

                                try
                                {
                                    //半透明
                                    ViewDisplayModel displaymodel =  v3d.GetViewDisplayModel();
                                    displaymodel.Transparency = 55;
                                    displaymodel.EnableSilhouettes = false;
                                    displaymodel.ShowHiddenLines = ShowHiddenLinesValues.None;
                                    CategoryNameMap submincates = doc.Settings.Categories.get_Item(BuiltInCategory.OST_Lines).SubCategories;
                                    string name = "<Hidden>";
                                    if (submincates.Contains(name))
                                    {
                                        Category category = submincates.get_Item(name);
                                        displaymodel.SilhouetteEdgesGStyleId = category.GetGraphicsStyle(GraphicsStyleType.Projection).Id;
                                    }
                                    v3d.SetViewDisplayModel(displaymodel);
                                }
                                catch(Exception)
                                {

                                }

                                
                                
                            }
                        }

                    }

                    if (null != v3d)
                    {
                        // A new BoundingBoxXYZ has identity transform, so the corners are taken as
                        // model coordinates. The top equals the input Max, and the bottom is the
                        // input Min lowered by 1 in Z, for example Min.Z 10 gives 9.
                        BoundingBoxXYZ bb =  new BoundingBoxXYZ();
                        bb.Max = boundingBox.Max;

                        double difZ = 0 - 1;
                        bb.Min = new XYZ(boundingBox.Min.X, boundingBox.Min.Y, boundingBox.Min.Z + difZ);

                        v3d.SetSectionBox(bb);   
                    }
                }
                catch (Exception ex)
                {
                    // Rolling back also undoes a view duplicated during this call before the
                    // exception is passed on.
                    if (null != trans)
                    {
                        trans.RollBack();
                    }
                    throw ex;
                }
                // The commit also runs when no view was found or created.
                if (null != trans)
                {
                    trans.Commit();
                }
                

                if (null != v3d)
                {
                    // The active view is switched after the commit, since Revit does not allow
                    // changing the active view while a transaction is open.
                    _uidoc.ActiveView = v3d;
                    foreach (UIView view in _uidoc.GetOpenUIViews())
                    {
                       
                        // The zoom uses the unmodified input box, not the lowered section box, and
                        // only the open UIView showing the new view is zoomed.
                        if (view.ViewId.Equals(v3d.Id))
                        {
                            view.ZoomAndCenterRectangle(boundingBox.Min, boundingBox.Max);
                            break;
                        }

                    }
                }
                return v3d;
            }


          
            return null;
        }
        /// <summary>
        /// Unregisters and forgets both overlay servers stored for this document. A null
        /// UIDocument, or a document with no stored ids, leaves everything unchanged.
        /// </summary>
        public static void ClearDrawingInSectionView(UIDocument _uidoc)
        {
            if(null != _uidoc)
            {
                int docHash = _uidoc.Document.GetHashCode();
                if (ExpectHeightServerIds.ContainsKey(docHash))
                {
                    bool succ = DirectContext3DServerUtils.UnregisterDirectContext3DServer(ExpectHeightServerIds[docHash], true);
                    ExpectHeightServerIds.Remove(docHash);
                }

                if (ElementServerIds.ContainsKey(docHash))
                {
                    bool succ = DirectContext3DServerUtils.UnregisterDirectContext3DServer(ElementServerIds[docHash], true);
                    ElementServerIds.Remove(docHash);
                }
            }
        }

        /// <summary>
        /// Clears the selection by setting an empty id list.
        /// </summary>
        public static void UnhighlightObjects(UIDocument uiDoc)
        {
            if(null != uiDoc)
            {
                Document doc = uiDoc.Document;
                Selection sel = uiDoc.Selection;
                List<ElementId> selElemIds = new List<ElementId>();
                sel.SetElementIds(selElemIds);
            }
        }
        /// <summary>
        /// Runs an interactive multi-pick of rooms, spaces or regions in the host and links while a
        /// mouse hook is active, and replaces the dictionary with link id to picked element
        /// UniqueIds. Returns true only when at least one element was recorded.
        /// </summary>
        public static bool SelectRegionObjects(UIDocument _uidoc, bool isRoomChecked, bool isSpaceChecked, bool isRegionChecked, String message, ref Dictionary<String, HashSet<String>> dicLinkIdToElementIds)
        {
            if (null == _uidoc)
            {
                return false;
            }
            // The hook is started before picking and is stopped on both the normal and the
            // exception path.
            SHThreadHook hook = new SHThreadHook();
            hook.OnMouseDown += new System.Windows.Forms.MouseEventHandler(SHPickObjects.PickMouseDownEventHandler);
            hook.OnMouseUp += new System.Windows.Forms.MouseEventHandler(SHPickObjects.PickMouseUpEventHandler);
            hook.OnMouseMove += new System.Windows.Forms.MouseEventHandler(SHPickObjects.PickMouseMoveEventHandler);
            hook.Start();
            Document doc = _uidoc.Document;
            Selection sel = _uidoc.Selection;
      

            string linkId = null;
            Element elem = null;

            try
            {
                ClearanceElementsFilter elemfilter = new ClearanceElementsFilter(doc, isRoomChecked, isSpaceChecked, isRegionChecked);
                LinkedClearanceElementsFilter linkfilter = new LinkedClearanceElementsFilter(doc, isRoomChecked, isSpaceChecked, isRegionChecked);
                IList<Reference> references = SHPickObjects.PickObjects(_uidoc, message, elemfilter, linkfilter);

                // The caller's dictionary is replaced, not merged, so earlier picks are discarded.
                dicLinkIdToElementIds = new Dictionary<string, HashSet<string>>();
                for (int i = 0; i < references.Count; ++i)
                {
                    Reference r = references[i];

                    linkId = RevitCommon.CurrentProjectId;
                    elem = null;
                    //link
                    if (Welvidor.RevitAPI.Element.ElemId.GetValue(r.LinkedElementId) > 0)
                    {
                        RevitLinkInstance link = doc.GetElement(r.ElementId) as RevitLinkInstance;
                        Document previewdoc = link.GetLinkDocument();
                        elem = previewdoc.GetElement(r.LinkedElementId);

                        // The link instance UniqueId becomes the key, the same form
                        // GetRegionElementPPs accepts as linkId.
                        linkId = link.UniqueId;
                    }
                    else
                    {
                        elem = doc.GetElement(r.ElementId);
                    }
                    if (null == elem)
                    {
                        continue;
                    }

                    if (false == dicLinkIdToElementIds.ContainsKey(linkId))
                    {
                        dicLinkIdToElementIds.Add(linkId, new HashSet<string>());
                    }

                    // The HashSet stores an element picked more than once only a single time.
                    dicLinkIdToElementIds[linkId].Add(elem.UniqueId);
                }
            }
            catch (Exception e)
            {
                hook.Stop();
                throw e;
            }
            hook.Stop();

            if (dicLinkIdToElementIds?.Count > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Collects rooms, spaces and, for the host, filled regions visible in the active view, and
        /// replaces the dictionary with link id to element UniqueIds. Returns true when the
        /// dictionary has at least one key.
        /// </summary>
        public static bool  SelectRegionObjectsInCurrentView(UIDocument _uidoc, bool isRoomChecked, bool isSpaceChecked, bool isRegionChecked, ref Dictionary<String, HashSet<String>> dicLinkIdToElementIds)
        {
            if (null == _uidoc)
            {
                return false;
            }

            try
            {
                View view = _uidoc.Document.ActiveView;
                List<Element> references = new List<Element>();
                // The list holds one null entry, which stands for the host document, so the loop
                // below runs once with the host.
                references.Insert(0, null);

                String linkId = null;
                Document doc = null;

                dicLinkIdToElementIds = new Dictionary<string, HashSet<string>>();

                foreach (Element linkOrNull in references)
                {

                    linkId = RevitCommon.CurrentProjectId;
                    doc = _uidoc.Document;
                    if (null != linkOrNull)
                    {
                        // For a link entry the key is the link instance UniqueId, and a link
                        // hidden in the view is skipped.
                        RevitLinkInstance oneInstance = linkOrNull as RevitLinkInstance;
                        linkId = oneInstance.UniqueId;
                        doc = oneInstance.GetLinkDocument();
                        if (linkOrNull.IsHidden(view))
                        {
                            continue;
                        }
                    }

                    if (null == doc)
                    {
                        continue;
                    }

                    List<BuiltInCategory> boundingcates = new List<BuiltInCategory>();

                    if (isRoomChecked)
                        boundingcates.Add(BuiltInCategory.OST_Rooms);
                    if(isSpaceChecked)
                        boundingcates.Add(BuiltInCategory.OST_MEPSpaces);
                    // Filled regions, collected through the detail components category, are only
                    // looked for in the host.
                    if (null == linkOrNull && isRegionChecked)
                        boundingcates.Add(BuiltInCategory.OST_DetailComponents);

                    IList<ElementFilter> elementFilters = new List<ElementFilter>();
                    foreach (BuiltInCategory cate in boundingcates)
                    {
                        // Categories hidden in the active view are left out of the OR filter;
                        // boundingcates still holds every checked category and is passed whole to
                        // CreateClearanceElementsFilter. For example with rooms and spaces checked
                        // and spaces hidden, only rooms go into the OR filter.
                        bool isFilterHidden = view.GetCategoryHidden(new ElementId(cate));
                        ElementCategoryFilter cateFilter = new ElementCategoryFilter(cate);
                        if (!isFilterHidden)
                        {
                            elementFilters.Add(cateFilter);
                        }
                    }

                    // Nothing is collected when no category is checked or every checked category
                    // is hidden.
                    if (elementFilters.Count == 0)
                    {
                        continue;
                    }

                    ElementFilter elemfilter = RevitCommon.CreateClearanceElementsFilter(doc, boundingcates);

                    FilteredElementCollector collector = null;
                    if (null == linkOrNull)
                    {
                        // The host collector is limited to elements visible in the active view,
                        // while the link collector searches the whole link document.
                        collector = new FilteredElementCollector(doc, doc.ActiveView.Id).WhereElementIsNotElementType();
                        // The filter list is never empty here, since an empty list is skipped
                        // above.
                        LogicalOrFilter orFilter = new LogicalOrFilter(elementFilters);
                        LogicalAndFilter andfilter = new LogicalAndFilter(orFilter, elemfilter);

                        collector = collector.WherePasses(andfilter);
                    }
                    else
                    {
                        collector = new FilteredElementCollector(doc).WhereElementIsNotElementType();
                        LogicalOrFilter orFilter = new LogicalOrFilter(elementFilters);
                        LogicalAndFilter andfilter = new LogicalAndFilter(orFilter, elemfilter);

                        collector = collector.WherePasses(andfilter);
                    }



                    if (null == collector || collector.GetElementCount() == 0)
                    {
                        continue;
                    }

                    IList<Element> roomOrSpaces = collector.ToElements();
                    if (null == roomOrSpaces || roomOrSpaces.Count == 0)
                    {
                        continue;
                    }

                    //出过问题，已删除的Space依然可以获取到
                    if (false == dicLinkIdToElementIds.ContainsKey(linkId))
                    {
                        dicLinkIdToElementIds.Add(linkId, new HashSet<string>());
                    }
                    foreach (Element elem in roomOrSpaces)
                    {
                        if (RevitCommon.IsRoomSpaceDeleted(elem as SpatialElement))
                        {
                            continue;
                        }
                        dicLinkIdToElementIds[linkId].Add(elem.UniqueId);
                    }


                }
            }
            catch (Exception)
            {
                throw;
            }

            if (dicLinkIdToElementIds?.Count > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Selects host elements from integer ids; ids that don't resolve in the host document are
        /// dropped. When none resolve, the selection is left unchanged and false is returned.
        /// </summary>
        public static bool highlightObjects(UIDocument _uidoc, HashSet<int> objects)
        {
            Document doc = _uidoc.Document;
            Selection sel = _uidoc.Selection;

            List<ElementId> selElemIds = new List<ElementId>();

            foreach (int obj in objects)
            {
                ElementId elemId = Welvidor.RevitAPI.Element.ElemId.Create(obj);

                Element elem = doc.GetElement(elemId);
                if (null != elem)
                {
                    selElemIds.Add(elem.Id);
                }
            }

            if (selElemIds.Count > 0)
            {
                sel.SetElementIds(selElemIds);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Passes the active view's UIView, or null when no open UIView shows the active view, with
        /// the id to Module1.ZoomToElement, then makes this element the whole selection. Returns
        /// false only for a null id.
        /// </summary>
        public static bool highlightObject(UIDocument _uidoc, ElementId elemId)
        {
              
            Selection sel = _uidoc.Selection;


            if(elemId != null)
            {
                View activeView = _uidoc.Document.ActiveView;

                IList<UIView> views = _uidoc.GetOpenUIViews();
                //设置改视图下可见
                UIView uiView = null;
                foreach (UIView view in views)
                {
                    if (view.ViewId.Equals(activeView.Id))
                    {
                        uiView = view;
                        break;
                    }
                }

                Module1.ZoomToElement(_uidoc.Document, uiView, elemId);

                //设置选择集
                List<ElementId> selElemIds = new List<ElementId>();
                selElemIds.Add(elemId);
                sel.SetElementIds(selElemIds);

                return true;
            }
                

            return false;
        }

        /// <summary>
        /// Maps document PathName to file name, with the host first and then each loaded link that
        /// has a path. An unsaved host is keyed by its empty PathName and named by its Title. A
        /// link placed several times is added once, and a cancellation returns the entries gathered
        /// so far.
        /// </summary>
        public static Dictionary<string, string> GetProjectNames(UIDocument _uidoc)
        {
            Document doc = _uidoc.Document;
            Dictionary<string, string> projectNames = new Dictionary<string, string>();
            try
            {
                string projectName = "";
                //Cur project
                if (string.IsNullOrEmpty(doc.PathName))
                {
                    projectName = doc.Title;
                }
                else
                {
                    // The name is the text after the last backslash, for example "...\\Model.rvt"
                    // gives "Model.rvt".
                    projectName = doc.PathName.Substring(doc.PathName.LastIndexOf("\\") + 1);
                }

                projectNames.Add(doc.PathName, projectName); //Current project

                //Link projects
                ElementClassFilter mepsystemFilter = new ElementClassFilter(typeof(RevitLinkInstance));

                // Apply the filter to the elements in the active documentSearch
                FilteredElementCollector collector = new FilteredElementCollector(doc);
                collector = collector.WherePasses(mepsystemFilter);

                foreach (Element e in collector)
                {
                    Document linkdoc = (e as RevitLinkInstance).GetLinkDocument();
                    if (null == linkdoc || string.IsNullOrEmpty(linkdoc.PathName))
                    {
                        continue;
                    }
                    if (false == projectNames.ContainsKey(linkdoc.PathName))
                    {
                        string linkname = linkdoc.PathName.Substring(linkdoc.PathName.LastIndexOf("\\") + 1);
                        projectNames.Add(linkdoc.PathName, linkname); //Link project
                    }

                }
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                return projectNames;
            }
            catch (Exception)
            {
                throw;
            }


            return projectNames;
        }


        /// <summary>
        /// Same names as GetProjectNames but keyed by RevitCommon.CurrentProjectId for the host and
        /// by each link instance UniqueId, matching the keys used by the selection and drawing
        /// methods.
        /// </summary>
        public static Dictionary<string, string> GetProjectGUIDToNames(UIDocument _uidoc)
        {
            Document doc = _uidoc.Document;
            Dictionary<string, string> projectNames = new Dictionary<string, string>();
            try
            {
                string projectName = "";
                //Cur project
                if (string.IsNullOrEmpty(doc.PathName))
                {
                    projectName = doc.Title;
                }
                else
                {
                    projectName = doc.PathName.Substring(doc.PathName.LastIndexOf("\\") + 1);
                }

                projectNames.Add(RevitCommon.CurrentProjectId, projectName); //Current project

                //Link projects
                ElementClassFilter mepsystemFilter = new ElementClassFilter(typeof(RevitLinkInstance));

                // Apply the filter to the elements in the active documentSearch
                FilteredElementCollector collector = new FilteredElementCollector(doc);
                collector = collector.WherePasses(mepsystemFilter);

                foreach (Element e in collector)
                {
                    RevitLinkInstance linkInstance = (e as RevitLinkInstance);
                    Document linkdoc = linkInstance.GetLinkDocument();
                    if (null == linkdoc || string.IsNullOrEmpty(linkdoc.PathName))
                    {
                        continue;
                    }
                    if (false == projectNames.ContainsKey(linkdoc.PathName))
                    {
                        string linkname = linkdoc.PathName.Substring(linkdoc.PathName.LastIndexOf("\\") + 1);
                        // The key is the instance's UniqueId, so this id string, not the path, is
                        // what callers later pass as linkId.
                        string uuid = linkInstance.UniqueId;
                        projectNames.Add(uuid, linkname); //Link project
                    }

                }
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                return projectNames;
            }
            catch (Exception)
            {
                throw;
            }


            return projectNames;
        }

        /// <summary>
        /// For the host and each loaded link, groups element types in the available categories,
        /// plus DirectShape elements, into TreeElement lists per discipline. Returns null for a
        /// null UIDocument or when no project yields any candidate element.
        /// </summary>
        public static Dictionary<String, Dictionary<ClashDiscipline, List<TreeElement>>> GetCategoryAndFamilyData(UIDocument _uidoc)
        {

            if (null == _uidoc)
            {
                return null;
            }


            try
            {

                HashSet<ClashDiscipline> availableCls = new HashSet<ClashDiscipline>();
                availableCls.Add(ClashDiscipline.Architectural);
                availableCls.Add(ClashDiscipline.Structural);
                availableCls.Add(ClashDiscipline.Ventilation);
                availableCls.Add(ClashDiscipline.Piping);
                availableCls.Add(ClashDiscipline.Electrical);
                availableCls.Add(ClashDiscipline.Other);

                HashSet<BuiltInCategory> oneDisCategorys = null;

                //添加每种类别、管理条目
                Dictionary<ClashDiscipline, HashSet<BuiltInCategory>> optionCategorys = new Dictionary<ClashDiscipline, HashSet<BuiltInCategory>>();

                foreach (ClashDiscipline discipline in availableCls)
                {
                    // Each of the six disciplines gets the category set that
                    // RevitCategory_Clearance returns for it.
                    RevitCategory_Clearance.GetCategorysSetByDiscipline(discipline, ref oneDisCategorys);
                    optionCategorys.Add(discipline, oneDisCategorys);
                }



                //链接的Revit列表
                ElementClassFilter mepsystemFilter = new ElementClassFilter(typeof(RevitLinkInstance));
                // Apply the filter to the elements in the active documentSearch
                IList<Element> projects = new FilteredElementCollector(_uidoc.Document).WherePasses(mepsystemFilter).ToElements();
                // The null entry at index 0 stands for the host, so the host is processed before
                // the links.
                projects.Insert(0, null); //加入当前项目


                IList<ElementFilter> orFilters = new List<ElementFilter>();

                foreach (BuiltInCategory buildcate in CategoryManager_Clearance.GetAllAvailableCategorys())
                {
                    orFilters.Add(new ElementCategoryFilter(buildcate));
                }

                Dictionary<String, Dictionary<ClashDiscipline, List<TreeElement>>> ret = null;
                {
                    foreach (Element project in projects)
                    {
                        string projectID = RevitCommon.CurrentProjectId;
                        Document doc = _uidoc.Document;

                        if (null != project)
                        {
                            RevitLinkInstance linkInstance = project as RevitLinkInstance;
                            projectID = linkInstance.UniqueId;
                            doc = linkInstance.GetLinkDocument();
                        }

                        if (null == doc)
                        {
                            continue;
                        }





                        //类型
                        FilteredElementCollector typeElements = new FilteredElementCollector(doc).WhereElementIsElementType();
                        // The OR filter admits element types in any available category.
                        LogicalOrFilter typesFilter = new LogicalOrFilter(orFilters);
                        typeElements = typeElements.WherePasses(typesFilter);

                        //无类型


                        ElementClassFilter freeformFilter = new ElementClassFilter(typeof(Autodesk.Revit.DB.DirectShape));
                        // DirectShape elements are collected by class only, without the category
                        // filter, and are added next to the types.
                        FilteredElementCollector freeforms = new FilteredElementCollector(doc).WherePasses(freeformFilter);


                        //获取文档下的所有类型和无类型
                        if (typeElements.GetElementCount() + freeforms.GetElementCount()  == 0)
                        {
                            continue;
                        }

                        //有类型的
                        IList<Element> oneProElements = typeElements.ToElements();
                        //无类型的
                        List<Element> deltaelements = new List<Element>(oneProElements);
                        deltaelements.AddRange(freeforms.ToElements());
                        if (null != deltaelements && deltaelements.Count > 0)
                        {

                            if (null == ret)
                            {
                                ret = new Dictionary<String, Dictionary<ClashDiscipline, List<TreeElement>>>();
                            }

                            if (false == ret.ContainsKey(projectID))
                            {
                                ret.Add(projectID, new Dictionary<ClashDiscipline, List<TreeElement>>());
                            }

                            // Every discipline gets an empty list up front, so each project in the
                            // result has all six discipline keys even when some lists stay empty.
                            foreach (var pair in optionCategorys)
                            {
                                if (false == ret[projectID].ContainsKey(pair.Key))
                                {
                                    ret[projectID].Add(pair.Key, new List<TreeElement>());
                                }

                            }

                            foreach (Element elem in deltaelements)
                            {

                                Category cate = null;

                                // An element is skipped when any of the category lookup, category
                                // option or family option helpers fails.
                                if (false == TreeOptionValue.GetCategoryId(elem, ref cate))
                                {
                                    continue;
                                }

                                BuiltInCategory cateId = Welvidor.RevitAPI.Element.ElemId.GetCategoryValue(cate.Id);

                                OptionValue cateOption = null;
                                if (false == TreeOptionValue.GetCategoryOptionValue(elem, ref cateOption))
                                {
                                    continue;
                                }
                                OptionValue familyOption = null;
                                if (false == TreeOptionValue.GetFamilyOptionValue(elem, ref familyOption, true))
                                {
                                    continue;
                                }


                                bool supportHang = false;
                                // The support-hanger flag is computed only for mechanical
                                // equipment family symbols; every other element gets false.
                                if (cateId == BuiltInCategory.OST_MechanicalEquipment
                                && elem.GetType() == typeof(FamilySymbol))
                                {
                                    supportHang = RevitCommon.IsBelviLixSH(elem as FamilySymbol);
                                }

                                // Family symbols in this category that
                                // RevitCommon.IsMagiBuildersworkOpeningsType accepts are left out
                                // entirely.
                                if (RevitCommon.IsMagiBuildersworkOpeningsCategroy(cateId) && elem.GetType() == typeof(FamilySymbol))
                                {
                                    FamilySymbol symbol = elem as FamilySymbol;
                                    if (null != symbol && RevitCommon.IsMagiBuildersworkOpeningsType(symbol))
                                    {
                                        continue;
                                    }

                                }



                                TreeElement treeelem = new TreeElement();
                                treeelem.m_optionValueList.Add(TreeOption.Category, cateOption);
                                treeelem.m_optionValueList.Add(TreeOption.Family, familyOption);
                                
                                treeelem.m_isSupportHangerType = supportHang;

                                // The same TreeElement instance is added to every discipline whose
                                // category set contains this category, so a change through one
                                // list shows in the others.
                                foreach (var pair in optionCategorys)
                                {
                                    if (pair.Value.Contains(cateId))
                                    {
                                        if (false == ret[projectID].ContainsKey(pair.Key))
                                        {
                                            ret[projectID].Add(pair.Key, new List<TreeElement>());
                                        }

                                        ret[projectID][pair.Key].Add(treeelem);
                                    }
                                }

                            }
                        }

                    }
                }

                return ret;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Lists system types as TreeElements per project: MechanicalSystemType for Ventilation and
        /// PipingSystemType for Piping. Any other discipline skips every project and returns an
        /// empty dictionary. A null UIDocument returns null.
        /// </summary>
        public static Dictionary<String, List<TreeElement>> GetMepSystems(UIDocument _uidoc, ClashDiscipline clashDiscipline)
        {
            if (null == _uidoc)
            {
                return null;
            }

            Dictionary<String, List<TreeElement>> ret = new Dictionary<String, List<TreeElement>>();

            try
            {
                //链接的Revit列表
                ElementClassFilter mepsystemFilter = new ElementClassFilter(typeof(RevitLinkInstance));
                // Apply the filter to the elements in the active documentSearch
                IList<Element> projects = new FilteredElementCollector(_uidoc.Document).WherePasses(mepsystemFilter).ToElements();
                projects.Insert(0, null); //加入当前项目

                string projectID = null;
                Document doc = null;
                HashSet<string> systemNames = new HashSet<string>();

                foreach (Element project in projects)
                {

                    // Names are de-duplicated within one project only, so the same system name can
                    // appear under several projects.
                    systemNames.Clear();
                    projectID = RevitCommon.CurrentProjectId;
                    doc = _uidoc.Document;

                    if (null != project)
                    {
                        RevitLinkInstance linkInstance = project as RevitLinkInstance;

                        projectID = linkInstance.UniqueId;
                        doc = linkInstance.GetLinkDocument();
                    }



                    if (null == doc)
                    {
                        continue;
                    }
                    FilteredElementCollector collector = new FilteredElementCollector(doc);


                    if (clashDiscipline == ClashDiscipline.Ventilation)
                    {
                        collector = collector.OfClass(typeof(Autodesk.Revit.DB.Mechanical.MechanicalSystemType));
                    }
                    else if (clashDiscipline == ClashDiscipline.Piping)
                    {
                        collector = collector.OfClass(typeof(Autodesk.Revit.DB.Plumbing.PipingSystemType));
                    }
                    else continue;


                    if (collector.GetElementCount() != 0)
                    {
                        IList<Element> oneProElements = collector.ToElements();
                        if (null != oneProElements && oneProElements.Count > 0)
                        {
                            // The project's key is added before the per-element checks, so a
                            // project whose types all fail GetSystemOptionValue still appears with
                            // an empty list.
                            ret.Add(projectID, new List<TreeElement>());
                            foreach (Element elem in oneProElements)
                            {
                                OptionValue systemOption = null;
                                if (false == TreeOptionValue.GetSystemOptionValue(elem, ref systemOption))
                                {
                                    continue;
                                }


                                if (systemNames.Contains(systemOption.m_value))
                                {
                                    continue;
                                }

                                systemNames.Add(systemOption.m_value);
                                TreeElement treeelem = new TreeElement();
                                treeelem.m_optionValueList.Add(TreeOption.System, systemOption);

                                ret[projectID].Add(treeelem);
                            }
                        }
                    }




                }
            }
            catch (Exception)
            {
                throw;
            }

            return ret;
        }
        /// <summary>
        /// Picks two rectangle corners on a plane through the active view's origin, normal to its
        /// view direction, through MagiRubberRectangle.PickRectangle. Returns false when an
        /// OperationCanceledException is caught; other exceptions propagate.
        /// </summary>
        public static bool GetRectangleByPick(UIDocument _uidoc, string propmtPt1, string propmtPt2, ref XYZ firstPt, ref XYZ secondPt)
        {
            View activeview = _uidoc.ActiveView;
            Autodesk.Revit.DB.Plane currentPlane = Autodesk.Revit.DB.Plane.CreateByNormalAndOrigin(activeview.ViewDirection, activeview.Origin);
            try
            {
                RalreRen.MagiRubberRectangle.PickRectangle(_uidoc, propmtPt1, propmtPt2, ref firstPt, ref secondPt, currentPlane);
            }
            catch (OperationCanceledException)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Ignores the view and returns a fixed cube from -1e+06 to 1e+06 on each axis, always with
        /// true.
        /// </summary>
        public static bool GetRectangleOfWholeView(UIDocument _uidoc, ref XYZ minPt, ref XYZ maxPt)
        {
            View activeView = _uidoc.ActiveView;
            minPt = new XYZ(-1e+06, -1e+06, -1e+06);
            maxPt = new XYZ(1e+06, 1e+06, 1e+06);
            return true;
        }

        /// <summary>
        /// Returns the same fixed cube and true as GetRectangleOfWholeView.
        /// </summary>
        public static bool GetRectangleOfLast(UIDocument _uidoc, ref XYZ minPt, ref XYZ maxPt)
        {
            View activeView = _uidoc.ActiveView;
            minPt = new XYZ(-1e+06, -1e+06, -1e+06);
            maxPt = new XYZ(1e+06, 1e+06, 1e+06);
            return true;
        }




    }

}
