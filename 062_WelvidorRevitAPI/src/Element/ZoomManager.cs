/*
 * Finds a view that can show the given elements, activates it, zooms to them with a margin and, if
 * asked, selects them. The public ZoomToElements overloads both produce an element list plus an id
 * list for the private overload. That overload tries, in order, the views owning view-specific
 * elements, the active view, the other open views, and finally a view or views picked through the
 * abstract ShowUI. A candidate view is accepted only when a collector scoped to it returns some of
 * the elements by category and id. The shared field hasDetailComponents is set during that search
 * and read when the zoom rectangle is built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.Windows.Forms;
using Welvidor.RevitAPI.Geometry;
using Welvidor.RevitAPI.View;
using Welvidor.RevitAPI.Common;

namespace Welvidor.RevitAPI.Element
{
  using Document = Autodesk.Revit.DB.Document;
  using View = Autodesk.Revit.DB.View;
  using Application = System.Windows.Forms.Application;

  /// <summary>
  /// Subclasses supply the user interface through ShowUI and the progress feedback through
  /// StartProgress and StopProgress.
  /// </summary>
  public abstract class ZoomManager
  {
    private Document document;
    /// <summary>
    /// Set to true when any element passed to ZoomToElements is in OST_DetailComponents;
    /// ZoomToElementsBoundingBox then divides the margin by 50.
    /// </summary>
    private bool hasDetailComponents;

    /// <summary>
    /// Returning false ends ZoomToElements with true; otherwise filteredViews must be set, and its
    /// ViewSelectionType chooses between scanning FilteredViews and using SelectedViewId.
    /// </summary>
    protected abstract bool ShowUI(List<View> allowedViews, List<View> templateViews, out FilteredViewData filteredViews);
    protected abstract void StartProgress();
    protected abstract void StopProgress();

    /// <summary>
    /// Defaults are a 3 m normal margin, a 1 m margin for big boxes, and 10 m as the size above
    /// which a box counts as big.
    /// </summary>
    public ZoomManager(UIDocument uiDoc)
    {
      document = uiDoc.Document;
      UiDocument = uiDoc;

      NormalZoomMargin_m = 3;
      BigBoundingBoxZoomMargin_m = 1;
      LimitForBigBoundingBox_m = 10;
    }

    public ZoomManager(UIDocument uiDoc, double normalZoomMargin_m, double bigBoundingBoxZoomMargin_m, double limitForBigBB)
    {
      document = uiDoc.Document;
      UiDocument = uiDoc;

      NormalZoomMargin_m = normalZoomMargin_m;
      BigBoundingBoxZoomMargin_m = bigBoundingBoxZoomMargin_m;
      LimitForBigBoundingBox_m = limitForBigBB;
    }

    /// <summary>
    /// distance in meter around element's bounding box
    /// </summary>
    public double NormalZoomMargin_m { get; set; }

    /// <summary>
    /// distance in meter around element's big bounding box
    /// </summary>
    public double BigBoundingBoxZoomMargin_m { get; set; }

    /// <summary>
    /// bounding box with dimension above LimitForBigBoundingBox_m are considered as big
    /// </summary>
    public double LimitForBigBoundingBox_m { get; set; }

    /// <summary>
    /// Uidocumeny current
    /// </summary>
    protected UIDocument UiDocument { get; set; }

    /// <summary>
    /// Entry point to zoom and findout the view which currently contains specified elements
    /// this happens in following stages
    /// 1. get all diferent owner in element and if there is any there is a view that has it check if this view can display the elments and yes zoom it
    /// 2. check if currenly active view has element and if yes zoom othervise
    /// 3. the same as 2 but with current open avabile views
    /// 4. show ui and pass all avalabile project views so  the user can somehow garrow down the search somehow
    /// </summary>
    /// <param name="elemList"></param>
    public bool ZoomToElements(List<Autodesk.Revit.DB.Element> elemList, bool allowElementSelection)
    {
      // Ids are taken from the elements themselves, so the id filter later matches exactly the
      // elements passed in.
      var ids = elemList.Select(e => e.Id).ToList();
      return ZoomToElements(elemList, ids, allowElementSelection);
    }

    public bool ZoomToElements(List<ElementId> ids, bool allowElementSelection)
    {
      // Ids that resolve to no element are left out of elemList but still passed on in ids.
      var elemList = new List<Autodesk.Revit.DB.Element>();
      foreach (var id in ids)
      {
        var e = document.GetElement(id);
        if (e != null)
          elemList.Add(e);
      }

      return ZoomToElements(elemList, ids, allowElementSelection);
    }

    protected virtual BoundingBox GetBoundigBoxOfElements(View view, List<Autodesk.Revit.DB.Element> elements)
    {
      return BoundingBoxUtils.BoundingBoxOfElements(view, elements);
    }

    private bool ZoomToElements(List<Autodesk.Revit.DB.Element> elemList, List<ElementId> ids, bool allowElementSelection)
    {
      // An empty or null list returns false before any view is touched.
      if (elemList == null || elemList.Count == 0)
        return false;

      //when detail component element is presented then considerd
      //to use extended zoom size to have more space to display
      var de = elemList.Where(e => e.CategoryOf() == (int)BuiltInCategory.OST_DetailComponents).FirstOrDefault();
      if (de != null)
        hasDetailComponents = true;

      HashSet<ElementId> ownerIds = null;
      // Collects OwnerViewId from every valid element; ZoomToElementOwnerView skips any id that
      // resolves to no element.
      FetchElementOwnerIds(elemList, out ownerIds);

      if (ownerIds.Count > 0)
      {
        if (ZoomToElementOwnerView(ownerIds, elemList, allowElementSelection))
          return true;
      }

      List<BuiltInCategory> cats = null;
      HashSet<ElementId> levelIds = null;

      // cats gets one entry per valid element, duplicates included; levelIds holds each element's
      // level, or the level solved from its location point.
      FetchElementFilterData(elemList, out cats, out levelIds);

      var viewsList = new List<View>();
      // The active view is tried first, on its own.
      viewsList.Add(document.ActiveView);
      if (FindViewAndZoom(viewsList, levelIds, elemList, cats, ids, allowElementSelection))
        return true;

      // The active view is excluded here because it was already tested above.
      var openViews = GetOpenViews(document.ActiveView.Id);
      if (FindViewAndZoom(openViews, levelIds, elemList, cats, ids, allowElementSelection))
        return true;

      List<View> allowedViews = null;
      List<View> templateViews = null;

      GetViews(out allowedViews, out templateViews);

      FilteredViewData fview = null;
      // Cancelling the UI is reported as true, so the caller sees it as handled rather than as a
      // failed zoom.
      if (!ShowUI(allowedViews, templateViews, out fview))
        return true; //break silently

      // Progress is shown only while several views are scanned; finally guarantees StopProgress
      // even if the search throws.
      if (fview.ViewSelectionType == ViewSelectionType.OpenViews)
      {
        try
        {
          StartProgress();
          return FindViewAndZoom(fview.FilteredViews, levelIds, elemList, cats, ids, allowElementSelection);
        }
        finally
        {
          StopProgress();
        }
      }

      // Any other selection type uses the single view the user chose.
      return ZoomToSelectedView(fview.SelectedViewId, cats, elemList, ids, allowElementSelection);
    }

    private void GetViews(out List<View> allowedViews, out List<View> templateViews)
    {
      allowedViews = new List<View>();
      templateViews = new List<View>();

      // Only these five view types are offered in the UI; templates are returned separately.
      HashSet<ViewType> viewTypes = new HashSet<ViewType> { ViewType.FloorPlan, ViewType.CeilingPlan, ViewType.DraftingView, ViewType.Section, ViewType.ThreeD };

      var views = document.ViewInstances(BuiltInCategory.OST_Views, viewTypes, true);
      if (views == null)
        return;

      foreach (var view in views)
      {
        if (!view.IsTemplate)
        {
          allowedViews.Add(view);
        }
        else
        {
          templateViews.Add(view);
        }
      }
    }

    private List<View> GetOpenViews(ElementId ignoreViewId)
    {
      var openViews = UiDocument.GetOpenUIViews();
      var res = new List<View>();
      foreach (var ouv in openViews)
      {
        if (!ouv.ViewId.Equals(ignoreViewId))
        {
          var el = document.GetElement(ouv.ViewId);
          if (el != null)
          {
            // The cast assumes every open UI view id refers to a View.
            var view = (View)el;
            res.Add(view);
          }
        }
      }
      return res;
    }

    private void ActivateNewViewAndZoom(View view, List<Autodesk.Revit.DB.Element> elems, bool allowElementSelection)
    {
      UiDocument.ActiveView = view;
      // Processes pending window messages after activation, so the view is open when
      // ZoomToElementsBoundingBox looks up its UI view.
      Application.DoEvents();
      ZoomToElementsBoundingBox(view, elems);
      if (allowElementSelection)
      {
        // The current selection is replaced, not extended.
        UiDocument.Selection.ClearSelection();
        UiDocument.Selection.AddToSelection(elems);
      }
    }

    private void FetchElementOwnerIds(List<Autodesk.Revit.DB.Element> elems, out HashSet<ElementId> ownerIds)
    {
      ownerIds = new HashSet<ElementId>();
      foreach (var elem in elems)
      {
        if (elem == null || !elem.IsValidObject)
          continue;

        if (elem.OwnerViewId != null)
          ownerIds.Add(elem.OwnerViewId);
      }
    }

    private void FetchElementFilterData(List<Autodesk.Revit.DB.Element> elems, out List<BuiltInCategory> cats, out HashSet<ElementId> levelIds)
    {
      cats = new List<BuiltInCategory>();
      levelIds = new HashSet<ElementId>();

      List<Level> allLevels = null;
      foreach (var elem in elems)
      {
        if (elem == null || !elem.IsValidObject)
          continue;

        // The category is read as an integer and later cast to BuiltInCategory for the
        // multicategory filter.
        var iCat = elem.CategoryOf();
        var lvl = elem.Level();
        if (lvl != null)
          levelIds.Add(lvl.Id);
        else
        {
          var lp = elem.LocationPoint();
          if (lp != null)
          {
            // All levels are fetched lazily, at most once per call, and only when some element has
            // no level but has a location point.
            if (allLevels == null)
              allLevels = document.Levels();

            lvl = document.SolveLevelOfElevation(allLevels, lp.Z);
            if (lvl != null)
              levelIds.Add(lvl.Id);
          }
        }

        var cat = (BuiltInCategory)iCat;
        cats.Add(cat);
      }
    }

    /// <summary>
    /// The first owner view that owns any of the elements wins; only the elements owned by that
    /// view are zoomed and selected.
    /// </summary>
    private bool ZoomToElementOwnerView(HashSet<ElementId> ownerIds, List<Autodesk.Revit.DB.Element> elements, bool allowElementSelection)
    {
      if (ownerIds.Count == 0)
        return false;

      View view;

      foreach (var ownerId in ownerIds)
      {
        var el = document.GetElement(ownerId);
        if (el == null)
          continue;

        view = (View)el;

        // Elements whose OwnerViewId differs from this view are left out, so a mix of owners zooms
        // to one group only.
        var viewElems = elements.Where(e => e.OwnerViewId != null && e.OwnerViewId == view.Id).ToList();
        if (viewElems != null && viewElems.Count > 0)
        {
          ActivateNewViewAndZoom(view, viewElems, allowElementSelection);
          return true;
        }
      }

      return false;
    }

    private bool ZoomToSelectedView(ElementId selectedViewId, List<BuiltInCategory> cats, List<Autodesk.Revit.DB.Element> elements, List<ElementId> ids, bool allowElementSelection)
    {
      var el = document.GetElement(selectedViewId);
      if (el == null)
        return false;

      var view = (View)el;
      var idFilter = new ElementIdSetFilter(ids);

      //this check final list if it has any items
      var finalList = GetElementsInstancesVisibleInView(selectedViewId, cats, idFilter);
      if (finalList != null && finalList.Count > 0 && view != null)
      {
        ActivateNewViewAndZoom(view, finalList, allowElementSelection);
        return true;
      }

      return false;
    }

    /// <summary>
    /// Get position of element
    /// </summary>
    /// <param name="el"></param>
    /// <returns></returns>
    private List<XYZ> GetElementPositions(List<Autodesk.Revit.DB.Element> elems)
    {
      var res = new List<XYZ>();

      foreach (var el in elems)
      {
        if (el == null || !el.IsValidObject)
          continue;

        // For a DirectShape the positions are the corner points of its model bounding box, taken
        // from the wrapper.
        if (el is DirectShape)
        {
          //for direct shape set top points of bounding box
          var bb = el.get_BoundingBox(null);
          if (bb != null)
          {
            var wrapper = new BoundingBox(bb);
            res.AddRange(wrapper.CornerPoints());
          }
        }
        else
        {
          var pos = el.LocationPoint();
          // Elements without a location point, or located exactly at the origin, add no position.
          if (pos != null && !pos.IsZeroLength())
            res.Add(pos);
        }
      }
      return res;
    }

    private bool FindViewAndZoom(List<View> filteredViews, HashSet<ElementId> levelIds, List<Autodesk.Revit.DB.Element> elemList, List<BuiltInCategory> cats, List<ElementId> ids, bool allowElementSelection)
    {
      var nsvh = new List<View>();
      foreach (var view in filteredViews)
      {
        // Views that FilteredElementCollector cannot iterate are dropped, so the view-scoped
        // collector below is not created for them.
        if (FilteredElementCollector.IsViewValidForElementIteration(document, view.Id))
          nsvh.Add(view);
      }

      var viewTypeComparer = new ViewTypeComparer();
      var viewLevelComparer = new ViewLevelComparer(levelIds);

      // Views are ordered by ViewTypeComparer, then by ViewLevelComparer built from the elements'
      // levels, and the first match in this order wins.
      var viewList = nsvh.OrderBy(v => v, viewTypeComparer).ThenBy(s => s, viewLevelComparer).ToList();

      var elmsPos = GetElementPositions(elemList);
      var idFilter = new ElementIdSetFilter(ids);
      foreach (var view in viewList)
      {
        // A view is skipped only when positions are known, it is neither a section nor a drafting
        // view, and ContainsPoints fails; with no positions every view goes to the collector
        // check.
        if (!(elmsPos == null || elmsPos.Count <= 0)
            && view.ViewType != ViewType.Section
            && view.ViewType != ViewType.DraftingView
            && !view.ContainsPoints(elmsPos))
          continue;

        var finalList = GetElementsInstancesVisibleInView(view.Id, cats, idFilter);
        if (finalList != null && finalList.Count > 0)
        {
          ActivateNewViewAndZoom(view, finalList, allowElementSelection);
          return true;
        }
      }
      return false;
    }

    private void ZoomToElementsBoundingBox(View view, List<Autodesk.Revit.DB.Element> elements)
    {
      var bb = GetBoundigBoxOfElements(view, elements);
      if (bb == null)
        return;

      // Only the X and Y extents, converted to metres, decide whether the box is big.
      var dim_x = UnitUtils.ConvertFromInternalUnits(bb.MaxX - bb.MinX, UnitTypeId.Meters);
      var dim_y = UnitUtils.ConvertFromInternalUnits(bb.MaxY - bb.MinY, UnitTypeId.Meters);

      // Example: a 12 m by 4 m box exceeds the 10 m limit and gets the 1 m margin; a 6 m box gets
      // 3 m. If NormalZoomMargin_m is not positive, the margin is 0 whatever the size.
      double marginZoom_m = 0;
      if (NormalZoomMargin_m > 0)
      {
        var bb_max = dim_x > dim_y ? dim_x : dim_y;
        if (bb_max > LimitForBigBoundingBox_m)
        {
          if (BigBoundingBoxZoomMargin_m > 0)
            marginZoom_m = BigBoundingBoxZoomMargin_m;
        }
        else
          marginZoom_m = NormalZoomMargin_m;
      }

      // From here the value is in internal units (feet) despite its name, so 1 m becomes about
      // 3.28 ft.
      marginZoom_m = UnitUtils.ConvertToInternalUnits(marginZoom_m, UnitTypeId.Meters);

      //in dateil view set small margin to make a really detail zoom
      if (hasDetailComponents)
        marginZoom_m = marginZoom_m / 50;

      // The margin is added on all three axes, including Z.
      var p1 = new XYZ(bb.MinX - marginZoom_m, bb.MinY - marginZoom_m, bb.MinZ - marginZoom_m);
      var p2 = new XYZ(bb.MaxX + marginZoom_m, bb.MaxY + marginZoom_m, bb.MaxZ + marginZoom_m);

      var uiView = view.UiView();
      // If no UI view is found for the view, nothing is zoomed.
      if (uiView != null)
        uiView.ZoomAndCenterRectangle(p1, p2);
    }

    private List<Autodesk.Revit.DB.Element> GetElementsInstancesVisibleInView(ElementId selectedViewId, List<BuiltInCategory> cats, ElementIdSetFilter idFilter)
    {
      var catFilter = new ElementMulticategoryFilter(cats);
      var finalCollector = new FilteredElementCollector(document, selectedViewId);
      // Element types are excluded; an element must match both one of the categories and one of
      // the ids to be returned.
      return finalCollector.WhereElementIsNotElementType().WherePasses(catFilter).WherePasses(idFilter).ToList();
    }
  }
}
