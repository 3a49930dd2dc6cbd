/*
 * Copies a support onto a pipe and records the ids of the new copies. The source support is picked
 * on the first run and kept in m_originalSH for later runs. It is re-read from the document each
 * time, and cleared when it no longer exists. getCopiedSHIds returns the ids from the latest run.
 */
using ZalveZo;
using BrabeRex;
using AlveVia;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace AldaZa
{
    public class SHCopyCommand : SHBaseCommand
    {
        private List<string> m_copiedSHIds;
        /// <summary>
        /// Survives between runs, so only the first run, or the run after the instance disappears,
        /// asks for a pick.
        /// </summary>
        private SHInstance m_originalSH;

        public SHCopyCommand()
            : base()
        {
            m_copiedSHIds = new List<string>();
        }


        [return: MarshalAs(UnmanagedType.U1)]
        public override bool execute()
        {
            bool ok = false;

            ISHInteraction shInteraction = null;
            SHInstance shTmp = null;
            Exception exception = null;
            SHTelemetrySettings.sLaunchCommand = true;
            setRevitUICulture();

            if (!checkDocumentValid())
            {
                restoreRevitUICulture();
                return false;
            }

            try
            {
                UserOperationManager.BeginOperation();
                m_copiedSHIds.Clear();
                // pick SH instance
                ok = true;
                if (null == m_originalSH)
                {
                    Point3D ptInsert = new Point3D();
                    ok = SHInstallLogic.PickSHInstance(ref m_originalSH, true, ref ptInsert);
                    if (!ok)
                    {
                        goto endremark;
                    }
                }

                shInteraction = SHInteractionManager.GetInstance().SHInteraction;
                shTmp = null;
                // Re-reading by InstanceID picks up the support's current state. A null result
                // means the stored instance is gone.
                shInteraction.getSHInstance(m_originalSH.InstanceID, ref shTmp, true);
                if (null == shTmp)
                {
                    // The stored instance no longer exists; pick again on the next run.
                    m_originalSH = null;
                    ok = false;
                    goto endremark;
                }
                ok = SHEditLogic.copySHToPipe(shTmp, m_copiedSHIds);
            // A normal run, a failed pick and a missing instance all end the operation here. Only
            // an exception cleans it up instead.
            endremark:
                UserOperationManager.EndOperation();
                restoreRevitUICulture();
                return ok;
            }
            catch (Exception ex)
            {
                UserOperationManager.CleanUp();
                exception = ex;
                restoreRevitUICulture();
                throw exception;
            }


        }

        public override TelemetryBaseInfo getTelemetryStr()
        {
            return null;
        }

        public List<string> getCopiedSHIds()
        {
            return m_copiedSHIds;
        }
    }
}
