/*
 * Declares one interface for working with a host model: interactive picks of pipes, faces and
 * instances, lookups of parameters, materials and sections, creating, updating, copying and
 * deleting instances, document, project and level queries, numbering, and view and UI control. The
 * interface holds no state or code of its own, so every behavior and any call order belongs to its
 * implementers. Most members return a bool, and many hand their results back through ref
 * parameters, which C# requires the caller to assign before the call. Every bool return, and every
 * bool parameter except two ref outputs, carries MarshalAs(UnmanagedType.U1), so they cross an
 * interop boundary as one byte.
 */
namespace AlveVia
{
    using BrabeRex;
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Grouped loosely by purpose: picking, face and plane picking, section parameters, instance
    /// lookup and highlighting, parameters and materials, creating and updating instances,
    /// documents and levels, segment creation, numbering, and UI control. Many names come in plain
    /// and InTransaction forms with matching parameters.
    /// </summary>
    public interface ISHInteraction
    {
        /// <summary>
        /// U1 makes the returned bool travel as a single byte, zero for false and nonzero read as
        /// true, instead of the four-byte default; the unmanaged side must write a one-byte boolean
        /// to match, or the high bytes of a wider value are lost.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool pickPointOnPipe(ref Point3D ptOut);
        void SetCanUseTypesForSeg(int iType);
        /// <summary>
        /// First of two pickPipes overloads; this one returns one point through ref, while the next
        /// takes a list of points by value.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool pickPipes(ref MEPDataList outPipeDatas, ref Point3D outPipePt);
        /// <summary>
        /// lstPt is passed by value, so the callee can't replace the caller's list; any points can
        /// reach the caller only as changes to that same list instance.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool pickPipes(ref MEPDataList outPipeDatas, List<Point3D> lstPt);
        [return: MarshalAs(UnmanagedType.U1)]
        bool pickIntegratedSHPipes(ref MEPDataList outPipeDatas, MEPModelData refMep, Point3D pt);
        /// <summary>
        /// First of three pickPipe overloads: this one adds a HashSet of strings, the next takes a
        /// list of strings and returns only a point, and the third takes neither.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool pickPipe(ref MEPModelData outPipe, ref Point3D outPipePt, HashSet<string> mepsInRange, string promptMsg);
        [return: MarshalAs(UnmanagedType.U1)]
        bool pickPipe(List<string> refInstanceIds, ref Point3D outPipePt, string promptMsg);
        [return: MarshalAs(UnmanagedType.U1)]
        bool pickPipe(ref MEPModelData outPipe, ref Point3D outPipePt, string promptMsg);
        /// <summary>
        /// The bOpen parameter is also marshalled as one byte, matching the U1 return.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool pickOpenPipe(ref MEPModelData outPipe, ref Point3D outPipePt, string promptMsg, [MarshalAs(UnmanagedType.U1)] bool bOpen);
        [return: MarshalAs(UnmanagedType.U1)]
        bool pickWaterPipe(ref MEPModelData outPipe, ref Point3D outPipePt, string promptMsg);
        /// <summary>
        /// Eleven PickMuti...Auto methods share exactly this signature and differ only in name.
        /// Because rootPlanes is ref, an implementation may assign a new dictionary, so callers
        /// should read the variable after the call rather than keep the reference they passed in.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool PickMutiCeilingAuto(List<Point3D> refPoints, List<PickRootCondition> pickConditions, ref Dictionary<int, PlaneReference> rootPlanes);
        [return: MarshalAs(UnmanagedType.U1)]
        bool PickMutiBeamBottomFaceAuto(List<Point3D> refPoints, List<PickRootCondition> pickConditions, ref Dictionary<int, PlaneReference> rootPlanes);
        [return: MarshalAs(UnmanagedType.U1)]
        bool PickMutiBeamTopFaceAuto(List<Point3D> refPoints, List<PickRootCondition> pickConditions, ref Dictionary<int, PlaneReference> rootPlanes);
        [return: MarshalAs(UnmanagedType.U1)]
        bool PickMutiTopLevelAuto(List<Point3D> refPoints, List<PickRootCondition> pickConditions, ref Dictionary<int, PlaneReference> rootPlanes);
        [return: MarshalAs(UnmanagedType.U1)]
        bool PickMutiFloorTopAuto(List<Point3D> refPoints, List<PickRootCondition> pickConditions, ref Dictionary<int, PlaneReference> rootPlanes);
        [return: MarshalAs(UnmanagedType.U1)]
        bool PickMutiFloorBottomAuto(List<Point3D> refPoints, List<PickRootCondition> pickConditions, ref Dictionary<int, PlaneReference> rootPlanes);
        [return: MarshalAs(UnmanagedType.U1)]
        bool PickMutiBottomLevelAuto(List<Point3D> refPoints, List<PickRootCondition> pickConditions, ref Dictionary<int, PlaneReference> rootPlanes);
        [return: MarshalAs(UnmanagedType.U1)]
        bool PickMutiWallAuto(List<Point3D> refPoints, List<PickRootCondition> pickConditions, ref Dictionary<int, PlaneReference> rootPlanes);
        [return: MarshalAs(UnmanagedType.U1)]
        bool PickMutiBeamSideFaceAuto(List<Point3D> refPoints, List<PickRootCondition> pickConditions, ref Dictionary<int, PlaneReference> rootPlanes);
        [return: MarshalAs(UnmanagedType.U1)]
        bool PickMutiColumnSideFaceAuto(List<Point3D> refPoints, List<PickRootCondition> pickConditions, ref Dictionary<int, PlaneReference> rootPlanes);
        /// <summary>
        /// Single-point form of the next method: one point, one normal and one condition in, one
        /// PlaneReference back through ref instead of an int-keyed dictionary.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool PickSHFaceAuto(Point3D refPoint, Vector3D refNoraml, List<string> shList, ConnectTypeCode planType, PickRootCondition pickRootCondition, ref PlaneReference rootPlane);
        [return: MarshalAs(UnmanagedType.U1)]
        bool PickMutiSHFaceAuto(List<Point3D> refPoints, List<Vector3D> refNormals, List<string> shList, ConnectTypeCode planeType, List<PickRootCondition> pickConditions, ref Dictionary<int, PlaneReference> rootPlanes);
        /// <summary>
        /// Differs from PickMutiSHFaceAuto only in taking SHInstance objects in place of strings
        /// for shList.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool PickMutiSHFaceFromQMDAuto(List<Point3D> refPoints, List<Vector3D> refNormals, List<SHInstance> shList, ConnectTypeCode planeType, List<PickRootCondition> pickConditions, ref Dictionary<int, PlaneReference> rootPlanes);
        [return: MarshalAs(UnmanagedType.U1)]
        bool PickMutiRoofBottomAuto(List<Point3D> refPoints, List<PickRootCondition> pickConditions, ref Dictionary<int, PlaneReference> rootPlanes);
        /// <summary>
        /// First of two GetBeamParaByUniqueID overloads; the second adds a Plane named beamCutSect
        /// before the ref output.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool GetBeamParaByUniqueID(ElementIdentify uniqueID, ref BeamSectionPara beamSectPara);
        [return: MarshalAs(UnmanagedType.U1)]
        bool GetBeamParaByUniqueID(ElementIdentify uniqueID, Plane beamCutSect, ref BeamSectionPara beamSectPara);
        [return: MarshalAs(UnmanagedType.U1)]
        bool GetColumnParaByUniqueID(ElementIdentify uniqueID, Plane refPlane, ref ColumnSectionPara columnSectPara);
        /// <summary>
        /// First of four pickSH overloads; this is the only one that also returns a list, through
        /// ref RelatedSHList. Each preSelect flag is marshalled as one byte.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool pickSH(ref SHInstance sh, ref Point3D pickPt, [MarshalAs(UnmanagedType.U1)] bool preSelect, ref List<SHInstance> RelatedSHList);
        /// <summary>
        /// Unlike the other three overloads, this one returns a string through ref id instead of an
        /// SHInstance and a point.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool pickSH(ref string id, [MarshalAs(UnmanagedType.U1)] bool preSelect);
        [return: MarshalAs(UnmanagedType.U1)]
        bool pickSH(ref SHInstance sh, ref Point3D pickPt, List<string> refShIds, [MarshalAs(UnmanagedType.U1)] bool preSelect);
        [return: MarshalAs(UnmanagedType.U1)]
        bool pickSH(ref SHInstance sh, ref Point3D pickPt, [MarshalAs(UnmanagedType.U1)] bool preSelect);
        /// <summary>
        /// The list is ref, so the callee may fill the list passed in or replace it with a new one.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool pickIFCModel(ref List<long> ids);
        /// <summary>
        /// A HashSet collapses duplicate values before the call, so each value is passed at most
        /// once; this overload takes longs, the next takes strings.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool highlightObjects(HashSet<long> objects);
        [return: MarshalAs(UnmanagedType.U1)]
        bool highlightObjects(HashSet<string> objects);
        [return: MarshalAs(UnmanagedType.U1)]
        bool unhighlightObjects();
        [return: MarshalAs(UnmanagedType.U1)]
        bool hasPreselectedSH();
        [return: MarshalAs(UnmanagedType.U1)]
        bool PickSHObjectsInTransaction(ref List<List<SHInstance>> groupSHList, [MarshalAs(UnmanagedType.U1)] bool preselect);
        [return: MarshalAs(UnmanagedType.U1)]
        bool PickSHObjects(ref List<string> shObjects, [MarshalAs(UnmanagedType.U1)] bool preselect);
        [return: MarshalAs(UnmanagedType.U1)]
        bool GetSHInCurrentView(ref List<List<SHInstance>> groupSHList);
        [return: MarshalAs(UnmanagedType.U1)]
        bool GetSHInProjects(List<string> projs, ref List<List<SHInstance>> groupSHList);
        [return: MarshalAs(UnmanagedType.U1)]
        bool GetSHInLevels(List<string> levels, ref List<List<SHInstance>> groupSHList);
        /// <summary>
        /// The ref output is a two-level map: an outer string key to an inner string-to-string
        /// dictionary.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool GetMechEquitParameters(ref Dictionary<string, Dictionary<string, string>> paramNames);
        [return: MarshalAs(UnmanagedType.U1)]
        bool GetParameterValue(string eleUniueId, string paramName, ref string strValue);
        [return: MarshalAs(UnmanagedType.U1)]
        bool GetParameterValueByID(string eleUniueId, string paramGUID, ref string strValue);
        [return: MarshalAs(UnmanagedType.U1)]
        bool deleteSHInTransaction(string id, [MarshalAs(UnmanagedType.U1)] bool bDealPart);
        [return: MarshalAs(UnmanagedType.U1)]
        bool deleteSHRelatedDataInTransaction(string id);
        [return: MarshalAs(UnmanagedType.U1)]
        bool deleteSH(string id, [MarshalAs(UnmanagedType.U1)] bool bDealPart);
        /// <summary>
        /// Returns its result directly rather than through ref, and the next method does the same
        /// for a list of inputs, keyed by int.
        /// </summary>
        MEPDataList getMepDatasBySH(SHInstance sh);
        Dictionary<int, MEPDataList> getMepDatasBySHList(List<SHInstance> shList);
        [return: MarshalAs(UnmanagedType.U1)]
        bool GetMEPMaterial(MEPModelData mepData, ref MaterialProperty mepMaterial);
        [return: MarshalAs(UnmanagedType.U1)]
        bool GetMediumMaterial(MEPModelData mepData, ref MaterialProperty mediumMaterial);
        [return: MarshalAs(UnmanagedType.U1)]
        bool GetInsulationMaterial(MEPModelData mepData, ref MaterialProperty insulationMaterial);
        [return: MarshalAs(UnmanagedType.U1)]
        bool GetMEPDefaultSystemType(MEPModelData mepData, MepPropertyIDs mepPropertyIDs);
        [return: MarshalAs(UnmanagedType.U1)]
        bool GetMEPSystemAndSegmentInfo(MEPModelData mepData, ref string strInfo);
        List<string> getMepDataIdListBySH(SHInstance sh);
        MEPModelData getMEPModelData(ElementIdentify mepID, ref Point3D ptPick);
        [return: MarshalAs(UnmanagedType.U1)]
        bool createInstance(SHInstance sh, List<MEPModelData> meps, [MarshalAs(UnmanagedType.U1)] bool bstore);
        [return: MarshalAs(UnmanagedType.U1)]
        bool createInstanceInTransaction(SHInstance sh, List<MEPModelData> meps, [MarshalAs(UnmanagedType.U1)] bool bstore, AdditionalOperation doReset, [MarshalAs(UnmanagedType.U1)] bool bIngnore);
        [return: MarshalAs(UnmanagedType.U1)]
        bool createInstanceInTransaction(SHInstance sh, List<MEPModelData> meps, [MarshalAs(UnmanagedType.U1)] bool bstore);
        [return: MarshalAs(UnmanagedType.U1)]
        bool createInstanceInTransaction(SHInstance sh, List<MEPModelData> meps, [MarshalAs(UnmanagedType.U1)] bool bstore, [MarshalAs(UnmanagedType.U1)] bool bIngnore);
        [return: MarshalAs(UnmanagedType.U1)]
        bool appendChildIdIntoIntegratedRoot(string rootId, List<string> childIds);
        void removeChildIdFromIntegratedRoot(string removedId);
        [return: MarshalAs(UnmanagedType.U1)]
        bool appendChildIdIntoAssemblyRoot(SHInstance rootSH, List<SHInstance> childSHs);
        [return: MarshalAs(UnmanagedType.U1)]
        bool appendHostIdIntoRootPartAssembly(SHInstance rootSH, List<SHInstance> childSHs);
        /// <summary>
        /// Takes both an UpdateChildSHRelation and an AdditionalOperation;
        /// updateSHFamilySymbolInTransaction below has the same parameters minus doTransform.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool updateFamilyInstanceForAll(SHInstance sh, List<MEPModelData> meps, string oldSHId, UpdateChildSHRelation doUpdateRelation, AdditionalOperation doReset, [MarshalAs(UnmanagedType.U1)] bool doTransform);
        [return: MarshalAs(UnmanagedType.U1)]
        bool updateSHFamilySymbolInTransaction(SHInstance sh, List<MEPModelData> meps, string oldSHId, UpdateChildSHRelation doUpdateRelation, AdditionalOperation doReset);
        /// <summary>
        /// This and the following five members return void, so any outcome is visible only through
        /// changes they make, or through ref sh in resetInstanceRootRelation.
        /// </summary>
        void updateSHToModelInTransaction(List<SHInstance> shList, AdditionalOperation doReset);
        void modifyInstanceParameters(string id, SHInstance sh, [MarshalAs(UnmanagedType.U1)] bool bDealPart);
        void restoreInstanceSchemaData(string id, SHInstance sh);
        /// <summary>
        /// sh is ref, so the callee may replace the caller's SHInstance with another instance.
        /// </summary>
        void resetInstanceRootRelation(ref SHInstance sh, [MarshalAs(UnmanagedType.U1)] bool bDealPart);
        void transformInstanceLocationInTransaction(string id, SHInstance sh, [MarshalAs(UnmanagedType.U1)] bool bDealPart);
        void transformInstanceLocation(string id, SHInstance sh, [MarshalAs(UnmanagedType.U1)] bool bDealPart);
        /// <summary>
        /// isSymbolExisted carries no MarshalAs, so it takes the default bool marshalling of
        /// whatever interop layer carries it, unlike the one-byte bDetailed beside it;
        /// CreateRFAFile's isFamilyExisted is the same.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool convertFamily(SHInstance sh, string strQPDFile, string strDDQFile, string templateFolder, Dictionary<string, double> symbolParams, [MarshalAs(UnmanagedType.U1)] bool bDetailed, ref bool isSymbolExisted);
        [return: MarshalAs(UnmanagedType.U1)]
        bool CreateRFAFile(SHInstance sh, string RFAFolder, string strQPDFile, string strDDQFile, string templateFolder, [MarshalAs(UnmanagedType.U1)] bool bDetailed, ref bool isFamilyExisted);
        [return: MarshalAs(UnmanagedType.U1)]
        bool GetPreSelectedSHs(ref List<List<SHInstance>> groupSHList);
        Dictionary<string, string> GetProjectNames();
        List<string> GetLevelNames();
        /// <summary>
        /// SortedList keeps its double keys in ascending order whatever order entries were added
        /// in, so keys added as 3.0 then 0.0 enumerate as 0.0, 3.0; it can't hold two equal keys.
        /// </summary>
        SortedList<double, string> GetAllLevels();
        string GetDocumentPathName();
        int GetDocumentHashCode();
        string GetCurDocumentTitle();
        void clearTempFilesOnShutdown();
        /// <summary>
        /// Returns a string, while the InTransaction form below returns a bool and takes an
        /// AdditionalOperation as well.
        /// </summary>
        string copySHInstance(string id, Vector3D translation);
        [return: MarshalAs(UnmanagedType.U1)]
        bool copySHInstanceInTransaction(string id, Vector3D translation, AdditionalOperation copyIntegrateSH);
        Dictionary<string, string> GetAllSHFamilys();
        [return: MarshalAs(UnmanagedType.U1)]
        bool ReplaceHighDegreeSHs(string familyId, List<SHInstance> shinstaceList);
        [return: MarshalAs(UnmanagedType.U1)]
        bool SaveAsDocument(string filePath);
        [return: MarshalAs(UnmanagedType.U1)]
        bool SaveCurDocument();
        string GetMEPSystemNameStr(string mepId);
        /// <summary>
        /// Two overloads: one takes a list of SHInstance, the other a single string.
        /// </summary>
        string GetMEPSystemTypeStr(List<SHInstance> shList);
        string GetMEPSystemTypeStr(string mepId);
        int GetPipeSystemClassification(MEPModelData pipe);
        /// <summary>
        /// Returns void and takes the dictionary by value, so any result reaches the caller only as
        /// entries changed in that same dictionary instance.
        /// </summary>
        void GetPipeSystemTypes(Dictionary<string, int> systemNameToTypes, [MarshalAs(UnmanagedType.U1)] bool includeLink);
        /// <summary>
        /// Fills three ref outputs at once: an SHInstance, an MEPDataList and a point.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool getCalculateData(string id, ref SHInstance shInstance, ref MEPDataList meps, ref Point3D ptOut);
        [return: MarshalAs(UnmanagedType.U1)]
        bool getSHInstance(string id, ref SHInstance shInstance, [MarshalAs(UnmanagedType.U1)] bool bDealPart);
        [return: MarshalAs(UnmanagedType.U1)]
        bool getSHLocation(string id, ref Placement shlocation);
        void addSHInDB(SHInstance sh, [MarshalAs(UnmanagedType.U1)] bool bDealPart);
        void SyncSHInstanceDB();
        [return: MarshalAs(UnmanagedType.U1)]
        bool CreatePipe(IFCExchangerData.PipeSegment pipe);
        [return: MarshalAs(UnmanagedType.U1)]
        bool CreateDuct(IFCExchangerData.DuctSegment duct);
        [return: MarshalAs(UnmanagedType.U1)]
        bool CreateCableTray(IFCExchangerData.CabletraySegment cable);
        void EraseMEPSegments();
        void InitMEPCreator();
        [return: MarshalAs(UnmanagedType.U1)]
        bool ReplaceMEPSegments(long id);
        [return: MarshalAs(UnmanagedType.U1)]
        bool GetAllIfcInsulationModels(ref List<long> allIfcInsulationIds);
        [return: MarshalAs(UnmanagedType.U1)]
        bool SetMEPInsulation(long id);
        [return: MarshalAs(UnmanagedType.U1)]
        bool GetCableTrayBox(ref IFCExchangerData.Box3D innerBox, ref IFCExchangerData.Box3D outerBox);
        /// <summary>
        /// PostionToMEPIds is passed by value, so any output lands in the caller's dictionary
        /// instance rather than in a replacement.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool CalculateArraySHNum(List<ElementIdentify> MEPIds, Point3D startPoint, SHArrayData arrayData, Dictionary<Point3D, List<ElementIdentify>> PostionToMEPIds);
        /// <summary>
        /// Returns an int instead of a bool; its two dictionaries are passed by value.
        /// </summary>
        int CalculateBatchArrangeSH(MEPSystem sysType, List<ElementIdentify> MEPIds, Dictionary<int, SHBatchArrangeData> dictarrangedata, Point3D startPoint, Dictionary<Point3D, MEPModelData> PostionToMEPIds);
        void DealWithSplittingMEPSegment(Dictionary<string, Line3D> addedMEPDatas, Dictionary<string, Line3D> modifiedMEPDatas, Dictionary<string, Line3D> deletedMEPDatas);
        /// <summary>
        /// Returns a string-to-string dictionary and also fills three ref outputs: a material list
        /// and two setting dictionaries.
        /// </summary>
        Dictionary<string, string> GetMepSystemList(string templateName, ref List<MaterialProperty> materialList, ref Dictionary<string, string> materialSetting, ref Dictionary<string, int> ShapeSetting);
        /// <summary>
        /// Returns the base System.Enum, so callers must cast or pattern-match to a concrete enum
        /// type to use the value.
        /// </summary>
        Enum GetDuctSystemShape(string UniqueId);
        string GetMepProjectUniqueID();
        [return: MarshalAs(UnmanagedType.U1)]
        bool GetAllSHFromRvtFile(string filePath, ref Dictionary<string, SHInstance> allSHInstances);
        /// <summary>
        /// Fills two ref dictionaries from the current file, while GetAllSHFromRvtFile and
        /// GetAllSHEleIDFromRvtFile each take a path and fill one of these two shapes.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool GetAllSHFromCurRvtFile(ref Dictionary<string, SHInstance> allSHInstances, ref Dictionary<string, long> allSHEleIDs);
        [return: MarshalAs(UnmanagedType.U1)]
        bool GetAllSHEleIDFromRvtFile(string filePath, ref Dictionary<string, long> allSHEleIDs);
        [return: MarshalAs(UnmanagedType.U1)]
        bool GetEleIDByUniqueID(string eleUniueId, ref long elemenID);
        [return: MarshalAs(UnmanagedType.U1)]
        bool resetSHInTransaction(SHInstance sh, AdditionalOperation doReset);
        [return: MarshalAs(UnmanagedType.U1)]
        bool appendChildIdIntoIntegratedRootInTransaction(string rootId, List<string> childIds);
        /// <summary>
        /// shDb is taken by value as the source of lookups, while the instance and the related
        /// strings come back through ref.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool getSHInstanceFromSHDic(string idIn, [MarshalAs(UnmanagedType.U1)] bool bDealPart, Dictionary<string, SHInstance> shDb, ref SHInstance shInstance, ref HashSet<string> relatedSHId);
        [return: MarshalAs(UnmanagedType.U1)]
        bool OpenProjectForTest(string filePath);
        [return: MarshalAs(UnmanagedType.U1)]
        bool CloseProjectForTest();
        [return: MarshalAs(UnmanagedType.U1)]
        bool RefreshActiveView();
        double GetMepDataDistanceParameter(MEPModelData mep, Point3D ptSH);
        /// <summary>
        /// Returns a point and a direction through ref, given a double dParameter.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool GetMepDataProjectPoint(MEPModelData mep, double dParameter, ref Point3D ptSH, ref Vector3D dirSH);
        [return: MarshalAs(UnmanagedType.U1)]
        bool IsSHinFittingMep(MEPModelData mep, SHInstance shInstance);
        [return: MarshalAs(UnmanagedType.U1)]
        bool GetTransformFromInternalOriginToSurveyPoint(ref CoordSystem gmTransfrom);
        [return: MarshalAs(UnmanagedType.U1)]
        bool TransformInstallationPoints(List<SHInstance> shInstanceList);
        [return: MarshalAs(UnmanagedType.U1)]
        bool GetTransformFromInternalOriginToProjectPoint(ref CoordSystem gmTransfrom);
        [return: MarshalAs(UnmanagedType.U1)]
        bool UpdateRelationSHAndMEP(SHInstance shInstance, MEPDataList mepDataList);
        void ZoomCurrentViewToFit();
        [return: MarshalAs(UnmanagedType.U1)]
        bool GetModelessWindowPos(ref double topPos, ref double leftPos);
        string GetLevelName(string id);
        /// <summary>
        /// List&lt;string&gt; doesn't override Equals or GetHashCode, so these keys compare by
        /// reference; two lists with the same strings are distinct keys, and a lookup needs the
        /// same list instance.
        /// </summary>
        void UpdateSHNumberingData(Dictionary<List<string>, string> shIdToNumberingData, [MarshalAs(UnmanagedType.U1)] bool bAddTag);
        void ClearSHNumberingData(List<string> shIds);
        /// <summary>
        /// Takes groups as a list of string lists, the same grouped shape the pick methods return
        /// for instances.
        /// </summary>
        void ShowSHNumberingData(List<List<string>> groupSHList);
        string GetSHNumbering(string id);
        /// <summary>
        /// box3d comes back through ref; linkId is a second string passed beside the element id.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool GetElementTiltBox(string id, string linkId, ref IFCExchangerData.Box3D box3d);
        [return: MarshalAs(UnmanagedType.U1)]
        bool pickCurSHListByFamilyName(string faName, string preId, ref List<string> shObjects);
        [return: MarshalAs(UnmanagedType.U1)]
        bool GetCurrentSectionViewDirection(ref Vector3D viewDirection);
        /// <summary>
        /// bEnable is marshalled as one byte.
        /// </summary>
        void SetRevitRibbonButtonEnable([MarshalAs(UnmanagedType.U1)] bool bEnable);
        /// <summary>The host's main window takes no input while a long operation runs, and again after.</summary>
        void DisenableRevitUI();
        /// <summary>
        /// Takes no arguments and returns void.
        /// </summary>
        void ReenableRevitUI();
        /// <summary>
        /// Both this and the next method take no arguments and return nothing, so any effect is
        /// visible only in the host.
        /// </summary>
        void StopCurrentTranscction();
        void RestartCurrentTranscction();
    }
}
