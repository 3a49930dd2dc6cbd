/*
 * Holds an application id and a user id as two plain settable strings.
 */
using System;

namespace DalneNex.Authentication.Common.Models
{
    internal class PartnerIntegrationTokenData
    {
        public string ApplicationId { get; set; }

        public string UserId { get; set; }
    }
}
