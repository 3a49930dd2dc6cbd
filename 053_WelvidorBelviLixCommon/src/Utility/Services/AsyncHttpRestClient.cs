/*
 * Sends a GET to serverUrl plus resource through one shared HttpClient and reads the JSON body as
 * a List<T>. A positive timeout in milliseconds cancels the request after that time, while zero or
 * less means no timeout. A success status is deserialized with DataContractJsonSerializer. Any
 * other status reads the body as text and throws HttpRespException carrying the status code and
 * that text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Runtime.Serialization.Json;
using System.Threading;
using System.Threading.Tasks;
using Welvidor.RevitCommonUtils.Trace;

namespace Welvidor.BelviLix.Common.Utility.Services
{
    public class AsyncHttpRestClient<T>
    {
        /// <summary>
        /// One HttpClient is shared by every call of this closed generic type, since a static field
        /// exists once per T.
        /// </summary>
        private static readonly HttpClient Client = new HttpClient();

        public static async Task<List<T>> ExecuteRequestAsync(string serverUrl, string resource, int timeout)
        {
            MTraceFunc traceFunc = new MTraceFunc(MethodInfo.GetCurrentMethod());
            using (traceFunc)
            {
                // The two parts are joined by plain concatenation, so any slash between them must
                // already be in one of them.
                string url = serverUrl + resource;

                // Create a timeout Token
                CancellationToken cancelToken = CancellationToken.None;
                // The timeout is in milliseconds, as CancelAfter(int) takes it; for example, 5000
                // cancels the pending request after five seconds.
                if (timeout > 0)
                {
                    CancellationTokenSource tokenSourceTimeout = new CancellationTokenSource();
                    tokenSourceTimeout.CancelAfter(timeout);
                    cancelToken = tokenSourceTimeout.Token;
                }

                // Create HTTP transport objects
                using (HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, url))
                {
                    // ResponseHeadersRead returns once the headers arrive, so the body is read
                    // later from the stream while the response is still undisposed.
                    using (HttpResponseMessage response = await Client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, cancelToken))
                    {
                        // Check Response
                        if (response != null)
                        {
                            var stream = await response.Content.ReadAsStreamAsync();
                            MTrace.WriteLine(MTrace.Note, string.Format("ExecuteRequestAsync/Response status code: {0}", response.StatusCode));
                            // Reading happens inside the using block, because the stream belongs
                            // to the response content that is disposed with it.
                            if (response.IsSuccessStatusCode)
                            {
                                return DeserializeJsonFromStream<List<T>>(stream);
                            }
                            else
                            {
                                MTrace.WriteLine(MTrace.Note, "ExecuteRequestAsync/ Request failed");

                                var errorString = await StreamToStringAsync(stream);
                                throw new HttpRespException
                                {
                                    StatusCode = (int)response.StatusCode,
                                    Content = errorString,
                                };
                            }
                        }
                        else
                        {
                            MTrace.WriteLine(MTrace.Note, "HandleMessage/Invalid response");
                            throw new HttpRespException
                            {
                                StatusCode = 0,
                                Content = null,
                            };
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns default(T2) for a null or unreadable stream, and also when the parsed object is
        /// not a T2.
        /// </summary>
        private static T2 DeserializeJsonFromStream<T2>(Stream stream)
        {
            if (stream == null || stream.CanRead == false)
            {
                return default(T2);
            }

            T2 result = default(T2);
            var jsonDeserializer = new DataContractJsonSerializer(typeof(T2));
            object jsonObj = jsonDeserializer.ReadObject(stream);
            if (jsonObj is T2)
            {
                result = (T2)jsonObj;
            }

            return result;
        }

        private static async Task<string> StreamToStringAsync(Stream stream)
        {
            string content = null;
            if (stream != null)
            {
                // Disposing the reader also closes the response stream it wraps.
                using (var sr = new StreamReader(stream))
                {
                    content = await sr.ReadToEndAsync();
                }
            }

            return content;
        }
    }
}
