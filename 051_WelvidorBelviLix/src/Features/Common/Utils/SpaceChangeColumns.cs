/*
 * Records which of nine space value columns have changed: IsFull is true only when all nine flags
 * are set, and HasSome is true when at least one is.
 */
using System.Windows;
using System.Windows.Controls;
using System.Timers;
using Autodesk.Revit.UI;
using Microsoft.Win32;
using ZalroRex.Lib;
using Welvidor;
using Welvidor.BelviLix.Common;
using Welvidor.BelviLix.Common.Project;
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
        /// <summary>
        /// UseDB is not one of the nine columns and affects neither IsFull nor HasSome.
        /// </summary>
        public bool UseDB { get; set; }

        /// <summary>
        /// A default value has every flag false, so both IsFull and HasSome start false.
        /// </summary>
        public bool IsFull
        {
            get
            {
                return ChangedSupply && ChangedReturn && ChangedHeat && ChangedCool && ChangedExhaust && ChangedHeatDry && ChangedCoolDry && ChangedTotSensible && ChangedSupplyAirDry;
            }
        }

        public bool HasSome
        {
            get
            {
                return ChangedSupply || ChangedReturn || ChangedHeat || ChangedCool || ChangedExhaust || ChangedHeatDry || ChangedCoolDry || ChangedTotSensible || ChangedSupplyAirDry;
            }
        }

    }
}
