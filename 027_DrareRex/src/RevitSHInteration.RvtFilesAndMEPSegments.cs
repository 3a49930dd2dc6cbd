/*
 * Connects the support-handling interface to Revit. It keeps the UIApplication and document set
 * from outside and passes MEP creation, insulation and cable tray queries to RevitMEPCreate with
 * the current document. Support lookups read SHInstanceDB, which is keyed by the document's hash
 * code, or read support elements directly from linked or opened documents. Array and batch
 * placement only compute positions along service axes; model changes go through
 * updateSHToModelInTransaction or their own transactions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using Welvidor.RevitAPI.Element;
using BrabeRex;
using AlveVia;

namespace DrareRex
{
    /// <summary>
    /// The ISHInteraction members that the other pieces of this class leave out, and the setters the
    /// add-in's start calls.
    /// </summary>
    public partial class RevitSHInteration
    {
        public virtual void SetUiApplication(UIApplication uiApplication)
        {
            m_uiApplication = uiApplication;
        }

        public virtual void SetCurDocument(Document doc)
        {
            // OpenProjectForTest and CloseProjectForTest also swap this field.
            m_doc = doc;
        }

        public virtual bool createInstanceInTransaction(SHInstance sh, List<MEPModelData> meps, bool bstore, bool bIngnore)
        {
            // Passes no reset step.
            return createInstanceInTransaction(sh, meps, bstore, null, bIngnore);
        }

        /// <summary>Creates the support in one transaction, then runs doReset on it after a regeneration.</summary>
        public virtual bool createInstanceInTransaction(SHInstance sh, List<MEPModelData> meps, bool bstore, AdditionalOperation doReset, bool bIngnore)
        {
            // Calls the three-argument overload. doReset runs on the instance id only when
            // creation succeeded, and its result becomes the result.
            if (!createInstanceInTransaction(sh, meps, bstore))
                return false;
            return doReset == null || doReset(sh.InstanceID);
        }

        public virtual bool appendChildIdIntoIntegratedRootInTransaction(string rootId, List<string> childIds)
        {
            Document doc = getCurDoc();
            // The transaction is disposed on every path.
            using (Transaction trans = new Transaction(doc))
            {
                trans.Start(SHCommonSettings.SHResourceManager.GetString("TRANSACTION_ModifySH"));
                if (!appendChildIdIntoIntegratedRoot(rootId, childIds))
                {
                    // Rolls back explicitly on failure, so partial changes to the root are not
                    // kept.
                    trans.RollBack();
                    return false;
                }
                // True only when the commit status is Committed.
                return trans.Commit() == TransactionStatus.Committed;
            }
        }

        /// <summary>Writes the support's parameters back to the model and runs doReset on it.</summary>
        public virtual bool resetSHInTransaction(SHInstance sh, AdditionalOperation doReset)
        {
            // A null support, a blank id or an id that does not resolve in the current document
            // returns false without writing. Otherwise the result is always true, since the
            // update's outcome is not checked.
            if (sh == null || string.IsNullOrWhiteSpace(sh.InstanceID) || getCurDoc().GetElement(sh.InstanceID) == null)
                return false;
            updateSHToModelInTransaction(new List<SHInstance> { sh }, doReset);
            return true;
        }

        /// <summary>Finds a support (or, with bDealPart, a part of one) in shDb, with the ids of every support related to it.</summary>
        public virtual bool getSHInstanceFromSHDic(string idIn, bool bDealPart, Dictionary<string, SHInstance> shDb, ref SHInstance shInstance, ref HashSet<string> relatedSHId)
        {
            if (shDb == null || string.IsNullOrEmpty(idIn))
                return false;
            // Looks in shDb first. Only with bDealPart does it fall back to getSHInstance, which
            // also searches parts.
            if (!shDb.TryGetValue(idIn, out shInstance))
            {
                if (!bDealPart || !getSHInstance(idIn, ref shInstance, true) || shInstance == null)
                    return false;
            }
            // Related ids come from the found instance's id, or from idIn when that id is null;
            // relatedSHId is replaced, not merged.
            relatedSHId = SHInstanceDB.getAllRelatedSH(shInstance.InstanceID ?? idIn, shDb);
            return true;
        }

        /// <summary>Rebuilds the instance database of the current document from the model.</summary>
        public virtual void SyncSHInstanceDB()
        {
            Document doc = getCurDoc();
            // These five maps are filled by searchAllSH and handed to the database under the
            // document's hash code.
            var uniqueId2Instance = new Dictionary<string, SHInstance>();
            var eleId2uniqueId = new Dictionary<long, string>();
            var eleId2state = new Dictionary<long, string>();
            var mepCurves = new Dictionary<long, Line3D>();
            var fittingCurves = new Dictionary<long, Line3D>();
            SHSearchUtil.searchAllSH(uniqueId2Instance, eleId2uniqueId, eleId2state, mepCurves, fittingCurves, doc);
            SHInstanceDB.GetDB().NewDBData(doc.GetHashCode(), uniqueId2Instance, eleId2uniqueId, eleId2state, mepCurves, fittingCurves);
        }

        /// <summary>The supports of each named project (the current model or a loaded link, by path), grouped.</summary>
        public virtual bool GetSHInProjects(List<string> projs, ref List<List<SHInstance>> groupSHList)
        {
            Document doc = getCurDoc();
            var docs = new List<Document> { doc };
            // Links whose documents are not loaded return null and are dropped.
            docs.AddRange(new FilteredElementCollector(doc).OfClass(typeof(RevitLinkInstance)).Cast<RevitLinkInstance>()
                .Select(l => l.GetLinkDocument()).Where(d => d != null));
            var result = new List<List<SHInstance>>();
            // Distinct keeps a document shared by several link instances from being read twice.
            foreach (Document projDoc in docs.Distinct())
            {
                // Projects are matched by exact full path, so projs must hold PathName strings.
                if (!projs.Contains(projDoc.PathName))
                    continue;
                var shs = new Dictionary<string, SHInstance>();
                // The current document's supports come from the database (empty when it has none);
                // linked documents are read from their elements.
                if (projDoc == doc)
                    shs = SHInstanceDB.GetDB().GetAllSHInDocument(doc.GetHashCode()) ?? shs;
                else
                    GetAllSHFromDocument(projDoc, shs, null);
                // Groups from every project go into one flat list.
                result.AddRange(SHSearchUtil.RetrieveSHListByGroupFromStringIDList(shs.Keys.ToList(), shs));
            }
            groupSHList = result;
            // groupSHList is replaced even when the result is false.
            return result.Count > 0;
        }

        private static void GetAllSHFromDocument(Document doc, Dictionary<string, SHInstance> shs, Dictionary<string, long> eleIds)
        {
            // Elements that do not convert are skipped. Maps are keyed by UniqueId, so a repeated
            // id overwrites the earlier entry.
            foreach (Element element in RevitFilterCollector.getAllSHElement(doc))
            {
                SHInstance sh = ConvertUtility.convertElementToSHInstance(element);
                if (sh == null)
                    continue;
                // Either map may be null, so this one helper can fill one or both.
                if (shs != null)
                    shs[element.UniqueId] = sh;
                if (eleIds != null)
                    eleIds[element.UniqueId] = element.Id.GetValue();
            }
        }

        public virtual bool GetAllSHFromRvtFile(string filePath, ref Dictionary<string, SHInstance> allSHInstances)
        {
            Document doc = OpenDocument(filePath);
            if (doc == null)
                return false;
            // The result map is replaced only when the file opened.
            allSHInstances = new Dictionary<string, SHInstance>();
            GetAllSHFromDocument(doc, allSHInstances, null);
            return true;
        }

        public virtual bool GetAllSHEleIDFromRvtFile(string filePath, ref Dictionary<string, long> allSHEleIDs)
        {
            Document doc = OpenDocument(filePath);
            if (doc == null)
                return false;
            allSHEleIDs = new Dictionary<string, long>();
            GetAllSHFromDocument(doc, null, allSHEleIDs);
            return true;
        }

        public virtual bool GetAllSHFromCurRvtFile(ref Dictionary<string, SHInstance> allSHInstances, ref Dictionary<string, long> allSHEleIDs)
        {
            allSHInstances = new Dictionary<string, SHInstance>();
            allSHEleIDs = new Dictionary<string, long>();
            GetAllSHFromDocument(getCurDoc(), allSHInstances, allSHEleIDs);
            return true;
        }

        private Document OpenDocument(string filePath)
        {
            UIApplication app = getCurUiApplication();
            if (app == null || string.IsNullOrEmpty(filePath) || !System.IO.File.Exists(filePath))
                return null;
            // Opens the file through the application without activating it in the UI.
            return app.Application.OpenDocumentFile(filePath);
        }

        public virtual bool OpenProjectForTest(string filePath)
        {
            UIApplication app = getCurUiApplication();
            if (app == null || !System.IO.File.Exists(filePath))
                return false;
            // The current document is kept so that CloseProjectForTest can restore it.
            m_oldDoc = getCurDoc();
            m_doc = app.OpenAndActivateDocument(filePath).Document;
            return m_doc != null;
        }

        public virtual bool CloseProjectForTest()
        {
            // Works only after OpenProjectForTest, which sets both fields.
            if (m_oldDoc == null || m_doc == null)
                return false;
            // Closes without saving. The previous document is restored whether or not the close
            // succeeded.
            bool closed = m_doc.Close(false);
            m_doc = m_oldDoc;
            m_oldDoc = null;
            return closed;
        }

        public virtual bool RefreshActiveView()
        {
            UIApplication app = getCurUiApplication();
            if (app == null || app.ActiveUIDocument == null)
                return false;
            app.ActiveUIDocument.RefreshActiveView();
            return true;
        }

        public virtual bool GetEleIDByUniqueID(string eleUniueId, ref long elemenID)
        {
            // This GetElement overload takes a unique id.
            Element element = getCurDoc().GetElement(eleUniueId);
            if (element == null)
                return false;
            elemenID = element.Id.GetValue();
            return true;
        }

        /// <summary>The unique id of the model's project information, which names the model itself.</summary>
        public virtual string GetMepProjectUniqueID()
        {
            ProjectInfo info = getCurDoc().ProjectInformation;
            // Empty when the document has no project information.
            return info == null ? "" : info.UniqueId;
        }

        /// <summary>The system type name of a pipe, duct or cable tray (by unique id); empty when it has none.</summary>
        public virtual string GetMEPSystemTypeStr(string mepId)
        {
            Element mep = string.IsNullOrEmpty(mepId) ? null : getCurDoc().GetElement(mepId);
            // For a run in a system, returns the system type's name, or the system's own name when
            // its type element is missing.
            if (mep is MEPCurve curve && curve.MEPSystem != null)
            {
                Element type = getCurDoc().GetElement(curve.MEPSystem.GetTypeId());
                return type != null ? type.Name : curve.MEPSystem.Name;
            }
            // Anything else falls back to the element's system name parameter. A missing element,
            // parameter or value gives an empty string.
            Parameter p = mep?.get_Parameter(BuiltInParameter.RBS_SYSTEM_NAME_PARAM);
            return p == null ? "" : (p.AsString() ?? "");
        }

        /// <summary>The system type names of the services the supports stand on, joined once each.</summary>
        public virtual string GetMEPSystemTypeStr(List<SHInstance> shList)
        {
            var names = new List<string>();
            // Null lists count as empty. Names are comma-joined in first-seen order, so supports
            // on systems A, B and A give "A,B".
            foreach (SHInstance sh in shList ?? new List<SHInstance>())
                foreach (MEPModelData mep in getMepDatasBySH(sh) ?? new MEPDataList())
                {
                    string name = GetMEPSystemTypeStr(mep.Id);
                    if (!string.IsNullOrEmpty(name) && !names.Contains(name))
                        names.Add(name);
                }
            return string.Join(",", names);
        }

        /// <summary>The pipe's system classification (PipeSystemType as a number); -1 when not a pipe in a system.</summary>
        public virtual int GetPipeSystemClassification(MEPModelData pipe)
        {
            // Returns -1 for null data, a non-pipe element, a pipe with no system, or a system
            // type that is not a piping system type.
            Pipe element = pipe == null ? null : getCurDoc().GetElement(pipe.Id) as Pipe;
            if (element?.MEPSystem == null)
                return -1;
            PipingSystemType type = getCurDoc().GetElement(element.MEPSystem.GetTypeId()) as PipingSystemType;
            // The enum's underlying number.
            return type == null ? -1 : (int)type.SystemClassification;
        }

        /// <summary>Each piping system type's name and classification, of the model and (with includeLink) its links.</summary>
        public virtual void GetPipeSystemTypes(Dictionary<string, int> systemNameToTypes, bool includeLink)
        {
            Document doc = getCurDoc();
            var docs = new List<Document> { doc };
            if (includeLink)
                docs.AddRange(new FilteredElementCollector(doc).OfClass(typeof(RevitLinkInstance)).Cast<RevitLinkInstance>()
                    .Select(l => l.GetLinkDocument()).Where(d => d != null));
            // The map is not cleared, and later documents overwrite earlier ones, so a link's
            // value replaces the host's for a shared name.
            foreach (Document d in docs)
                foreach (PipingSystemType type in new FilteredElementCollector(d).OfClass(typeof(PipingSystemType)).Cast<PipingSystemType>())
                    systemNameToTypes[type.Name] = (int)type.SystemClassification;
        }

        /// <summary>
        /// The places of an array of supports: from startPoint along the first service, every
        /// arrayData.Offset (mm), arrayData.Num places, each kept while it stands over one of the services (its foot on
        /// the service's axis falls within the service: a support's place is its top, above the service).
        /// </summary>
        public virtual bool CalculateArraySHNum(List<ElementIdentify> MEPIds, Point3D startPoint, SHArrayData arrayData, Dictionary<Point3D, List<ElementIdentify>> PostionToMEPIds)
        {
            if (MEPIds == null || MEPIds.Count == 0 || arrayData == null)
                return false;
            Point3D at = startPoint;
            // at is passed by ref, and whatever it holds afterwards seeds every later lookup in
            // the loop.
            MEPModelData first = getMEPModelData(MEPIds[0], ref at);
            if (first == null)
                return false;
            XYZ start = new XYZ(startPoint.X, startPoint.Y, startPoint.Z);
            XYZ dir = new XYZ(first.EndPoint.X - first.StartPoint.X, first.EndPoint.Y - first.StartPoint.Y, first.EndPoint.Z - first.StartPoint.Z);
            // A zero-length first service gives no direction, so the method fails.
            if (dir.GetLength() < 1e-9)
                return false;
            dir = dir.Normalize();
            // Positions start one offset beyond startPoint, not at it: with Offset 1500 and Num 3
            // they are 1500, 3000 and 4500 along the service.
            for (int i = 1; i <= arrayData.Num; i++)
            {
                XYZ pos = start + dir * (arrayData.Offset * i);
                var onMEPs = new List<ElementIdentify>();
                foreach (ElementIdentify id in MEPIds)
                {
                    // Each lookup gets a fresh copy, so one lookup's changes to the point do not
                    // carry into the next.
                    Point3D pick = at;
                    MEPModelData mep = getMEPModelData(id, ref pick);
                    if (mep != null && IsOnSegment(pos, mep.StartPoint, mep.EndPoint))
                        onMEPs.Add(id);
                }
                // The first position that lies on no service ends the array, even if later
                // positions would fall on one again.
                if (onMEPs.Count == 0)
                    break;
                // Equal positions overwrite each other.
                PostionToMEPIds[new Point3D(pos.X, pos.Y, pos.Z)] = onMEPs;
            }
            // The dictionary is not cleared first, so entries already in it also count.
            return PostionToMEPIds.Count > 0;
        }

        private static bool IsOnSegment(XYZ p, Point3D a, Point3D b)
        {
            XYZ s = new XYZ(a.X, a.Y, a.Z), e = new XYZ(b.X, b.Y, b.Z);
            double len = s.DistanceTo(e);
            // Only the distance along the axis is tested; the perpendicular distance is ignored.
            // The ends have a margin of 1.0 in the points' units: on a segment of length 1000,
            // 1000.5 counts and 1001 does not.
            double along = len == 0 ? 0 : (p - s).DotProduct(e - s) / len;
            return along > -1.0 && along < len + 1.0;
        }

        /// <summary>
        /// The places of a batch arrangement: along every picked service, from its end nearest
        /// startPoint, at the fixed distance of the service's arrangement data (key 0 when the
        /// system has none of its own), the first at the distance to the service's start.
        /// </summary>
        public virtual int CalculateBatchArrangeSH(BrabeRex.MEPSystem sysType, List<ElementIdentify> MEPIds, Dictionary<int, SHBatchArrangeData> dictarrangedata, Point3D startPoint, Dictionary<Point3D, MEPModelData> PostionToMEPIds)
        {
            if (MEPIds == null || dictarrangedata == null || dictarrangedata.Count == 0)
                return 0;
            // Uses the entry for the system's number, otherwise the dictionary's first value.
            SHBatchArrangeData data = dictarrangedata.ContainsKey((int)sysType) ? dictarrangedata[(int)sysType] : dictarrangedata.Values.First();
            // A step of zero or less would never end the loop below, so it returns 0.
            if (data.m_dFixedDistance <= 0)
                return 0;
            foreach (ElementIdentify id in MEPIds)
            {
                Point3D at = startPoint;
                MEPModelData mep = getMEPModelData(id, ref at);
                // Fittings are skipped.
                if (mep == null || mep.FittingData())
                    continue;
                XYZ s = new XYZ(mep.StartPoint.X, mep.StartPoint.Y, mep.StartPoint.Z), e = new XYZ(mep.EndPoint.X, mep.EndPoint.Y, mep.EndPoint.Z);
                XYZ p0 = new XYZ(startPoint.X, startPoint.Y, startPoint.Z);
                // Swaps the ends so that s is the end nearer startPoint.
                if (p0.DistanceTo(e) < p0.DistanceTo(s))
                {
                    XYZ t = s; s = e; e = t;
                }
                double len = s.DistanceTo(e);
                if (len < 1e-9)
                    continue;
                XYZ dir = (e - s).Normalize();
                // With len 5000, a start distance of 500 and a step of 2000, the places fall at
                // 500, 2500 and 4500.
                for (double d = data.m_dDisToPipeStart; d <= len; d += data.m_dFixedDistance)
                {
                    XYZ pos = s + dir * d;
                    // The same position found on two services keeps the later one.
                    PostionToMEPIds[new Point3D(pos.X, pos.Y, pos.Z)] = mep;
                }
            }
            // Counts the whole dictionary, including any entries it held before the call.
            return PostionToMEPIds.Count;
        }

        /// <summary>
        /// A service split or joined in the host: the supports standing on a deleted or modified
        /// service are laid again on the services that now hold their place.
        /// </summary>
        public virtual void DealWithSplittingMEPSegment(Dictionary<string, Line3D> addedMEPDatas, Dictionary<string, Line3D> modifiedMEPDatas, Dictionary<string, Line3D> deletedMEPDatas)
        {
            // Added services are ignored; only modified and deleted ids count. Null maps count as
            // empty.
            var changed = new HashSet<string>((modifiedMEPDatas ?? new Dictionary<string, Line3D>()).Keys.Concat((deletedMEPDatas ?? new Dictionary<string, Line3D>()).Keys));
            if (changed.Count == 0)
                return;
            Dictionary<string, SHInstance> shs = SHInstanceDB.GetDB().GetAllSHInDocument(GetDocumentHashCode());
            if (shs == null)
                return;
            // Picks the supports with a relationship to any changed service id.
            var affected = shs.Values.Where(sh => sh != null && sh.InstanceData.getRelationshipWithMep().Any(m => changed.Contains(m.MEPModelId))).ToList();
            // All affected supports are updated in one call, with no reset step.
            if (affected.Count > 0)
                updateSHToModelInTransaction(affected, null);
        }

        public virtual bool CreatePipe(IFCExchangerData.PipeSegment pipe)
        {
            // These wrappers pass the current document to RevitMEPCreate, which does the work.
            return RevitMEPCreate.CreatePipe(getCurDoc(), pipe);
        }

        public virtual bool CreateDuct(IFCExchangerData.DuctSegment duct)
        {
            return RevitMEPCreate.CreateDuct(getCurDoc(), duct);
        }

        public virtual bool CreateCableTray(IFCExchangerData.CabletraySegment cable)
        {
            return RevitMEPCreate.CreateCableTray(getCurDoc(), cable);
        }

        public virtual void EraseMEPSegments()
        {
            RevitMEPCreate.EraseMEPSegments(getCurDoc());
        }

        public virtual void InitMEPCreator()
        {
            RevitMEPCreate.Init();
        }

        public virtual bool ReplaceMEPSegments(long id)
        {
            // A raw id that resolves to no element returns false without calling RevitMEPCreate.
            Element element = getCurDoc().GetElement(new ElementId(id));
            return element != null && RevitMEPCreate.ReplaceMEPSegments(element);
        }

        public virtual bool SetMEPInsulation(long id)
        {
            Element element = getCurDoc().GetElement(new ElementId(id));
            return element != null && RevitMEPCreate.SetMEPInsulation(element);
        }

        /// <summary>The generic models that an IFC import left for insulation (direct shapes named after an insulation).</summary>
        public virtual bool GetAllIfcInsulationModels(ref List<long> allIfcInsulationIds)
        {
            // Only direct shapes whose name contains "Insulation", in any case, are counted.
            allIfcInsulationIds = new FilteredElementCollector(getCurDoc()).OfClass(typeof(DirectShape))
                .Where(e => e.Name != null && e.Name.IndexOf("Insulation", StringComparison.OrdinalIgnoreCase) >= 0)
                .Select(e => e.Id.GetValue()).ToList();
            return allIfcInsulationIds.Count > 0;
        }

        /// <summary>The inner and outer boxes of the selected cable tray.</summary>
        public virtual bool GetCableTrayBox(ref IFCExchangerData.Box3D innerBox, ref IFCExchangerData.Box3D outerBox)
        {
            UIApplication app = getCurUiApplication();
            // Only the first selected element is used. With no active UI document or no selection,
            // the result is false.
            ElementId id = app?.ActiveUIDocument?.Selection.GetElementIds().FirstOrDefault();
            Element element = id == null ? null : getCurDoc().GetElement(id);
            return element != null && RevitMEPCreate.GetCableTrayInnerSpace(element, ref innerBox, ref outerBox);
        }
    }
}
