/*
 * Deletes the supports the user picks, together with their assembly parts, and reports which
 * selected ids were not deleted. The picked ids are mapped by ReplaceAssemblyPartWithSH to the
 * support ids to delete, and reserveIds is filled by ref. Which ids count as not deleted depends
 * on the truncate-pipe setting. Any exception cleans up the operation, restores the culture and
 * rethrows.
 */
using ZalveZo;
using BrabeRex;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace AldaZa
{
    public class SHDeleteCommand : SHBaseCommand
    {
        public SHDeleteCommand()
            : base()
        {
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool execute()
        {
            bool ok;
            List<string> sh2AssemblyIDs = null;
            var delIds = new List<string>();
            HashSet<string> reserveIds = null;
            sh2AssemblyIDs = null;

            SHTelemetrySettings.sLaunchCommand = true;

            setRevitUICulture();

            if (!checkDocumentValid())
            {
                restoreRevitUICulture();
                return false;
            }

            try
            {
                delIds = new List<string>();
                // When the pick fails, nothing is deleted and the method returns false.
                ok = SHInstallLogic.PickSHObjects(ref delIds);

                // get ids need del
                if (ok)
                {
                    reserveIds = null;
                    // Returns the ids to delete and fills reserveIds by ref, which is used only by
                    // the truncate-pipe branch.
                    sh2AssemblyIDs = SHCommonLogic.ReplaceAssemblyPartWithSH(delIds, ref reserveIds);
                    // the supports go, with their parts, in the command's transaction
                    foreach (string id in sh2AssemblyIDs)
                        AlveVia.SHInteractionManager.GetInstance().SHInteraction.deleteSH(id, true);

                    var notDeleteSh = new List<string>();

                    // With truncation on, every selected id that is not in reserveIds counts as
                    // not deleted, and the warning is always shown.
                    if (BrabeRex.SHCommonSettings.EnableTruncatePipe)
                    {
                        foreach (var selId in delIds)
                        {
                            if (!reserveIds.Contains(selId))
                            {
                                notDeleteSh.Add(selId);
                            }
                        }
                        UserOperationUIManager.PromptInfo("UI_DELETE_WARNING1");
                    }
                    else
                    {
                        // Without truncation, a count mismatch triggers the check. For example, 3
                        // picked and 2 deleted reports the one picked id that is not in the
                        // deleted set.
                        if (sh2AssemblyIDs.Count != delIds.Count)
                        {
                            var hashId = new HashSet<string>(sh2AssemblyIDs);
                            foreach (var selId in delIds)
                            {
                                if (!hashId.Contains(selId))
                                {
                                    notDeleteSh.Add(selId);
                                }
                            }
                            UserOperationUIManager.PromptInfo("UI_DELETE_WARNING1");
                        }
                    }
                    // The failure list and the success message are exclusive: a success message
                    // appears only when no id was left undeleted.
                    if (notDeleteSh.Count > 0)
                    {
                        UserOperationUIManager.ProcessFailedSH(notDeleteSh);
                    }
                    else
                    {
                        UserOperationUIManager.PromptInfo("BL_SuccessfullyDelete");
                    }
                }
                restoreRevitUICulture();
                return ok;
            }
            catch (Exception)
            {
                UserOperationManager.CleanUp();
                restoreRevitUICulture();
                throw;
            }
        }

        public override TelemetryBaseInfo getTelemetryStr()
        {
            return null;
        }
    }
}
