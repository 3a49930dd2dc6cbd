/*
 * Bridges registered telemetry clients to ZalroRex library clients, giving each registration its
 * own library client keyed by the client's Id and bound to the Production server. Each
 * TelemetryRequest event is passed through SendTelemetryEvent, which drops events with an empty id
 * or null data. After LifeSpanEnded fires, the library client is closed and later requests are
 * ignored.
 */
using System;
using ZalroRex.Lib.Classes;

namespace Welvidor.BelviLix.Telemetry
{
    public class TelemetryManager
    {
        #region Singleton
        private static TelemetryManager instance;

        private TelemetryManager()
        {
        }

        public static TelemetryManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new TelemetryManager();
                }
                return instance;
            }
        }
        #endregion

        public void RegisterClient(ITelemetryClient client)
        {
            // Each call creates a new library client and new subscriptions, so registering the
            // same client twice forwards every event twice.
            ZalroRex.Lib.ITelemetryClient tele = InitializeNewTelemetry(client.Id.ToString());

            // Used to skip receiving anything if informed that client process is ending
            bool closed = false;

            // This lambda and the LifeSpanEnded handler share the captured closed flag for this
            // registration.
            client.TelemetryRequest += (s, e) => 
            {
                if(!closed && e != null && e.Data != null)
                {
                    SendTelemetryEvent(tele, e.TelemetryId, e.Data);
                }
            };
            // Always forward close request, even if already received end signal from client process
            client.LifeSpanEnded += (object sender, EventArgs args) =>
            {
                tele.Close();
                closed = true;
            };
        }


        private static void SendTelemetryEvent(ZalroRex.Lib.ITelemetryClient teleClient, string teleId, DataBundle teleData)
        {
            if (string.IsNullOrEmpty(teleId))
            {
                return;
            }
            if(teleData == null)
            {
                return;
            }

            // Only the Bundle inside the DataBundle is sent.
            teleClient.SendEvent(teleId, teleData.Bundle);
        }

        private static ZalroRex.Lib.ITelemetryClient InitializeNewTelemetry(string id)
        {
            return ZalroRex.Lib.ZalroRexClient.CreateClient(id,
                                                                        ZalroRex.Lib.Server.Production,
                                                                        null);
        }
    }
}
