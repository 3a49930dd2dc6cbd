using System.Collections.Generic;
using BrabeRex;
using ZalveZo;
using AlveVia;
namespace AldaZa
{
    /// <summary>
    /// This class deals with the revit event Autodesk.Revit.DB.Events.DocumentChanged.
    /// C# are required to deal with copy SH part and the split of half associated SH part.
    /// </summary>
    public class DocumentChangedHandler
    {
        public static void handleCopiedData(Dictionary<string, SHInstance> allSHIds, List<string> changedIds) 
        {
            HashSet<string> copiedMEPIds = new HashSet<string>();
            // Copying runs only when the check approves; the check may also fill copiedMEPIds that
            // the copy step then uses.
            if (SHEditLogic.checkAssociatedChangeIsAvailable(allSHIds, changedIds, copiedMEPIds))
            { 
                SHEditLogic.copyIntegratedSH(allSHIds, changedIds, copiedMEPIds);
            }
        }

        /// <summary>The supports among the changed ids take the family type their parameters call for; those that can't are returned in invalidIds.</summary>
        public static void updateSHSymbol(Dictionary<string, SHInstance> allSHIds, List<string> changedIds, ref HashSet<string> invalidIds)
        {
            foreach (string id in changedIds)
            {
                SHInstance sh;
                if (allSHIds.TryGetValue(id, out sh) && sh != null && !SHEditLogic.updateSHFamilySymbol(sh))
                {
                    if (invalidIds == null)
                        invalidIds = new HashSet<string>();
                    invalidIds.Add(id);
                }
            }
        }

        /// <summary>
        /// A support changed in the host, or standing on a changed service, is laid again; with
        /// bDealRelated, so are the supports related to a changed one. False when one fails.
        /// </summary>
        public static bool handleModifiedData(Dictionary<string, SHInstance> allSHIds, List<string> changedIds, bool bDealRelated)
        {
            if (allSHIds == null || changedIds == null)
                return false;
            var changed = new HashSet<string>(changedIds);
            var toReset = new HashSet<string>();
            foreach (var pair in allSHIds)
            {
                SHInstance sh = pair.Value;
                if (sh == null)
                    continue;
                bool onChanged = changed.Contains(pair.Key);
                foreach (SHRelationShipWithMEP mep in sh.InstanceData.getRelationshipWithMep())
                    onChanged |= changed.Contains(mep.MEPModelId);
                if (!onChanged)
                    continue;
                toReset.Add(pair.Key);
                if (bDealRelated)
                    toReset.UnionWith(SHInstanceDB.getAllRelatedSH(pair.Key, allSHIds) ?? new HashSet<string>());
            }
            bool ok = true;
            foreach (string id in toReset)
                ok &= SHEditLogic.resetSH(id);
            return ok;
        }

        /// <summary>Supports the host added (a paste, an undo) are read into the instance database.</summary>
        public static void handleAddedData(Dictionary<string, SHInstance> allSHIds, List<string> changedIds)
        {
            SHInteractionManager.GetInstance().SHInteraction.SyncSHInstanceDB();
        }

        /// <summary>A support whose services were all deleted goes with them; one that keeps some is laid again on those.</summary>
        public static void handleDeletedData(Dictionary<string, SHInstance> allSHIds, List<string> changedIds)
        {
            var deleted = new HashSet<string>(changedIds);
            var affected = new List<string>();
            foreach (var pair in allSHIds)
            {
                if (pair.Value == null || deleted.Contains(pair.Key))
                    continue;
                foreach (SHRelationShipWithMEP mep in pair.Value.InstanceData.getRelationshipWithMep())
                {
                    if (deleted.Contains(mep.MEPModelId))
                    {
                        affected.Add(pair.Key);
                        break;
                    }
                }
            }
            foreach (string id in affected)
                SHEditLogic.deleteOrResetSH(id, deleted);
        }

        public static void updateSHDataForSplitting(Dictionary<string, Line3D> addedMEPDatas, Dictionary<string, Line3D> modifiedMEPDatas, Dictionary<string, Line3D> deletedMEPDatas)
        {
            // Forwards split changes so supports on a split segment follow the added, modified and
            // deleted pieces.
            SHInteractionManager.GetInstance().SHInteraction.DealWithSplittingMEPSegment(addedMEPDatas, modifiedMEPDatas, deletedMEPDatas);
        }
    }
}
