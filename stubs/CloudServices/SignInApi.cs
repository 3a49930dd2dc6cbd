// Stand-in for the sign-in service (authorization-code and password grants) and its login page.
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Text;
using System.Web;

namespace CloudServices
{
    /// <summary>
    /// GET /oauth/authorize remembers the client's redirect address and sends the browser to the
    /// login page; POST /oauth/login checks the user and redirects with ?code=...&amp;state=...;
    /// POST /oauth/api/{version}/token exchanges a code or a refresh token for tokens;
    /// GET /oauth/api/{version}/user names the token's user; POST /ims/token is the password grant.
    /// Unknown users and wrong passwords are refused.
    /// </summary>
    public class SignInApi
    {
        private const string LoginForm =
            "<html><body><form method=\"post\" action=\"/oauth/login\">{0}" +
            "<input name=\"username\"/><input name=\"password\" type=\"password\"/>" +
            "<input type=\"submit\" value=\"Sign in\"/></form></body></html>";

        private readonly CloudStore store;
        private readonly ConcurrentDictionary<string, string> pendingRedirects = new ConcurrentDictionary<string, string>();

        public SignInApi(CloudStore store)
        {
            this.store = store;
        }

        public void Serve(Exchange exchange)
        {
            string[] path = exchange.Segments;
            if (path[0] == "ims" && exchange.Method == "POST")
            {
                PasswordGrant(exchange);
            }
            else if (path.Length == 2 && path[1] == "authorize")
            {
                Authorize(exchange);
            }
            else if (path.Length == 2 && path[1] == "login")
            {
                Login(exchange);
            }
            else if (path.Length == 4 && path[3] == "token" && exchange.Method == "POST")
            {
                Token(exchange);
            }
            else if (path.Length == 4 && path[3] == "user")
            {
                User(exchange);
            }
            else
            {
                exchange.Send(HttpStatusCode.NotFound, new { error = "not_found" });
            }
        }

        private void Authorize(Exchange exchange)
        {
            var query = exchange.Request.QueryString;
            // Only the presence of client_id and redirect_uri is checked, not whether they belong
            // to a registered client, which an OAuth 2.0 authorization server checks.
            if (query["response_type"] != "code" || string.IsNullOrEmpty(query["redirect_uri"]) || string.IsNullOrEmpty(query["client_id"]))
            {
                exchange.Send(HttpStatusCode.BadRequest, new { error = "invalid_request" });
                return;
            }
            string key = Guid.NewGuid().ToString("N");
            pendingRedirects[key] = string.Format("{0}?code={{0}}&state={1}",
                query["redirect_uri"], HttpUtility.UrlEncode(query["state"] ?? ""));
            exchange.Redirect("/oauth/login", "authorize=" + key + "; Path=/oauth");
        }

        private void Login(Exchange exchange)
        {
            if (exchange.Method != "POST")
            {
                exchange.Send(HttpStatusCode.OK, string.Format(LoginForm, ""), "text/html");
                return;
            }
            Cookie cookie = exchange.Request.Cookies["authorize"];
            string redirect;
            if (cookie == null || !pendingRedirects.TryGetValue(cookie.Value, out redirect))
            {
                exchange.Send(HttpStatusCode.BadRequest, string.Format(LoginForm, "<p>Start the sign-in from the application.</p>"), "text/html");
                return;
            }
            var form = exchange.Form;
            if (!store.CheckPassword(form["username"], form["password"]))
            {
                exchange.Send(HttpStatusCode.Unauthorized, string.Format(LoginForm, "<p>Wrong user name or password.</p>"), "text/html");
                return;
            }
            pendingRedirects.TryRemove(cookie.Value, out redirect);
            exchange.Redirect(string.Format(redirect, store.IssueCode(form["username"])), null);
        }

        private void Token(Exchange exchange)
        {
            string authorization = exchange.Request.Headers["Authorization"];
            // Any value after "Basic " is accepted and the client id and secret it carries are not
            // verified, whereas an OAuth 2.0 token endpoint authenticates the client.
            if (authorization == null || !authorization.StartsWith("Basic "))
            {
                exchange.Send(HttpStatusCode.Unauthorized, new { error = "invalid_client" });
                return;
            }
            var form = exchange.Form;
            string userName = null;
            if (form["grant_type"] == "authorization_code")
            {
                userName = store.RedeemCode(form["code"]);
            }
            else if (form["grant_type"] == "refresh_token")
            {
                userName = store.RedeemRefreshToken(form["refresh_token"]);
            }
            SendTokens(exchange, userName);
        }

        private void PasswordGrant(Exchange exchange)
        {
            var form = exchange.Form;
            string userName = exchange.Request.QueryString["grant_type"] == "password" && store.CheckPassword(form["username"], form["password"])
                ? form["username"]
                : null;
            SendTokens(exchange, userName);
        }

        private void SendTokens(Exchange exchange, string userName)
        {
            if (userName == null)
            {
                exchange.Send(HttpStatusCode.BadRequest, new { error = "invalid_grant" });
                return;
            }
            string[] tokens = store.IssueTokens(userName);
            exchange.Send(HttpStatusCode.OK, new
            {
                access_token = tokens[0],
                refresh_token = tokens[1],
                expires_in = "3600",
                token_type = "Bearer"
            });
        }

        private void User(Exchange exchange)
        {
            string userName = store.UserOfAccessToken(exchange.AccessToken);
            if (userName == null)
            {
                exchange.Send(HttpStatusCode.Unauthorized, new { error = "invalid_token" });
                return;
            }
            exchange.Send(HttpStatusCode.OK, new { id = userName, email = userName + "@localhost", firstName = userName, lastName = "" });
        }
    }
}
