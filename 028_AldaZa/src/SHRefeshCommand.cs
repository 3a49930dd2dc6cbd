/*
 * Refreshes supports. The preselected groups, or picked ones when nothing is preselected, are
 * looked up by instance id in the document's support database and gathered into a map the command
 * keeps, and the map's instances go to the refresh dialog. updateRefreshData changes the map in
 * the order deletions, then additions, then failures, so an id that is both added and failed ends
 * up absent.
 */
using System.Collections.Generic;
using BrabeRex;
using AlveVia;
namespace AldaZa
{
    /// <summary>
    /// Update parameters after SH modefied
    /// </summary>
    public class SHRefeshCommand : SHBaseCommand
    {
        /// <summary>
        /// Keyed by instance id; it holds only instances found in the document database.
        /// </summary>
        private Dictionary<string, SHInstance> m_allSHInstances;
        public SHRefeshCommand()
        {
            m_allSHInstances = new Dictionary<string, SHInstance>();
        }

        /// <summary>
        /// Refresh: the supports picked (or selected) are laid again on their services with the
        /// current settings; the ones that fail are dropped from the refresh data.
        /// </summary>
        public override bool execute()
        {
            SHCommonSettings.setCurrentCulture();
            SHTelemetrySettings.CurrentCommandName = SHCommandName.UpdateSHCommand;
            if (!checkDocumentValid())
            {
                SHCommonSettings.restoreOldCulture();
                return false;
            }
            ISHInteraction host = SHInteractionManager.GetInstance().SHInteraction;
            var groups = ZalveZo.SHCommonLogic.GetPreSelectedSHs();
            // Picking is tried only when nothing is preselected; a failed or cancelled pick ends
            // the command with false.
            if (groups.Count == 0 && !host.PickSHObjectsInTransaction(ref groups, false))
            {
                SHCommonSettings.restoreOldCulture();
                return false;
            }
            var shs = new List<SHInstance>();
            foreach (var group in groups)
                shs.AddRange(group);
            // A document with no database entry gives an empty map, so nothing is added and the
            // dialog gets an empty list.
            var shDb = SHInstanceDB.GetDB().GetAllSHInDocument(host.GetDocumentHashCode()) ?? new Dictionary<string, SHInstance>();
            // With no failures and no deletions passed, this call only adds the chosen ids.
            updateRefreshData(null, new HashSet<string>(shs.ConvertAll(sh => sh.InstanceID)), new HashSet<string>(), shDb);
            bool ok = new BelviLix.Plugins.SH.UI.RefreshSHDirector().refreshSH(new List<SHInstance>(m_allSHInstances.Values));
            SHCommonSettings.restoreOldCulture();
            return ok;
        }

        public override TelemetryBaseInfo getTelemetryStr()
        {
            return null;
        }

        #region public method


        public void updateRefreshData(HashSet<string> failedIds, HashSet<string> addedIds, HashSet<string> deleteIds, Dictionary<string, SHInstance> shDb)
        {
            foreach (var id in deleteIds)
            {
                if (m_allSHInstances.ContainsKey(id))
                {
                    m_allSHInstances.Remove(id);
                }
            }

            foreach (var id in addedIds)
            {
                // An id already in the map keeps its instance, and an id missing from shDb is
                // skipped.
                if (!m_allSHInstances.ContainsKey(id) && shDb.ContainsKey(id))
                {
                    m_allSHInstances.Add(id, shDb[id]);
                }
            }

            // failedIds may be null here, while the other sets and shDb are used without a check.
            if (failedIds != null)
            {
                foreach (var id in failedIds)
                {
                    if (m_allSHInstances.ContainsKey(id))
                    {
                        m_allSHInstances.Remove(id);
                    }
                }
            }
           
           
        }

        #endregion
    }
}
