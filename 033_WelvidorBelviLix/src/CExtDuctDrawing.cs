/*
 * Duct drawing command. It is a CExtCurveDrawingBase subclass that reports the rigid and flexible
 * duct categories. Its attributes register the HVAC and common virtual content and four
 * duct-related categories.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.UI;
using Welvidor;
using Welvidor.BelviLix;
using Welvidor.BelviLix.Command;
using Welvidor.BelviLix.Services;
using Welvidor.BelviLix.ViewModels;

namespace Welvidor.BelviLix
{
	[ARevVirtualDbContentIdAttribute(VirtualDataContentId.Hvac, VirtualDataContentId.Common)]
	[ARevVirtualDbCategoriesAttribute(BuiltInCategory.OST_DuctCurves, BuiltInCategory.OST_FlexDuctCurves, BuiltInCategory.OST_DuctInsulations, BuiltInCategory.OST_DuctAccessory)]
	[JournalingAttribute(JournalingMode.NoCommandData)]
	[TransactionAttribute(TransactionMode.Manual)]
	[ARevDatasetDemandAttribute(true)]
	[CommandIdAttribute(CommandId.DuctDrawing)]
	public class CExtDuctDrawing : CExtCurveDrawingBase
	{
		private protected override List<BuiltInCategory> categories
		{
			get
			{
				List<BuiltInCategory> list = null;
				list = new List<BuiltInCategory>();
				// Returns only the two duct curve categories. The insulation and accessory
				// categories named in the class attribute are not in this list, which is rebuilt
				// on each read.
				list.Add(BuiltInCategory.OST_DuctCurves);
				list.Add(BuiltInCategory.OST_FlexDuctCurves);
				GC.KeepAlive(this);
				return list;
			}
		}
	}
}
