/*
 * Carries a user's identifier and userLng as strings; userId is not a Guid here.
 */
namespace SHCalculateAPIModels
{
    public class SHCalculateRequestUser
    {
        public string userId { get; set; }
        public string userLng { get; set; }
    }
}
