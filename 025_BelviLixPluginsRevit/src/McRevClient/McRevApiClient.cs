namespace BelviLix.Plugins.McRevClient
{
    /// <summary>
    /// The plug-ins' client of the McRev calculation API. Access is granted by the API's server,
    /// which can't be had here: access is never granted, and the product services take their
    /// no-access paths (pressure-drop parameters on the family, flow warnings).
    /// </summary>
    public class McRevApiClient
    {
        public McRevApiClient(string clientId)
        {
            ClientId = clientId;
        }

        public string ClientId { get; }

        public static bool ApiAccessGranted => false;

        /// <summary>The API's access object; none without the API's server.</summary>
        public static object ApiAccess => null;

        /// <summary>Asks the host for the API's access; none is granted here.</summary>
        public void Initialize(object application)
        {
        }
    }
}
