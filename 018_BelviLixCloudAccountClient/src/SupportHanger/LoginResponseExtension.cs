/*
 * Extension methods that read SupportHanger settings from a LoginResponse: one parses a named
 * access item's JSON, and two check feature switches in rights groups chosen by ProductRights ids.
 */
using System.Linq;
using Newtonsoft.Json;

namespace BelviLix.Cloud.Account.Client.SupportHanger
{
    public static class LoginResponseExtension
    {
        public static string SupportHangerAccessName = "BelviLix-SH";

        public static SupportHangerAccessContent GetAccessContent(this LoginResponse loginResponse, string accessName)
        {
            // The name match is exact and case-sensitive, the first match wins, and its Content
            // must be JSON shaped as SupportHangerAccessContent.
            var accessItem = loginResponse.GetAccessItems().FirstOrDefault(x => x.Name == accessName);
            return accessItem != null ? JsonConvert.DeserializeObject<SupportHangerAccessContent>(accessItem.Content) : null;
        }

        public static bool SupportHangerComputingEnabled(this LoginResponse loginResponse)
        {
            var userRightGroups = loginResponse.GetRoleRights();
            // For example, when group 6 is present the result is true only if it has a right with
            // RightCode 1 and Enabled true; a missing group 6 gives false.
            var userRightsGroup = userRightGroups.RightsGroup.FirstOrDefault(r => r.Id == ProductRights.SupportHangerComputing);
            if (userRightsGroup != null)
                return userRightsGroup.Rights.Any(r => r.RightCode == ProductRights.ProductFeatureSwitch && r.Enabled);
            return false;
        }
        
        public static bool FrameworkComputingEnabled(this LoginResponse loginResponse)
        {
            var userRightGroups = loginResponse.GetRoleRights();
            // Same check as above, against group 7.
            var userRightsGroup = userRightGroups.RightsGroup.FirstOrDefault(r => r.Id == ProductRights.FrameworkComputing);
            if (userRightsGroup != null)
                return userRightsGroup.Rights.Any(r => r.RightCode == ProductRights.ProductFeatureSwitch && r.Enabled);
            return false;
        }
    }
}
