/*
 * Options variant of the pipe drawing command. It uses the same categories and attributes as
 * CExtPipeDrawing but its own command id, and it flags itself as an options command. Like the
 * plain command, its constructor sets m_dummy to true.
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
	[CommandIdAttribute(CommandId.PipeDrawingOptions)]
	[ARevDatasetDemandAttribute(true)]
	public class CExtPipeDrawingOptions : CExtCurveDrawingBase
	{
		private protected bool m_dummy;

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
				// A new list of the two pipe curve categories on every read. The insulation and
				// accessory categories named in the attribute are left out.
				list.Add(BuiltInCategory.OST_PipeCurves);
				list.Add(BuiltInCategory.OST_FlexPipeCurves);
				GC.KeepAlive(this);
				return list;
			}
		}

		public CExtPipeDrawingOptions()
		{
			m_dummy = true;
		}
	}
}
