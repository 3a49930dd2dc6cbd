/*
 * Conduit drawing command. It is a CExtCurveDrawingBase subclass whose only code of its own
 * reports the conduit category. Its attributes tie it to its command id, manual transactions and
 * the common virtual content.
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
	[JournalingAttribute(JournalingMode.NoCommandData)]
	[ARevVirtualDbCategoriesAttribute(BuiltInCategory.OST_Conduit)]
	[TransactionAttribute(TransactionMode.Manual)]
	[CommandIdAttribute(CommandId.ConduitDrawing)]
	[ARevVirtualDbContentIdAttribute(VirtualDataContentId.Common)]
	[ARevDatasetDemandAttribute(true)]
	public class CExtConduitDrawing : CExtCurveDrawingBase
	{
		private protected override List<BuiltInCategory> categories
		{
			get
			{
				List<BuiltInCategory> list = null;
				// Builds a new one-item list on every read, so a caller can change it without
				// affecting later reads.
				list = new List<BuiltInCategory>();
				list.Add(BuiltInCategory.OST_Conduit);
				GC.KeepAlive(this);
				return list;
			}
		}
	}
}
