using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.ViewModels
{
	/// <summary>View model of the duct line drawing dialog: the duct line types to choose from.</summary>
	public class CRevDuctLineDrawingVM : CRevLineDrawingVM
	{
		public CRevDuctLineDrawingVM(Document document, List<Family> families) : base(document, families)
		{
		}
	}
}
