using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.ViewModels
{
	/// <summary>View model of the wire line drawing dialog: the wire line types to choose from.</summary>
	public class CRevWireLineDrawingVM : CRevLineDrawingVM
	{
		public CRevWireLineDrawingVM(Document document, List<Family> families) : base(document, families)
		{
		}
	}
}
