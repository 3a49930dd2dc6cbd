using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI.Selection;
using Welvidor.RevitAPI.Common;
using Welvidor.RevitAPI.Element;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Welvidor.BelviLix.Features.Common.RoutingTool
{
  /// <summary>
  /// Lets the user pick only elements listed in allowedIds, or elements lying along or across a
  /// horizontal or vertical axis. References are never accepted.
  /// </summary>
  public class CoordinateAxisSelectionFilter : ISelectionFilter
  {
    private const double tolerance = 0.1;

    private Document document;
    private List<ElementId> allowedIds;
    private List<ElementId> ignoredIds;
    private BuiltInCategory curveCategory;
    private Type allowedType;
    private bool isAlongAxis;
    private XYZ axisDirection;

    public CoordinateAxisSelectionFilter(Document doc, List<ElementId> allowedIds, 
      List<ElementId> ignoredIds, BuiltInCategory curveCategory, bool isAlongAxis, XYZ axisDirection)
    {
      this.document = doc;
      this.allowedIds = allowedIds;
      this.ignoredIds = ignoredIds;
      this.curveCategory = curveCategory;
      this.allowedType = GetTypeFromCategory(this.curveCategory);
      this.isAlongAxis = isAlongAxis;
      this.axisDirection = axisDirection;
    }

    public bool AllowElement(Element element)
    {
      // Elements in allowedIds pass before every other check, including ignoredIds and the axis
      // checks.
      if (allowedIds.Contains(element.Id))
      {
        return true;
      }

      // If the element is not to be aligned along axis, return false.
      if (!isAlongAxis)
      {
        return false;
      }

      if (ignoredIds.Contains(element.Id))
      {
        return false;
      }

      if (null == axisDirection)
      {
        return false;
      }

      // Horizontal routing is allowed only along the axis
      XYZ basisZ = XYZ.BasisZ;
      // Axes that are neither vertical nor horizontal reject every element that is not in
      // allowedIds.
      if (!CRevGeomUtils.isParallel(axisDirection, basisZ, tolerance) && !CRevGeomUtils.isPerpendicular(axisDirection, basisZ, tolerance))
      {
        return false;
      }

      // Check if the element is ducts or pipes
      if (null != element.Category &&
        ElemId.GetCategoryValue(element.Category.Id) == this.curveCategory &&
        element.GetType() == allowedType)
      {
        // Is this the allowed type of MEP curve and is the direction perpendicular or parallel 
        // to axis direction
        XYZ dir = GetDirectionOfMEPCurve(element);
        if (null != dir)
        {
          if (CRevGeomUtils.isPerpendicular(axisDirection, dir, tolerance) ||
            CRevGeomUtils.isParallel(axisDirection, dir, tolerance))
          {
            return true;
          }
        }
      }

      // Check if the element is special element (wall)
      if (element.GetType() == typeof(Wall))
      {
        Wall wall = element as Wall;
        IList<Reference> faces = HostObjectUtils.GetSideFaces(wall, ShellLayerType.Exterior);
        foreach (Reference f in faces)
        {
          PlanarFace geomFace = wall.GetGeometryObjectFromReference(f) as PlanarFace;
          if (geomFace != null && CRevGeomUtils.isParallel(axisDirection, geomFace.FaceNormal, tolerance))
          {
            return true;
          }
        }
      }
      

      return false;
    }

    public bool AllowReference(Reference refer, XYZ point)
    {
      return false;
    }

    /// <summary>
    /// Get the direction of MEP curve
    /// </summary>
    /// <param name="element">The element which will be checked if it is MEP curve</param>
    /// <returns>The direction of the MEP curve</returns>
    private XYZ GetDirectionOfMEPCurve(Element element)
    {
      XYZ dir = null;
      LocationCurve locCurve = element.Location as LocationCurve;
      if (null != locCurve)
      {
        XYZ startPoint = new XYZ();
        XYZ endPoint = new XYZ();
        // The endpoints are ordered by which end has parameter 0, so the direction points from
        // that end toward the other. Because the check below accepts both parallel and
        // perpendicular, either sign of the direction gives the same result.
        if (locCurve.Curve.GetEndParameter(0) == 0.0)
        {
          startPoint = locCurve.Curve.GetEndPoint(0);
          endPoint = locCurve.Curve.GetEndPoint(1);
        }
        else
        {
          startPoint = locCurve.Curve.GetEndPoint(1);
          endPoint = locCurve.Curve.GetEndPoint(0);
        }

        dir = endPoint.Add(startPoint.Negate());
        dir = dir.Normalize();
      }

      return dir;
    }

    /// <summary>
    /// Get the MEP curve type from the category
    /// </summary>
    /// <param name="curveCategory">MEP curve category</param>
    /// <returns>MEP curve type</returns>
    private Type GetTypeFromCategory(BuiltInCategory curveCategory)
    {
      Type result = null;

      if (curveCategory == BuiltInCategory.OST_DuctCurves)
      {
        result = typeof(Duct);
      }
      else if (curveCategory == BuiltInCategory.OST_PipeCurves)
      {
        result = typeof(Pipe);
      }
      else if (curveCategory == BuiltInCategory.OST_CableTray)
      {
        result = typeof(CableTray);
      }
      else if (curveCategory == BuiltInCategory.OST_Conduit)
      {
        result = typeof(Conduit);
      }

      return result;
    }
  }
}
