using System;
using System.IO;
using System.Net;
using System.Security;
using System.Text;
using JaldeMex.SRP.Integration.oAuth;
using JaldeMex.SRP.Integration.oAuth.Models;

namespace JaldeMexSRPIntegration.Tests
{
    /// <summary>
    /// The sign-in of the product with the user's part done over HTTP instead of in its WPF
    /// browser window (which cannot run here): open the authorize address the product builds,
    /// post the login form, and hand the redirect address back to the product. When the login
    /// is refused there is no redirect, as when the user closes the window.
    /// </summary>
    internal class BrowserSignIn : AuthorizeCodeGrantAuthentication
    {
        private readonly string userName;
        private readonly string password;

        public BrowserSignIn(ApplicationContext context, string userName, string password) : base(context)
        {
            this.userName = userName;
            this.password = password;
        }

        public override SecureString GetUserId()
        {
            var cookies = new CookieContainer();
            var open = (HttpWebRequest)WebRequest.Create(RequestUri());
            open.CookieContainer = cookies;
            Uri loginPage;
            using (var response = (HttpWebResponse)open.GetResponse())
            {
                loginPage = response.ResponseUri;
            }

            var login = (HttpWebRequest)WebRequest.Create(loginPage);
            login.Method = "POST";
            login.CookieContainer = cookies;
            login.AllowAutoRedirect = false;
            login.ContentType = "application/x-www-form-urlencoded";
            byte[] form = Encoding.UTF8.GetBytes("username=" + Uri.EscapeDataString(userName) + "&password=" + Uri.EscapeDataString(password));
            using (Stream body = login.GetRequestStream())
            {
                body.Write(form, 0, form.Length);
            }
            try
            {
                using (var response = (HttpWebResponse)login.GetResponse())
                {
                    return GetUserId(new Uri(response.Headers["Location"]));
                }
            }
            catch (WebException)
            {
                return null;
            }
        }
    }
}
