/*
 * Maps the dataset tool group, fixed at construction, to the name of the panel template that shows
 * its options.
 */
using System;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    public class CRevDatasetToolPanelVM : CRevToolbarPanelVM
    {
        public CRevDatasetToolPanelVM(DatasetToolGroup type)
        {
            ToolGroup = type;
        }

        public DatasetToolGroup ToolGroup { get; private set; }

        public override string OptionTemplateName()
        {
            switch (ToolGroup)
            {
                case DatasetToolGroup.Connect:
                    // The Connect group uses the modify panel template.
                    return "DatasetModifyPanel";
                case DatasetToolGroup.Manage:
                    return "DatasetManagePanel";
                case DatasetToolGroup.Apply:
                    return "DatasetApplyPanel";
                default:
                    // Any other value, including an undefined cast, throws, so each new group
                    // needs a case here.
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
