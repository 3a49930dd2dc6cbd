/*
 * Implements Revit's IUpdater for clearance tracking. On each triggered change, if real-time
 * clearance is on for the document, it hands the added, modified and deleted ids to the clearance
 * manager. The manager fills maps of new and removed regions and per-region heights, and regions
 * and height text are redrawn when any heights come back. When real-time is off it only removes
 * the deleted ids from the manager's cache. In every case where the document is present,
 * ClearanceInterface's last added, modified and deleted id lists are replaced with this change's
 * ids. The AddInId and UpdaterId are static, so the most recent construction sets them for all
 * instances.
 */
using System;
using System.Collections.Generic;

using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.ClashDetection
{
    public class ClearanceUpdater : IUpdater
    {
        // Declare the APi AddInId object.
        static AddInId m_appId;

        // Declare UpdaterID as a class-level variable
        static UpdaterId m_updaterId;

        /// <summary>
        /// The GUID must stay constant, since Revit identifies the updater by its UpdaterId across
        /// sessions and in documents.
        /// </summary>
        public ClearanceUpdater(AddInId id)
        {
            m_appId = id;

            // Create a fixed GUID value for the updater.
            Guid guid = new Guid("12A8BBD9-07C4-44EC-A8BE-7E78065BA30B");
            m_updaterId = new UpdaterId(m_appId, guid);
        }


        // This method will be execued each time our updater is called by Revit API.

        public void Execute(UpdaterData data)
        {
            if (data == null)
            {
                return;
            }
            // data.GetDocument method returns the document in which modifications took place.

            Document rvtDoc = data.GetDocument();
            if (rvtDoc == null)
            {
                return;
            }

            Dictionary<string, Dictionary<string, double>> ReginClearanceHeightInfo = null;
            Dictionary<string, List<string>> NewRegions = null; 
            Dictionary<string, List<string>> RemovedRegions = null;
            try
            {
                // The real-time flag is looked up by the document's hash code rather than by the
                // document itself.
                if (ClearanceInterface.GetClearanceManager().GetClearanceSettingData().GetRealTimeON(rvtDoc.GetHashCode()))
                {
                    ReginClearanceHeightInfo = new Dictionary<string, Dictionary<string, double>>();
                    NewRegions = new Dictionary<string, List<string>>();
                    RemovedRegions = new Dictionary<string, List<string>>();

                    // The two region maps start empty and are filled by the call; the heights map
                    // is passed by ref, so the call may replace it.
                    ClearanceInterface.GetClearanceManager().ClashDealRealTime_ClearanceHeight(rvtDoc, data.GetAddedElementIds(), data.GetModifiedElementIds(), data.GetDeletedElementIds(), true, NewRegions, RemovedRegions, ref ReginClearanceHeightInfo);
                    // Redrawing happens only when at least one region height came back; new or
                    // removed regions without heights are not redrawn here.
                    if (ReginClearanceHeightInfo != null && ReginClearanceHeightInfo.Count > 0)
                    {
                        ClearanceInterface.GetClearanceManager().UpdateColorRegionAndHeightText(rvtDoc, NewRegions, RemovedRegions, ReginClearanceHeightInfo, false);
                    }
                }
                else
                {
                    ClearanceInterface.GetClearanceManager().RemoveEleIdToUnqueIdCache(rvtDoc,data.GetDeletedElementIds());
                }
            }
            catch (Exception ex)
            {
            }

            // This runs after the try whatever its outcome, since exceptions there are swallowed.
            // Each list is cleared before being refilled, so it holds only the latest change's
            // ids.
            ClearanceInterface.m_lastAddedIds.Clear();
            ClearanceInterface.m_lastAddedIds.AddRange(data.GetAddedElementIds());

            ClearanceInterface.m_lastModofiedIds.Clear();
            ClearanceInterface.m_lastModofiedIds.AddRange(data.GetModifiedElementIds());

            ClearanceInterface.m_lastDeletedIds.Clear();
            ClearanceInterface.m_lastDeletedIds.AddRange(data.GetDeletedElementIds());

        }
// The following methods are requried to support the Revit Updater interface.

        public string GetAdditionalInformation()
        {
            return "Clearance updater";
        }

        public ChangePriority GetChangePriority()
        {
            // The priority tells Revit where this updater falls in its execution order among
            // updaters on the same change.
            return ChangePriority.AnalyticalModel;
        }

        public UpdaterId GetUpdaterId()
        {
            return m_updaterId;
        }

        public string GetUpdaterName()
        {
            return "Clearance Updater";
        }

    }
}
