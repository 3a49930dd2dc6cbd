// Stand-in for the sign-in and storage servers: one HTTP request and its answer.
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CloudServices
{
    /// <summary>
    /// Reads the request of a listener context and writes its answer.
    /// </summary>
    public class Exchange
    {
        private readonly HttpListenerContext context;
        private string body;

        public Exchange(HttpListenerContext context)
        {
            this.context = context;
            string path = context.Request.Url.AbsolutePath.TrimEnd('/');
            Segments = path.Trim('/').Split('/');
        }

        public HttpListenerRequest Request
        {
            get { return context.Request; }
        }

        public string Method
        {
            get { return context.Request.HttpMethod; }
        }

        /// <summary>
        /// The parts of the path, without the slashes.
        /// </summary>
        public string[] Segments { get; private set; }

        public string Body
        {
            get
            {
                if (body == null)
                {
                    using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                    {
                        body = reader.ReadToEnd();
                    }
                }
                return body;
            }
        }

        public NameValueCollection Form
        {
            get { return HttpUtility.ParseQueryString(Body); }
        }

        public JObject Json
        {
            get { return string.IsNullOrEmpty(Body) ? new JObject() : JObject.Parse(Body); }
        }

        /// <summary>
        /// The caller's access token: the Authentication header where a gateway token fills
        /// Authorization, else Authorization, without a "Bearer " prefix.
        /// </summary>
        public string AccessToken
        {
            get
            {
                string token = context.Request.Headers["Authentication"] ?? context.Request.Headers["Authorization"];
                if (token != null && token.StartsWith("Bearer ")) token = token.Substring(7);
                return token;
            }
        }

        public void Send(HttpStatusCode status, object json)
        {
            Send(status, JsonConvert.SerializeObject(json), "application/json");
        }

        public void Send(HttpStatusCode status, string text, string contentType)
        {
            Send(status, Encoding.UTF8.GetBytes(text), contentType + "; charset=utf-8");
        }

        public void Send(HttpStatusCode status, byte[] content, string contentType)
        {
            context.Response.StatusCode = (int)status;
            context.Response.ContentType = contentType;
            context.Response.ContentLength64 = content.Length;
            context.Response.OutputStream.Write(content, 0, content.Length);
            context.Response.Close();
        }

        public void Redirect(string location, string cookie)
        {
            if (cookie != null) context.Response.AppendHeader("Set-Cookie", cookie);
            context.Response.StatusCode = (int)HttpStatusCode.Redirect;
            context.Response.RedirectLocation = location;
            context.Response.ContentLength64 = 0;
            context.Response.Close();
        }
    }
}
