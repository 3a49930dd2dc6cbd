// Stand-in for the cloud account service: one user of the users file, with its access items and rights groups.
using System;
using Newtonsoft.Json.Linq;

namespace AccountService
{
    public class AccountUser
    {
        public Guid Id { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string BraletorEnterpriseId { get; set; }
        public JArray AccessItems { get; set; } = new JArray();
        public JArray RightsGroups { get; set; } = new JArray();
    }
}
