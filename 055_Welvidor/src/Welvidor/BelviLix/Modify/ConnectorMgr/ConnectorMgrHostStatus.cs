/*
 * Accumulates, for one host met during a connector traversal, the ids of that host and the
 * neighbours it recorded, plus a bit set of status flags ORed together from each recorded
 * neighbour. Statuses are merged with op_AdditionAssignment, which ORs the flags and appends the
 * ids, and IfValidFitting reads a single bit of the combined flags.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Modify.ConnectorMgr
{
    internal class ConnectorMgrHostStatus
    {
        private ICollection<ElementId> _arrFittingId;
        private EConnectorMgrHostType _hostType;
        private short _status;

        public ConnectorMgrHostStatus(EConnectorMgrHostType hostType, ElementId hostId)
            : this(hostType)
        {
            _arrFittingId.Add(hostId);
        }

        public ConnectorMgrHostStatus(EConnectorMgrHostType hostType)
        {
            _hostType = hostType;
            _arrFittingId = new List<ElementId>();
            _status = 256;
        }

        public ConnectorMgrHostStatus op_AdditionAssignment(ConnectorMgrHostStatus that)
        {
            _status |= that._status;
            foreach(ElementId idElem in that._arrFittingId)
            {
                _arrFittingId.Add(idElem);
            }
            return this;
        }

        public void AddDirectDownstream(ElementId idElem, EConnectorMgrHostDownstreamStatus status)
        {
            _arrFittingId.Add(idElem);
            _status |= (short)status;
        }

        public EConnectorMgrHostType HostType { get { return _hostType; } }

        public ICollection<ElementId> FittingIdArray { get { return _arrFittingId; } }

        public bool IfValidFitting
        {
            get
            {
                // True while bit 2 (value 4) of _status is clear: ~ flips that bit and the shift
                // brings it to bit 0. E.g. the starting 256 gives true, while 256 | 4 gives false.
                return 0 != ((~_status >> 2) & 1);
            }
        }
    }
}
