using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
	/// <summary>
	/// View model of the line drawing dialog: the line types (the types of the line families found)
	/// and the one chosen, the first by default.
	/// </summary>
	public class CRevLineDrawingVM : WindowVM
	{
		public CRevLineDrawingVM(Document document, List<Family> families)
		{
			FamilySymbols = families
				.SelectMany(f => f.GetFamilySymbolIds().Select(id => document.GetElement(id) as FamilySymbol))
				.Where(s => s != null)
				.ToList();
			selectedFamilySymbol = FamilySymbols.FirstOrDefault();
		}

		public List<FamilySymbol> FamilySymbols { get; }

		public FamilySymbol selectedFamilySymbol
		{
			get => PropertyValue(() => selectedFamilySymbol);
			set => SetPropertyValue(() => selectedFamilySymbol, value);
		}
	}
}
