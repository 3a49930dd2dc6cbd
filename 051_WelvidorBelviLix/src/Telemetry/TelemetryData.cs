/*
 * Defines the string-only payload classes that DataBundle fills: a base with Version and Platform,
 * a command payload and a project payload. Every property is a string preset to empty in the
 * constructors. DataBundle.SetProperty finds a property by the TelemetryProperties enum name
 * through reflection and writes a string into it; integer values are converted with ToString
 * first.
 */
using System;

namespace Welvidor.BelviLix.Telemetry
{
	/// <summary>
	/// Abstracts underlying telemetry system.
	/// Provides data structures so that every application could use just single definition in less coupled manner.
	/// </summary>
	class TelemetryData
	{

		/// <summary>
		/// Class ctor.
		/// </summary>
		public TelemetryData()
		{
			// Presetting to empty means any value never supplied stays an empty string rather than
			// null; DataBundle likewise swaps null application data for empty.
			Platform = string.Empty;
			Version = string.Empty;
		}


		public string Version
		{
			get; set;
		}

		public string Platform
		{
			get; set;
		}

		/// <summary>
		/// Fixed cap of 4000 characters per field; internal, so it can be read only inside this
		/// assembly.
		/// </summary>
		internal static int NewRelicFieldMaxLength
        {
			get
            {
				return 4000;
            }
        }


	}


	/// <summary>
	/// Session Start 
	/// Start of command event.
	/// </summary>
	class CommandTelemetryData : TelemetryData
    {

		/// <summary>
		/// Class ctor.
		/// 
		/// Defined as private, use factory pattern to acquire initial 'SystemDefaultData' from DataBundle.
		/// </summary>
		private CommandTelemetryData() : base()
        {
			Locale = string.Empty;
			Application = string.Empty;
			MarketArea = string.Empty;
			OsIs64Bit = string.Empty;
			Command = string.Empty;
			CommandName = string.Empty;
			ProductID = string.Empty;
			ActivationID = string.Empty;
			// Debug is the only property with a non-empty default, and it is the string "False"
			// rather than a bool, so the reflection setter can overwrite it like any other string.
			Debug = "False";
		}


        /// <summary>
        /// Each read builds a fresh instance, so no two bundles share a payload object, and with
        /// the constructor private this is the only way to get one. OsIs64Bit comes out as "yes" or
        /// "no" from Environment.Is64BitOperatingSystem.
        /// </summary>
        static public CommandTelemetryData
			SystemDefaultData
			{
				get
				{
					CommandTelemetryData c = new CommandTelemetryData();
					string os64 = string.Format("{0}", Environment.Is64BitOperatingSystem ? "yes" : "no");
					c.OsIs64Bit = os64;

					return c;
				}
		}


		public string Locale
		{
			get; set;
		}


		public string Application
		{
			get; set;
		}


		public string MarketArea
		{
			get; set;
		}


		public string OsIs64Bit
		{ 
			get; set;
		}


		public string Command
		{ 
			get; set;
		}


		public string CommandName
		{ 
			get; set;
		}


		public string ProductID
		{ 
			get; 	set;
		}


		public string ActivationID
		{ 
			get; set;
		}


		public string Debug
		{
			get; set;
		}

	}


	/// <summary>
	/// Session Start  - All other data also!
	/// Start of session event.
	/// Once sent, start SessionTimer.
	/// </summary>
	class ProjectTelemetryData : TelemetryData
    {
		public ProjectTelemetryData()
        {
			SessionID = string.Empty;
			ProjectID = string.Empty;
			ProductCode = string.Empty;
			ProductClass = string.Empty;
			ProjectManagement = string.Empty;
			FileSharing = string.Empty;
			DatasetFileSize = string.Empty;
			PlatformCommand = string.Empty;
			PlatformCommandCount = string.Empty;
			BelviLixCommandCount = string.Empty;
			Manufacturer = string.Empty;
			ScreenResolution = string.Empty;
			TextScaling = string.Empty;
			SystemLocale = string.Empty;
			PlatformLng = string.Empty;
			ExceptionName = string.Empty;
			ExceptionInfo = string.Empty;
			Trigger = string.Empty;
		}


		/// <summary>
		/// CreateDefaultMcProjectBundle fills this from the static session Guid in DataBundle, so
		/// every project bundle made during one run carries the same value.
		/// </summary>
		public string SessionID
		{ 
			get; set;
		}

		public string ProjectID
		{ 
			get; set;
		}

		public string ProductCode
		{
			get; set;
		}

		public string ProductClass
		{ 
			get; set;
		}

		public string ProjectManagement
		{ 
			get; set;
		}

		public string FileSharing
		{ 
			get; set;
		}

		public string DatasetFileSize
		{ 
			get; set;
		}

		public string PlatformCommand
		{ 
			get; set;
		}

		public string PlatformCommandCount
		{ 
			get; set;
		}

		public string BelviLixCommandCount
		{ 
			get; set;
		}

		public string Manufacturer
		{ 
			get; set;
		}

		public string ScreenResolution
		{ 
			get; set;
		}

		public string TextScaling
		{ 
			get; set;
		}

		public string SystemLocale
		{ 
			get; set;
		}

		public string PlatformLng
		{ 
			get; set;
		}

		public string ExceptionName
		{ 
			get; set;
		}

		public string ExceptionInfo
		{ 
			get; set;
		}

		public string Trigger
		{ 
			get; set;
		}

	}
}
