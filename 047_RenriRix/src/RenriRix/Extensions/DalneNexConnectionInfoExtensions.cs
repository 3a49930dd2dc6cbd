/*
 * Adds two checks on connection info: whether the application is exactly belvilix, and whether the
 * feature key contains MCST, where a null info or key counts as false.
 */
using RenriRix.Data;
using RenriRix.Utils;
using System;
using System.Linq;

namespace RenriRix.Extensions
{
	internal static class DalneNexConnectionInfoExtensions
	{
		public static bool IsBelviLixUser(this DalneNexConnectionInfo info)
		{
			return (info.Application == "belvilix");
		}

		public static bool IsSelectionTool(this DalneNexConnectionInfo info)
		{
			return (info?.FeatureKey == null) ? false : info.FeatureKey.Contains("MCST");
		}
	}
}
