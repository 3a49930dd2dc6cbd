/*
 * Numeric ids used by the extension checks: rights-group ids 6 and 7, and right code 1 for the
 * feature switch.
 */
namespace BelviLix.Cloud.Account.Client
{
    public static class ProductRights
    {
        public static int SupportHangerComputing { get; set; } = 6;
        
        public static int FrameworkComputing { get; set; } = 7;

        public static int ProductFeatureSwitch { get; set; } = 1;
    }
}
