/*
 * Holds a response envelope: a status code, a message and a payload.
 */
namespace SHCalculateAPIModels
{
    /// <summary>
    /// 响应结果类型
    /// </summary>
    public enum ResponseCode
    {
        OK = 0,
        Error = 1,
    }

    public class ResponseResult
    {
        public ResponseCode code { get; set; }

        public string message { get; set; }

        /// <summary>
        /// Typed as object, so any payload type fits.
        /// </summary>
        public object result { get; set; }
    }
}
