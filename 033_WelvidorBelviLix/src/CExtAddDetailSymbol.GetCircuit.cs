using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
	public partial class CExtAddDetailSymbol
	{
		/// <summary>
		/// The schematic row (an annotation of the active view) under the point, and the circuit that
		/// the row links to (its MC_Model_circuit_link holds the circuit's unique id); either may be null.
		/// </summary>
		private ElectricalSystem getCircuit(Document document, XYZ point, ref CRevSwbSchematicRow container)
		{
			View view = document.ActiveView;
			FamilyInstance row = new FilteredElementCollector(document, view.Id).OfCategory(BuiltInCategory.OST_GenericAnnotation)
				.OfType<FamilyInstance>().FirstOrDefault(e => contains(e.get_BoundingBox(view), point));
			if (row == null)
			{
				return null;
			}
			container = new CRevSwbSchematicRow(row);
			string link = null;
			if (!CElementParameters.tryGetValue(row, "MC_Model_circuit_link", ref link) || string.IsNullOrEmpty(link))
			{
				return null;
			}
			return document.GetElement(link) as ElectricalSystem;
		}

		private static bool contains(BoundingBoxXYZ box, XYZ point)
			=> box != null && point.X >= box.Min.X && point.X <= box.Max.X && point.Y >= box.Min.Y && point.Y <= box.Max.Y;
	}
}
