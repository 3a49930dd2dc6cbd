/*
 * Generic JSON envelope; AccountClient reads only Data, and Message stays "success" unless the
 * JSON sets it.
 */
namespace BelviLix.Cloud.Account.Client
{
    public class ApiResponse<T>
    {
        public string Message { get; set; } = "success";

        public ApiResponse()
        {
        }

        public ApiResponse(T data)
        {
            Data = data;
        }

        public int Code { get; set; }

        public T Data { get; set; }
    }
}
