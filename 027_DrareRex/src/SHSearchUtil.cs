using System;
using Autodesk.Revit.DB;
using System.Collections.Generic;
using BrabeRex;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Mechanical;
using System.Diagnostics;
using Welvidor.RevitAPI.Element;
namespace DrareRex
{
    //this class include some util function that search all SH in current Revit Project/window 
    public partial class SHSearchUtil
    {
        public static bool IsSHInstance(Element instance)
        {
            FamilyInstance s_inst = instance as FamilyInstance;
            if (null == s_inst)
                return false;

            if ((long)s_inst.Category.Id.GetCategoryValue() != (long)BuiltInCategory.OST_MechanicalEquipment)
                return false;

            Schema schema = RevitSchemaUtility.getSHInstanceSchema();
            if (null == schema)
                return false;

            Entity entity = instance.GetEntity(schema);
            if (null != entity && null != entity.Schema)
            {
                if (entity.SchemaGUID.Equals(schema.GUID))
                    return true;
            }
            return false;
        }

        public static bool IsSHFamily(Element family)
        {
            Family sf = family as Family;
            if (null == sf)
                return false;

            if ((long)sf.FamilyCategory.Id.GetCategoryValue() != (long)BuiltInCategory.OST_MechanicalEquipment)
                return false;

            Schema schema = RevitSchemaUtility.getSHFamilySchema();
            if (null == schema)
                return false;

            Entity entity = family.GetEntity(schema);
            if (null != entity && null != entity.Schema)
            {
                if (entity.SchemaGUID.Equals(schema.GUID))
                    return true;
            }
            return false;
        }

        public static bool IsSHFamilySymbol(Element familySymbol)
        {
            if (!(familySymbol is FamilySymbol))
                return false;

            Schema schema = RevitSchemaUtility.getSHFamilySymbolSchema();
            if (null == schema)
                return false;

            Entity entity = familySymbol.GetEntity(schema);
            if (null != entity && null != entity.Schema)
            {
                if (entity.SchemaGUID.Equals(schema.GUID))
                    return true;
            }
            return false;
        }

        //to search all SH in current Document
        public static void searchAllSH(Dictionary<string, SHInstance> uniqueId2Instance,
            Dictionary<long, string> eleId2uniqueId,
            Dictionary<long, string> eleId2elestate,
            Dictionary<long, Line3D> eleID2MEPLocationCurve,
            Dictionary<long, Line3D> eleID2FittingLocationCurve,
            Document curDoc)
        {
            IList<Element> shElements = RevitFilterCollector.getAllSHElement(curDoc);
            bool bError = false;
            foreach (Element element in shElements)
            {
                try
                {
                    SHInstance shInstance = ConvertUtility.convertElementToSHInstance(element);
                    if (null != shInstance)
                    {
                        long eleId = element.Id.GetValue();
                        eleId2uniqueId.Add(eleId, element.UniqueId);
                        uniqueId2Instance.Add(element.UniqueId, shInstance);
                        String elementState = RevitElementState.GetSHElementState(element, shInstance);
                        eleId2elestate.Add(eleId, elementState);

                        //get its MEP MEPCurve in curve docment
                        getMEPLocationCurveInMEPFob(shInstance, ref uniqueId2Instance, ref eleId2uniqueId, ref eleID2MEPLocationCurve, ref eleID2FittingLocationCurve, curDoc);
                    }
                }
                catch (Exception e)
                {
                    bError = true;
                }
            }

            if (bError)
            {
#if DEBUG
                Debug.Assert(false, "There is error SH(extend data is destroyed) in current project!");
#endif
            }
        }

        //add new SH in SHInstanceDB
        public static void AddSHInInstanceDB(ICollection<ElementId> addedSHIds, Document curDoc)
        {
            SHInstanceDB shDB = SHInstanceDB.GetDB();

            if (null != shDB)
            {
                Dictionary<string, SHInstance> uniqueId2Instance = null;
                Dictionary<long, string> eleId2uniqueId = null;
                Dictionary<long, Line3D> eleID2MEPLocationCurve = null;
                Dictionary<long, Line3D> eleID2FittingLocationCurve = null;
                SHInstance tmpSHInstance = null;

                foreach (ElementId sheleId in addedSHIds)
                {
                    if (getSHByID(sheleId, ref tmpSHInstance, curDoc) && null != tmpSHInstance)
                    {
                        //insert SHInstanceDB
                        shDB.AddSHInstance(curDoc.GetHashCode(),
                                          sheleId.GetValue(),
                                          tmpSHInstance.InstanceID,
                                          tmpSHInstance);

                        uniqueId2Instance = shDB.GetAllSHInDocument(curDoc.GetHashCode());
                        eleId2uniqueId = shDB.GetAllUinqueIdInDocument(curDoc.GetHashCode());
                        eleID2MEPLocationCurve = shDB.GetAllMEPCurvesInDocument(curDoc.GetHashCode());
                        eleID2FittingLocationCurve = shDB.GetAllFittingCurvesInDocument(curDoc.GetHashCode());

                        //get its MEP MEPCurve in curve docment
                        getMEPLocationCurveInMEPFob(tmpSHInstance, ref uniqueId2Instance, ref eleId2uniqueId, ref eleID2MEPLocationCurve, ref eleID2FittingLocationCurve, curDoc);
                    }
                }
            }
        }

        //modify SHInstanceDB
        public static void ModifySHInInstanceDB(ICollection<ElementId> changedSHIds, Document curDoc)
        {
            SHInstance updatedSHInstance = null;
            SHInstanceDB shDB = SHInstanceDB.GetDB();
            if (null != shDB)
            {
                foreach (ElementId sheleId in changedSHIds)
                {
                    if (getSHByID(sheleId, ref updatedSHInstance, curDoc) && null != updatedSHInstance)
                    {
                        shDB.AddSHInstance(curDoc.GetHashCode(),
                                           sheleId.GetValue(),
                                           updatedSHInstance.InstanceID,
                                           updatedSHInstance);
                    }
                }
            }
        }

        public static void DeleteSHInInstanceDB(ICollection<ElementId> deletedSHIds, Document curDoc)
        {
            SHInstanceDB shDB = SHInstanceDB.GetDB();
            if (null != shDB)
            {
                foreach (ElementId sheleId in deletedSHIds)
                {
                    shDB.RemoveSHInstance(curDoc.GetHashCode(),
                                      sheleId.GetValue());
                }
            }
        }

        //update the Division MEPCurve in SHInstanceDB
        public static void UpdateMEPCurveInInstanceDB(ICollection<ElementId> modifiedIds,
            ICollection<ElementId> deletedIds,
            Document curDoc)
        {
            SHInstanceDB shDB = SHInstanceDB.GetDB();
            if (null != shDB)
            {
                //modify the MEPCurve and its Id value in database 
                Dictionary<long, Line3D> eleID2MEPLocationCurve = shDB.GetAllMEPCurvesInDocument(curDoc.GetHashCode());
                Dictionary<long, Line3D> eleID2FittingLocationCurve = shDB.GetAllFittingCurvesInDocument(curDoc.GetHashCode());
                foreach (ElementId modifiedId in modifiedIds)
                {
                    long eleId = modifiedId.GetValue();
                    if (!eleID2MEPLocationCurve.ContainsKey(eleId) && !eleID2FittingLocationCurve.ContainsKey(eleId))
                    {
                        continue;
                    }

                    Element modifiedElement = curDoc.GetElement(modifiedId);
                    LocationCurve locationCurve = modifiedElement.Location as LocationCurve;
                    if (null != locationCurve)
                    {
                        Line mepLocationCurve = locationCurve.Curve as Line;
                        if (null != mepLocationCurve)
                        {
                            Point3D startPoint = ConvertUtility.ConvertPoint3D(mepLocationCurve.GetEndPoint(0));
                            Point3D endPoint = ConvertUtility.ConvertPoint3D(mepLocationCurve.GetEndPoint(1));
                            Line3D linearCurve3d = new Line3D(startPoint, endPoint);
                            eleID2MEPLocationCurve[eleId] = linearCurve3d;
                        }
                    }
                    else
                    {
                        FamilyInstance fi = modifiedElement as FamilyInstance;
                        if (null != fi)
                        {
                            MechanicalFitting mf = fi.MEPModel as MechanicalFitting;
                            if (null != mf)
                            {
                                if (mf.PartType == PartType.Tee || mf.PartType == PartType.SpudAdjustable)
                                {
                                    var pointPos = new List<XYZ>();
                                    SHRevitCommon.GetConnectorPtList(fi, ref pointPos);
                                    if (pointPos.Count == 2)
                                    {
                                        Point3D startPoint = ConvertUtility.ConvertPoint3D(pointPos[0]);
                                        Point3D endPoint = ConvertUtility.ConvertPoint3D(pointPos[1]);
                                        Line3D linearCurve3d = new Line3D(startPoint, endPoint);
                                        eleID2FittingLocationCurve[eleId] = linearCurve3d;
                                    }
                                }
                            }
                        }
                    }
                }

                //delete the useless data in database
                foreach (ElementId deletedId in deletedIds)
                {
                    long eleId = deletedId.GetValue();
                    if (eleID2MEPLocationCurve.ContainsKey(eleId))
                    {
                        eleID2MEPLocationCurve.Remove(eleId);
                    }

                    if (eleID2FittingLocationCurve.ContainsKey(eleId))
                    {
                        eleID2FittingLocationCurve.Remove(eleId);
                    }
                }
            }
        }

        public static bool isParameterChangedInRevit(string id, Document curDoc)
        {
            Element shElement = curDoc.GetElement(id);
            if (null == shElement)
                return false;

            if (shElement.GetType() != typeof(FamilyInstance))
                return false;

            SHInstance shInstance = SHInstanceDB.GetDB().GetSHInstanceById((id), curDoc.GetHashCode());
            if (null == shInstance)
                return false;

            //family instanceid
            FamilyInstance fsymbol = shElement as FamilyInstance;
            if (null == fsymbol)
                return false;

            string familyname = fsymbol.Symbol.Family.Name;
            string symbolname = fsymbol.Symbol.Name;

            if (familyname == (shInstance.GetFamilyName()) && symbolname == (shInstance.SymbolData.Name))
            {
                foreach (Parameter p in fsymbol.Parameters)
                {
                    if (p.StorageType == StorageType.Double)
                    {
                        double value = p.AsDouble();
                        string parameterName = p.Definition.Name;
                        if (shInstance.InstanceData.InstanceParameters.ContainsKey(parameterName) && 
                            Math.Abs(shInstance.InstanceData.InstanceParameters[parameterName] - ConvertUtility.ConvertMetricValue(value)) > 0.0001)
                            return true;
                    }                
                }
                return false;
            }

            return true;
        }

        public static bool getSHByID(ElementId id, ref SHInstance sh, Document curDoc)
        {
            if(null == id)
            {
                return false;
            }

            Element shElement = curDoc.GetElement(id);
            if(null == shElement)
            {
                //Check the revit linked model for the element
                List<Document> list = PickRevitModel.GetReferenceDocList(curDoc);
                foreach (Document all in list)
                {
                    shElement = all.GetElement(id);
                    if(null != shElement)
                    {
                        break;
                    }
                }

                if(null == shElement)
                    return false;
            }

            if (shElement.GetType() == typeof(FamilyInstance))
            {
                sh = ConvertUtility.convertElementToSHInstance(shElement);
                if (null != sh)
                {
                    sh.InstanceID = shElement.UniqueId;
                }

                return null != sh;
            }
            return false;
        }

        public static bool getSHByID(string id, ref SHInstance sh, Document curDoc)
        {
            if (null == id)
            {
                return false;
            }

            Element shElement = curDoc.GetElement(id);
            if (null == shElement)
            {
                //Check the revit linked model for the element
                List<Document> list = PickRevitModel.GetReferenceDocList(curDoc);
                foreach (Document all in list)
                {
                    shElement = all.GetElement(id);
                    if (null != shElement)
                    {
                        break;
                    }
                }
                if (null == shElement)
                    return false;
            }
            if (shElement.GetType() == typeof(FamilyInstance))
            {
                sh = ConvertUtility.convertElementToSHInstance(shElement);
                if (null != sh)
                {
                    sh.InstanceID = (id);
                }
                return null != sh;
            }
            return false;
        }

        #region For Ractangle Duct
        //for equipment moving
        public static bool isSplitingMEPSegment(
            ICollection<ElementId> addedIds,
            ICollection<ElementId> modifiedIds,
            ICollection<ElementId> deletedIds,
            Document doc,
            ref SplittingMEPData mepData)
        {
            SHInstanceDB shDB = SHInstanceDB.GetDB();
            if (null == shDB)
            {
                return false;
            }

            //get curDoc's mvc in eleId2MEPLocationCurve; each element of functian getAllMEPCurves are map
            Dictionary<long, Line3D> eleId2MEPLocationCurve = shDB.GetAllMEPCurvesInDocument(doc.GetHashCode());
            List<long> deletedEleIds = new List<long>();
            //collect all deleted MEP curve ids
            foreach (ElementId deleteEleId in deletedIds)
            {
                long eleId = deleteEleId.GetValue();
                if (eleId2MEPLocationCurve.ContainsKey(eleId))
                {
                    deletedEleIds.Add(eleId);
                }
            }


            List<Element> modifiedElements = new List<Element>();
            foreach (ElementId modifiedEleId in modifiedIds)
            {
                Element modifiedElement = doc.GetElement(modifiedEleId);
                //if it's not mepcurve, skip it
                if (modifiedElement.GetType().IsSubclassOf(typeof(MEPCurve)))
                {
                    modifiedElements.Add(modifiedElement);
                }
            }

            if (0 == modifiedElements.Count && 0 == deletedEleIds.Count)
            {
                return false;
            }

            //collect all new added mepcurve and fitting
            List<Element> addedElements = new List<Element>();
            List<Element> addedFittingElements = new List<Element>();
            foreach (ElementId addedId in addedIds)
            {
                Element addedElement = doc.GetElement(addedId);
                if (addedElement.GetType().IsSubclassOf(typeof(MEPCurve)))
                {
                    addedElements.Add(addedElement);
                }
                else
                {
                    FamilyInstance fInst = addedElement as FamilyInstance;
                    if (null != fInst)
                    {
                        MechanicalFitting mFitting = fInst.MEPModel as MechanicalFitting;
                        if (null != mFitting)
                        {
                            if (mFitting.PartType == PartType.Tee || mFitting.PartType == PartType.SpudAdjustable)
                            {
                                //connect with tree
                                addedFittingElements.Add(addedElement);
                            }
                        }
                    }
                }
            }

            if ((0 == modifiedElements.Count && 0 == addedElements.Count) || (0 == deletedEleIds.Count && 0 == addedElements.Count))
            {
                return false;
            }

            //collect all mepsegment //get its Id to Unique Id Dictionary in the SHInstanceDB(EleId2UniqueId in the CAD plugin)
            Dictionary<long, string> eleId2UinqueIdDic = SHInstanceDB.GetDB().GetAllUinqueIdInDocument(doc.GetHashCode());
            foreach (Element ele in addedElements)
            {
                Line3D mepLocationCurve = getMEPCurveLocationLine(ele);
                if (null != mepLocationCurve)
                {
                    mepData.AddedMEPDatas.Add(ele.UniqueId, mepLocationCurve);
                    //add new curve in database
                    long eleId = ele.Id.GetValue();
                    if (!eleId2UinqueIdDic.ContainsKey(eleId))
                    {
                        eleId2UinqueIdDic.Add(eleId, ele.UniqueId);
                    }

                    if (!eleId2MEPLocationCurve.ContainsKey(eleId))
                    {
                        eleId2MEPLocationCurve.Add(eleId, mepLocationCurve);
                    }
                }
            }

            Dictionary<long, Line3D> eleID2FittingLocationCurve = shDB.GetAllFittingCurvesInDocument(doc.GetHashCode());
            foreach (Element ele in addedFittingElements)
            {
                Line3D mepLocationCurve = getFittingCurveLocationLine(ele);
                if (null != mepLocationCurve)
                {
                    mepData.AddedMEPDatas.Add(ele.UniqueId, mepLocationCurve);
                    //add new curve in database
                    long eleId = ele.Id.GetValue();
                    if (!eleId2UinqueIdDic.ContainsKey(eleId))
                    {
                        eleId2UinqueIdDic.Add(eleId, ele.UniqueId);
                    }

                    if (!eleID2FittingLocationCurve.ContainsKey(eleId))
                    {
                        eleID2FittingLocationCurve.Add(eleId, mepLocationCurve);
                    }
                }
            }

            foreach (Element ele in modifiedElements)
            {
                Line3D mepLocationCurve = getMEPCurveLocationLine(ele);
                if (null != mepLocationCurve)
                {
                    mepData.ModifiedMEPDatas.Add(ele.UniqueId, mepLocationCurve);
                }
                else
                {
                    Line3D fittingLocationCurve = getFittingCurveLocationLine(ele);
                    if (null != fittingLocationCurve)
                    {
                        mepData.ModifiedMEPDatas.Add(ele.UniqueId, fittingLocationCurve);
                    }
                }
            }

            foreach (long deleteEleId in deletedEleIds)
            {
                if (eleId2UinqueIdDic.ContainsKey(deleteEleId))
                {
                    mepData.DeletedMEPDatas.Add(eleId2UinqueIdDic[deleteEleId], eleId2MEPLocationCurve[deleteEleId]);
                }
            }
            return true;
        }
        #endregion For Duckt

        #region check MEP't is dragging or not
        public static bool checkDraggingMEPSegment(ICollection<ElementId> modifiedIds, Document doc)
        {
            SHInstanceDB shdb = SHInstanceDB.GetDB();
            if (null == shdb)
            {
                return false;
            }
            List<Element> modifiedElements = new List<Element>();
            foreach (ElementId modifiedEleId in modifiedIds)
            {
                Element modifiedElement = doc.GetElement(modifiedEleId);
                //if it's not mepcurve, skip it
                if (modifiedElement.GetType().IsSubclassOf(typeof(MEPCurve)))
                {
                    modifiedElements.Add(modifiedElement);
                    if (modifiedElements.Count == 2)
                    {
                        break;
                    }
                }
            }

            if (1 != modifiedElements.Count)
            {
                return false;
            }

            Element modifiedMEPSegment = modifiedElements[0];
            Line3D modifiedLine = getMEPCurveLocationLine(modifiedMEPSegment);
            if (null == modifiedLine)
            {
                return false;
            }

            XYZ modifiedStartPt = ConvertUtility.ConvertXYZ(ref modifiedLine.StartPt);
            XYZ modifiedEndPt = ConvertUtility.ConvertXYZ(ref modifiedLine.EndPt);

            Dictionary<long, Line3D> eleId2MEPLocationCurveInDB = shdb.GetAllMEPCurvesInDocument(doc.GetHashCode());
            long moduele_id = modifiedMEPSegment.Id.GetValue();
            if (false == eleId2MEPLocationCurveInDB.ContainsKey(moduele_id))
            {
                return false;
            }

            Line3D refmepLine = eleId2MEPLocationCurveInDB[moduele_id];
            XYZ refStartPt = ConvertUtility.ConvertXYZ(ref refmepLine.StartPt);
            XYZ refEndPt = ConvertUtility.ConvertXYZ(ref refmepLine.EndPt);

            if (refStartPt.IsAlmostEqualTo(modifiedStartPt) && !refEndPt.IsAlmostEqualTo(modifiedEndPt)
                || refStartPt.IsAlmostEqualTo(modifiedEndPt) && !refEndPt.IsAlmostEqualTo(modifiedStartPt))
            {
                SHInstanceDB.LastDraggedMEP = new DraggedMEPData();
                DraggedMEPData data = SHInstanceDB.LastDraggedMEP;
                data.MEPId = modifiedMEPSegment.UniqueId;
                Point3D UnchangedPoint = ConvertUtility.ConvertMetricValue(refmepLine.StartPt);
                data.UnchangedPoint = UnchangedPoint;
                Point3D ChangedPoint = ConvertUtility.ConvertMetricValue(refmepLine.EndPt);
                data.ChangedPoint = ChangedPoint;
                return true;
            }
            else if (refEndPt.IsAlmostEqualTo(modifiedStartPt) && !refStartPt.IsAlmostEqualTo(modifiedEndPt)
                || refEndPt.IsAlmostEqualTo(modifiedEndPt) && !refStartPt.IsAlmostEqualTo(modifiedStartPt))
            {
                SHInstanceDB.LastDraggedMEP = new DraggedMEPData();
                DraggedMEPData data = SHInstanceDB.LastDraggedMEP;
                data.MEPId = modifiedMEPSegment.UniqueId;
                Point3D UnchangedPoint = ConvertUtility.ConvertMetricValue(refmepLine.EndPt);
                data.UnchangedPoint = UnchangedPoint;
                Point3D ChangedPoint = ConvertUtility.ConvertMetricValue(refmepLine.StartPt);
                data.ChangedPoint = ChangedPoint;
                return true;
            }
            return false;
        }
        #endregion check MEP't is dragging or not
    }
}
