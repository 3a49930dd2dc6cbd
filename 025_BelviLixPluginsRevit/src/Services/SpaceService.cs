/*
 * Abstract contract for the platform side of room work, holding no state or logic of its own. A
 * caller first gets a SpaceProject through SpaceSelection or ReadSpacesFromActiveProject. It then
 * adds, updates, replaces or deletes air devices in one Space of that project, and can open the
 * product insertion view for a whole project.
 */
using System.Collections.Generic;
using BelviLix.Plugins.Common;
using BelviLix.Plugins.Models;
using BelviLix.Plugins.Models.Spaces;
using BelviLix.Plugins.Models.Ventilation;

namespace BelviLix.Plugins.Services
{
    /// <summary>Platform side of the room (space) jobs: selects and reads spaces and places their devices.</summary>
    public abstract class SpaceService
    {
        public abstract SpaceProject SpaceSelection(string prompt, bool singleOnly, RoomSelectionType selType, double roomHeight,
            SupportedRoomShapes allowedRoomShapes, bool showErrorMessageForDisallowedShapes);
    
        public abstract SpaceProject ReadSpacesFromActiveProject();
    
        /// <summary>
        /// Place, update and replace report their outcome as a string and delete reports it as a
        /// bool; each receives the VentilationService and Space it works within.
        /// </summary>
        public abstract string PlaceAirDevice(Space pluginSpace, AirDevice airDevice, ProductInstance productInstance, VentilationService ventilationService);
    
        public abstract string UpdateDevice(AirDeviceInstance origInst, AirDeviceInstance newInst, AirDevice newDevice,
            VentilationService ventilationService, Space space);
    
        public abstract string ReplaceDevice(Space space, ProductInstance origInstance, ProductInstance newInstance, AirDevice newDevice,
            VentilationService ventilationService);
    
        public abstract bool DeleteDevice(Space space, ProductInstance productInstance);
    
        public abstract bool ShowInsertProductsView(SpaceProject customerSpaceProject, object viewConfig = null,
            List<BelviLixProjectSystem> selectedSystems = null, PlatformSettings settings = null);
    }
}
