using System;
using System.Collections.Generic;
using RestSharp;
using System.ComponentModel;
using System.Linq;
using System.Text;
using ZalroRex.Lib.Services;
using Microsoft.Win32;
using System.Security.Cryptography;
using ZalroRex.Lib.Classes;
using System.IO;
using Newtonsoft.Json;
using RestSharp.Extensions;

namespace ZalroRex.Lib
{
    /// <summary>
    /// Static entry point. Initialize builds one shared client, and CreateClient builds independent
    /// ones. Every client gets the same hashed user id from the key below.
    /// </summary>
    public class ZalroRexClient
    {
        private static ITelemetryClient _instance = null;
        private static ZalroRexEnabler _enabler = null;
        private const string _keyName = @"HKEY_CURRENT_USER\Software\Welvidor Oy";
        /// <summary>
        /// Runs on first use of the type. This can write a new id into the registry before any
        /// enabler is consulted.
        /// </summary>
        private static string _userId = new UserId(_keyName).GetHashedUserId();

        public static void Initialize(string clientId, Server server = Server.Production, ZalroRexEnabler enabler = null)
        {
            // The enabler is replaced on every call, but the client is built only once. A later
            // call therefore can't change its clientId or server. Events go out only if both the
            // newest enabler and the one the client was built with allow them.
            _enabler = enabler ?? ZalroRexEnabler.FromRegistry(_keyName, "TelemetryEnabled", true);

            if (_instance == null)
            {
                _instance = new TelemetryClient(
                    new EventService(
                        new TelemetryServer(clientId, server),
                        new EventFileService(clientId),
                        new EventValidator(maxStringSize: 4000, attributeCount: 200)
                    ),
                    _enabler,
                    _userId,
                    new SystemVersionWMI()
                );
            }
        }

        public static void SendEvent(string id, object data)
        {
            if (_instance != null)
            {
                if (_enabler.IsEnabled())
                {
                    _instance.SendEvent(id, data);
                }
            }
            else
            {
                // Throws only when Initialize hasn't run; a disabled enabler just drops the event.
                throw new InvalidOperationException("ClientId must be initialized before sending events.");
            }
        }

        public static void Close()
        {
            if(_instance != null)
            {
                // _instance stays set after closing, and SendEvent doesn't consult Closed, so
                // later events still reach Service.
                _instance.Close();
            }
        }

        /// <summary>
        /// Returns a separate client each time. It shares only the user id with the Initialize
        /// client, and the caller must Close it.
        /// </summary>
        public static ITelemetryClient CreateClient(string clientId, Server server = Server.Production, ZalroRexEnabler enabler = null)
        {
            return new TelemetryClient(
                new EventService(
                    new TelemetryServer(clientId, server),
                    new EventFileService(clientId),
                    new EventValidator(maxStringSize: 4000, attributeCount: 200)
                ),
                enabler ?? ZalroRexEnabler.FromRegistry(_keyName, "TelemetryEnabled", true),
                _userId,
                new SystemVersionWMI()
            );
        }
    }

    class TelemetryClient : ITelemetryClient
    {
        protected bool Closed { get; private set; }

        protected IEventService Service { get; set; }
        private readonly ZalroRexEnabler _enabler;
        private string UserId { get; }

        private readonly string OS_Name;
        private readonly string OS_Version;
    
        public TelemetryClient(IEventService service, ZalroRexEnabler enabler, string userId, SystemVersionWMI OS_data)
        {
            _enabler = enabler;
            UserId = userId;

            Service = service;
            OS_Name = OS_data.Name;
            OS_Version = OS_data.Version;

            // Events that an earlier Close saved to disk are reloaded as soon as a client is
            // built.
            Service.TryRestorePersistedEvents();
        }

        public void SendEvent(string id, object data)
        {
            if (!_enabler.IsEnabled()) return;

            IDictionary<string, object> dictFromClass = new Dictionary<string, object>();
            // Copies the public properties of data, so anonymous objects work. A nested object
            // stays a single value.
            foreach (PropertyDescriptor propertyDesc in TypeDescriptor.GetProperties(data))
            {
                object value = propertyDesc.GetValue(data);
                dictFromClass.Add(propertyDesc.Name, value);
            }

            // These keys are assigned with the indexer after the copy, so they overwrite a
            // property of the same name instead of throwing.
            dictFromClass["ZalroRexClientInternal_OSName"] = this.OS_Name;
            dictFromClass["ZalroRexClientInternal_OSVersion"] = this.OS_Version;

            // SendTime is the moment the event was queued, in UTC, not when it reaches the server.
            Service.AddEvent(new TelemetryEvent
            {
                InternalId = Guid.NewGuid(),
                Id = id,
                Data = dictFromClass,
                UserId = this.UserId,
                SendTime = DateTime.UtcNow
            }
            );
        }

        public void Close()
        {
            Closed = true;
            if (this.Service.Stop() == false) this.Service.TryPersistEvents();
        }
    }

    class TelemetryEvent
    {
        public Guid InternalId { get; set; }
        public string Id { get; set; }
        public string UserId { get; set; }
        public object Data { get; set; }
        public DateTime SendTime { get; set; }
    }

    /// <summary>
    /// Sends each batch as one POST to api/Events under the chosen base address, with the client id
    /// in X-Client-Id.
    /// </summary>
    class TelemetryServer : ITelemetryServer
    {
        private string ServerName { get; set; }
        private string ClientId { get; set; }
        private IRestClient Client { get; set; }

        public TelemetryServer(string clientId, Server server)
        {
            ClientId = clientId;
            // An enum value outside these four leaves ServerName null.
            switch(server)
            {
                case Server.Local:
                    ServerName = "http://localhost:36587/";
                    break;
                case Server.Development:
                    ServerName = "https://dev.telemetry-service.example";
                    break;
                case Server.QA:
                    ServerName = "https://qa.telemetry-service.example";
                    break;
                case Server.Production:
                    ServerName = "https://telemetry-service.example";
                    break;
            }
            Client = new RestClient(ServerName);
        }

        public IRestResponse SendRequest(List<TelemetryEvent> eventsToSend)
        {
            var req = new RestRequest("api/Events", Method.POST);
            req.AddHeader("X-Client-Id", ClientId);
            // Serialized as a JSON array; Data becomes an object keyed by property name.
            req.AddJsonBody(eventsToSend);
            // RestSharp reports network errors inside the response rather than throwing, so
            // callers must check it.
            return (IRestResponse)this.Client.Execute(req);
        }
    }

    /// <summary>
    /// Keeps a random GUID under the Id value of the given key and hands out only its SHA-256 hash.
    /// </summary>
    class UserId
    {
        string regKey;
        public UserId(string registryKey)
        {
            regKey = registryKey;
        }

        // Returns the hashed UserId. If the registry key does not exist, a random 
        // UserId will be created and written to the registry. On the other hand, if the user has only read access to the registry, 
        // a random UserId will be created and any attempt to use the UserId will result in a brand new UserId being created.
        // The operation will silently fail and continue to function without writing the newly created UserId to the registry.
        public string GetHashedUserId()
        {
            string keyToSeek = "Id";

            // if the registry key/value does not exist (or the returning value is empty), then generate new userId and write it to registry
            // if there is an exception in the registry key read, then UserId will be created but it will not be written to the registry
            if (!ReadStringFromRegistry(regKey, keyToSeek, out string userId) || string.IsNullOrEmpty(userId)) 
            {
                // if writing the new userId returns true (it will return false if the user has only read access to the registry), 
                // the userId will be read from the registry
                // if writing fails, the method will silently fail and continue to function with a randomly generated value which will
                // not persist accross applications or sessions
                string newUserId = Guid.NewGuid().ToString();
                if (WriteStringToRegistry(regKey, keyToSeek, newUserId))
                    ReadStringFromRegistry(regKey, keyToSeek, out userId);
                // Covers a write that succeeded but whose read-back still gave nothing; the fresh
                // GUID is used for this run.
                if (string.IsNullOrEmpty(userId))
                    userId = newUserId;
            }
            return CreateHash(userId);
        }

        /// <summary>
        /// Gives 64 lowercase hex characters: 32 hash bytes at two digits each.
        /// </summary>
        private string CreateHash(string source)
        {
            StringBuilder sb = new StringBuilder();
            foreach (byte b in SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes(source)))
            {
                sb.Append(b.ToString("x2"));
            }

            return sb.ToString();
        }

        // reads value from registry key and returns its value and returns true if found, false if not found
        private bool ReadStringFromRegistry(string keyName, string valueName, out string value)
        {
            value = null;

            try
            {
                // A missing key or value gives null. A value of another type, such as a DWORD,
                // throws in the cast and is reported as not found.
                var keyValue = (string)Registry.GetValue(keyName, valueName, null);

                if (keyValue != null)
                {
                    value = keyValue.Clone().ToString();
                    return true;
                }
                else
                    return false;
            }
            catch (Exception ex)
            {
                // fail silently
                return false;
            }
        }

        // writes a value to the registry
        // returns 'true' if the writing was successful
        private bool WriteStringToRegistry(string keyName, string valueName, string value)
        {
            try
            {
                // Creates the key if needed. A string value is stored as REG_SZ.
                Registry.SetValue(keyName, valueName, value);
            }
            catch(Exception ex)
            {
                // fail silently
                return false;
            }

            return true;
        }
    }
}
