/*
 * Implements part of ISHInteraction against the Revit API. It maps between a length along an MEP
 * element and a point with a direction on it, and checks whether an SH sits on a fitting. It
 * builds coordinate systems from the internal origin to the survey and project points, and moves
 * installation points of linked instances by each link's transform. It writes or clears part
 * numbers and their tags inside transactions, and offers a few UI helpers. Lengths cross the
 * boundary through ConvertUtility: ConvertToInchXYZ toward Revit geometry and ConvertMetricValue
 * back toward SH values.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Windows;
using ApplicationServices = Autodesk.Revit.ApplicationServices;
using BrabeRex;
using AlveVia;
using Element = Autodesk.Revit.DB.Element;
using System.Windows.Interop;
using MessageBox = Autodesk.Revit.UI.TaskDialog;
using System.Diagnostics;
using System.Linq;

namespace DrareRex
{
  public partial class RevitSHInteration : ISHInteraction
  {
    /// <summary>
    /// Projects ptSH onto the MEP path and returns the normalized parameter scaled by MepLength.
    /// For example, a projection at normalized 0.25 on an element of length 8 returns 2. It returns
    /// 0 when the route is neither arc nor inline or when projection fails. When MepLength is not
    /// positive, the unscaled 0..1 value is returned.
    /// </summary>
    public virtual double GetMepDataDistanceParameter(MEPModelData mep, Point3D ptSH)
    {
      List<Point3D> ptList = mep.GetConnectorPtList();
      double dParameter = 0;

      // Get closest points on mep for construction installation
      Line connectesLine;
      Arc connectePathArc;
      IntersectionResult intersectionResult;
      IntersectionResult intersectionArcResult;

      //First consider if it's fitting
      MEPFittingRouteDirection fittingRouteDirection = mep.GetFittingRouteDirection();
      // The SH point is converted to the same units as the connector points so that the projection
      // compares like with like.
      XYZ ptShXYZ = ConvertUtility.ConvertToInchXYZ(ptSH);
      if (fittingRouteDirection == MEPFittingRouteDirection.RoutingArc)
      {
        // The arc branch needs at least three connector points.
        XYZ point1 = ConvertUtility.ConvertToInchXYZ(ptList[0]);
        XYZ point2 = ConvertUtility.ConvertToInchXYZ(ptList[1]);
        XYZ point3 = ConvertUtility.ConvertToInchXYZ(ptList[2]);

        // Arc.Create takes two ends and then a point on the arc, so ptList[0] and ptList[2] are
        // the ends and ptList[1] is the intermediate point; normalized parameter 0 is at
        // ptList[0].
        connectePathArc = Arc.Create(point1, point3, point2);
        if(connectePathArc != null)
        {
          intersectionArcResult = connectePathArc.Project(ptShXYZ);
          if (intersectionArcResult != null)
          {
            // The raw curve parameter from Project is turned into the 0..1 range so it can be
            // scaled by MepLength below.
            dParameter = connectePathArc.ComputeNormalizedParameter(intersectionArcResult.Parameter);
          }
        }
      }
      else if (fittingRouteDirection == MEPFittingRouteDirection.RoutingInLine)
      {
        // The inline branch uses only the first two connector points as the segment ends.
        XYZ point1 = ConvertUtility.ConvertToInchXYZ(ptList[0]);
        XYZ point2 = ConvertUtility.ConvertToInchXYZ(ptList[1]);


        connectesLine = Line.CreateBound(point1, point2);
        if (connectesLine != null)
        {
          intersectionResult = connectesLine.Project(ptShXYZ);
          if (intersectionResult != null)
          {
            dParameter = connectesLine.ComputeNormalizedParameter(intersectionResult.Parameter);
          }
        }
      }

      // Scaling turns the fraction into a length along the element; GetMepDataProjectPoint divides
      // by the same MepLength to undo it.
      if (mep.MepLength() > 0)
      {
        dParameter = mep.MepLength() * dParameter;
      }

      return dParameter;
    }

    /// <summary>
    /// Inverse of GetMepDataDistanceParameter: turns a length along the MEP back into a point and
    /// direction. A fitting with a fixed install position ignores dParameter and uses the stored
    /// install point and MEP normal. ptSH and dirSH are written, and true returned, only when a
    /// point was found; otherwise both refs keep their input values.
    /// </summary>
    public virtual bool GetMepDataProjectPoint(MEPModelData mep, double dParameter, ref Point3D ptSH, ref Vector3D dirSH)
    {
      bool bResult = false;
      XYZ point = null, pointAxis = null;
      List<Point3D> ptList = mep.GetConnectorPtList();

      //First consider if it's fitting
      if (mep.FittingData() && mep.UseFixInstallPos())
      {
        point = ConvertUtility.ConvertToInchXYZ(mep.GetInstallPoint());

        // The normal is copied without unit conversion because it is a direction, not a position.
        Vector3D dir = mep.GetMEPNormal();
        XYZ ptShAxis = new XYZ(dir.X, dir.Y, dir.Z);

        pointAxis = ptShAxis;
      }
      else
      {
        MEPFittingRouteDirection fittingRouteDirection = mep.GetFittingRouteDirection();

        if (mep.MepLength() > 0)
        {
          // Example: dParameter 2 on an element of length 8 becomes 0.25, which is what the
          // normalized evaluations below expect.
          dParameter = dParameter / mep.MepLength();
        }

        if (fittingRouteDirection == MEPFittingRouteDirection.RoutingArc)
        {
          XYZ point1 = ConvertUtility.ConvertToInchXYZ(ptList[0]);
          XYZ point2 = ConvertUtility.ConvertToInchXYZ(ptList[1]);
          XYZ point3 = ConvertUtility.ConvertToInchXYZ(ptList[2]);

          // Same end/middle point order as in GetMepDataDistanceParameter, so a length maps back
          // to the same place it came from.
          Arc connectePathArc = Arc.Create(point1, point3, point2);
          if (connectePathArc != null)
          {
            
            // With normalized set to true, Origin is the point on the arc and BasisX is the first
            // derivative, used as the tangent direction; it is not rescaled here.
            Transform transform = connectePathArc.ComputeDerivatives(dParameter, true);
            point = transform.Origin;
            pointAxis = transform.BasisX;
          }
        }
        else if (fittingRouteDirection == MEPFittingRouteDirection.RoutingInLine)
        {
          XYZ point1 = ConvertUtility.ConvertToInchXYZ(ptList[0]);
          XYZ point2 = ConvertUtility.ConvertToInchXYZ(ptList[1]);

          Line connectesLine = Line.CreateBound(point1, point2);
          if (connectesLine != null)
          {
            // Evaluate with normalized true places 0 at point1 and 1 at point2; Direction is the
            // unit vector from point1 toward point2.
            point = connectesLine.Evaluate(dParameter, true);
            pointAxis = connectesLine.Direction;
          } 
        }
      }

      if (point != null)
      {
        // Only the position is converted back to metric; the direction components pass through
        // unchanged.
        Point3D point3D = ConvertUtility.ConvertMetricValue(point);
        ptSH = point3D;
       
        Vector3D vector3D = new Vector3D(pointAxis.X, pointAxis.Y, pointAxis.Z);
        dirSH = vector3D;

        bResult = true;
      }

      return bResult;
    }

    /// <summary>
    /// Resolves the MEP element by its unique-id string, in the linked document when LinkInstanceID
    /// is set and otherwise in the current one, and reports whether it is a fitting. If it cannot
    /// be resolved, the SH's relationship list is scanned instead, and the first related element
    /// that is a fitting makes the result true.
    /// </summary>
    public virtual bool IsSHinFittingMep(MEPModelData mep, SHInstance shInstance)
    {
      // Do the check the current mep element in shInstance
      Element shMep = null;

      Document doc = getCurDoc();
      if(mep != null)
      {
        string elementId = mep.Id;
        string ownerLinkInstanceId = mep.LinkInstanceID;
        if (!string.IsNullOrEmpty(ownerLinkInstanceId))
        {
          // The link instance lives in the host document, while the MEP element itself is looked
          // up in the link's document.
          RevitLinkInstance linkInstance = (RevitLinkInstance)doc.GetElement(ownerLinkInstanceId);
          if (linkInstance != null)
          {
            Document linkDoc = linkInstance.GetLinkDocument();
            if(linkDoc != null)
            {
              shMep = linkDoc.GetElement(elementId);
            }
          }
        }
        else
        {
          shMep = doc.GetElement(elementId);
        }
      }

      if(shMep != null)
      {
        return SHRevitCommon.IsFitting(shMep);
      }
      else
      {
        // Do the check the relationShip in shInstance
        bool bIsInFitting = false;

        foreach (SHRelationShipWithMEP relationShip in shInstance.InstanceData.getRelationshipWithMep())
        {
          // Relationship ids are looked up only in the current document, not in linked documents.
          shMep = doc.GetElement(relationShip.NotifyID());
          if(SHRevitCommon.IsFitting(shMep))
          {
            bIsInFitting = true;
            break;
          }
        }

        return bIsInFitting;
      }
    }

    /// <summary>
    /// Enables or disables ribbon panels as a whole through the AdWindows ComponentManager, and
    /// does nothing when no ribbon exists yet.
    /// </summary>
    public virtual void SetRevitRibbonButtonEnable(bool bEnable)
    {
      RibbonControl ribbon = ComponentManager.Ribbon;
      if (ribbon != null)
      {
        ribbon.IsPanelEnabled = bEnable;
      }
      return;
    }

    /// <summary>
    /// Fills gmTransfrom from the active project location's total transform: the origin is
    /// converted to metric and the three basis vectors are copied as they are. Any exception
    /// returns false, and fields assigned before the failure stay assigned.
    /// </summary>
    public virtual bool GetTransformFromInternalOriginToSurveyPoint(ref CoordSystem gmTransfrom)
    {
      try
      {
        Transform transform = getCurDoc().ActiveProjectLocation.GetTotalTransform();

        // m
        Point3D originalPt = new Point3D(ConvertUtility.ConvertMetricValue(transform.Origin.X), ConvertUtility.ConvertMetricValue(transform.Origin.Y), ConvertUtility.ConvertMetricValue(transform.Origin.Z));
        gmTransfrom.OrginalPt = originalPt;

        Vector3D xDir = new Vector3D(transform.BasisX.X, transform.BasisX.Y, transform.BasisX.Z);
        gmTransfrom.XDir = xDir;

        Vector3D yDir = new Vector3D(transform.BasisY.X, transform.BasisY.Y, transform.BasisY.Z);
        gmTransfrom.YDir = yDir;

        Vector3D zDir = new Vector3D(transform.BasisZ.X, transform.BasisZ.Y, transform.BasisZ.Z);
        gmTransfrom.ZDir = zDir;
      }
      catch (Exception)
      {
        return false;
      }

      return true;
    }

    /// <summary>
    /// Builds a coordinate system whose origin is the project base point, taken as the non-shared
    /// BasePoint, expressed relative to the shared origin and rotated by its angle; the axes are
    /// always the world axes. If no non-shared base point exists it returns false, and if several
    /// exist the last one read wins.
    /// </summary>
    public virtual bool GetTransformFromInternalOriginToProjectPoint(ref CoordSystem gmTransfrom)
    {
      try
      {
        Document doc = getCurDoc();

        IList<Element> basePoints = new FilteredElementCollector(doc).OfClass(typeof(BasePoint)).ToElements();
        double dGivenNorth = 0.0;
        double dEast = 0.0;
        double dNorth = 0.0;
        double dModelHeight = 0.0;
        bool bFoundBasePoint = false;

        foreach (BasePoint basePoint in basePoints)
        {
          if (basePoint == null)
          {
            continue;
          }

          if (!basePoint.IsShared)
          {
            // The angle is kept in radians for Math.Cos and Math.Sin, while the three distances
            // are converted to metric.
            dGivenNorth = basePoint.get_Parameter(BuiltInParameter.BASEPOINT_ANGLETON_PARAM).AsDouble();
            dEast = ConvertUtility.ConvertMetricValue(basePoint.get_Parameter(BuiltInParameter.BASEPOINT_EASTWEST_PARAM).AsDouble());
            dNorth = ConvertUtility.ConvertMetricValue(basePoint.get_Parameter(BuiltInParameter.BASEPOINT_NORTHSOUTH_PARAM).AsDouble());
            dModelHeight = ConvertUtility.ConvertMetricValue(basePoint.get_Parameter(BuiltInParameter.BASEPOINT_ELEVATION_PARAM).AsDouble());
            bFoundBasePoint = true;
          }
        }

        if (!bFoundBasePoint)
        {
          return false;
        }

       
        // The origin of the inverse total transform is where the shared origin lies in internal
        // coordinates; subtracting it gives the base point offset.
        XYZ pt = doc.ActiveProjectLocation.GetTotalTransform().Inverse.Origin;
        double dX = ConvertUtility.ConvertMetricValue(pt.X);
        double dY = ConvertUtility.ConvertMetricValue(pt.Y);
        double dZ = ConvertUtility.ConvertMetricValue(pt.Z); 

        // With angle t, dx = East − X and dy = North − Y, the origin becomes (cos t·dx − sin t·dy,
        // sin t·dx + cos t·dy, Elevation − Z). For example, t = 0, East 10 and X 4 gives x = 6.
        double dMidX = dNorth - dY;
        double dCosNo = Math.Cos(dGivenNorth) * dMidX;
        double dMidY = dEast - dX;
        double dSinNo = Math.Cos(dGivenNorth) * dMidY;
        Point3D originalPt = new Point3D(dSinNo - Math.Sin(dGivenNorth) * dMidX, Math.Sin(dGivenNorth) * dMidY + dCosNo, dModelHeight - dZ);
        gmTransfrom.OrginalPt = originalPt;

        Vector3D xDir = new Vector3D(1, 0, 0);
        gmTransfrom.XDir = xDir;

        Vector3D yDir = new Vector3D(0, 1, 0);
        gmTransfrom.YDir = yDir;

        Vector3D zDir = new Vector3D(0, 0, 1);
        gmTransfrom.ZDir = zDir;
      }
      catch (Exception)
      {
        return false;
      }

      return true;
    }

 
    /// <summary>
    /// For each SH instance placed through a link, applies that link's total transform to its root
    /// installation info. Instances without a link id, instances with an InstanceID already
    /// handled, and instances whose link cannot be resolved are skipped. It returns false only for
    /// a null list.
    /// </summary>
    public virtual bool TransformInstallationPoints(List<SHInstance> shInstanceList)
    {
       if (shInstanceList == null)
      {
        return false;
      }

      Document doc = getCurDoc();

      // store changed linked model, avoid multi handle
      Dictionary<string, RevitLinkInstance> dicLinkInstance = new Dictionary<string, RevitLinkInstance>();
      HashSet<string> dealShinstanceIDList = new HashSet<string>();

      foreach (SHInstance shInstance in shInstanceList)
      {
        if (string.IsNullOrWhiteSpace(shInstance.InstanceLinkId))
        {
          continue;
        }

        // avoid multi handle
        if (dealShinstanceIDList.Contains(shInstance.InstanceID))
        {
          continue;
        }
        dealShinstanceIDList.Add(shInstance.InstanceID);

        RevitLinkInstance linkInstance = null;
        // Only resolved links are cached, so an id that failed to resolve is looked up again for
        // each later instance that uses it.
        if (dicLinkInstance.ContainsKey(shInstance.InstanceLinkId))
        {
          linkInstance = dicLinkInstance[shInstance.InstanceLinkId];
        }
        else
        {
          RevitLinkInstance tmpLinkInstance = (RevitLinkInstance)doc.GetElement(shInstance.InstanceLinkId);
          if (tmpLinkInstance != null)
          {
            dicLinkInstance.Add(shInstance.InstanceLinkId, tmpLinkInstance);
            linkInstance = tmpLinkInstance;
          }
        }

        if (linkInstance != null)
          {
          Transform transform = linkInstance.GetTotalTransform();
          ToTransformInstallationPoints(shInstance.ShRootInstallInfoList, transform);
          }

        }


      return true;
    }


    /// <summary>
    /// Delegates relation creation to RevitSHCreate and returns false only when mepDataList is
    /// null.
    /// </summary>
    public virtual bool UpdateRelationSHAndMEP(SHInstance shInstance, MEPDataList mepDataList)
    {
      if(mepDataList == null)
      {
        return false;
      }

      RevitSHCreate.createRelationBetweenSHAndMEP(shInstance, mepDataList);

      return true;

    }

    /// <summary>
    /// Finds the open UIView that shows the active view and zooms it to fit; nothing happens when
    /// that view is not among the open UI views.
    /// </summary>
    public virtual void ZoomCurrentViewToFit()
    {
      UIApplication uiApp = getCurUiApplication();
      if (uiApp != null)
      {
        UIDocument uiDoc = uiApp.ActiveUIDocument;
        View curView = uiDoc.Document.ActiveView;

        UIView revitUIView = null;
        foreach (UIView uIView in uiDoc.GetOpenUIViews())
        {
          if (uIView.ViewId.Equals(curView.Id))
          {
            revitUIView = uIView;
            break;
          }
        }

        if (revitUIView != null)
        {
          revitUIView.ZoomToFit();
        }
      }
    }

    /// <summary>
    /// Returns false without touching the refs when no UI application is available; otherwise the
    /// result and positions come from SHRevitCommon.
    /// </summary>
    public virtual bool GetModelessWindowPos(ref double topPos, ref double leftPos)
    {
      UIApplication uiApp = getCurUiApplication();
      if (uiApp == null)
      {
        return false;
      }

      return SHRevitCommon.GetModelessWindowPos(uiApp.ActiveUIDocument, ref topPos, ref leftPos);
    }

    /// <summary>
    /// Returns null when the element is not found or its LevelId resolves to no element, as happens
    /// for elements without a level.
    /// </summary>
    public virtual string GetLevelName(string id)
    {
      Document doc = getCurDoc();
      Element componentInstance = doc.GetElement(id);
      if (componentInstance == null)
      {
        return null;
      }
      Level level = (Level)doc.GetElement(componentInstance.LevelId);
      if (level == null)
      {
        return null;
      }
      return level.Name;
    }

    /// <summary>
    /// Each dictionary entry is a group of element unique ids that share one part number value.
    /// Everything runs in one transaction: an exception rolls it back and is rethrown. Tags are
    /// added only when bAddTag is set and the active view is exactly a ViewPlan or ViewSection, and
    /// at most one tag is created per group.
    /// </summary>
    public virtual void UpdateSHNumberingData(Dictionary<List<string>, string> shIdToNumberingData, bool bAddTag)
    {

      if (shIdToNumberingData == null || shIdToNumberingData.Count == 0)
      {
        return;
      }
      Document doc = getCurDoc();
      System.Resources.ResourceManager resManager = SHCommonSettings.SHResourceManager;

      Transaction trans = new Transaction(doc);
      try
      {
        if (trans.Start(resManager.GetString("TRANSACTION_SHNumbering")) == TransactionStatus.Started)
        {
          List<ElementId> listSHTagIds = new List<ElementId>();
          ElementId tagTypeId = ElementId.InvalidElementId;
          string tagName = null;

          #region  Add/Update Nubmering SHTags
          if (bAddTag)
          {
            // GetType() equality matches only these exact classes; in any other view tagTypeId
            // stays invalid, so no tag is created later.
            if (doc.ActiveView.GetType() == typeof(ViewPlan) || doc.ActiveView.GetType() == typeof(ViewSection))
            {
              tagName = "MC_SH_PartNumber";
              // add/load tag symbol
              tagTypeId = GetOrLoadNumberTagSymbol(tagName, doc, tagTypeId);

              // Only tags in the active view are collected, so an element tagged in another view
              // still gets a new tag here.
              FilteredElementCollector collector = new FilteredElementCollector(doc, doc.ActiveView.Id);
              var findedTags = collector.OfClass(typeof(IndependentTag)).OfCategory(BuiltInCategory.OST_GenericModelTags).ToElements();
              if (findedTags != null)
              {
                foreach (Element element in findedTags)
                {
                  IndependentTag independentTag = element as IndependentTag;
                  if (independentTag == null)
                  {
                    continue;
                  }

                  if (independentTag.Name == tagName)
                  {
                    List<ElementId> taggedElementIds = new List<ElementId>(independentTag.GetTaggedLocalElementIds());
                    if(taggedElementIds.Count > 0)
                    {
                      listSHTagIds.Add(taggedElementIds[0]);   // only fetch the first one
                    }
                  }
                }
              }
            }
          }
          #endregion

          #region  Add/Update Nubmering SHParameters
          foreach (var elemShIds in shIdToNumberingData)
          {
            bool bHaveExistTag = false;
            Element firstElement = null;
            foreach (string shId in elemShIds.Key)
            {
              Element elem = doc.GetElement(shId);
              if (elem == null)
              {
                continue;
              }

              if(firstElement == null)
              {
                firstElement = elem;
              }

              // A group counts as tagged if any of its elements already carries a part number tag,
              // which prevents a second tag for the group.
              bHaveExistTag |= listSHTagIds.Contains(elem.Id);

              // update Part number
              Guid mcPartNumberGuid = new Guid(RevitSharedParameter.MC_PartNumber);
              Parameter pShNumberingParam = elem.get_Parameter(mcPartNumberGuid);
              if (pShNumberingParam == null)
              {
                // Binds the part number shared parameter to the document once, then retries the
                // lookup; if it is still missing, that element is skipped.
                if (!RevitSharedParameter.AddPartNumberShareParameter(this.m_uiControlledApplication.ControlledApplication, doc))
                {
                  throw new SHPluginException(resManager.GetString("Warning_NuberingNoShareParameter"));
                }

                // retry
                pShNumberingParam = elem.get_Parameter(mcPartNumberGuid);
              }

              if (pShNumberingParam != null)
              {
                pShNumberingParam.Set(elemShIds.Value);
              }
            }

            if (!bHaveExistTag && firstElement != null && tagTypeId != ElementId.InvalidElementId)
            {
              // The first element needs a point location; with any other location the cast gives
              // null and the resulting exception rolls back every change in this call.
              XYZ tagPos = (firstElement.Location as LocationPoint).Point;
              Reference reference = new Reference(firstElement);
              IndependentTag newTag =  IndependentTag.Create(doc, doc.ActiveView.Id, reference, true, TagMode.TM_ADDBY_CATEGORY,TagOrientation.Horizontal, tagPos);
              newTag.LeaderEndCondition = LeaderEndCondition.Free;
              newTag.SetLeaderEnd(reference, tagPos);
              // The tag head is offset from the element by 1.5 in X and 0.7 in Y, in Revit
              // internal units.
              newTag.TagHeadPosition = tagPos + new XYZ(1.5, 0.7, tagPos.Z);
              newTag.ChangeTypeId(tagTypeId);
            }
          }
          #endregion
        }
      }
      catch (Exception)
      {
        // Rolling back before rethrowing discards the parameter values and tags already written in
        // this call.
        trans.RollBack();
        throw;
      }

      trans.Commit();

      return;
    }

    /// <summary>
    /// Blanks the part number on each element found and deletes every MC_SH_PartNumber tag in the
    /// document whose first tagged element is one of them. Ids that do not resolve are skipped.
    /// Tags are removed even when the element lacks the parameter.
    /// </summary>
    public virtual void ClearSHNumberingData(List<string> shIds)
    {
      if (shIds == null || shIds.Count == 0)
      {
        return;
      }

      Document doc = getCurDoc();
      System.Resources.ResourceManager resManager = SHCommonSettings.SHResourceManager;

      Transaction trans = new Transaction(doc);
      try
      {
        if (trans.Start(resManager.GetString("TRANSACTION_SHNumbering")) == TransactionStatus.Started)
        {
          List<ElementId> listSHTagIds = new List<ElementId>();

          foreach (string shId in shIds)
          {
            Element elem = doc.GetElement(shId);
            if (elem == null)
            {
              continue;
            }

            // clear Part number
            Guid mcPartNumberGuid = new Guid(RevitSharedParameter.MC_PartNumber);
            Parameter pMakePartForShop = elem.get_Parameter(mcPartNumberGuid);
            if (pMakePartForShop != null)
            {
              pMakePartForShop.Set("");
            }

            listSHTagIds.Add(elem.Id);
          }

          string tagName = "MC_SH_PartNumber";
          // This collector covers the whole document, unlike the active-view search in
          // UpdateSHNumberingData, so tags in every view are removed.
          var collector = new FilteredElementCollector(doc);
          var findedTags = collector.OfClass(typeof(IndependentTag)).OfCategory(BuiltInCategory.OST_GenericModelTags).ToElements();
          if (findedTags != null)
          {
            foreach (Element element in findedTags)
            {
              IndependentTag independentTag = element as IndependentTag;
              if(independentTag == null)
              {
                continue;
              }

              if (independentTag.Name == tagName)
              {
                ElementId elementId = null;
                List<ElementId> taggedElementIds = new List<ElementId>(independentTag.GetTaggedLocalElementIds());
                if(taggedElementIds.Count > 0)
                {
                  elementId = taggedElementIds[0];   // only fetch the first one
                }

                // Only the first tagged element is compared, so a tag whose other tagged elements
                // are in the list is kept.
                if (elementId != null && listSHTagIds.Contains(elementId))
                {
                  doc.Delete(independentTag.Id);
                }
              }
            }
          }

        }
      }
      catch (Exception)
      {
        trans.RollBack();

        throw;
      }

      trans.Commit();

      return;
    }
  }
}
