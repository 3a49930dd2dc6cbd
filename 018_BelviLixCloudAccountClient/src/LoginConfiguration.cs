/*
 * Credentials and three endpoint addresses for AccountClient's constructor; RoleApi must contain
 * {projectId}.
 */
namespace BelviLix.Cloud.Account.Client
{
    public class LoginConfiguration
    {
        public string ClientCredentials { get; set; }

        public string LoginApi { get; set; }

        public string AccessItemApi { get; set; }
        
        public string RoleApi { get; set; }
    }
}
