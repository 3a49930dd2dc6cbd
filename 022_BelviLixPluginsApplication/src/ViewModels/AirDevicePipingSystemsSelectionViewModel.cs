/*
 * Prepares the lists and start indexes for choosing heating and cooling supply and return pipe
 * systems on either Revit or AutoCAD. The constructor puts a placeholder at index 0 of each list.
 * It then files every pipe-air system into a supply list and every hot-air system into a return
 * list, according to its heating or cooling type. On AutoCAD it also points the supply indexes at
 * preselected systems. IsHeatingSystemSelected and IsCoolingSystemSelected read the Selected
 * properties to decide whether a complete choice exists for the current platform.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using MagiDefines;
using BelviLix.Plugins.Common;
using Utils;


namespace BelviLix.Plugins.Application.ViewModels
{
	public class AirDevicePipingSystemsSelectionViewModel
	{
		/// <summary>
		/// True only when the AutoCAD preselection holds at most one heating supply system and at
		/// most one cooling supply system, with at least one of the two present; otherwise it stays
		/// false.
		/// </summary>
		public bool DistinctiveSelection { get; set; }

		public AirDevicePipingSystemsSelectionViewModel( bool pipesSelected, List<BelviLixProjectSystem> allSystems,
			List<BelviLixProjectSystem> preSelectedSystems )
		{
			// Exactly one of RevitPlatform and AutoCadPlatform is set true here, since both start
			// false.
			BelviLix.Plugins.Common.PlatformSettings platformSettings = BelviLix.Plugins.Common.PlatformSettings.Get();
			if ( platformSettings.IsRevit )
				RevitPlatform = true;
			else
				AutoCadPlatform = true;
			UserHasSelectedPipes = pipesSelected;
			AllSystems = allSystems;
			PreSelectedSystems = preSelectedSystems;

			// Each list starts with a placeholder, so real systems begin at index 1 and an index
			// of 0 selects the placeholder.
			HeatingSupplySystems.Add( BelviLixProjectSystem.DummySystem( "", EWA_SystemType.ewa_systype_dummy, PipeSystemType.Undefined ) );
			HeatingReturnSystems.Add( BelviLixProjectSystem.DummySystem( "", EWA_SystemType.ewa_systype_dummy, PipeSystemType.Undefined ) );
			CoolingSupplySystems.Add( BelviLixProjectSystem.DummySystem( "", EWA_SystemType.ewa_systype_dummy, PipeSystemType.Undefined ) );
			CoolingReturnSystems.Add( BelviLixProjectSystem.DummySystem( "", EWA_SystemType.ewa_systype_dummy, PipeSystemType.Undefined ) );

			foreach ( var system in AllSystems )
			{
				// Systems of other types, and pipe types other than the three listed, are skipped.
				// A Heating_Cooling system lands in both the heating list and the cooling list on
				// its side.
				switch ( system.SystemTypeID )
				{
					case EWA_SystemType.ewa_systype_pipeair:
						switch ( system.PipeSystemType )
						{
							case PipeSystemType.Heating:
								HeatingSupplySystems.Add( system );
								break;
							case PipeSystemType.Cooling:
								CoolingSupplySystems.Add( system );
								break;
							case PipeSystemType.Heating_Cooling:
								HeatingSupplySystems.Add( system );
								CoolingSupplySystems.Add( system );
								break;
						}
						break;
					case EWA_SystemType.ewa_systype_hotair:
						switch ( system.PipeSystemType )
						{
							case PipeSystemType.Heating:
								HeatingReturnSystems.Add( system );
								break;
							case PipeSystemType.Cooling:
								CoolingReturnSystems.Add( system );
								break;
							case PipeSystemType.Heating_Cooling:
								HeatingReturnSystems.Add( system );
								CoolingReturnSystems.Add( system );
								break;
						}
						break;
				}
			}

			// With no preselection, DistinctiveSelection stays false and every index stays 0, the
			// placeholder.
			if ( PreSelectedSystems == null || !PreSelectedSystems.Any() )
				return;

			if ( AutoCadPlatform )
			{
				// Only systems whose type is exactly Heating or Cooling are counted, so a
				// preselected Heating_Cooling system counts toward neither.
				int preSelectedHeatingSupplySystems = PreSelectedSystems.Count( sys => sys.PipeSystemType == PipeSystemType.Heating
					&& sys.SystemTypeID == EWA_SystemType.ewa_systype_pipeair );
				int preSelectedCoolingSupplySystems = PreSelectedSystems.Count( sys => sys.PipeSystemType == PipeSystemType.Cooling
					&& sys.SystemTypeID == EWA_SystemType.ewa_systype_pipeair );

				// To allow only if combination of supply systems is like (cooling and heating = yes, cooling = yes, heating = yes)
				if( ( ( preSelectedHeatingSupplySystems == 1 && preSelectedCoolingSupplySystems == 0) ||
					( preSelectedHeatingSupplySystems == 0 && preSelectedCoolingSupplySystems == 1) ||
					( preSelectedHeatingSupplySystems == 1 && preSelectedCoolingSupplySystems == 1) ) )
                {
					DistinctiveSelection = true;
				}
				
				// Unlike AutoCAD, Revit has two separate return systems and hence no need to check any such condition.

				if ( preSelectedHeatingSupplySystems == 1 )
				{
					// Example: with pipe-air heating systems A and B in AllSystems and B
					// preselected, HeatingSupplySystems is [placeholder, A, B] and
					// HeatingSupplyIndex becomes 2. If B were missing from the list, FindIndex
					// would give -1 and Math.Max would fall back to 0.
					var heatingSupply = PreSelectedSystems.First( sys => sys.PipeSystemType == PipeSystemType.Heating
						&& sys.SystemTypeID == EWA_SystemType.ewa_systype_pipeair );
					HeatingSupplyIndex = Math.Max( 0, HeatingSupplySystems.FindIndex( sys => sys.ID == heatingSupply.ID ) );
				}
				if ( preSelectedCoolingSupplySystems == 1 )
				{
					var coolingSupply = PreSelectedSystems.First( sys => sys.PipeSystemType == PipeSystemType.Cooling
						&& sys.SystemTypeID == EWA_SystemType.ewa_systype_pipeair );
					CoolingSupplyIndex = Math.Max( 0, CoolingSupplySystems.FindIndex( sys => sys.ID == coolingSupply.ID ) );
				}
			}
		}

		public bool RevitPlatform { get; set; }
		public bool AutoCadPlatform { get; set; }
		public bool UserHasSelectedPipes { get; set; }
		public List<BelviLixProjectSystem> PreSelectedSystems { get; set; }

		public List<BelviLixProjectSystem> HeatingSupplySystems { get; set; } = new List<BelviLixProjectSystem>();
		public List<BelviLixProjectSystem> HeatingReturnSystems { get; set; } = new List<BelviLixProjectSystem>();
		public List<BelviLixProjectSystem> CoolingSupplySystems { get; set; } = new List<BelviLixProjectSystem>();
		public List<BelviLixProjectSystem> CoolingReturnSystems { get; set; } = new List<BelviLixProjectSystem>();

		public List<BelviLixProjectSystem> AllSystems { get; set; }

		public int HeatingSupplyIndex { get; set; }
		/// <summary>
		/// The return indexes are never set by the constructor, so they start at 0 on both
		/// platforms.
		/// </summary>
		public int HeatingReturnIndex { get; set; }
		public int CoolingSupplyIndex { get; set; }
		public int CoolingReturnIndex { get; set; }

		public BelviLixProjectSystem SelectedHeatingSupplySystem { get; set; }
		public BelviLixProjectSystem SelectedHeatingReturnSystem { get; set; }
		public BelviLixProjectSystem SelectedCoolingSupplySystem { get; set; }
		public BelviLixProjectSystem SelectedCoolingReturnSystem { get; set; }

		public bool IsHeatingSystemSelected()
		{
			if (AutoCadPlatform)
					{
						// On AutoCAD a supply system alone is enough, and an ID of "-1" counts as
						// not selected.
						if (SelectedHeatingSupplySystem != null && SelectedHeatingSupplySystem.ID != "-1") return true;
					}

			if (RevitPlatform)
			{
				// On Revit both the supply system and the return system must be chosen, and
				// neither may have the ID "-1".
				if ( SelectedHeatingSupplySystem != null && SelectedHeatingReturnSystem != null 
						&& SelectedHeatingSupplySystem.ID != "-1" && SelectedHeatingReturnSystem.ID != "-1" ) return true;
			}

			return false;

		}

		/// <summary>
		/// Mirrors IsHeatingSystemSelected for the cooling supply and return selections.
		/// </summary>
		public bool IsCoolingSystemSelected()
		{
			if ( AutoCadPlatform )
			{
				if ( SelectedCoolingSupplySystem != null && SelectedCoolingSupplySystem.ID != "-1" ) return true;
			}

			if ( RevitPlatform )
			{
				if ( SelectedCoolingSupplySystem != null && SelectedCoolingReturnSystem != null
						&& SelectedCoolingSupplySystem.ID != "-1" && SelectedCoolingReturnSystem.ID != "-1" ) return true;
			}

			return false;

		}
	}
}
