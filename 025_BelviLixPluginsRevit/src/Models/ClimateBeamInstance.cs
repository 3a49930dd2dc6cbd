using System;
using System.Collections.Generic;

namespace BelviLix.Plugins.Models
{
    public class ClimateBeamInstance : AirDeviceInstance
    {
    }
}
