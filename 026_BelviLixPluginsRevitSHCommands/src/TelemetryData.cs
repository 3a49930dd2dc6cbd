/*
 * Holds one telemetry record as string properties. The constructor presets every property to an
 * empty string, except OsIs64Bit to "yes" and Debug to "False", so a new record has no null
 * fields.
 */
using System;

namespace BelviLix.Plugins.Revit.SH.Commands
{
    class TelemetryData
    {
        public TelemetryData()
        {
            Application = string.Empty;
            Locale = string.Empty;
            MarketArea = string.Empty;
            OsIs64Bit = "yes";
            Platform = string.Empty;
            Version = string.Empty;
            Command = string.Empty;
            CommandName = string.Empty;
            ProductID = string.Empty;
            ActivationID = string.Empty;
            Debug = "False";
        }

        public String Application
        {
            get; set;
        }

        public String Locale
        {
            get; set;
        }

        public String MarketArea
        {
            get; set;
        }

        public String OsIs64Bit
        {
            get; set;
        }

        public String Platform
        {
            get; set;
        }

        public String Version
        {
            get; set;
        }

        public String Command
        {
            get; set;
        }

        public String CommandName
        {
            get; set;
        }

        public String ProductID
        {
            get; set;
        }

        public String ActivationID
        {
            get; set;
        }

        public String Debug
        {
            get; set;
        }

        /// <summary>
        /// A fixed text shared by all instances rather than a per-record field, so setting the
        /// other properties never changes it.
        /// </summary>
        public static string McRevCommandId
        {
            get
            {
                return "MCREVCommand";
            }
        }
    }
}
