// Stand-in for the cloud account (sign-in) service that the account client (018) calls; the real service can't
// be had here. It serves the three calls the client makes, on a local HttpListener prefix: the password-grant
// token endpoint, the user's access items and the project member rights. Users come from a JSON file; an unknown
// user or a wrong password is refused with 400, a request without a token this server issued with 401.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AccountService
{
    public class AccountServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly List<AccountUser> users;
        private readonly string clientCredentials;
        private readonly Dictionary<string, AccountUser> tokens = new Dictionary<string, AccountUser>();

        /// <summary>prefix: e.g. "http://127.0.0.1:35508/"; usersFile: { "clientCredentials": ..., "users": [...] }.</summary>
        public AccountServer(string prefix, string usersFile)
        {
            var data = JObject.Parse(File.ReadAllText(usersFile));
            clientCredentials = (string)data["clientCredentials"];
            users = data["users"].ToObject<List<AccountUser>>();
            listener.Prefixes.Add(prefix);
        }

        public void Start()
        {
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Dispose() => listener.Close();

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                try { Answer(context); }
                catch (Exception e) { Reply(context, 500, JsonConvert.SerializeObject(new { error = e.Message })); }
            }
        }

        private void Answer(HttpListenerContext context)
        {
            var path = context.Request.Url.AbsolutePath.TrimEnd('/');
            if (context.Request.HttpMethod == "POST" && path.EndsWith("/connect/token"))
            {
                Token(context);
                return;
            }
            var user = UserOfToken(context.Request.Headers["Authorization"]);
            if (user == null)
            {
                Reply(context, 401, "");
                return;
            }
            var segments = path.Split('/');
            if (path.EndsWith("/api/accessitems"))
                Reply(context, 200, JsonConvert.SerializeObject(new { UserIdentifier = user.Id, AccessItems = user.AccessItems }));
            else if (segments.Length >= 5 && segments[segments.Length - 1] == "rights" && segments[segments.Length - 3] == "projectmember")
                Rights(context, user, segments[segments.Length - 2]);
            else
                Reply(context, 404, "");
        }

        private void Token(HttpListenerContext context)
        {
            if (context.Request.Headers["Authorization"] != "Basic " + clientCredentials)
            {
                Reply(context, 401, JsonConvert.SerializeObject(new { error = "invalid_client" }));
                return;
            }
            string body;
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                body = reader.ReadToEnd();
            var form = HttpUtility.ParseQueryString(body);
            var user = users.FirstOrDefault(u => u.Username == form["username"] && u.Password == form["password"]);
            if (form["grant_type"] != "password" || user == null)
            {
                Reply(context, 400, JsonConvert.SerializeObject(new { error = "invalid_grant" }));
                return;
            }
            var token = Base64Url("{\"alg\":\"none\"}") + "." +
                Base64Url(JsonConvert.SerializeObject(new { user.Id, user.Username, user.BraletorEnterpriseId })) + "." +
                Base64Url(Guid.NewGuid().ToString());
            lock (tokens)
                tokens[token] = user;
            Reply(context, 200, JsonConvert.SerializeObject(new { access_token = token, token_type = "Bearer", expires_in = 3600 }));
        }

        private void Rights(HttpListenerContext context, AccountUser user, string enterpriseId)
        {
            if (enterpriseId != user.BraletorEnterpriseId)
            {
                Reply(context, 403, "");
                return;
            }
            Reply(context, 200, JsonConvert.SerializeObject(new { Message = "success", Code = 0, Data = user.RightsGroups }));
        }

        private AccountUser UserOfToken(string authorization)
        {
            if (authorization == null || !authorization.StartsWith("Bearer "))
                return null;
            lock (tokens)
                return tokens.TryGetValue(authorization.Substring("Bearer ".Length), out var user) ? user : null;
        }

        private static string Base64Url(string text) =>
            Convert.ToBase64String(Encoding.UTF8.GetBytes(text)).TrimEnd('=').Replace('+', '-').Replace('/', '_');

        private static void Reply(HttpListenerContext context, int status, string json)
        {
            var bytes = Encoding.UTF8.GetBytes(json);
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }
}
