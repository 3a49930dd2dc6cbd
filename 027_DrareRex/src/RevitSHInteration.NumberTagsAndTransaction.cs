/*
 * Places part-number tags on element groups in plan and section views, reads part numbers, and
 * builds oriented boxes for elements, including elements inside linked models. Every Revit call
 * goes through the document chosen by getCurDoc. Tagging runs inside its own transaction and uses
 * GetOrLoadNumberTagSymbol to find the tag type, or to load it from the design data folder. The
 * boxes come from wall geometry, beam/column geometry or a MEP fallback in feet; they are then
 * scaled to millimetres and moved into host coordinates by the link transform. A stored
 * transaction can be closed and reopened by callers, with a flag that chooses commit or rollback.
 * FailureHandler clears warnings from Revit failure processing.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace DrareRex
{
    public partial class RevitSHInteration : AlveVia.ISHInteraction {

        /// <summary>
        /// Each inner list is one group of element id strings. A group gets one tag, at its first
        /// resolvable element, when it needs numbering and none of its elements is already tagged.
        /// A null or empty list does nothing and opens no transaction. Any exception inside the
        /// transaction rolls it back and is rethrown.
        /// </summary>
        public virtual void ShowSHNumberingData(List<List<string>> groupSHList) {
            if(groupSHList != null && groupSHList.Count > 0) { 

                Document curDoc = getCurDoc();
                Transaction tran = new Transaction(curDoc);
                System.Resources.ResourceManager resource = BrabeRex.SHCommonSettings.SHResourceManager;
                try {
                    // The transaction name is looked up from the shared resource manager.
                    if (tran.Start(resource.GetString("TRANSACTION_SHNumbering")) == TransactionStatus.Started) {
                        List<ElementId> numberingTagElementIds = new List<ElementId>();
                        ElementId numberTagEleID = ElementId.InvalidElementId;
                        String tagFamilyName = "MC_SH_PartNumber";
                        // The type comparison is exact, so only ViewPlan and ViewSection qualify.
                        // In any other view the tag type id stays invalid, so the check before tag
                        // creation fails and no tag is made.
                        if (curDoc.ActiveView.GetType() == typeof(ViewPlan) || curDoc.ActiveView.GetType() == typeof(ViewSection)) { 
                            // The tag type is looked up or loaded inside the open transaction,
                            // because loading a family changes the document.
                            numberTagEleID = GetOrLoadNumberTagSymbol(tagFamilyName,curDoc,numberTagEleID);

                            // Collects the multi-category tags already present in the active view.
                            // For each one named like the tag family, the first element it tags is
                            // recorded, so groups that are already tagged are skipped further
                            // down.
                            var oFilter = new FilteredElementCollector(curDoc, curDoc.ActiveView.Id);
                            oFilter.OfClass(typeof(IndependentTag)).OfCategory(BuiltInCategory.OST_MultiCategoryTags);
                            var itor = oFilter.ToElements().GetEnumerator();
                            while (itor.MoveNext())
                            {
                                Element oElem = itor.Current;
                                IndependentTag tagEle = oElem as IndependentTag;
                                if (tagEle == null)
                                    continue;
                                if (tagEle.Name == tagFamilyName)
                                {
                                    List<ElementId> tagForEle = new List<ElementId>(tagEle.GetTaggedLocalElementIds());
                                    if (tagForEle.Count > 0) {
                                        numberingTagElementIds.Add(tagForEle[0]);
                                    }                                    
                                }
                            }
                        }
                        foreach (List<String> group in groupSHList) { 
                            bool isExistTag = false;
                            bool isNeedNumbering = false;
                            Element firstElementInGroup = null;
                            foreach (String eleId in group) {
                                // Ids that do not resolve in the current document are skipped and
                                // cannot become the group's anchor element.
                                Element element = curDoc.GetElement(eleId);
                                if (element == null) {
                                    continue;
                                }

                                if(firstElementInGroup == null) {
                                    firstElementInGroup = element;
                                }

                                if (numberingTagElementIds.Contains(element.Id)) {
                                    isExistTag = true;
                                }

                                // isNeedNumbering is overwritten for every element that has the
                                // MC_PartNumber parameter. The last such element in the group
                                // therefore decides: a group ending in an element with an empty
                                // part number is not tagged.
                                var numberingParam = element.get_Parameter(new Guid(RevitSharedParameter.MC_PartNumber));
                                if (numberingParam != null) {
                                    var partNumberingParam = element.get_Parameter(new Guid(RevitSharedParameter.MC_PartNumber));
                                    if(partNumberingParam != null) {
                                        isNeedNumbering = !string.IsNullOrEmpty(partNumberingParam.AsString());
                                    }
                                }
                            }

                            if (isNeedNumbering && !isExistTag && firstElementInGroup!=null && numberTagEleID != ElementId.InvalidElementId) {
                                //add numbering element 
                                var locPointFirstEle = firstElementInGroup.Location as LocationPoint;
                                var locCurveFirstEle = firstElementInGroup.Location as LocationCurve;
                                // The anchor is the element's location point, or else the midpoint
                                // of its location curve (normalised parameter 0.5). An element
                                // with neither is skipped, and its group is left untagged.
                                XYZ locatonFirstEle = locPointFirstEle != null ? locPointFirstEle.Point
                                    : (locCurveFirstEle != null && locCurveFirstEle.Curve != null ? locCurveFirstEle.Curve.Evaluate(0.5, true) : null);
                                if (locatonFirstEle == null) {
                                    continue;
                                }
                                Reference shRef = new Reference(firstElementInGroup);
                                // The tag is created by category with a leader at the anchor. Its
                                // leader end is then freed and pinned to the anchor, its head is
                                // moved, and it is switched to the part-number tag type.
                                IndependentTag tag = IndependentTag.Create(curDoc, curDoc.ActiveView.Id, shRef, true,
                                                                TagMode.TM_ADDBY_CATEGORY, TagOrientation.Horizontal, locatonFirstEle);
                                tag.LeaderEndCondition = LeaderEndCondition.Free;
                                tag.SetLeaderEnd(shRef, locatonFirstEle);
                                // The offset also carries the anchor's Z. For example, an anchor
                                // at (10, 5, 3) puts the head at (11.5, 5.7, 6).
                                tag.TagHeadPosition = locatonFirstEle + new XYZ(1.5,0.7,locatonFirstEle.Z);
                                tag.ChangeTypeId(numberTagEleID);
                            }
                        }
                    }
                }
                catch (Exception ex) {
                    // The rollback is done before the rethrow, so the caller sees the original
                    // exception with no changes kept.
                    tran.RollBack();
                    throw;
                }
                tran.Commit();
            }
        }

        /// <summary>
        /// Returns the id of the first multi-category tag symbol whose family name matches. When
        /// there is no match and tagFamilyName plus ".rfa" exists in the design data folder, the
        /// family is loaded and its first symbol id is returned. Load errors are swallowed, and the
        /// incoming tagSmbolId comes back unchanged. The load is tried only when the incoming id is
        /// InvalidElementId and no match was found.
        /// </summary>
        public ElementId GetOrLoadNumberTagSymbol(String tagFamilyName, Document curDoc, ElementId  tagSmbolId)
        {
            var strFilePath = BrabeRex.SHCommonSettings.SHDataDesignPath() + tagFamilyName + ".rfa";

            var oFilter = new FilteredElementCollector(curDoc);
            oFilter.OfClass(typeof(FamilySymbol)).OfCategory(BuiltInCategory.OST_MultiCategoryTags);
            var itor = oFilter.ToElements().GetEnumerator();
            while (itor.MoveNext())
            {
                Element oElem = itor.Current;
                FamilySymbol symbol = oElem as FamilySymbol;
                if (symbol.Family.Name == tagFamilyName)
                {
                    tagSmbolId = oElem.Id;
                    break;
                }
            }
            
            if (tagSmbolId == ElementId.InvalidElementId && System.IO.File.Exists(strFilePath))
            {
                try
                {
                    Family family = null;
                    curDoc.LoadFamily(strFilePath, out family);
                    curDoc.Regenerate();
                    if (family != null)
                    {
                        // Only the first symbol of the loaded family is used.
                        var itorr = family.GetFamilySymbolIds().GetEnumerator();
                        if (itorr.MoveNext())
                        {
                            tagSmbolId = itorr.Current;
                        }
                    }
                }
                catch (Exception ex)
                {

                }
            }
            return tagSmbolId;
        }
        /// <summary>
        /// Looks in the active document first, then through PickRevitModel.GetElementIncludeLink,
        /// which can return an element from a link. Returns the MC_PartNumber string, or null when
        /// neither the element nor the parameter is found.
        /// </summary>
        public virtual string GetSHNumbering(String id) {
            string numbering = null;
            Document curDoc = getCurDoc();
            Element element = curDoc.GetElement(id);
            if (element == null) {
                Document linkDoc = null;
                element = PickRevitModel.GetElementIncludeLink(curDoc, id, ref linkDoc);
            }

            if (element != null) {
                var numberingParam = element.get_Parameter(new Guid(RevitSharedParameter.MC_PartNumber));
                if (numberingParam != null) {
                    numbering = numberingParam.AsString();
                }
            }
            return numbering;
        }
        /// <summary>
        /// Fills box3d with an oriented box in millimetres, placed in host coordinates when linkId
        /// names a link instance. Returns false if the element cannot be found or no box can be
        /// computed, also when linkId is set but names no link or one that is not loaded.
        /// </summary>
        public virtual bool GetElementTiltBox(String id,String linkId, ref IFCExchangerData.Box3D box3d) {

            Document curDoc = getCurDoc();
            var transform = Autodesk.Revit.DB.Transform.Identity;
            Element element = null;
    
            if (!string.IsNullOrEmpty(linkId)) {
                // This is a direct cast, so linkId must name a RevitLinkInstance or the cast
                // throws. When a link is found, its total transform is kept even if the link
                // document is not loaded.
                Autodesk.Revit.DB.RevitLinkInstance linkInstance = (Autodesk.Revit.DB.RevitLinkInstance)curDoc.GetElement(linkId);
                if (linkInstance != null)
                {
                    transform = linkInstance.GetTotalTransform();
                    Document linkDocument = linkInstance.GetLinkDocument();
                    if (linkDocument != null)
                    {
                        element = linkDocument.GetElement(id);
                    }
                }
            }
            else {
                element = curDoc.GetElement(id);
            }
        
            if (element == null) {
                return false;
            }
            bool isBoxGot = false;
            // Exact type checks send walls and family instances to their own builders. Any other
            // element, or a builder that returns false, falls back to
            // RevitMEPCreate.GetElementTiltBox.
            if (element.GetType() == typeof(Autodesk.Revit.DB.Wall))
            {
                Autodesk.Revit.DB.Wall wall = element as Autodesk.Revit.DB.Wall;
                isBoxGot = GetWallTiltBox(wall,ref box3d);
            }
            else if (element.GetType() == typeof(Autodesk.Revit.DB.FamilyInstance))
            {
                var familyInstance = element as Autodesk.Revit.DB.FamilyInstance;
                isBoxGot = GetBeamColumnTiltBox(familyInstance,ref box3d);
            }
            if (!isBoxGot)
            {
                if (!RevitMEPCreate.GetElementTiltBox(element,ref box3d)) {
                    return false;
                }
            }

            // The builders work in Revit's internal feet, and 1 ft is 304.8 mm. A 0.5 ft width
            // becomes 152.4 mm. The axes are direction vectors, so they are not scaled.
            IFCExchangerData.Point3D pt3d = new IFCExchangerData.Point3D(box3d.CenterPoint.X * 304.8,
                                                                         box3d.CenterPoint.Y * 304.8,
                                                                         box3d.CenterPoint.Z * 304.8);
            box3d.CenterPoint = pt3d;
            box3d.Width =   box3d.Width * 304.8; 
            box3d.Height =  box3d.Height * 304.8;
            box3d.Length =  box3d.Length * 304.8;
          
            // The transform stays the identity when no link is used, and then the box is returned
            // as computed.
            if (!transform.IsIdentity)
            {           
                {
                    XYZ ptCenter = new XYZ(box3d.CenterPoint.X, box3d.CenterPoint.Y, box3d.CenterPoint.Z);
                    // The centre is already in millimetres, so it is taken back to feet for the
                    // link transform and then converted again. Axes go through OfVector so
                    // the translation does not affect them.
                    ptCenter = transform.OfPoint(ptCenter.Divide(304.8)).Multiply(304.8);

                    XYZ pt3X = new XYZ(box3d.AxisX.X, box3d.AxisX.Y, box3d.AxisX.Z);
                    pt3X = transform.OfVector(pt3X);

                    XYZ pt3Y = new XYZ(box3d.AxisY.X, box3d.AxisY.Y, box3d.AxisY.Z);
                    pt3Y = transform.OfVector(pt3Y);

                    XYZ pt3Z = new XYZ(box3d.AxisZ.X, box3d.AxisZ.Y, box3d.AxisZ.Z);
                    pt3Z = transform.OfVector(pt3Z);

                    IFCExchangerData.Point3D pt3 = new IFCExchangerData.Point3D(ptCenter.X, ptCenter.Y, ptCenter.Z);
                    box3d.CenterPoint = pt3;

                    IFCExchangerData.Vector3D vt3X = new IFCExchangerData.Vector3D(pt3X.X, pt3X.Y, pt3X.Z);
                    box3d.AxisX = vt3X;
                    IFCExchangerData.Vector3D vt3Y = new IFCExchangerData.Vector3D(pt3Y.X, pt3Y.Y, pt3Y.Z);
                    box3d.AxisY = vt3Y;
                    IFCExchangerData.Vector3D vt3Z = new IFCExchangerData.Vector3D(pt3Z.X, pt3Z.Y, pt3Z.Z);
                    box3d.AxisZ = vt3Z;
                }
            }
            return true;
        }

        /// <summary>
        /// Works only for walls whose location is a straight line and whose type is Basic or
        /// Curtain. It returns false otherwise and leaves box3d untouched. Lengths stay in feet.
        /// </summary>
        public bool GetWallTiltBox(Wall wall, ref IFCExchangerData.Box3D box3d) { 
            var wallLocation = wall.Location as LocationCurve;
            if(wallLocation == null) {
                return false;

            }

            var wallLine = wallLocation.Curve as Line;
            if (wallLine == null) {
                return false;
            }

            // endPt2 is the line's start and endPt1 its end, so AxisX points from start to end.
            var endPt2 = wallLine.GetEndPoint(0);
            var endPt1 = wallLine.GetEndPoint(1);

            var wallType = wall.WallType;
            if(wallType.Kind == WallKind.Basic || wallType.Kind == WallKind.Curtain)
            {
              
                var wallOrientation = wall.Orientation;
                var wallDepth = wallType.Width;
                // A curtain wall with a grid uses a fixed depth of 2.0 ft instead of the type
                // width.
                if(wallType.Kind == WallKind.Curtain && wall.CurtainGrid !=null)
                {
                    wallDepth = 2.0;
                }
                var boundingBox = wall.get_BoundingBox(null);

                var minPt = boundingBox.Min;
                var maxPt = boundingBox.Max;

                // The X and Y come from the location line and the Z from the bounding box. Ends
                // (0,0,0) and (10,0,0) with a box Z range of 0 to 12 give centre (5,0,6), length
                // 10 and height 12.
                var ptCenter = new IFCExchangerData.Point3D( (endPt1.X + endPt2.X)*0.5, 
                                                            (endPt1.Y + endPt2.Y) * 0.5,
                                                            (maxPt.Z +minPt.Z)*0.5);
                box3d.CenterPoint = ptCenter;

                var vecX = endPt1.Subtract(endPt2);
                var length = vecX.GetLength();
                vecX = vecX.Normalize();

                // Crossing the line direction with the wall orientation gives the third axis.
                // (1,0,0) crossed with (0,1,0) gives (0,0,1), so AxisZ is vertical for an upright
                // wall.
                var vecY = vecX.CrossProduct(wallOrientation);

                var height = maxPt.Z - minPt.Z;
                vecY = vecY.Normalize();


                IFCExchangerData.Vector3D vecAixX = new IFCExchangerData.Vector3D(vecX.X, vecX.Y, vecX.Z);
                box3d.AxisX = vecAixX;
                box3d.Length = length;

                IFCExchangerData.Vector3D vecAixY = new IFCExchangerData.Vector3D(wallOrientation.X, wallOrientation.Y, wallOrientation.Z);
                box3d.AxisY = vecAixY;
                box3d.Width = wallDepth;

                IFCExchangerData.Vector3D vecAixZ = new IFCExchangerData.Vector3D(vecY.X, vecY.Y, vecY.Z);
                box3d.AxisZ = vecAixZ;
                box3d.Height = height;

                return true;          
            }
            return false;
        }

        /// <summary>
        /// Writes the view direction only when the active view is exactly a ViewSection. Otherwise
        /// it returns false and leaves viewDirection unchanged.
        /// </summary>
        public virtual bool GetCurrentSectionViewDirection(ref BrabeRex.Vector3D viewDirection) {
            Document curDoc = getCurDoc();
            if(curDoc == null) {
                return false;
            }

            View curView = curDoc.ActiveView;
            if (curView == null) {
                return false;
            }

            if(curView.GetType() != typeof(ViewSection)) {
                return false;
            }

            ViewSection viewSection = curView as ViewSection;
            viewDirection.set(viewSection.ViewDirection.X, viewSection.ViewDirection.Y, viewSection.ViewDirection.Z);
          
            return true;
        }
        /// <summary>
        /// The stored transaction is shared by the stop and restart methods below. The caller
        /// creates it.
        /// </summary>
        public virtual void SetTranstion(Transaction Transtion) {
            m_transaction = Transtion;
        }
        public virtual Transaction GetTranstion() {         
            return m_transaction;
        }
        /// <summary>
        /// Saves the transaction's name to m_sName. If the transaction is open, it is committed or
        /// rolled back according to the flag from SetNeedCommited.
        /// </summary>
        public virtual void StopCurrentTranscction() {
            var tran = m_transaction;
            if(tran != null) {
                m_sName = tran.GetName();
                if (m_transaction.HasStarted()) {
                    if (m_isNeedCommited) {
                        m_transaction.Commit();
                    }
                    else {
                        m_transaction.RollBack();
                    }

                } 
            }
        }
        /// <summary>
        /// Starts the same stored Transaction object again if it is not running. A started one is
        /// left alone.
        /// </summary>
        public virtual void RestartCurrentTranscction() {
            var tran = m_transaction;
            if(tran != null) {
                if (!tran.HasStarted()) {
                    m_transaction.Start();
                }
            }            
        }
        public virtual void SetNeedCommited(bool isNeedCommit) {
            m_isNeedCommited = isNeedCommit;
        }

        /// <summary>
        /// Uses the active UI document when external command data is present, and the stored m_doc
        /// otherwise.
        /// </summary>
        private Document getCurDoc() {
            Document curDoc = null;
            if (m_externalCommandData != null) {
                curDoc = m_externalCommandData.Application.ActiveUIDocument.Document;
            } 
            else  {
                curDoc = m_doc;
            }
            return curDoc;
        }

        /// <summary>
        /// Picks the UI application the same way getCurDoc picks the document: external command
        /// data first, then m_uiApplication.
        /// </summary>
        private Autodesk.Revit.UI.UIApplication getCurUiApplication() {
            Autodesk.Revit.UI.UIApplication curApp = null;
            if (m_externalCommandData != null) {
                curApp = m_externalCommandData.Application;
            }
            else {
                curApp = m_uiApplication;
            }

            return curApp;
        }
    }

    /// <summary>
    /// Each warning is deleted. At the first non-warning, processing stops: a missed spot-elevation
    /// reference returns Continue, and any other failure returns ProceedWithRollBack. An exception
    /// while handling a message is swallowed and the loop moves on. With only warnings, the result
    /// is Continue once they are all deleted.
    /// </summary>
    public class FailureHandler : IFailuresPreprocessor
    {
        public virtual FailureProcessingResult PreprocessFailures(FailuresAccessor failuresAccessor)
        {
            var enumWarnings = failuresAccessor.GetFailureMessages().GetEnumerator();
            while (enumWarnings.MoveNext())
            {
                FailureMessageAccessor currWarning = enumWarnings.Current;
                FailureDefinitionId id = currWarning.GetFailureDefinitionId();
                try
                {
                    if (currWarning.GetSeverity() == FailureSeverity.Warning)
                    {
                        if (BuiltInFailures.OverlapFailures.DuplicateInstances == id)
                        {
                            string allowedResolutionCaption = currWarning.GetDefaultResolutionCaption();
                        }
                        failuresAccessor.DeleteWarning(currWarning);
                    }
                    else
                    {
                        if (BuiltInFailures.DimensionFailures.SpotElevationMissesReference == id)
                        {
                            return FailureProcessingResult.Continue;
                        }
                        else
                        {
                            return FailureProcessingResult.ProceedWithRollBack;
                        }
                    }
                }
                catch (Exception ex)
                {
                }
            }
            return FailureProcessingResult.Continue;
        }
    }
}
