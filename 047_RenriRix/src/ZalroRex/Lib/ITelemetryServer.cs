/*
 * Declares posting a batch of telemetry events and returning the RestSharp response.
 */
using System.Collections.Generic;
using RestSharp;

namespace ZalroRex.Lib
{
    internal interface ITelemetryServer
    {
        IRestResponse SendRequest(List<TelemetryEvent> eventsToSend);
    }
}
