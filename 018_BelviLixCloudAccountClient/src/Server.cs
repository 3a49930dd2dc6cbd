/*
 * Three preset LoginConfiguration objects for local, development and production servers; pass one
 * to the AccountClient constructor.
 */
namespace BelviLix.Cloud.Account.Client
{
    public class Server
    {
        /// <summary>
        /// Local serves the token and access-item endpoints on one port and role rights on another,
        /// over plain HTTP.
        /// </summary>
        public static LoginConfiguration Local { get; set; } = new LoginConfiguration
        {
            ClientCredentials = "YOUR_CLIENT_CREDENTIALS",
            LoginApi = "http://localhost:35508/connect/token",
            AccessItemApi = "http://localhost:35508/api/accessitems",
            RoleApi = "http://localhost:58549/api/projectmember/{projectId}/rights"
        };

        /// <summary>
        /// These are static and settable, so reassigning or mutating one changes it for every later
        /// AccountClient built from it.
        /// </summary>
        public static LoginConfiguration Development { get; set; } = new LoginConfiguration
        {
            ClientCredentials = "YOUR_CLIENT_CREDENTIALS",
            LoginApi = "https://dev-authentication.service.example/connect/token",
            AccessItemApi = "https://dev-authentication.service.example/api/accessitems",
            RoleApi = "https://dev-roleapi.service.example/api/projectmember/{projectId}/rights"
        };

        /// <summary>
        /// Each RoleApi keeps the {projectId} slot that AccountClient fills.
        /// </summary>
        public static LoginConfiguration Production { get; set; } = new LoginConfiguration
        {
            ClientCredentials = "YOUR_CLIENT_CREDENTIALS",
            LoginApi = "https://authentication.service.example/connect/token",
            AccessItemApi = "https://authentication.service.example/api/accessitems",
            RoleApi = "https://role-api.service.example/api/projectmember/{projectId}/rights"
        };
    }
}
