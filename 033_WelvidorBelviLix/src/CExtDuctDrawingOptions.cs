/*
 * Options variant of the duct drawing command. It uses the same categories and attributes as
 * CExtDuctDrawing but its own command id, and it flags itself as an options command.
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
	[ARevVirtualDbContentIdAttribute(VirtualDataContentId.Hvac, VirtualDataContentId.Common)]
	[ARevVirtualDbCategoriesAttribute(BuiltInCategory.OST_DuctCurves, BuiltInCategory.OST_FlexDuctCurves, BuiltInCategory.OST_DuctInsulations, BuiltInCategory.OST_DuctAccessory)]
	[JournalingAttribute(JournalingMode.NoCommandData)]
	[CommandIdAttribute(CommandId.DuctDrawingOptions)]
	[TransactionAttribute(TransactionMode.Manual)]
	[ARevDatasetDemandAttribute(true)]
	public class CExtDuctDrawingOptions : CExtCurveDrawingBase
	{
		private protected override bool isOptionsCommand()
		{
			// Overrides the base default of false.
			return true;
		}

		private protected override List<BuiltInCategory> categories
		{
			get
			{
				List<BuiltInCategory> list = null;
				list = new List<BuiltInCategory>();
				// A new list of the two duct curve categories on every read. The insulation and
				// accessory categories from the attribute are left out.
				list.Add(BuiltInCategory.OST_DuctCurves);
				list.Add(BuiltInCategory.OST_FlexDuctCurves);
				GC.KeepAlive(this);
				return list;
			}
		}
	}
}
