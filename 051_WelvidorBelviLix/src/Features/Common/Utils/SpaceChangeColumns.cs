using System.Windows;
using System.Windows.Controls;
using System.Timers;
using Autodesk.Revit.UI;
using Microsoft.Win32;
using ZalroRex.Lib;
using Welvidor;
using Welvidor.BelviLix.DataConversion;
using Welvidor.BelviLix.DataInterface;
using Welvidor.BelviLix.Common;
using Welvidor.BelviLix.Features.Common.ViewModels;
using Welvidor.BelviLix.HVAC;
using Welvidor.BelviLix.HVACSystem;
using Welvidor.BelviLix.IO;
using Welvidor.BelviLix.LocalizeManager;
using Welvidor.BelviLix.XMLSystem;
using Welvidor.BelviLix.Common.Forms.Progress;
using Welvidor.BelviLix.MEPSystem;
using Welvidor.BelviLix.Common.Spaces;
using Welvidor.BelviLix.Common.Project;
using Welvidor.BelviLix.Common.ViewModels;
using Welvidor.BelviLix.Common.ProjectForms;
using Welvidor.BelviLix.HVAC.Common.Utils;
using Welvidor.BelviLix.Common.Element;
using Welvidor.RevitAPI;

namespace Welvidor.BelviLix.Features.Common.Utils
{
    public struct SpaceChangeColumns
    {
        public bool ChangedSupply { get; set; }
        public bool ChangedReturn { get; set; }
        public bool ChangedHeat { get; set; }
        public bool ChangedCool { get; set; }
        public bool ChangedExhaust { get; set; }
        public bool ChangedHeatDry { get; set; }
        public bool ChangedCoolDry { get; set; }
        public bool ChangedTotSensible { get; set; }
        public bool ChangedSupplyAirDry { get; set; }
        public bool UseDB { get; set; }

        /// <summary>
        /// True only when all nine load columns changed; UseDB is not counted.
        /// </summary>
        public bool IsFull
        {
            get
            {
                return ChangedSupply && ChangedReturn && ChangedHeat && ChangedCool && ChangedExhaust && ChangedHeatDry && ChangedCoolDry && ChangedTotSensible && ChangedSupplyAirDry;
            }
        }

        /// <summary>
        /// True when at least one of the nine load columns changed; UseDB alone does not count, so
        /// a default value gives false for both this and IsFull.
        /// </summary>
        public bool HasSome
        {
            get
            {
                return ChangedSupply || ChangedReturn || ChangedHeat || ChangedCool || ChangedExhaust || ChangedHeatDry || ChangedCoolDry || ChangedTotSensible || ChangedSupplyAirDry;
            }
        }

    }
}
