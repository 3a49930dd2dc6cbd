using System;
using System.Collections.Generic;

namespace BelviLix.Plugins.Models
{
    public class AirDeviceInstance : ProductInstance
    {
    }
}
