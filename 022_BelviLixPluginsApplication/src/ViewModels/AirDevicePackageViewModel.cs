/*
 * Wraps an AirDevicePackage for a WPF view, and almost every property reads or writes straight
 * through to that package, so edits made here change the package itself. The constructor sorts the
 * project systems into exhaust and outdoor lists for selection. It then copies the first-variant
 * airflow of the exhaust and outdoor devices into the package and sets CreateInfoText. Validate
 * checks the user codes and system IDs and reports the first problem it finds.
 */
using System;
using System.Collections.Generic;
using Welvidor.WPFAPI.ViewModels;
using BelviLix.Plugins.Models.Ventilation;
using MagiDefines;
using BelviLix.Plugins.Common;
using Utils;

namespace BelviLix.Plugins.Application.ViewModels
{
	public class AirDevicePackageViewModel : VMBase
	{
		public AirDevicePackageViewModel( AirDevicePackage devicePackage, List<BelviLixProjectSystem> systems )
		{
			// Only exhaust-air systems go into ExhaustSystems and only supply-air systems into
			// OutdoorSystems, and systems of other types are left out of both.
			ExhaustSystems = systems.FindAll( system => system.SystemTypeID == EWA_SystemType.ewa_systype_exhair );
			OutdoorSystems = systems.FindAll( system => system.SystemTypeID == EWA_SystemType.ewa_systype_suppair );
			// DevicePackage must be assigned before CreateInfoText and the airflow properties,
			// because their setters write into it.
			DevicePackage = devicePackage;
			CreateInfoText = true;
			// Any exception, for example from a device with no variants, is swallowed, and any
			// airflow not yet copied keeps the value already in the package.
			try
			{
				// Only the first device whose Class matches is used, and only its first variant's
				// airflow is copied.
				AirDevice exhaust = devicePackage.Devices.Find( ( AirDevice device ) =>
				{
					return device.Class == "dExhaustType";
				} );
				if ( exhaust != null )
				{
					ExhaustAirflow = exhaust.Variants[ 0 ].AirFlow;
				}

				AirDevice outdoor = devicePackage.Devices.Find( ( AirDevice device ) =>
				{
					return device.Class == "dOutdoorType";
				} );
				if ( outdoor != null )
				{
					OutdoorAirflow = outdoor.Variants[ 0 ].AirFlow;
				}

			}
			catch ( Exception )
			{
			}
		}

		public string UserCode { get => this.DevicePackage.UserCode; set => this.DevicePackage.UserCode = value; }
		public int HeightLevel { get => this.DevicePackage.HeightLevel; set => this.DevicePackage.HeightLevel = value; }
		public double ExhaustAirflow { get => this.DevicePackage.ExhaustAirflow; set => this.DevicePackage.ExhaustAirflow = value; }
		public double OutdoorAirflow { get => this.DevicePackage.OutdoorAirflow; set => this.DevicePackage.OutdoorAirflow = value; }
		/// <summary>
		/// This property is write-only: picking a system stores just its ID in the package, and
		/// Validate checks those IDs.
		/// </summary>
		public BelviLixProjectSystem ExhaustSystem { set => this.DevicePackage.ExhaustSystemID = value.ID; }
		public BelviLixProjectSystem OutdoorSystem { set => this.DevicePackage.OutdoorSystemID = value.ID; }
		public List<BelviLixProjectSystem> ExhaustSystems { get; set; }
		public List<BelviLixProjectSystem> OutdoorSystems { get; set; }
		
		public bool IncludesExhaust { get => this.DevicePackage.IncludesExhaustDevice; }
		public bool IncludesOutdoor { get => this.DevicePackage.IncludesOutdoorDevice; }
		public bool IncludesRoofInlet { get => this.DevicePackage.IncludesRoofInletPart; }

		/// <summary>
		/// Product code of the package to be displayed in UI
		/// </summary>
		public string ProductCode
		{
			get
            {
				try
				{
					if ( this.DevicePackage.Devices.Count > 0 )
					{
						// Takes the code whose Area is "All", ignoring case, from the first
						// variant of the first device. If none matches, reading Value throws and
						// the catch returns an empty string.
						BelviLix.Plugins.Models.ProductCode pCode = this.DevicePackage.Devices[ 0 ].Variants[ 0 ].ProductCodes
									.Find( code => code.Area.Equals( "All", StringComparison.CurrentCultureIgnoreCase ) );
						return pCode.Value;
					}
				}
				catch ( Exception )
				{
				}
				return string.Empty;
			}
		}

		/// <summary>
		/// Product code of the inlet to be displayed in UI
		/// </summary>
		public string ProductCodeInlet
		{
			get
			{
				try
				{
					// Only the device count is checked here, while the code itself comes from the
					// package's Inlet variant, and any failure while reading it yields an empty
					// string.
					if ( this.DevicePackage.Devices.Count > 0 )
					{
						BelviLix.Plugins.Models.ProductCode pCode = this.DevicePackage.Inlet.Variant.ProductCodes
									.Find( code => code.Area.Equals( "All", StringComparison.CurrentCultureIgnoreCase ) );
						return pCode.Value;
					}
				}
				catch ( Exception )
				{
				}
				return string.Empty;
			}
		}

		/// <summary>
		/// Inlet user code
		/// </summary>
		public string UserCodeRoofInlet { get => this.DevicePackage.InletUserCode; set => this.DevicePackage.InletUserCode = value; }

		public bool CreateInfoText
		{

			get
			{
				return this.DevicePackage.CreateInfoText;
			}

			set
			{
				this.DevicePackage.CreateInfoText = value;
			}
		}

		public AirDevicePackage DevicePackage { get; set; }

		/// <summary>
		/// The checks run in order and stop at the first failure, so message holds only that one
		/// reason. On success, message is left unchanged and true is returned.
		/// </summary>
		public bool Validate( ref string message )
		{
			bool valid = true;
			// A null UserCode does not equal string.Empty, so only an empty string fails this
			// check.
			if ( this.UserCode == string.Empty )
			{
				message = "User Code is empty.";
				valid = false;
			}
			else if ( DevicePackage.IncludesRoofInletPart && string.IsNullOrEmpty( DevicePackage.InletUserCode ) )
			{
				message = "Roof inlet / duct user code is empty.";
				valid = false;
			}
			// User needs to select an outdoor or exhaust system only if device package has the corresponding part.
			else if ( ( string.IsNullOrEmpty( DevicePackage.OutdoorSystemID ) &&
				this.IncludesOutdoor ) ||
				(string.IsNullOrEmpty(DevicePackage.ExhaustSystemID) &&
				this.IncludesExhaust))
			{
				message = "System selection missing.";
				valid = false;
			}

			return valid;
		}
	}
}
