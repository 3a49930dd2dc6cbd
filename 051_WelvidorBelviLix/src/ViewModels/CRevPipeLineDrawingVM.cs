using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.ViewModels
{
	/// <summary>View model of the pipe line drawing dialog: the pipe line types to choose from.</summary>
	public class CRevPipeLineDrawingVM : CRevLineDrawingVM
	{
		public CRevPipeLineDrawingVM(Document document, List<Family> families) : base(document, families)
		{
		}
	}
}
