using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
	/// <summary>
	/// The groups of Revit categories the commands and ribbon buttons filter elements by: MEP parts,
	/// curves, electrical devices and the categories of a discipline.
	/// </summary>
	public static class CRevCategoryGroupUtils
	{
		/// <summary>Duct, pipe, cable tray and conduit runs, rigid and flexible.</summary>
		public static List<BuiltInCategory> curves => new List<BuiltInCategory>
		{
			BuiltInCategory.OST_DuctCurves, BuiltInCategory.OST_FlexDuctCurves, BuiltInCategory.OST_PipeCurves,
			BuiltInCategory.OST_FlexPipeCurves, BuiltInCategory.OST_CableTray, BuiltInCategory.OST_Conduit,
		};

		/// <summary>Fittings and accessories of the duct, pipe, cable tray and conduit networks.</summary>
		public static List<BuiltInCategory> mepParts => new List<BuiltInCategory>
		{
			BuiltInCategory.OST_DuctFitting, BuiltInCategory.OST_DuctAccessory, BuiltInCategory.OST_PipeFitting,
			BuiltInCategory.OST_PipeAccessory, BuiltInCategory.OST_CableTrayFitting, BuiltInCategory.OST_ConduitFitting,
		};

		/// <summary>The MEP elements a point of view (provision for void) is made for: runs, parts and equipment.</summary>
		public static List<BuiltInCategory> mepForPfv
		{
			get
			{
				var categories = curves;
				categories.AddRange(mepParts);
				categories.Add(BuiltInCategory.OST_MechanicalEquipment);
				categories.Add(BuiltInCategory.OST_DuctTerminal);
				categories.Add(BuiltInCategory.OST_PlumbingFixtures);
				return categories;
			}
		}

		/// <summary>The electrical devices and fixtures placed on circuits.</summary>
		public static List<BuiltInCategory> allElectricalDevices => new List<BuiltInCategory>
		{
			BuiltInCategory.OST_ElectricalFixtures, BuiltInCategory.OST_LightingFixtures, BuiltInCategory.OST_LightingDevices,
			BuiltInCategory.OST_CommunicationDevices, BuiltInCategory.OST_DataDevices, BuiltInCategory.OST_FireAlarmDevices,
			BuiltInCategory.OST_SecurityDevices, BuiltInCategory.OST_NurseCallDevices, BuiltInCategory.OST_TelephoneDevices,
		};

		/// <summary>The electrical devices, with the electrical equipment (panels, switchboards) when asked.</summary>
		public static List<BuiltInCategory> electricalCategories(bool withEquipment)
		{
			var categories = allElectricalDevices;
			if (withEquipment)
			{
				categories.Add(BuiltInCategory.OST_ElectricalEquipment);
			}
			return categories;
		}

		/// <summary>
		/// The categories of a discipline's networks: its parts (fittings, accessories, insulation),
		/// with its terminals, its equipment and its runs where asked.
		/// </summary>
		public static List<BuiltInCategory> disciplineCategories(mrvDiscipline.disciplineId discipline, bool withTerminals, bool withEquipment, bool withCurves)
		{
			var categories = new List<BuiltInCategory>();
			bool hvac = (discipline & mrvDiscipline.disciplineId.HVAC) != 0;
			bool piping = (discipline & (mrvDiscipline.disciplineId.PLUMBING | mrvDiscipline.disciplineId.DOMESTIC_WATER | mrvDiscipline.disciplineId.PROCESS)) != 0;
			bool electrical = (discipline & (mrvDiscipline.disciplineId.ELECTRICAL | mrvDiscipline.disciplineId.INFORMATION | mrvDiscipline.disciplineId.SECURITY | mrvDiscipline.disciplineId.FIRE_ALARM)) != 0;
			if (hvac)
			{
				categories.AddRange(new[] { BuiltInCategory.OST_DuctFitting, BuiltInCategory.OST_DuctAccessory, BuiltInCategory.OST_DuctInsulations });
				if (withTerminals) categories.Add(BuiltInCategory.OST_DuctTerminal);
				if (withCurves) categories.AddRange(new[] { BuiltInCategory.OST_DuctCurves, BuiltInCategory.OST_FlexDuctCurves });
			}
			if (piping)
			{
				categories.AddRange(new[] { BuiltInCategory.OST_PipeFitting, BuiltInCategory.OST_PipeAccessory, BuiltInCategory.OST_PipeInsulations });
				if (withTerminals) categories.AddRange(new[] { BuiltInCategory.OST_PlumbingFixtures, BuiltInCategory.OST_Sprinklers });
				if (withCurves) categories.AddRange(new[] { BuiltInCategory.OST_PipeCurves, BuiltInCategory.OST_FlexPipeCurves });
			}
			if ((hvac || piping) && withEquipment)
			{
				categories.Add(BuiltInCategory.OST_MechanicalEquipment);
			}
			if (electrical)
			{
				categories.AddRange(new[] { BuiltInCategory.OST_CableTrayFitting, BuiltInCategory.OST_ConduitFitting });
				if (withTerminals) categories.AddRange(allElectricalDevices);
				if (withEquipment) categories.Add(BuiltInCategory.OST_ElectricalEquipment);
				if (withCurves) categories.AddRange(new[] { BuiltInCategory.OST_CableTray, BuiltInCategory.OST_Conduit });
			}
			return categories;
		}
	}
}
