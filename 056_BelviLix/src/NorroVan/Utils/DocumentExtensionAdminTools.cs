/*
 * Compares and converts positions between the current Revit document and its loaded links.
 * FilterLinkedDocument and FilterBasePoint gather the documents and their two base points.
 * IsSameBasePointWithLinked uses them to check the links against the host. The two
 * GetLevelElevation overloads convert a level's elevation from feet to millimetres and shift it
 * between references using base-point elevation and shared positions.
 */
using Autodesk.Revit.DB;
using BelviLix.Plugins.Features1.UI.Models;
using System.Collections.Generic;
using System.Linq;

namespace NorroVan.Utils
{
    public static partial class DocumentExtension
    {
        /// <summary>
        /// Every RevitLinkInstance is visited. Instances whose link is not loaded give null from
        /// GetLinkDocument and are skipped. A document placed several times is added once per
        /// instance.
        /// </summary>
        public static List<Document> FilterLinkedDocument(Document curDoc)
        {
            List<Document> allLinkedDoc = new List<Document>();
            List<RevitLinkInstance> allLinkedInstance = GetElements<RevitLinkInstance>(curDoc);
            foreach (RevitLinkInstance linkInstance in allLinkedInstance)
            {
                Document linkedDoc = linkInstance.GetLinkDocument();
                if (linkedDoc != null)
                {
                    allLinkedDoc.Add(linkedDoc);
                }
            }
            return allLinkedDoc;
        }
        /// <summary>
        /// Returns the first ProjectLocation in collector order, or null when there is none.
        /// </summary>
        public static ProjectLocation FilterProjectLocation(Document curDoc)
        {
            FilteredElementCollector collector = new FilteredElementCollector(curDoc).OfClass(typeof(ProjectLocation));
            IEnumerable<ProjectLocation> allProjectLocations = collector.ToElements().OfType<ProjectLocation>();
            return allProjectLocations.FirstOrDefault();
        }

        /// <summary>
        /// IsShared marks the survey point, and any other BasePoint is taken as the project base
        /// point. If several of one kind exist, the last one enumerated is kept. Returns true only
        /// when both kinds were found.
        /// </summary>
        public static bool FilterBasePoint(this Document curDoc, out BasePoint surveyPoint, out BasePoint projectBasePoint)
        {
            projectBasePoint = null;
            surveyPoint = null;
            FilteredElementCollector collector = new FilteredElementCollector(curDoc).OfClass(typeof(BasePoint));
            IEnumerable<BasePoint> allBasePoints = collector.ToElements().OfType<BasePoint>();
            foreach (BasePoint basePoint in allBasePoints)
            {
                if (basePoint.IsShared)
                {
                    surveyPoint = basePoint;
                }
                else
                {
                    projectBasePoint = basePoint;
                }
            }
            return projectBasePoint != null && surveyPoint != null;
        }

        /// <summary>
        /// Returns false when the host lacks either point. Links missing a point are skipped, so
        /// with no usable links the result is true. The first link whose project base point or
        /// survey point fails IsBasePointEqual returns false.
        /// </summary>
        public static bool IsSameBasePointWithLinked(Document curDoc)
        {
            BasePoint curSurveyPoint = null;
            BasePoint curProjectBasePoint = null;
            bool bResult = FilterBasePoint(curDoc, out curSurveyPoint, out curProjectBasePoint);
            if (!bResult)
            {
                return false;
            }
            List<Document> allLinkedDoc = FilterLinkedDocument(curDoc);
            foreach (Document linkedDoc in allLinkedDoc)
            {
                BasePoint linkedSurveyPoint = null;
                BasePoint linkedProjectBasePoint = null;
                bool bLinkedResult = FilterBasePoint(linkedDoc, out linkedSurveyPoint, out linkedProjectBasePoint);
                if (!bLinkedResult)
                {
                    continue;
                }
                bool bBasePointResult = SelvaLin.RevitCommon.IsBasePointEqual(curProjectBasePoint, linkedProjectBasePoint);
                bool bSurveyPointResult = SelvaLin.RevitCommon.IsBasePointEqual(curSurveyPoint, linkedSurveyPoint);
                if (!bBasePointResult || !bSurveyPointResult)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Converts feet to millimetres, so 10 ft gives 3048. Returns 0 when the parameter is
        /// missing.
        /// </summary>
        public static double GetBaseElevation(BasePoint projectBasePoint)
        {
            double baseElevation = 0;
            const int iProjectBasePointElevation = -1150193;
            Parameter pElevation = projectBasePoint.get_Parameter((BuiltInParameter)iProjectBasePointElevation);
            if (pElevation != null)
            {
                baseElevation = pElevation.AsDouble() * 304.8;
            }
            return baseElevation;
        }

        /// <summary>
        /// 计算level的标高值
        /// </summary>
        /// <param name="curDoc">当前文档</param>
        /// <param name="level">需要计算标高的level，标高的文档应该等于当前文档</param>
        /// <param name="iReferElevationBaseCode">标高参照，0：项目基点，1测量点</param>
        /// <returns></returns>
        public static double GetLevelElevation(Document curDoc, Level level, int iReferElevationBaseCode)
        {
            double dLevelElevation = level.Elevation * 304.8;//unit is foot in revit api
            int iLevelElevationCode = ProjectWizardLevel.GetElevationBaseCode(level);
            // The value shifts only when the level's code differs from the requested one and the
            // host has both base points. Code 0 adds the base-point elevation and any other code
            // subtracts it. For example, 3000 mm with code 0, a 500 mm base elevation and request
            // 1 gives 3500.
            if (iReferElevationBaseCode != iLevelElevationCode && FilterBasePoint(curDoc, out BasePoint curSurveyPoint, out BasePoint curProjectBasePoint))
            {
                double dBasePointElevation = GetBaseElevation(curProjectBasePoint);
                if (iLevelElevationCode == 0)
                {
                    dLevelElevation += dBasePointElevation;
                }
                else
                {
                    dLevelElevation -= dBasePointElevation;
                }
            }
            return dLevelElevation;
        }

        /// <summary>
        ///  计算linkedLevel的标高值
        /// </summary>
        /// <param name="curDoc">当前文档</param>
        /// <param name="linkInstance">revitlink</param>
        /// <param name="level">需要计算标高的level</param>
        /// <param name="iReferElevationBaseCode">标高参照，0：项目基点，1测量点</param>
        /// <returns></returns>
        public static double GetLevelElevation(Document curDoc, RevitLinkInstance linkInstance, Level level, int iReferElevationBaseCode)
        {
            double dLevelElevation = level.Elevation * 304.8;
            Document doc = level.Document;
            Transform tfToLinked = linkInstance.GetTransform();
            XYZ iosCurDoc = SelvaLin.RevitCommon.InternalOriginSharedPosition(curDoc);
            XYZ iosLinkedDoc = SelvaLin.RevitCommon.InternalOriginSharedPosition(doc);
            // Without both base points in both documents, the plain converted elevation is
            // returned.
            if (FilterBasePoint(curDoc, out BasePoint curSurveyPoint, out BasePoint curProjectBasePoint) &&
               FilterBasePoint(doc, out BasePoint cmpSurveyPoint, out BasePoint cmpProjectBasePoint))
            {
                XYZ curSurveyPointXYZ = SelvaLin.RevitCommon.BasePointSharedPosition(curProjectBasePoint);
                XYZ cmpSurveyPointXYZ = SelvaLin.RevitCommon.BasePointSharedPosition(cmpProjectBasePoint);
                XYZ cmpSurveyPointXYZEx = SelvaLin.RevitCommon.BasePointSharedPositionEx(cmpProjectBasePoint);
                // Maps the link's point through the instance transform into host coordinates, so
                // its Z reflects where the link is placed.
                XYZ calSurveyPointInCurXYZ = tfToLinked.OfPoint(cmpSurveyPointXYZEx);
                int iLevelElevationCode = ProjectWizardLevel.GetElevationBaseCode(level);
                if (1 == iLevelElevationCode)
                {
                    dLevelElevation -= cmpSurveyPointXYZ.Z * 304.8;
                }
                // Z values are in feet and scaled by 304.8. For example, a transformed Z of 2 ft
                // and a host Z of 1.5 ft add a net 152.4 mm.
                dLevelElevation += calSurveyPointInCurXYZ.Z * 304.8;
                dLevelElevation -= curSurveyPointXYZ.Z * 304.8;
                double dBasePointElevation = GetBaseElevation(curProjectBasePoint);
                // Request code 1 adds the host base-point elevation, and code 0 leaves it out.
                if (1 == iReferElevationBaseCode)
                {
                    dLevelElevation += dBasePointElevation;
                }
                // Adds the difference between the host's and the link's
                // InternalOriginSharedPosition Z, in millimetres.
                dLevelElevation += (iosCurDoc.Z - iosLinkedDoc.Z) * 304.8;
            }
            return dLevelElevation;
        }
    }
}
