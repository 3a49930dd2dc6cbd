/*
 * Fields read from the token payload; BraletorEnterpriseId supplies the role request's project id.
 */
using System;

namespace BelviLix.Cloud.Account.Client
{
    public class UserInfo
    {
        public Guid Id { get; set; }

        public string Username { get; set; }
        
        public string BraletorEnterpriseId { get; set; }
    }
}
