/*
 * Flags for an electrical connection node's status; each member is its own bit, so HostMoved |
 * HostUpdated = 36.
 */
using System;

namespace Welvidor.BelviLix.Features.Electrical
{
	[Flags]
	public enum ElecConnNodeStatus
	{
		Undefined = 0,
		NoChanges = 1,
		Create = 2,
		HostMoved = 4,
		DocumentNotLoaded = 8,
		HostMissing = 16,
		HostUpdated = 32,
		SelectNode = 64,
		NotEditable = 128,
		InvalidData = 256,
		Replace = 512
	}
}
