using System;
using BelviLix.Plugins.Models;
using System.Collections.Generic;

namespace BelviLix.Plugins.Models.Spaces
{
    public class ClimateBeamInstance : AirDeviceInstance
    {
    }
}
