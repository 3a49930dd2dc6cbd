/*
 * Rights groups from the role endpoint, each holding numbered rights that the extension checks
 * match by group Id and RightCode.
 */
using System.Collections.Generic;

namespace BelviLix.Cloud.Account.Client
{
    public class UserRoleRights
    {
        /// <summary>
        /// Starts empty, so a failed role request yields no groups rather than null.
        /// </summary>
        public ICollection<UserRightsGroup> RightsGroup { get; set; } = new List<UserRightsGroup>();
    }
    
    public class UserRightsGroup
    {
        public int Id { get; set; }
    
        public string Name { get; set; }
    
        public ICollection<UserRight> Rights { get; set; } = new List<UserRight>();
    }

    public class UserRight
    {
        public string Name { get; set; }
        
        public int RightCode { get; set; }
        
        public bool Enabled { get; set; }
    }
}
