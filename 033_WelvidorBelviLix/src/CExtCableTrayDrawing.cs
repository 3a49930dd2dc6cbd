/*
 * Cable tray drawing command. It is a CExtCurveDrawingBase subclass whose only code of its own
 * reports the cable tray category. Its attributes tie it to its command id, manual transactions
 * and the common virtual content.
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
	[ARevVirtualDbCategoriesAttribute(BuiltInCategory.OST_CableTray)]
	[JournalingAttribute(JournalingMode.NoCommandData)]
	[ARevVirtualDbContentIdAttribute(VirtualDataContentId.Common)]
	[CommandIdAttribute(CommandId.CableTrayDrawing)]
	[TransactionAttribute(TransactionMode.Manual)]
	[ARevDatasetDemandAttribute(true)]
	public class CExtCableTrayDrawing : CExtCurveDrawingBase
	{
		private protected override List<BuiltInCategory> categories
		{
			get
			{
				List<BuiltInCategory> list = null;
				// Builds a new one-item list on every read, so a caller can change it without
				// affecting later reads.
				list = new List<BuiltInCategory>();
				list.Add(BuiltInCategory.OST_CableTray);
				GC.KeepAlive(this);
				return list;
			}
		}
	}
}
