/*
 * Handles Revit element changes. Each time Execute runs, the added, modified and deleted ids go to
 * real-time clash handling if that setting is on for the document; otherwise only the deleted ids
 * are dropped from an id cache. All three id sets are then stored in static fields on
 * ClashInterface.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Welvidor.BelviLix.ClashDetection
{
    public class ClashUpdater : IUpdater
    {
        /// <summary>
        /// Both ids are static, so each new instance overwrites them for all instances.
        /// </summary>
        static AddInId m_appId;
        static UpdaterId m_updaterId;

        /// <summary>
        /// Type id.
        /// </summary>
        private static string m_fullId = "84B7BF7D-45A6-4AB2-92BF-66F5445FE0D6";

        /// <summary>
        /// Construktor.
        /// </summary>
        /// <param name="id"></param>
        public ClashUpdater(AddInId id)
        {
            m_appId = id;
            // This fixed GUID, paired with the add-in id, forms the UpdaterId that GetUpdaterId
            // returns.
            Guid guid = new Guid(m_fullId);
            m_updaterId = new UpdaterId(m_appId, guid);
        }

        /// <summary>
        /// Execute.
        /// </summary>
        /// <param name="data"></param>
        public void Execute(UpdaterData data)
        {
            // With null data or no document, Execute returns before the static id fields are
            // written.
            if (null == data)
            {
                return;
            }
            Document doc = data.GetDocument();
            if (null == doc)
            {
                return;
            }
            // Exceptions are swallowed here so they do not escape Execute, and the fields below
            // are still written.
            try
            {
                // The real-time setting is looked up per document, keyed by the document's hash
                // code.
                if (ClashInterface.GetClashManager().GetClashSettingData().GetRealTimeON(doc.GetHashCode()))
                {
                    ClashInterface.GetClashManager().ClashDealRealTime(doc, data.GetAddedElementIds(), data.GetModifiedElementIds(), data.GetDeletedElementIds(), true, null, null);
                }
                else
                {
                    ClashInterface.GetClashManager().RemoveEleIdToUnqueIdCache(doc, data.GetDeletedElementIds());
                }
            }
            catch (Exception)
            {
            }
            // Cache for transaction finished
            ClashInterface.m_updaterAddIds = data.GetAddedElementIds();
            ClashInterface.m_updaterModofiedIds = data.GetModifiedElementIds();
            ClashInterface.m_updaterDeletedIds = data.GetDeletedElementIds();
        }

        public string GetAdditionalInformation()
        {
            return "Clash updater";
        }

        public ChangePriority GetChangePriority()
        {
            return ChangePriority.Annotations;
        }

        public UpdaterId GetUpdaterId()
        {
            return m_updaterId;
        }

        public string GetUpdaterName()
        {
            return "Clash Updater";
        }
    }
}
