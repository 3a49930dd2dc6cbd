/*
 * Runs support numbering in the host UI culture. A dialog chooses the operation, the range and any
 * levels; the range is turned into groups of supports; and the chosen operation then numbers them,
 * clears their numbers or shows them. Preselected supports are read before the dialog so that it
 * knows whether the selection can be offered as a range.
 */
using System.Linq;
using System.Collections.Generic;
using System.Resources;
using System.Windows.Forms;
using BrabeRex;
using SytaRa;
using AlveVia;
using BelviLix.Plugins.SH.UI;

namespace AldaZa
{
    public class SHNumberingCommand : SHBaseCommand
    {


        public SHNumberingCommand()
        {

        }
        /// <summary>
        /// Numbering: the dialog's settings and range (picked, selected, the current view or
        /// levels), then the supports numbered and tagged, their numbers shown, or cleared.
        /// </summary>
        public override bool execute()
        {
            setRevitUICulture();
            SHTelemetrySettings.CurrentCommandName = SHCommandName.Numbering;
            if (!checkDocumentValid())
            {
                restoreRevitUICulture();
                return false;
            }
            ISHInteraction host = SHInteractionManager.GetInstance().SHInteraction;
            var selected = ZalveZo.SHCommonLogic.GetPreSelectedSHs();
            SHNumberingDirector director = new SHNumberingDirector();
            // The dialog is told whether any supports are preselected, and a cancel ends the
            // command with false.
            if (!director.showDialog(SHGenBOMLogic.GetLevelNames(), selected.Count > 0, SHInteractionManager.GetInstance().RevitHwnd))
            {
                restoreRevitUICulture();
                return false;
            }
            var groups = new List<List<SHInstance>>();
            switch (director.getRangeEnum())
            {
                case RangeEnum.SelectedObjects:
                    groups = selected;
                    break;
                case RangeEnum.CurrentView:
                    host.GetSHInCurrentView(ref groups);
                    break;
                case RangeEnum.SelectLevels:
                    host.GetSHInLevels(director.getLevels(), ref groups);
                    break;
                default:
                    // Any range not listed above falls back to picking supports in a transaction.
                    host.PickSHObjectsInTransaction(ref groups, false);
                    break;
            }
            // Numbering and clearing use the flattened list, while showing keeps the grouping:
            // groups of 2 and 1 supports give a list of 3 and id lists of 2 and 1.
            var shList = groups.SelectMany(g => g).ToList();
            var ids = groups.Select(g => g.Select(sh => sh.InstanceID).ToList()).ToList();
            switch (director.getOpType())
            {
                case ReturnType.AddNumber:
                    director.getSettingData().NumberSHs(shList);
                    break;
                case ReturnType.ClearNumber:
                    // Clearing works on instance ids, while numbering works on the instances
                    // themselves.
                    host.ClearSHNumberingData(shList.Select(sh => sh.InstanceID).ToList());
                    break;
                default:
                    host.ShowSHNumberingData(ids);
                    break;
            }
            restoreRevitUICulture();
            // True only when the range held at least one support, whatever the operation did.
            return shList.Count > 0;
        }

        public override TelemetryBaseInfo getTelemetryStr()
        {
            return null;
        }



    }

}
