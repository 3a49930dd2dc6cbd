/*
 * Bundles the three payloads a successful Login gathers, stored in LoginResponse.Result.
 */
namespace BelviLix.Cloud.Account.Client
{
    public class ResponseData
    {
        public UserAccessItems UserAccessItems { get; set; }
        
        public UserRoleRights UserRoleRights { get; set; }

        public TokenResponse TokenResponse { get; set; }
    }
}
