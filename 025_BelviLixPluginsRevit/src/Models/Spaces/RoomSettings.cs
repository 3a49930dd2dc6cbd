using System.Collections.Generic;
using System.Linq;

namespace BelviLix.Plugins.Models.Spaces
{
    /// <summary>The settings stored on a room.</summary>
    public class RoomSettings
    {
        /// <summary>The settings the rooms share: those of the first room, or these when there is none.</summary>
        public RoomSettings Validate(List<RoomSettings> settingsList) => settingsList.FirstOrDefault() ?? this;
    }
}
