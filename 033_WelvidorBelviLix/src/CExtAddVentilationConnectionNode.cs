/*
 * Ventilation connection node command that accepts installation data unchanged. Its saveData
 * writes the comment, flow and pressure loss held in the three fields onto the node's family
 * instance within one named transaction. Flow is written in liters per second and pressure loss in
 * pascals.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Command;
using Welvidor.BelviLix.Common;
using Welvidor.BelviLix.ViewModels;
using Welvidor.RevitCommonUtils;
using Welvidor.WPFAPI;
using System;
using System.Windows;
using ElementId = Autodesk.Revit.DB.ElementId;

namespace Welvidor.BelviLix
{
    [Transaction(TransactionMode.Manual)]
    [ARevDatasetDemand(false)]

    [Journaling(JournalingMode.NoCommandData)]
    [CommandId(CommandId.CmdIdMCVentilationDevice)]
    public class CExtAddVentilationConnectionNode : CExtAddConnectionNode
    {
        /// <summary>
        /// Static, so it is created once when the class is first used and is shared by every
        /// instance.
        /// </summary>
        public static String m_VmId = Guid.NewGuid().ToString();

        private String m_comments;
        private double m_qv;
        private double m_dp;

        private protected override unsafe bool getInstallationData(CRevProduct product, CMrvDeviceInstallationInfo* iData)
        {
            bool res = true;

            return res;
        }

        protected override bool saveData()
        {
            using (Transaction transaction = new Transaction(m_document, CRevString.localStr(62002, "Connection node"))) // Connection node
            {
                transaction.Start();
                using (CElementParameters cep = new CElementParameters(familyInstance))
                {
                    cep.setValue(BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS, m_comments);
                    cep.setValue(CSharedParamId.CONN_NODE_FLOW, m_qv, UnitTypeId.LitersPerSecond);
                    cep.setValue(CSharedParamId.MC_PARAM_ADD_CONN_NODE_PRESSURE_LOSS, m_dp, UnitTypeId.Pascals);
                    // Commit follows all three setValue calls, so the values land as one undoable
                    // step; if a call throws, the transaction is disposed uncommitted and its
                    // changes are rolled back.
                    transaction.Commit();
                    GC.KeepAlive(this);
                    return true;
                }
            }
        }
    }
}
