/*
 * Named access entry whose Content holds JSON parsed by the SupportHanger helpers.
 */
using System;

namespace BelviLix.Cloud.Account.Client
{
    public class AccessItem
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public string Content { get; set; }
    }
}
