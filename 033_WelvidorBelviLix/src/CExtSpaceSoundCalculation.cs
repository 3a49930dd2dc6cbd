/*
 * Space sound calculation command. fetchMappings looks up the reverberation time, absorption
 * coefficient and total sound level entries in m_pMappings. When the total sound level is not
 * mapped, it records an error in the command's operation result.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Command;
using Welvidor.BelviLix.Common.Element;
using Welvidor.BelviLix.Common;
using Welvidor.BelviLix.Interfaces;
using Welvidor.BelviLix.ViewModels;
using Welvidor.RevitCommonUtils;
using System.Windows;

namespace Welvidor.BelviLix
{
    [Transaction(TransactionMode.Manual)]
    [ARevIgnoreViewChecking(true)]
    [CommandId(CommandId.CmdIdSpaceSound)]
    [ARevDatasetDemand(false)]
    [ARevVirtualDbCategories(4)]
    [Journaling(JournalingMode.NoCommandData)]
    public class CExtSpaceSoundCalculation : CExtBaseCommand
    {
        static private String m_VmId = Guid.NewGuid().ToString();
        private readonly CRevOperationResult m_operRes = new CRevOperationResult();

        private CRevParameterMapping m_pMappings;
        private CRevSpaceToolVM m_vm;

        private CRevParameterMappingItem m_absCoefMapItem;
        private CRevParameterMappingItem m_reverbTimeMapItem;
        private CRevParameterMappingItem m_totalSoundMapItem;

        /// <summary>
        /// m_pMappings must be set before the call. Only the total sound level mapping is required;
        /// a missing reverberation or absorption item stays null and the method still returns true.
        /// </summary>
        bool fetchMappings()
        {
            bool res = true;
            m_reverbTimeMapItem = m_pMappings.itemById(ParameterMappings.enumReverbTime);

            m_absCoefMapItem = m_pMappings.itemById(ParameterMappings.enumAbsorptionCoefficient);

            m_totalSoundMapItem = m_pMappings.itemById(ParameterMappings.enumSPLTotal);
            // A null item and an item with a null or empty paramRef are both treated as unmapped.
            if (m_totalSoundMapItem == null || String.IsNullOrEmpty(m_totalSoundMapItem.paramRef))
            {
                m_operRes.addResultMessage(CRevString.localStr(60528, "Sound level parameter for space not mapped."), 60528,
                    CRevResultMessage.ResultType.MRV_ERROR);
                res = false;
            }
            return res;
        }
    }
}
