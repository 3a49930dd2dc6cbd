/*
 * Declares sending a telemetry event by identifier with its data, and closing the client.
 */
namespace ZalroRex.Lib
{
    public interface ITelemetryClient
    {
        void SendEvent(string id, object data);
        void Close();
    }
}
