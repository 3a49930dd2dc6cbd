/*
 * Shared base for the curve drawing commands. categories is a virtual property backed by mlb,
 * which is null until set, and isOptionsCommand defaults to false. The per-system subclasses
 * override categories to name their own categories, and the options variants also override
 * isOptionsCommand to return true.
 */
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
	[ARevDatasetDemandAttribute(false)]
	[JournalingAttribute(JournalingMode.NoCommandData)]
	[TransactionAttribute(TransactionMode.Manual)]
	public class CExtCurveDrawingBase : CExtBaseCommand
	{
		private List<BuiltInCategory> mlb;

		private protected virtual List<BuiltInCategory> categories
		{
			get
			{
				return mlb;
			}
			set
			{
				mlb = value;
			}
		}

		private protected virtual bool isOptionsCommand()
		{
			return false;
		}
	}
}
