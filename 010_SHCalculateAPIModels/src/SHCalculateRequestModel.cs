/*
 * Carries a calculation request as two plain strings, a modelId and a picType.
 */
namespace SHCalculateAPIModels
{
    public class SHCalculateRequestModel
    {
        public string modelId { get; set; }
        public string picType { get; set; }
    }
}
