/*
 * Creates and updates instances in the current Revit document and keeps the relationship records
 * stored in each instance's InstanceData consistent with them. createInstance builds an element
 * through RevitSHCreate and recurses into assembly parts. It then records the integrated-root,
 * assembly-root and assembling links, and restoreInstanceSchemaData saves each changed instance's
 * data. The update methods open one Revit transaction and choose between two paths. One creates a
 * replacement, moves relationships to it and deletes the old element; the other rewrites
 * parameters on the existing elements. All of them share the SHInstanceDB singleton, looked up by
 * instance id and document hash code.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Resources;
using Autodesk.Revit;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Visual;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Electrical;

using AlveVia;
using BrabeRex;


namespace DrareRex
{
    public partial class RevitSHInteration : ISHInteraction
    {

        /// <summary>
        /// Keeps the shared-parameter values of an element being re-created, creates the element,
        /// and writes those values back. It then registers the new id with its integrated root and
        /// recurses into assembly parts, linking each part to this instance. The relationship steps
        /// read sh.InstanceID after the create call, so they must run after it. Returns false at
        /// the first failed creation; parts already created stay, and the transaction wrapper rolls
        /// them back.
        /// </summary>
        public virtual bool createInstance(SHInstance sh, List<MEPModelData> meps, bool bstore)
        {
            Dictionary<string, string> mergeProperties = null;
            List<SHInstance> allAssemblyParts = null;
            // Created empty up front so that, for a new instance, the Count test after creation
            // skips the write-back.
            mergeProperties = new Dictionary<string, string>();
            // not a new creation
            if (sh.InstanceID != null)
            {
                // Reads the current values from the existing element, before RevitSHCreate
                // replaces it.
                GetInstanceShareParasValue(ref mergeProperties, sh.InstanceID);
                // part number from revit shared prop should be removed as it should be calcualted during createion
                if (mergeProperties.ContainsKey(RevitSharedParameter.MC_PartNumber))
                {
                    mergeProperties.Remove(RevitSharedParameter.MC_PartNumber);
                }
            }

            // On failure the method returns before any shared parameter or relationship is
            // touched.
            if (!new RevitSHCreate(getCurDoc()).createInstance(sh, meps, bstore))
            {
                return false;
            }
            if (mergeProperties.Count > 0)
            {
                // Written to the id held after creation, so the values land on the newly created
                // element.
                SetInstanceShareParasValue(ref mergeProperties, sh.InstanceID);
            }

            // Only stored instances that have a root and are not assembly parts join the root's
            // integrated child list; assembly parts are linked through the assembly-root
            // relationship further down.
            if (bstore && sh.RootSHID != null && !sh.IsAssemblyPart())
            {
                List<string> childIds = new List<string>();
                childIds.Add(sh.InstanceID);
                // The append skips ids the root already lists, so re-creating an existing child
                // does not duplicate it.
                appendChildIdIntoIntegratedRoot(sh.RootSHID, childIds);
            }
            if (sh.IsAssemblyRootPart())
            {
                foreach (KeyValuePair<int, SHInstance> pair in sh.PartToSHInstanceList)
                {
                    SHInstance childSh = pair.Value;
                    // Set before the recursive call so the child is created and registered against
                    // this instance's new id.
                    childSh.RootSHID = sh.InstanceID;
                    if (!createInstance(childSh, meps, bstore))
                    {
                        return false;
                    }
                }
                if (bstore)
                {
                    // Cleared before the rebuild because appendChildIdIntoAssemblyRoot adds every
                    // id without a duplicate check; a second run on a filled relationship would
                    // repeat the ids.
                    sh.InstanceData.clearAssemblyRootSHRelationship();
                    allAssemblyParts = new List<SHInstance>();
                    sh.GetAllAssemblyParts(ref allAssemblyParts);
                    appendChildIdIntoAssemblyRoot(sh, allAssemblyParts);
                    // Gives each Assembling-mode part a back link to this root.
                    appendHostIdIntoRootPartAssembly(sh, allAssemblyParts);
                }
            }

            return true;
        }

        /// <summary>
        /// Installs FailureHandler as the failure preprocessor of transaction t. The options object
        /// is modified and then set back on the transaction, which is what applies it, so this must
        /// run before the transaction is committed.
        /// </summary>
        public virtual void SetErrorFailureHandling(Transaction t)
        {
            FailureHandlingOptions failureHandlingOptions = t.GetFailureHandlingOptions();
            failureHandlingOptions.SetFailuresPreprocessor(new FailureHandler());
            failureHandlingOptions.SetClearAfterRollback(true);  // Clear RejectElementAndDeleteWarning from the failure accessor so there is no rollback popup window
            t.SetFailureHandlingOptions(failureHandlingOptions);
        }

        /// <summary>
        /// Wraps createInstance in a single transaction named from the resource string. A false
        /// result rolls back and returns false. An exception rolls back and is rethrown unchanged
        /// with throw, keeping the original stack trace.
        /// </summary>
        public virtual bool createInstanceInTransaction(SHInstance sh, List<MEPModelData> meps, bool bstore)
        {
            Document doc = getCurDoc();
            RevitSHCreate shCreater = new RevitSHCreate(doc);
            Transaction trans = new Transaction(doc);
            ResourceManager resManager = SHCommonSettings.SHResourceManager;
            try
            {
                if (trans.Start(resManager.GetString("TRANSACTION_CreateSH")) == TransactionStatus.Started)
                {
                    if (!createInstance(sh, meps, bstore))
                    {
                        trans.RollBack();
                        return false;
                    }
                }
            }
            catch (Exception)
            {
                trans.RollBack();
                throw;
            }

            // Only when the commit fails, and only for a child, is the relationship entry cleaned
            // up in a separate transaction. The method returns false when the commit does not
            // succeed.
            if (trans.Commit() != TransactionStatus.Committed)
            {
                if (sh.RootSHID != null)//rollback creation, remove relationship
                {
                    deleteSHRelatedDataInTransaction(sh.InstanceID, sh.RootSHID);
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Merges childIds into the integrated-root relationship of rootId. A missing relationship
        /// is created only for a non-empty list, and an existing one gains the ids it lacks. An
        /// empty list removes an existing relationship. Example: children [A, B] merged with [B, C]
        /// become [A, B, C]. Returns false only when rootId is not in the database; otherwise it
        /// saves the root's data and returns true.
        /// </summary>
        public virtual bool appendChildIdIntoIntegratedRoot(string rootId, List<string> childIds)
        {
            ISHInteraction shInter = SHInteractionManager.GetInstance().SHInteraction;
            SHInstance curSH = SHInstanceDB.GetDB().GetSHInstanceById(rootId, shInter.GetDocumentHashCode());
            if (curSH == null)
            {
                return false;
            }

            IntegratedRootSHRelationship rootRelation = curSH.InstanceData.getIntegratedRootSHRelationship();
            if (rootRelation == null)
            {
                // An empty list with no relationship changes nothing, but the root's data is still
                // saved below.
                if (childIds.Count > 0)
                {
                    rootRelation = new IntegratedRootSHRelationship();
                    rootRelation.SelfId = rootId;
                    rootRelation.ChildrenIds.AddRange(childIds);
                    curSH.InstanceData.Relationships.Add(rootRelation);
                }
            }
            else
            {

                if (childIds.Count > 0)
                {
                    // When a remove method passes the relationship's own ChildrenIds, every id is
                    // already present, so nothing is added while that list is being enumerated.
                    foreach (string id in childIds)
                    {
                        if (!rootRelation.ChildrenIds.Contains(id))
                        {
                            rootRelation.ChildrenIds.Add(id);
                        }
                    }
                }
                else
                {
                    // An empty list is how the remove methods drop the whole relationship once its
                    // last child is gone.
                    curSH.InstanceData.Relationships.Remove(rootRelation);
                }
            }
            restoreInstanceSchemaData(rootId, curSH);
            return true;
        }

        /// <summary>
        /// Removes one id from the given root's child list in place, then passes that same list
        /// back through appendChildIdIntoIntegratedRoot to save it. Example: children [A] with A
        /// removed leave an empty list, so the relationship itself is removed.
        /// </summary>
        public virtual void removeChildIdFromIntegratedRoot(string removedId, string rootId)
        {
            SHInstanceDB db = SHInstanceDB.GetDB();

            int hashVal = this.GetDocumentHashCode();
            SHInstance curSH = db.GetSHInstanceById(rootId, hashVal);
            IntegratedRootSHRelationship rootRelation = curSH.InstanceData.getIntegratedRootSHRelationship();
            if (rootRelation != null)
            {
                List<string> childIds = rootRelation.ChildrenIds;
                if (childIds.Contains(removedId))
                {
                    childIds.Remove(removedId);
                    appendChildIdIntoIntegratedRoot(rootId, childIds);
                }
            }
        }


        /// <summary>
        /// Finds the root itself through getRootSHId. It acts only when the removed instance is in
        /// the database and carries an assembling relationship; otherwise nothing changes. The rest
        /// follows the two-argument overload.
        /// </summary>
        public virtual void removeChildIdFromIntegratedRoot(string removedId)
        {
            SHInstanceDB db = SHInstanceDB.GetDB();

            int hashVal = this.GetDocumentHashCode();
            SHInstance removedSh = db.GetSHInstanceById(removedId, hashVal);
            if (removedSh != null && removedSh.InstanceData.getAssemblingRelationship() != null)
            {
                string rootId = SHInstanceDB.getRootSHId(removedId, hashVal);
                IntegratedRootSHRelationship rootRelation = db.GetSHInstanceById(rootId, hashVal).InstanceData.getIntegratedRootSHRelationship();
                Debug.Assert(rootRelation != null);
                if (rootRelation != null)
                {
                    List<string> childIds = rootRelation.ChildrenIds;
                    if (childIds.Contains(removedId))
                    {
                        childIds.Remove(removedId);
                        appendChildIdIntoIntegratedRoot(rootId, childIds);
                    }
                }
            }
        }


        /// <summary>
        /// Ensures the root has an assembly-root relationship, sets SelfId to the root's id and
        /// appends every child id in list order. It then saves the root's data. Always returns
        /// true.
        /// </summary>
        public virtual bool appendChildIdIntoAssemblyRoot(SHInstance rootSH, List<SHInstance> childSHs)
        {
            AssemblyRootSHRelationship avembaleRelation = rootSH.InstanceData.getAssemblyRootSHRelationship();
            if (avembaleRelation == null)
            {
                avembaleRelation = new AssemblyRootSHRelationship();
                rootSH.InstanceData.Relationships.Add(avembaleRelation);
            }
            avembaleRelation.SelfId = rootSH.InstanceID;
            foreach (SHInstance inst in childSHs)
            {
                avembaleRelation.ChildrenIds.Add(inst.InstanceID);
            }

            restoreInstanceSchemaData(rootSH.InstanceID, rootSH);
            return true;
        }

        /// <summary>
        /// For each child whose family install mode is Assembling, ensures an assembling
        /// relationship and adds the root id to its ParentIds at most once, then saves that child.
        /// Children in other modes are left unchanged. Returns false only when rootSH or childSHs
        /// is null.
        /// </summary>
        public virtual bool appendHostIdIntoRootPartAssembly(SHInstance rootSH, List<SHInstance> childSHs)
        {
            if (rootSH != null && childSHs != null)
            {               
                foreach (SHInstance childSH in childSHs)
                {
                    if (childSH.FamilyData.InstallMode == SHInstallMode.Assembling)
                    {
                        AssemblingSHRelationship assembleringRelation = childSH.InstanceData.getAssemblingRelationship();
                        if (assembleringRelation == null)
                        {
                            assembleringRelation = new AssemblingSHRelationship();
                            childSH.InstanceData.Relationships.Add(assembleringRelation);
                        }
                        assembleringRelation.SelfId = childSH.InstanceID;
                        if (!assembleringRelation.ParentIds.Contains(rootSH.InstanceID))
                        {
                            assembleringRelation.ParentIds.Add(rootSH.InstanceID);
                        }
                        restoreInstanceSchemaData(childSH.InstanceID, childSH);
                    }
                }
                return true;
            }
            return false;
        }

        // 
        // 1. creating mc management mapping
        // 2. creating revit instance
        // 3. update the relationship
        // 5. delete the original object
        //
        public virtual bool updateFamilyInstanceForAll(SHInstance sh, List<MEPModelData> meps, string oldSHId,
            UpdateChildSHRelation doUpdateRelation, AdditionalOperation doReset, bool doTransform)
        {
            // Runs inside one transaction. It walks the stored old tree and the new tree sh
            // breadth-first in pairs to choose a path. A differing family or symbol ID, part count
            // or tree shape, or a hung-rod width change, selects full reinstallation. Otherwise
            // parameters are rewritten in place. The method returns false only when createInstance
            // fails; after a commit it returns true even if the commit did not succeed.
            Document doc = getCurDoc();
            int curDocHasCode = GetDocumentHashCode();
            RevitSHCreate shCreater = new RevitSHCreate(doc);
            SHInstance oldInstance = null;
            SHInstance newInstance = null;

            Transaction trans = new Transaction(doc);
            ResourceManager resManager = SHCommonSettings.SHResourceManager;
            // Captured before any change so the catch block can put the old root and its related
            // links back into the database.
            SHInstance oldRootSH = SHInstanceDB.GetDB().GetSHInstanceIncludePartById(oldSHId, curDocHasCode);
            HashSet<string> relatedIds = SHInstanceDB.getAllRelatedSH(oldSHId, curDocHasCode);
            bool needUpdateFullInstallation = false;

            try
            {


                if (trans.Start(resManager.GetString("TRANSACTION_ModifySH")) == TransactionStatus.Started)
                {

                    //for multiple choice case, there are some special case we need to be noted:
                    // 1. if user only change the component type, we only update the family symbol part
                    // 2. if user change the installation code, the full installation update part will be executed
                    Queue oldInstanceID_Queue = new Queue(); oldInstanceID_Queue.Enqueue(oldRootSH);
                    // The two queues advance in step, so the nodes compared in each round sit at
                    // the same position in both trees.
                    Queue newInstanceID_Queue = new Queue(); newInstanceID_Queue.Enqueue(sh);
                    while (true)
                    {
                        if (oldInstanceID_Queue.Count != newInstanceID_Queue.Count)
                        {
                            needUpdateFullInstallation = true;
                            break;
                        }
                        if (oldInstanceID_Queue.Count == 0)
                        {
                            break;
                        }
                        SHInstance oldSHInstance = (SHInstance)oldInstanceID_Queue.Dequeue();
                        SHInstance newSHInstance = (SHInstance)newInstanceID_Queue.Dequeue();
                        // A change of family or symbol cannot be applied by parameter edits, so
                        // any mismatch at any depth forces re-creation.
                        if (oldSHInstance.FamilyData.ID != newSHInstance.FamilyData.ID
                            || oldSHInstance.SymbolData.ID != newSHInstance.SymbolData.ID)
                        {
                            needUpdateFullInstallation = true;
                            break;
                        }
                        if (oldSHInstance.PartToSHInstanceList.Count != newSHInstance.PartToSHInstanceList.Count)
                        {
                            needUpdateFullInstallation = true;
                            break;
                        }

                        // adjustment for hung rod: shift the offset by the change in width
                        if (oldSHInstance.FamilyData.RodNum == 4 && oldSHInstance.FamilyData.UsageFlag == SHUsageFlag.Others && oldSHInstance.FamilyData.MEPCount == 0 && oldSHInstance.FamilyData.LayerNum == 1)
                        {
                            // Applies only to four-rod, Others-usage, single-layer families with
                            // no MEP. Width comes from pWT when both instances have it, otherwise
                            // pB_W. If neither is present, both widths stay 0 and nothing changes.
                            // Example: old pCPL 100, old width 200, new width 250 gives a new pCPL
                            // of 100 + 250 - 200 = 150.
                            Dictionary<string, double> oldInstance_P = oldSHInstance.GetAllParameters();
                            Dictionary<string, double> newInstance_P = newSHInstance.GetAllParameters();
                            double width_P_old = 0, width_P_new = 0;
                            if (oldInstance_P.ContainsKey(SHPredefinedParam.pCPL) && newInstance_P.ContainsKey(SHPredefinedParam.pCPL))
                            {
                                if (oldInstance_P.ContainsKey(SHPredefinedParam.pWT) && newInstance_P.ContainsKey(SHPredefinedParam.pWT))
                                {
                                    oldInstance_P.TryGetValue(SHPredefinedParam.pWT, out width_P_old);
                                    newInstance_P.TryGetValue(SHPredefinedParam.pWT, out width_P_new);
                                }
                                else if (oldInstance_P.ContainsKey(SHPredefinedParam.pB_W) && newInstance_P.ContainsKey(SHPredefinedParam.pB_W))
                                {
                                    oldInstance_P.TryGetValue(SHPredefinedParam.pB_W, out width_P_old);
                                    newInstance_P.TryGetValue(SHPredefinedParam.pB_W, out width_P_new);
                                }


                                // Differences of 0.05 or less are ignored, so tiny numeric noise
                                // does not trigger reinstallation.
                                if (Math.Abs(width_P_new - width_P_old) > 0.05)
                                {
                                    newInstance_P[SHPredefinedParam.pCPL] = oldInstance_P[SHPredefinedParam.pCPL] + width_P_new - width_P_old;
                                    newSHInstance.SetOutParams(newInstance_P);
                                    // Also applied to the root sh, which is the instance actually
                                    // re-created below; when the matched node is the root, both
                                    // calls target the same object.
                                    sh.SetOutParams(newInstance_P);
                                    needUpdateFullInstallation = true;
                                    break;
                                }
                            }
                        }

                        // Parts are copied into key order so old and new parts pair by key,
                        // whatever order the part dictionaries enumerate in. Example: keys {2, 1}
                        // are queued as 1 then 2.
                        SortedDictionary<int, SHInstance> oldSortDic = new SortedDictionary<int, SHInstance>();
                        foreach (KeyValuePair<int, SHInstance> pair in oldSHInstance.PartToSHInstanceList)
                        {
                            oldSortDic.Add(pair.Key, pair.Value);
                        }
                        foreach (KeyValuePair<int, SHInstance> pair in oldSortDic)
                        {
                            oldInstanceID_Queue.Enqueue(pair.Value);
                        }

                        SortedDictionary<int, SHInstance> newSortDic = new SortedDictionary<int, SHInstance>();
                        foreach (KeyValuePair<int, SHInstance> pair in newSHInstance.PartToSHInstanceList)
                        {
                            newSortDic.Add(pair.Key, pair.Value);
                        }
                        foreach (KeyValuePair<int, SHInstance> pair in newSortDic)
                        {
                            newInstanceID_Queue.Enqueue(pair.Value);
                        }
                    }

                    if (needUpdateFullInstallation)
                    {
                        SHInstanceDB.GetDB();
                        // getRootSHId returns oldSHId itself when the old instance is a root. A
                        // replaced child keeps its root; a replaced root carries over its
                        // integrated-root relationship object.
                        string oldshId = SHInstanceDB.getRootSHId(oldSHId, curDocHasCode);
                        if (oldshId != oldSHId)
                        {
                            sh.RootSHID = oldshId;
                        }
                        else
                        {
                            oldInstance = SHInstanceDB.GetDB().GetSHInstanceById(oldSHId, curDocHasCode);
                            IntegratedRootSHRelationship integraInfo = oldInstance.InstanceData.getIntegratedRootSHRelationship();
                            if (integraInfo != null)
                            {
                                sh.InstanceData.Relationships.Add(integraInfo);
                            }
                        }

                        // With bstore true, a replaced child that is not an assembly part is
                        // appended to the end of its root's integrated child list.
                        if (!createInstance(sh, meps, true))
                        {
                            trans.RollBack();
                            return false;
                        }

                        addSHInDB(sh, true);

                        if (oldshId != null)
                        {
                            newInstance = SHInstanceDB.GetDB().GetSHInstanceById(oldshId, curDocHasCode);
                            if (newInstance != null)
                            {
                                IntegratedRootSHRelationship oldInfo = newInstance.InstanceData.getIntegratedRootSHRelationship();
                                if (oldInfo != null)
                                {
                                    // Swapping puts the new id where the old one was and the old
                                    // id at the tail, so removing the old id next keeps the
                                    // original order. Example: [X, old, Y, new] becomes [X, new,
                                    // Y, old], then [X, new, Y].
                                    int oldIndex = oldInfo.ChildrenIds.IndexOf(oldSHId);
                                    int newIndex = oldInfo.ChildrenIds.IndexOf(sh.InstanceID);
                                    if (oldIndex >= 0 && newIndex >= 0)
                                    {
                                        oldInfo.ChildrenIds[oldIndex] = sh.InstanceID;
                                        oldInfo.ChildrenIds[newIndex] = oldSHId;
                                        restoreInstanceSchemaData(oldshId, newInstance);
                                    }
                                }
                            }
                        }
                        if (doUpdateRelation != null)
                        {
                            // Lets the caller move other links from the old id to the new one
                            // while both elements still exist.
                            doUpdateRelation(oldSHId, sh.InstanceID);
                        }
                        removeChildIdFromIntegratedRoot(oldSHId);
                        // The old id is removed from its root's list first, so the list never
                        // points at the deleted element.
                        deleteSH(oldSHId, true);
                    }
                    else
                    {
                        ISHInteraction shInter = SHInteractionManager.GetInstance().SHInteraction;
                        SHInstanceDB.GetDB();
                        // In-place path: the first related id that also appears among sh's parent
                        // ids becomes its parent. With no match, setSameParentToSubPart stays
                        // null; anti-seismic instances then get a null parent, while others keep
                        // any RootSHID they already have.
                        HashSet<string> shInstanceList = SHInstanceDB.getAllRelatedSH(sh.InstanceID, curDocHasCode);

                        // check the parents id in updated instance, if the parent id is also in old instance data and parent created by same class 
                        // it is required to set its id to ParentIDs for new instance
                        HashSet<string> parentIDs = sh.InstanceData.getParentIds();
                        string setSameParentToSubPart = null;
                        foreach (string id in shInstanceList)
                        {
                            if (parentIDs.Contains(id))
                            {
                                setSameParentToSubPart = id;
                                break;
                            }
                        }                            
                        if (sh.FamilyData.InstallMode == SHInstallMode.Anti_Seismic)
                        {
                            sh.AntiSeisParentSHID = setSameParentToSubPart;
                        }
                        else if (sh.RootSHID == null)
                        {
                            sh.RootSHID = setSameParentToSubPart;
                        }

                        shInter.resetInstanceRootRelation(ref sh, true);

                        modifyInstanceParameters(oldSHId, sh, true);

                        // The location transform runs only on request, after the parameters are
                        // written.
                        if (doTransform)
                        {
                            transformInstanceLocation(oldSHId, sh, true);
                        }

                    }
                    if (doReset != null)
                    {
                        // The document is regenerated first so the callback reads element state
                        // that reflects the changes above; this applies to both paths.
                        doc.Regenerate();
                        doReset(sh.InstanceID);
                    }
                }
            }
            catch (Exception ex)
            {
                // After the rollback, database entries that the full path may have changed are
                // restored. The old root is re-added, related assembling parents that point at the
                // new id are pointed back at oldSHId, and the new instance is deleted before the
                // exception is rethrown.
                trans.RollBack();
                if (needUpdateFullInstallation && oldRootSH != null)
                {
                    addSHInDB(oldRootSH, true);
                    if (relatedIds != null && relatedIds.Count > 0)
                    {
                        foreach (string id in relatedIds)
                        {
                            if (id == oldSHId)
                            {
                                continue;
                            }
                            SHInstance instance = SHInstanceDB.GetDB().GetSHInstanceById(id, curDocHasCode);
                            if (instance != null)
                            {
                                AssemblingSHRelationship assembRelation = instance.InstanceData.getAssemblingRelationship();
                                if (assembRelation != null)
                                {
                                    int count = assembRelation.ParentIds.IndexOf(sh.InstanceID);
                                    if (count >= 0)
                                    {
                                        assembRelation.ParentIds[count] = oldSHId;
                                    }

                                }
                            }
                        }
                    }
                    deleteSH(sh.InstanceID, true);
                }
                throw ex;
            }
            if (trans.Commit() != TransactionStatus.Committed)
            {
                // A failed commit is handled by deleting the old instance in a separate
                // transaction and dropping the new id from the database.
                deleteSHInTransaction(oldSHId, true);
                SHInstanceDB.GetDB().RemoveSHInstance(curDocHasCode, sh.InstanceID);
            }

            return true;
        }

        // for unique part which only need update family symbol part only
        public virtual bool updateSHFamilySymbolInTransaction(SHInstance sh, List<MEPModelData> meps, string oldSHId,
             UpdateChildSHRelation doUpdateRelation, AdditionalOperation doReset)
        {
            // A simpler replacement than updateFamilyInstanceForAll: there is no tree comparison,
            // and the instance is always re-created. A replaced child keeps its root. The
            // callback, root-list removal and deletion run in the same order as the full path
            // there. Unlike that path, an exception only rolls back and rethrows, with no database
            // restoration.
            Document doc = getCurDoc();
            RevitSHCreate shCreater = new RevitSHCreate(doc);
            Transaction trans = new Transaction(doc);
            ResourceManager resManager = SHCommonSettings.SHResourceManager;
            SHInstanceDB db = null;
            string oldshId = null;
            try
            {
                if (trans.Start(resManager.GetString("TRANSACTION_ModifySH")) == TransactionStatus.Started)
                {
                    db = SHInstanceDB.GetDB();

                    oldshId = SHInstanceDB.getRootSHId(oldSHId, doc.GetHashCode());
                    if (oldshId != oldSHId)
                    {
                        sh.RootSHID = oldshId;
                    }

                    // Existing instance data is cleared before the new element is created.
                    sh.ClearInstanceData(false, null);

                    if (!createInstance(sh, meps, true))
                    {
                        trans.RollBack();
                        return false;
                    }

                    addSHInDB(sh, true);

                    if (doUpdateRelation != null)
                    {
                        doUpdateRelation(oldSHId, sh.InstanceID);
                    }
                    removeChildIdFromIntegratedRoot(oldSHId);
                    deleteSH(oldSHId, true);

                    if (doReset != null)
                    {
                        doReset(sh.InstanceID);
                    }
                }
            }
            catch (Exception)
            {
                trans.RollBack();
                throw;
            }
            // Same commit-failure handling as updateFamilyInstanceForAll; the method still returns
            // true.
            if (trans.Commit() != TransactionStatus.Committed)
            {
                deleteSHInTransaction(oldSHId, true);
                SHInstanceDB.GetDB().RemoveSHInstance(GetDocumentHashCode(), sh.InstanceID);
            }
            return true;
        }

        /// <summary>
        /// Applies parameter changes for a whole list in one transaction. Instances with a null or
        /// blank id are skipped for the parameter edits. After a single Regenerate, doReset
        /// receives every instance's id, including the blank ones skipped above.
        /// </summary>
        public virtual void updateSHToModelInTransaction(List<SHInstance> shList, AdditionalOperation doReset)
        {
            Document doc = getCurDoc();
            Transaction trans = new Transaction(doc);
            ResourceManager resManager = SHCommonSettings.SHResourceManager;
            try
            {
                if (trans.Start(resManager.GetString("TRANSACTION_ModifySH")) == TransactionStatus.Started)
                {
                    foreach (SHInstance shInstance in shList)
                    {
                        if (!String.IsNullOrWhiteSpace(shInstance.InstanceID))
                        {
                            modifyInstanceParameters(shInstance.InstanceID, shInstance, true);
                        }
                    }
                    if (doReset != null)
                    {
                        doc.Regenerate();
                        foreach (SHInstance shInstance in shList)
                        {
                            doReset(shInstance.InstanceID);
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
        }

        /// <summary>
        /// Writes instance and symbol parameters and stores InstanceData, then sets type
        /// parameters, which the existing comment ties to this order. The element must be exactly a
        /// FamilyInstance, so subclasses are not edited. With bDealPart, parts are processed
        /// recursively even when this id has no element. Each part rewrites its symbol again, even
        /// when parts share one.
        /// </summary>
        public virtual void modifyInstanceParameters(string id, SHInstance sh, bool bDealPart)
        {
            Debug.Assert(id != null);

            if (id != null)
            {
                Document doc = getCurDoc();
                Element element = doc.GetElement(id);
                if (element != null && element.GetType() == typeof(FamilyInstance))
                {
                    FamilyInstance instance = (FamilyInstance)element;
                    RevitSHCreate.setInstanceParameters(instance, sh);
                    RevitSHCreate.setSymbolParameters(instance.Symbol, sh.SymbolData);
                    RevitSchemaUtility.storeDataInSHInstance(instance, sh.InstanceData);
                    // set share para, after instanceData is stored
                    RevitSchemaUtility.setTypeParameters(instance.Symbol, sh.SymbolData);
                }
                if (bDealPart)
                {
                    foreach (KeyValuePair<int, SHInstance> pair in sh.PartToSHInstanceList)
                    {
                        SHInstance partSH = pair.Value;
                        modifyInstanceParameters(partSH.InstanceID, partSH, true);
                    }
                }
            }
        }

        /// <summary>
        /// Same as modifyInstanceParameters, but symbol and type parameters are written only for
        /// the first instance seen with a given symbol ID. Example: parts P1 and P2 sharing symbol
        /// S write S once, from P1. The set is passed by ref through the recursion and created on
        /// first use, so callers may pass null.
        /// </summary>
        public virtual void modifyInstanceParametersForUpdate(string id, SHInstance sh, ref HashSet<string> hasTravelSymble, bool bDealPart)
        {
            Debug.Assert(id != null);
            if (id != null)
            {
                Document doc = getCurDoc();
                Element element = doc.GetElement(id);
                if (element != null)
                {
                    if (hasTravelSymble == null)
                    {
                        hasTravelSymble = new HashSet<string>();
                    }
                    if (element.GetType() == typeof(FamilyInstance))
                    {
                        FamilyInstance instance = (FamilyInstance)element;
                        RevitSHCreate.setInstanceParameters(instance, sh);
                        if (!hasTravelSymble.Contains(sh.SymbolData.ID))
                        {
                            RevitSHCreate.setSymbolParameters(instance.Symbol, sh.SymbolData);
                        }
                        RevitSchemaUtility.storeDataInSHInstance(instance, sh.InstanceData);
                        if (!hasTravelSymble.Contains(sh.SymbolData.ID))
                        {
                            RevitSchemaUtility.setTypeParameters(instance.Symbol, sh.SymbolData);
                        }
                        // Ids are recorded only when present, so instances without a symbol ID
                        // never mark anything as already written.
                        if (sh.SymbolData != null && sh.SymbolData.ID != null)
                        {
                            hasTravelSymble.Add(sh.SymbolData.ID);
                        }
                    }
                }
                // Parts are visited even when this id has no element in the document.
                if (bDealPart)
                {
                    foreach (KeyValuePair<int, SHInstance> pair in sh.PartToSHInstanceList)
                    {
                        SHInstance partSH = pair.Value;
                        modifyInstanceParametersForUpdate(partSH.InstanceID, partSH, ref hasTravelSymble, true);
                    }
                }
            }
        }
    }
}
