using System;
using System.Collections.Generic;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels.ElectricalCalculation
{
    /// <summary>
    /// A tool panel of the electrical calculation window and its buttons (ToolButtonType values):
    /// project (update, cancel, properties), network (validate, and calculate where the
    /// calculation server is used) and export (EAC file, report). A button runs ButtonClicked with
    /// its type while IsButtonEnabled allows it.
    /// </summary>
    internal class ECalcWindowToolPanelVM : VMBase
    {
        public ECalcWindowToolPanelVM(ToolPanelType type) : this(type, false)
        {
        }

        public ECalcWindowToolPanelVM(ToolPanelType type, bool serverCalculation)
        {
            PanelType = type;
            switch (type)
            {
                case ToolPanelType.Project:
                    Buttons = new List<ToolButtonType> { ToolButtonType.Update, ToolButtonType.Cancel, ToolButtonType.Properties };
                    break;
                case ToolPanelType.Network:
                    Buttons = serverCalculation
                        ? new List<ToolButtonType> { ToolButtonType.Calculate, ToolButtonType.Validate }
                        : new List<ToolButtonType> { ToolButtonType.Validate };
                    break;
                default:
                    Buttons = new List<ToolButtonType> { ToolButtonType.ExportEac, ToolButtonType.ExportReport };
                    break;
            }
            ButtonCommand = new RelayCommand(
                param => ButtonClicked?.Invoke(Convert.ToInt32(param)),
                param => IsButtonEnabled == null || IsButtonEnabled(Convert.ToInt32(param)));
        }

        public ToolPanelType PanelType { get; }

        public List<ToolButtonType> Buttons { get; }

        public Action<int> ButtonClicked { get; set; }

        public Func<int, bool> IsButtonEnabled { get; set; }

        public RelayCommand ButtonCommand { get; }
    }
}
