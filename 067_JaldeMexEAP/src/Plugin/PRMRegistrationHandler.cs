/*
 * Builds the OAuth addresses used to sign in, sign out and fetch the user profile, and records the
 * signed-in user in the registration file. The constructor fixes the application identifier from
 * the GMRCode setting and reads the base URL once from the syndication XML, choosing the
 * production or preproduction host. The URL properties then join that base with fixed path
 * templates on each read. StoreRegistration writes the profile fields returned by the user
 * endpoint through PRMRegistrationStorageAccess, and the static checks report network and Internet
 * availability.
 */
#region using Directives

using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Web;
using System.Xml;
using JaldeMex.EAP.Plugin.Helpers;
using JaldeMex.EAP.Plugin.Resources;
using JaldeMex.SRP.Integration.Core;
using IPGlobalProperties = System.Net.NetworkInformation.IPGlobalProperties;
using Properties = JaldeMex.EAP.Plugin.Properties;
using PathFinder = JaldeMex.EAP.Common.PathFinder;
#endregion using Directives


namespace JaldeMex.EAP.Plugin
{
    /// <summary>
    /// class PRMRegistrationHandler
    /// </summary>
    public class PRMRegistrationHandler
    {
        # region Attributes

        /// <summary>
        /// The application identifier
        /// </summary>
        readonly string _applicationId;
        /// <summary>
        /// Read once by the constructor and always ending with "/" unless loading failed; in that
        /// case it is empty, and the built addresses are only the relative templates.
        /// </summary>
        readonly string _baseUrl;

        /// <summary>
        /// Set inside GetOAuthUriBase, so these stay null when that method fails before reaching
        /// its assignments.
        /// </summary>
        string _connectUrl;
        string _disConnectUrl;
        string _validateUrl;

        #endregion Attributes


        /// <summary>
        /// Initializes a new instance of the <see cref="PRMRegistrationHandler"/> class.
        /// </summary>
        public PRMRegistrationHandler()
        {
            // The same value is passed as applicationId to PRMRegistrationStorageAccess, where it
            // selects the registration directory.
            _applicationId = Message;
            _baseUrl = GetOAuthUriBase();
        }

        /// <summary>
        /// Gets the message.
        /// </summary>
        /// <value>
        /// The message.
        /// </value>
        public string Message
        {
            get
            {
                return Properties.Settings.Default.GMRCode;
            }
        }

        /// <summary>
        /// Gets the o auth connect URL.
        /// </summary>
        /// <value>
        /// The o auth connect URL.
        /// </value>
        public string OAuthConnectUrl
        {
            get
            {
                return PrepareConnectUrl();
            }
        }

        /// <summary>
        /// Gets the o auth dis connect URL.
        /// </summary>
        /// <value>
        /// The o auth dis connect URL.
        /// </value>
        public string OAuthDisConnectUrl
        {
            get
            {
                return PrepareDisconnectUrl();
            }
            
        }

        /// <summary>
        /// Gets the o auth user URL.
        /// </summary>
        /// <value>
        /// The o auth user URL.
        /// </value>
        public string OAuthUserUrl
        {
            get
            {
                return PrepareUserUrl();
            }            
        }

        private string PrepareUserUrl()
        {
            // Joins the base and "api/v1/user" without further encoding; ValidateUser in
            // PrmRegistrationManager calls this endpoint with the token.
            string prepareToken = string.Format("{0}{1}", _baseUrl, _validateUrl);
            return prepareToken;
        }

        /// <summary>
        /// Prepares the dis in connect URL.
        /// </summary>
        /// <returns></returns>
        private string PrepareDisconnectUrl()
        {
            // The {0} placeholder of the disconnect template is left in the returned string
            // unfilled.
            string disConnectUrl = string.Format("{0}{1}", _baseUrl, _disConnectUrl);
            return disConnectUrl;
        }

        /// <summary>
        /// Prepares the connect URL.
        /// </summary>
        /// <returns></returns>
        private string PrepareConnectUrl()
        {
            // Fills {0} with the encoded redirect URL, {1} with the encoded client id and {2} with
            // the encoded GMRCode as the state value, then prefixes the base. With base B/ the
            // result reads B/oauth/?redirect=R&client_id=C&state=S, where R, C and S are
            // URL-encoded.
            string content = string.Format(_connectUrl,
                                            HttpUtility.UrlEncode(CompositeApplicationResource.Redirect_url),
                                            HttpUtility.UrlEncode(Properties.Settings.Default.ClientId),
                                            HttpUtility.UrlEncode(Message));

            content = string.Format("{0}{1}", _baseUrl, content);
            return content;
        }

        private string GetOAuthUriBase()
        {
            try
            {
                XmlDocument document = new XmlDocument();
                document.Load(PathFinder.Instance.SyndicationFilePath);
                XmlNode baseNode;

                // Login Base url is different for Preprod and Prod
                DeploymentEnvironment deploymentEnvironment = LazySingleton<EAPSettings>.Instance.IntegrationEnvironment;

                // Picks the Url element under Datas/PRMHost whose Server attribute is Prod in
                // production and PreProd otherwise; if no element matches, baseNode is null and
                // reading InnerText below throws, so the catch returns an empty base.
                if(deploymentEnvironment == DeploymentEnvironment.Production)
                {
                    baseNode = document.SelectSingleNode("Datas/PRMHost/Url[@Server='Prod']");
                }
                else
                {
                    baseNode = document.SelectSingleNode("Datas/PRMHost/Url[@Server='PreProd']");
                }

                // On-Premise Login Data override if any
                XmlNodeList oAuthNodes = document.SelectNodes("Datas/WebSDK");

                // Each WebSDK node, and the code after the loop, assigns the same fixed templates,
                // so the final templates are identical whether or not such nodes exist.
                foreach (XmlNode authSdkNode in oAuthNodes)
                {
                    _connectUrl = "oauth/?redirect={0}&client_id={1}&state={2}";
                    _disConnectUrl = "oauth/disconnect?redirect={0}";
                    _validateUrl = "api/v1/user";
                }

                _connectUrl = "oauth/?redirect={0}&client_id={1}&state={2}";
                _disConnectUrl = "oauth/disconnect?redirect={0}";
                _validateUrl = "api/v1/user";

                string baseUrl = baseNode.InnerText;

                // Appending the slash lets the templates, which have no leading slash, be joined
                // by plain concatenation.
                if (!baseUrl.EndsWith("/")) baseUrl += "/";
                return baseUrl;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Checks if user is registered
        /// </summary>
        /// <returns></returns>
        public bool IsUserRegistered()
        {
            return ValidRegistrationFileExists();
        }

        /// <summary>
        /// Valids the registration file exists.
        /// </summary>
        /// <returns></returns>
        bool ValidRegistrationFileExists()
        {
            return PRMRegistrationStorageAccess.RegistrationFileExists(_applicationId);
        }

        /// <summary>
        /// Stores the registration.
        /// </summary>
        /// <param name="xmlUserData">The XML user data.</param>
        /// <returns></returns>
        public string StoreRegistration(string xmlUserData)
        {
            XmlDocument document = new XmlDocument();
            // With no resolver, external entities and DTDs referenced by the response are not
            // fetched while parsing.
            document.XmlResolver = null;
            document.LoadXml(xmlUserData);

            // Each WriteValue call opens, updates and rewrites the file separately; the creation
            // date uses the current culture's default date format.
            PRMRegistrationStorageAccess.WriteValue(_applicationId, "creationDate", DateTime.Now.ToString());
            // The response must contain a root element with email, id, firstName and lastName
            // children. If one is absent, SelectSingleNode returns null and the InnerText access
            // throws NullReferenceException, leaving the earlier fields already written.
            PRMRegistrationStorageAccess.WriteValue(_applicationId, "email", document.SelectSingleNode("schneiderUser").SelectSingleNode("email").InnerText);
            PRMRegistrationStorageAccess.WriteValue(_applicationId, "id", document.SelectSingleNode("schneiderUser").SelectSingleNode("id").InnerText);
            PRMRegistrationStorageAccess.WriteValue(_applicationId, "firstName", document.SelectSingleNode("schneiderUser").SelectSingleNode("firstName").InnerText);
            PRMRegistrationStorageAccess.WriteValue(_applicationId, "lastName", document.SelectSingleNode("schneiderUser").SelectSingleNode("lastName").InnerText);

            return document.SelectSingleNode("schneiderUser").SelectSingleNode("firstName").InnerText;
        }

        [DllImport("wininet.dll")]
        private static extern bool InternetGetConnectedState(out int description, int reservedValue);

        /// <summary>
        ///  This method validate the network/Internet connectivity 
        /// </summary>
        /// <returns></returns>
        public static bool IsInternetAvailable()
        {
            // InternetGetConnectedState returns true when the system reports a connection; the
            // connection flags written to description are not used.
            int description;

            //InternetGetConnectedState function return non zero value if we have valid internet connection else return zero.
            return InternetGetConnectedState(out description, 0);
        }

        private static bool IsAvailableNetworkActive()
        {
            if (!NetworkInterface.GetIsNetworkAvailable())
            {
                return false;
            }

            NetworkInterface[] interfaces = NetworkInterface.GetAllNetworkInterfaces();

            // True only when some interface that is up, and is neither tunnel nor loopback, has
            // both sent and received IPv4 bytes; the first check skips enumeration when no network
            // is available at all.
            return (from face in interfaces
                    where face.OperationalStatus == OperationalStatus.Up
                    where (face.NetworkInterfaceType != NetworkInterfaceType.Tunnel) && (face.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                    select face.GetIPv4Statistics()).Any(statistics => (statistics.BytesReceived > 0) && (statistics.BytesSent > 0));
        }
    }
}
