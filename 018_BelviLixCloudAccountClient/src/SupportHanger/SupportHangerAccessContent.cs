/*
 * Parsed access-item Content; Manufacturers starts empty, so JSON omitting the key leaves an empty
 * list.
 */
using System.Collections.Generic;

namespace BelviLix.Cloud.Account.Client.SupportHanger
{
    public class SupportHangerAccessContent
    {
        public IEnumerable<Manufacturer> Manufacturers { get; set; } = new List<Manufacturer>();
    }
}
