/*
 * Error record that adds a code, a level, a message, whether the user saw it, and stack trace text
 * to the common metric fields.
 */
namespace RenriRix.Data.Metrics
{
    public class ErrorMetric : MetricBase
    {
        public string ErrorCode { get; set; }
        public string ErrorLevel { get; set; }
        public string ErrorMessage { get; set; }
        public bool WasShownToUser { get; set; }
        public string EncryptedStackTrace { get; set; }
    }
}
