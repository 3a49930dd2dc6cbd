/*
 * Extends the standard connection settings with the duct and flexible duct types offered for a
 * device connection and the last duct type used.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Welvidor;
using Welvidor.BelviLix.Common.Data;
using System.Collections.Generic;

namespace Welvidor.BelviLix.Features.Common.Utils
{
	public class DeviceConnectionModelData : StandardConnectionModelData
	{
		/// <summary>
		/// Passes a fixed false as the base's fifth argument; the three duct properties can be set
		/// only here.
		/// </summary>
		public DeviceConnectionModelData(List<AnglePair> angles, PreferredJunctionType junctionType, bool disableTee, bool disableTap, List<CRevDuctType> ducts, List<CRevDuctType> flexDucts, CRevDuctType lastUsedDuct)
			: base(angles, junctionType, disableTee, disableTap, false)
		{
			LastUsedDuctType = lastUsedDuct;
			DuctTypes = ducts;
			FlexDuctTypes = flexDucts;
		}

		public CRevDuctType LastUsedDuctType { get; private set; }
		public List<CRevDuctType> DuctTypes { get; private set; }
		public List<CRevDuctType> FlexDuctTypes { get; private set; }
	}
}
