using System;
using System.Reflection;

namespace Welvidor.BelviLix.Telemetry
{
    /// <summary>
    /// Data we record when issuing telemetry events.
    /// Don't keep reference to this, once it's processed single copy lives in the delegate and gets nulled afterwards.
    /// </summary>
    public class DataBundle
	{
		/// <summary>
		/// Global session ID.
		/// </summary>
		private static Guid sessionId = Guid.NewGuid();

		/// <summary>
		/// Global, application wide data.
		/// </summary>
		private static TelemetryData appData;

		/// <summary>
		/// Language in use.
		/// </summary>
		private static string appLanguage;

		/// <summary>
		/// Language used by Revit.
		/// </summary>
		private static string revitLanguage;

		/// <summary>
		/// Contained data bundle.
		/// </summary>
		private object dataBunde;

		/// <summary>
		/// Class ctor.
		/// Defined as private, use of this class is not possible - client *MUST* create instance using factory methods.
		/// </summary>
		private DataBundle()
		{
		}


        /// <summary>
        /// Returns data object.
        /// Make caller knows what type it's dealing with.
        /// We simply know application's data type and not the data type we need, let's keep it loosely coupled.
        /// </summary>
        public object Bundle
		{
			get
			{
				return dataBunde;
			}

			private set
			{
				dataBunde = value;
			}
		}


#region public methods
		/// <summary>
		/// Call this method to set up application wide data.
		/// </summary>
		/// <param name="appVersion">Version.</param>
		/// <param name="appLng">Language in use.</param>
		/// <param name="revitVer">Revit version running.</param>
		/// <param name="revitLng">Language used by Revit.</param>
		public static void SetApplicationTelemetryData(string appVersion, string appLng, string revitVer, string revitLng)
		{
			// Replaces all application-wide values at once. It must run before either
			// CreateDefault factory, because both read appData.Version without a null check and
			// would throw NullReferenceException.
			appData = new TelemetryData();
			appData.Version = appVersion ?? string.Empty;
			appData.Platform = revitVer ?? string.Empty;

			appLanguage = appLng ?? string.Empty;
			revitLanguage = revitLng ?? string.Empty;
		}


		/// <summary>
		/// Return Revit host version and language stored in application telemetry data.
		/// </summary>
		/// <param name="revitVer">Revit version.</param>
		/// <param name="revitLng">Revit UI language.</param>
		public static void GetApplicationRevitTelemetryData(out string revitVer, out string revitLng) 
		{
			// Unlike the factories, this reports a missing SetApplicationTelemetryData call with a
			// clear InvalidOperationException.
			if (appData == null) {
				throw new InvalidOperationException("Telemetry data must be set prior calling this.");
			}

			revitVer = appData.Platform;
			revitLng = revitLanguage;
		}


		/// <summary>
		/// Factory method, creates default, initialized command data bundle.
		/// </summary>
		/// <returns>New instance of DataBundle.</returns>
		public static DataBundle CreateDefaultMcCommandBundle()
		{
			// SystemDefaultData builds a new object on each access, so every bundle owns its own
			// data and setting properties never affects another bundle.
			DataBundle db = new DataBundle()
			{
				Bundle = CommandTelemetryData.SystemDefaultData
			};

			db.SetProperty(TelemetryProperties.Application, "BelviLix for Revit");
			db.SetProperty(TelemetryProperties.Version, string.IsNullOrEmpty(appData.Version) ? string.Empty : appData.Version);
			db.SetProperty(TelemetryProperties.Platform, string.IsNullOrEmpty(appData.Platform) ? string.Empty : appData.Platform);
			db.SetProperty(TelemetryProperties.Locale, string.IsNullOrEmpty(appLanguage) ? string.Empty : appLanguage);

			return db;
		}


		/// <summary>
		/// Factory method, creates default, initialized project data bundle.
		/// </summary>
		/// <returns>New instance of DataBundle.</returns>
		public static DataBundle CreateDefaultMcProjectBundle()
		{
			DataBundle db = new DataBundle()
			{
				Bundle = new ProjectTelemetryData()
			};

			db.SetProperty(TelemetryProperties.Version, string.IsNullOrEmpty(appData.Version) ? string.Empty : appData.Version);
			// sessionId is created once per process by the static initializer, so every project
			// bundle from one run carries the same ID.
			db.SetProperty(TelemetryProperties.SessionID, sessionId.ToString());

			return db;
		}


		/// <summary>
		/// Accesses bundle property and sets the value to string type..
		/// </summary>
		/// <param name="prop">Property to set.</param>
		/// <param name="val">Value to give.</param>
		public void SetProperty(TelemetryProperties prop, string val)
		{
			string propName = prop.ToString();
			// The enum member name must exactly match a public property name on the bundle's
			// runtime type. A name with no match is silently skipped. For example, Application has
			// no effect on a project bundle, while Version works on both bundle types because it
			// is inherited from TelemetryData.
			System.Reflection.PropertyInfo p = dataBunde.GetType().GetProperty(propName);
			if (p != null) {
				// Every bundle property is a string, which is why the only value type written here
				// is string.
				p.SetValue(this.dataBunde, val);
			}
		}


		/// <summary>
		/// Accesses bundle property and sets the value to integer type.
		/// </summary>
		/// <param name="prop">Property to set.</param>
		/// <param name="val">Value to give.</param>
		public void SetProperty(TelemetryProperties prop, int val)
        {
			// Numbers are stored as text, for example 42 becomes "42", since all telemetry fields
			// are strings.
			SetProperty(prop, val.ToString());
        }

        #endregion

    }
}
