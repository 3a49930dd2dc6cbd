/*
 * Options variant of the conduit drawing command. It has the same base class and category as the
 * plain command, but it is flagged as an options command and registered under its own command id.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Command;
using Welvidor.BelviLix.Services;

namespace Welvidor.BelviLix
{
	[ARevVirtualDbCategoriesAttribute(BuiltInCategory.OST_Conduit)]
	[JournalingAttribute(JournalingMode.NoCommandData)]
	[CommandIdAttribute(CommandId.ConduitDrawingOptions)]
	[ARevVirtualDbContentIdAttribute(VirtualDataContentId.Common)]
	[ARevDatasetDemandAttribute(true)]
	[TransactionAttribute(TransactionMode.Manual)]
	public class CExtConduitDrawingOptions : CExtCurveDrawingBase
	{
		/// <summary>
		/// Overrides the base default of false. This flag and the command id are all that separate
		/// it from CExtConduitDrawing.
		/// </summary>
		private protected override bool isOptionsCommand()
		{
			return true;
		}

		private protected override List<BuiltInCategory> categories
		{
			get
			{
				List<BuiltInCategory> list = null;
				list = new List<BuiltInCategory>();
				list.Add(BuiltInCategory.OST_Conduit);
				GC.KeepAlive(this);
				return list;
			}
		}
	}
}
