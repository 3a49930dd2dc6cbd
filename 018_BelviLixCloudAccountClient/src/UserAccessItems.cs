/*
 * Access-item list for the user, deserialized directly from the access-item endpoint's JSON.
 */
using System;
using System.Collections.Generic;

namespace BelviLix.Cloud.Account.Client
{
    public class UserAccessItems
    {
        public Guid UserIdentifier { get; set; }

        public IEnumerable<AccessItem> AccessItems { get; set; }
    }
}
