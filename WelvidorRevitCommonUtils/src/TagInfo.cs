using Autodesk.Revit.DB;

namespace Welvidor.RevitCommonUtils
{
    /// <summary>
    /// What is needed to recreate an element's tag: its view and type, leader, orientation and the
    /// head's offset from the host.
    /// </summary>
    public class TagInfo
    {
        public TagInfo(long hostId, long viewId, long typeId, bool hasLeader, LeaderEndCondition leaderEndCondition, TagMode mode,
            TagOrientation orientation, XYZ displacement, XYZ leaderEndLocation, XYZ leaderElbowLocation)
        {
            HostId = hostId;
            ViewId = viewId;
            TypeId = typeId;
            HasLeader = hasLeader;
            LeaderEndCondiction = leaderEndCondition;
            Mode = mode;
            Orientation = orientation;
            Displacement = displacement;
            LeaderEndLocation = leaderEndLocation;
            LeaderElbowLocation = leaderElbowLocation;
        }

        public long HostId { get; private set; }
        public long ViewId { get; private set; }
        public long TypeId { get; private set; }
        public bool HasLeader { get; private set; }
        public LeaderEndCondition LeaderEndCondiction { get; private set; }
        public TagMode Mode { get; private set; }
        public TagOrientation Orientation { get; private set; }
        public XYZ Displacement { get; private set; }
        public XYZ LeaderEndLocation { get; private set; }
        public XYZ LeaderElbowLocation { get; private set; }

        /// <summary>
        /// True when the tag has a view, a type and an offset to be placed with.
        /// </summary>
        public bool IsValid()
        {
            return ViewId > 0 && TypeId > 0 && Displacement != null;
        }
    }
}
