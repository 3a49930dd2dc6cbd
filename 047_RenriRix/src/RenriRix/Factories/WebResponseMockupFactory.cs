/*
 * Answers a single incoming HttpListener request with a fixed status code and an optional body
 * taken from a memory stream.
 */
using System.IO;
using System.Net;

namespace RenriRix.Factories
{
    public static class WebResponseMockupFactory
    {
        private static void MockUpWebRequestListener(HttpListener listener, HttpStatusCode httpStatus, MemoryStream responseObject)
        {
            // Only one BeginGetContext call is made, so only the next request is answered and any
            // later request waits.
            listener.BeginGetContext(ar =>
            {
                var context = listener.EndGetContext(ar);
                var request = context.Request;
                var response = context.Response;

                response.StatusCode = (int)httpStatus;
                if (responseObject != null)
                {
                    // ToArray copies the whole stream regardless of its current position.
                    var buffer = responseObject.ToArray();
                    response.OutputStream.Write(buffer, 0, buffer.Length);
                }
                response.Close();
            }, null);
        }
    }
}
