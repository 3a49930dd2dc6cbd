using BelviLix.Plugins.Models;
using BelviLix.Plugins.Models.Ventilation;

namespace BelviLix.Plugins.Services
{
    /// <summary>Platform side of the ventilation application: places, updates and deletes air devices in the model.</summary>
    public abstract class VentilationService
    {
        public abstract bool UpdateDevice(AirDeviceInstance origInst, AirDeviceInstance newInst, AirDevice newDevice);
    
        public abstract bool DeleteDevice(ProductInstance productInstance);
    
        public abstract bool FamilyExists(string productCode);
    }
}
