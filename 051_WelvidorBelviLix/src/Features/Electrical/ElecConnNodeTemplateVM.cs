/*
 * A selectable list item for an electrical connection node template that holds a symbol image, a
 * role number and a family file name. Its two commands share one path: each marks the item
 * selected, then raises DatasetPropertiesRequested with an ElecConnNodeSelectionAction built from
 * a flag, the role and the item itself. The flag is false for the plain properties command and
 * true for the copy-as-new command.
 */
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using System;
using System.Drawing;

namespace Welvidor.BelviLix.Features.Electrical
{
    internal class ElecConnNodeTemplateVM : SimpleItemVM
    {
        public ElecConnNodeTemplateVM(string userCode, string description, string name, string defaultSystem,
            Image nodeSymbol, int systemClassification, string rfaName)
            : base(userCode, description, name, defaultSystem, 0)
        {
            NodeSymbol = nodeSymbol;
            Role = systemClassification;
            RfaName = rfaName;

            Action<object> cmd = DatasetPropertiesCmdExecute;
            DatasetPropertiesCmd = new RelayCommand(cmd);

            cmd = DatasetPropertiesCopyNewCmdExecute;
            DatasetPropertiesNewCopyCmd = new RelayCommand(cmd);
        }

        public string RfaName { get; set; }

        public Image NodeSymbol { get => PropertyValue<Image>(nameof(NodeSymbol)); set => SetPropertyValue(nameof(NodeSymbol), value); }
        public event Action<ElecConnNodeSelectionAction> DatasetPropertiesRequested;
        public RelayCommand DatasetPropertiesCmd { get; set; }
        public RelayCommand DatasetPropertiesNewCopyCmd { get; set; }

        /// <summary>
        /// The event is invoked directly, with no null check, so a handler has to be attached
        /// before either command can run. Selecting the item first means any listener that reads
        /// selection sees this node as chosen.
        /// </summary>
        private void DatasetPropertiesCmdExecute(object param)
        {
            if (!IsSelected)
                IsSelected = true;
            ElecConnNodeSelectionAction action = new ElecConnNodeSelectionAction(false, Role, this);
            DatasetPropertiesRequested(action);
        }

        private void DatasetPropertiesCopyNewCmdExecute(object param)
        {
            if (!IsSelected)
                IsSelected = true;
            ElecConnNodeSelectionAction action = new ElecConnNodeSelectionAction(true, Role, this);
            DatasetPropertiesRequested(action);
        }
    }
}
