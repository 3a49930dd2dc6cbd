/*
 * Carries a DataBundle and a telemetry id string as event arguments. The constructor throws on a
 * null bundle and on a null or empty id. Two static properties return the fixed id strings for
 * command and project events.
 */
using System;

namespace Welvidor.BelviLix.Telemetry
{
	/// <summary>
	/// Telemetry request delegate arguments.
	/// </summary>
	public class TelemetryRequestEventArgs : EventArgs
	{
		/// <summary>
		/// Class ctor.
		/// </summary>
		/// <param name="data">Data to pass with event.</param>
		/// <param name="id">Telemetry id.</param>
		public TelemetryRequestEventArgs(DataBundle data, string id)
		{
			if (data == null) {
				throw new ArgumentNullException("data");
			}

			if (string.IsNullOrEmpty(id)) {
				throw new ArgumentException("id is null or empty");
			}

			Data = data;
			TelemetryId = id;
		}


		#region Telemetry ID string constants

		public static string McRevCommandId
        {
            get 
            {
                return "MCREVCommand";
            }
        }


        public static string McRevProjectId
        {
            get 
            {
                return "MCREVProject";
            }
        }

        #endregion

        /// <summary>
        /// The null and empty checks run only in the constructor; these setters are public and do
        /// not repeat them.
        /// </summary>
        public DataBundle Data 
		{ 
			get; 
			set;
		}

		public string TelemetryId 
		{ 
			get; 
			set;
		}

	}

}
