/*
 * Pipe drawing command. It is a CExtCurveDrawingBase subclass that reports the rigid and flexible
 * pipe categories. Its attributes register the plumbing and common virtual content and four
 * pipe-related categories. The constructor sets m_dummy to true.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor;
using Welvidor.BelviLix;
using Welvidor.BelviLix.Command;
using Welvidor.BelviLix.Services;
using Welvidor.BelviLix.ViewModels;

namespace Welvidor.BelviLix
{
	[ARevVirtualDbContentIdAttribute(VirtualDataContentId.Plumbing, VirtualDataContentId.Common)]
	[TransactionAttribute(TransactionMode.Manual)]
	[ARevVirtualDbCategoriesAttribute(BuiltInCategory.OST_PipeCurves, BuiltInCategory.OST_FlexPipeCurves, BuiltInCategory.OST_PipeInsulations, BuiltInCategory.OST_PipeAccessory)]
	[JournalingAttribute(JournalingMode.NoCommandData)]
	[CommandIdAttribute(CommandId.PipeDrawing)]
	[ARevDatasetDemandAttribute(true)]
	public class CExtPipeDrawing : CExtCurveDrawingBase
	{
		private protected bool m_dummy;
		private protected override List<BuiltInCategory> categories
		{
			get
			{
				List<BuiltInCategory> list = null;
				list = new List<BuiltInCategory>();
				// Returns only the two pipe curve categories. The insulation and accessory
				// categories from the attribute are left out, and the list is rebuilt on each
				// read.
				list.Add(BuiltInCategory.OST_PipeCurves);
				list.Add(BuiltInCategory.OST_FlexPipeCurves);
				GC.KeepAlive(this);
				return list;
			}
		}

		public CExtPipeDrawing()
		{
			m_dummy = true;
		}
	}
}
