/*
 * Keeps unsent telemetry events as JSON in a text file in the temp folder, named after the client
 * id. SaveEvents overwrites that file with the serialized list. LoadEvents reads the file, deletes
 * it and returns the events, so each save is consumed by one later load. Errors are swallowed in
 * both directions: a failed save writes nothing, and any failed load returns an empty list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using RestSharp;
using RestSharp.Deserializers;
using RestSharp.Serializers;
using RestSharp.Serialization.Json;

namespace ZalroRex.Lib.Services
{
    internal class EventFileService : IEventFileService
    {
        public string ClientId { get; private set; }

        /// <summary>
        /// For example, client id "abc" gives abc.txt in the temp folder, so instances with the
        /// same id share one file.
        /// </summary>
        private string StoragePath => Path.Combine(Path.GetTempPath(), ClientId + ".txt");

        public EventFileService(string clientId)
        {
            this.ClientId = clientId;
        }

        public void SaveEvents(IEnumerable<TelemetryEvent> events)
        {
            try
            {
                var serialized = new JsonSerializer().Serialize(events);

                File.WriteAllText(this.StoragePath, serialized);
            }
            catch (Exception)
            {
                //Ignored
            }
        }

        public IEnumerable<TelemetryEvent> LoadEvents()
        {
            if (File.Exists(this.StoragePath))
            {
                try
                {
                    var events = new JsonDeserializer().Deserialize<List<TelemetryEvent>>(new RestResponse() { Content = File.ReadAllText(this.StoragePath) });
                    // The delete runs only after deserializing succeeds; if deserializing throws,
                    // the file stays in place.
                    File.Delete(this.StoragePath);
                    return events;
                }
                catch (Exception)
                {
                    //Ignored
                }
            }

            return new List<TelemetryEvent>();
        }
    }
}
