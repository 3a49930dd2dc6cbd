/*
 * Static helpers that commands use to act on SH instances of the current document, found in the
 * shared SHInstanceDB by the document hash from the interaction layer. Deletion depends on
 * relationships: a standalone instance is deleted alone, an integrated root takes all related
 * instances with it, and an assembled child is deleted with its descendants while its root keeps
 * the other children. collectAffectedRoots records which surviving roots will lose children. The
 * remaining functions pass single instances on to the modify, regenerate and reset logic.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using ZalveZo;
using BrabeRex;
using AlveVia;

namespace AldaZa
{
    internal static class SHCommandFunctions
    {
        [DllImport("user32.dll")]
        public static extern bool SetForegroundWindow(IntPtr hwnd);

        internal static void activateRevitWindow()
        {
            // A zero handle means no Revit window is known, so nothing is activated.
            if (SHInteractionManager.GetInstance().RevitHwnd != IntPtr.Zero)
            {
                SetForegroundWindow(SHInteractionManager.GetInstance().RevitHwnd);
            }
        }

        internal static void deleteSHs(List<string> toBeDetededSHIds)
        {
            SHInstanceDB db = SHInstanceDB.GetDB();
            ISHInteraction interaction = SHInteractionManager.GetInstance().SHInteraction;
            int docHash = interaction.GetDocumentHashCode();

            // Ids that have no instance in the database are skipped silently.
            foreach (string shId in toBeDetededSHIds)
            {
                SHInstance instance = db.GetSHInstanceById(shId, docHash);
                if (instance == null)
                    continue;

                AssemblingSHRelationship assembling = instance.InstanceData.getAssemblingRelationship();
                IntegratedRootSHRelationship integratedRoot = instance.InstanceData.getIntegratedRootSHRelationship();
                // With neither relationship, only this id is deleted. With an integrated root,
                // every related id is deleted. With an assembling relationship, the instance is
                // handled through its root.
                if (assembling == null)
                {
                    if (integratedRoot == null)
                    {
                        interaction.deleteSH(shId, true);
                    }
                    else
                    {
                        foreach (string relatedId in SHInstanceDB.getAllRelatedSH(shId, docHash))
                        {
                            interaction.deleteSH(relatedId, true);
                        }
                    }
                }
                else
                {
                    string rootId = SHInstanceDB.getRootSHId(shId, docHash);
                    SHInstance root = db.GetSHInstanceById(rootId, docHash);
                    IntegratedRootSHRelationship rootRelationship = root.InstanceData.getIntegratedRootSHRelationship();
                    Debug.Assert(rootRelationship != null);
                    if (rootRelationship != null)
                    {
                        HashSet<string> childIds = new HashSet<string>(rootRelationship.ChildrenIds);
                        // The search is limited to the root's children. For example, with children
                        // {A, B, C} and B under A, deleting A removes A and B and leaves C.
                        HashSet<string> descendantIds = new RegenSHObjectContainerWrapper(db.GetAllSHInDocument(docHash), childIds).SearchDescendantIds(shId);
                        interaction.deleteSH(shId, true);
                        childIds.Remove(shId);
                        foreach (string descendantId in descendantIds)
                        {
                            interaction.deleteSH(descendantId, true);
                            childIds.Remove(descendantId);
                        }
                        // The root's child list is cleared and then rebuilt from the ids still in
                        // childIds ({C} in the example), rather than edited in place.
                        root.InstanceData.clearIntegratedRootSHRelationship();
                        List<string> remainingIds = new List<string>(childIds);
                        interaction.appendChildIdIntoIntegratedRoot(rootId, remainingIds);
                    }
                }
            }
        }

        /// <summary>
        /// Maps each root that has an assembled child in deletedIds, but is not deleted itself, to
        /// its related ids minus the root. A root already in the map keeps its first entry. The
        /// instances must still be in the database, because ids it cannot find are skipped.
        /// </summary>
        internal static void collectAffectedRoots(List<string> deletedIds, ref Dictionary<string, HashSet<string>> root2AllChildIds)
        {
            SHInstanceDB db = SHInstanceDB.GetDB();
            int docHash = SHInteractionManager.GetInstance().SHInteraction.GetDocumentHashCode();

            foreach (string deletedId in deletedIds)
            {
                SHInstance instance = db.GetSHInstanceById(deletedId, docHash);
                if (instance != null && instance.InstanceData.getAssemblingRelationship() != null)
                {
                    string rootId = SHInstanceDB.getRootSHId(deletedId, docHash);
                    if (!deletedIds.Contains(rootId) && !root2AllChildIds.ContainsKey(rootId))
                    {
                        HashSet<string> childIds = SHInstanceDB.getAllRelatedSH(rootId, docHash);
                        childIds.Remove(rootId);
                        root2AllChildIds.Add(rootId, childIds);
                    }
                }
            }
        }

        internal static bool handleModifiedSH(string id)
        {
            if (id == null)
                return false;

            ISHInteraction interaction = SHInteractionManager.GetInstance().SHInteraction;
            Dictionary<string, SHInstance> allSHs = SHInstanceDB.GetDB().GetAllSHInDocument(interaction.GetDocumentHashCode());
            List<string> modifiedIds = new List<string>();
            modifiedIds.Add(id);
            // Wraps the single id in the list form that handleModifiedData expects, checked
            // against all SHs in the current document.
            return DocumentChangedHandler.handleModifiedData(allSHs, modifiedIds, false);
        }

        internal static bool regenSH(RegenData data)
        {
            if (data == null)
                return false;

            ISHInteraction interaction = SHInteractionManager.GetInstance().SHInteraction;
            SHInstance instance = null;
            // getSHInstance fills instance through ref. A null result means the id has no
            // instance, and the method returns false.
            interaction.getSHInstance(data.ObjectID, ref instance, true);
            if (instance == null)
                return false;

            MEPDataList mepDatas = interaction.getMepDatasBySH(instance);
            try
            {
                // If this throws SHOutOfRangeException, MEPPipeNoList keeps its old value and the
                // family symbol update still runs.
                instance.MEPPipeNoList = SHInstallLogic.GetMEPPipeLayersBySH(instance, mepDatas);
            }
            catch (SHOutOfRangeException)
            {
                // the previous pipe layers are kept
            }
            return SHEditLogic.updateSHFamilySymbol(instance);
        }

        internal static bool deleteOrResetSH(RegenData data)
        {
            // Unlike regenSH, this has no null check, so data must be non-null.
            return SHEditLogic.deleteOrResetSH(data.ObjectID, data.ChangedObjectIds);
        }
    }
}
