/*
 * Wraps a REST service's item and document endpoints: creating and listing projects, listing a
 * directory's children, and uploading, downloading and deleting items. Each call builds a fresh
 * RestClient on the base URL, attaches credentials through AddToken and returns the raw response
 * without checking its status. The constructor chosen fixes how credentials are sent: with a
 * bearer token, every request carries both that token and the per-call token, in separate headers.
 */
using RestSharp;
using JaldeMex.SRP.Integration.Core;
using System;
using System.IO;
using System.Security;

namespace JaldeMex.SRP.Integration.REST
{
    public class BLMSpimService : RestService
    {
        /// <summary>
        /// The zzz specifier appends the local UTC offset in +hh:mm form, so every date sent
        /// carries its offset.
        /// </summary>
        private const string DATE_FORMAT = "yyyy-MM-ddTHH:mm:sszzz";
        private string _bearerToken;

        private bool _useBearerToken;

        public BLMSpimService(string baseUrl) : base(baseUrl)
        {
            _useBearerToken = false;
        }

        public BLMSpimService(string baseUrl, string bearerToken)
            : this(baseUrl)
        {
            // Prefixed once here so AddToken can send the value as is; for example a token abc
            // becomes "Bearer abc".
            _bearerToken = string.Format("{0}{1}", "Bearer ", bearerToken);
            _useBearerToken = true;
        }

        public IRestResponse CreateProject(string projectName, string clientName, DateTime startDate, DateTime? endDate, string description, SecureString token)
        {
            var client = new RestClient(BaseUrl);
            var request = new RestRequest("/spim/items", Method.POST);
            request.RequestFormat = DataFormat.Json;
            AddToken(request, token);

            // An absent end date is sent as null, and uniFormat is always "New" for projects
            // created here.
            request.AddBody(new
            {
                itemName = projectName,
                company = clientName,
                uniFormat = "New",
                description = description,
                startDate = startDate.ToString(DATE_FORMAT),
                endDate = endDate.HasValue ? endDate.Value.ToString(DATE_FORMAT) : null
            });

            return client.Execute(request);
        }

        public IRestResponse GetProjects(SecureString token)
        {
            var client = new RestClient(BaseUrl);
            var request = new RestRequest("/spim/items", Method.GET);

            AddToken(request, token);
            // Forces the response to be treated as JSON before deserialization, whatever content
            // type the server reported.
            request.OnBeforeDeserialization = (RestSharp.IRestResponse resp) =>
            {
                resp.ContentType = "application/json";
            };

            return client.Execute(request);
        }

        public IRestResponse GetFiles(string directoryId, SecureString token)
        {
            var client = new RestClient(BaseUrl);
            var request = new RestRequest("/spim/items/{itemID}/childItems", Method.GET);
            AddToken(request, token);
            request.RequestFormat = DataFormat.Json;
            // Fills the {itemID} placeholder in the resource path with the directory id.
            request.AddUrlSegment("itemID", directoryId);

            return client.Execute(request);
        }

        public IRestResponse UploadFile(string directoryId, string filePath, string saveAsFileName, SecureString token)
        {
            var fi = new FileInfo(filePath);
            // Integer division truncates to whole mebibytes: 26,214,399 bytes gives 24 and passes,
            // while 26,214,400 bytes gives 25 and is rejected, so uploads must be under 25 MiB.
            var fileSize = fi.Length / 1048576; //1MB = 1048576 Bytes
            var mimeType = MimeType.GetMIMEType(filePath);

            if (fileSize >= 25)
            {
                throw new InvalidOperationException("Max 25MB of upload allowed");
            }

            // The whole file is loaded into memory and sent as the content field of the JSON body.
            var fileBytes = File.ReadAllBytes(filePath);
            var client = new RestClient(BaseUrl);
            var request = new RestRequest("/spim-document/items/{itemID}/childItems", Method.POST);

            AddToken(request, token);
            request.RequestFormat = DataFormat.Json;
            request.AddUrlSegment("itemID", directoryId);
            request.AddBody(new
            {
                documentName = saveAsFileName,
                content = fileBytes,
                fileType = mimeType,
                description = "blm"
            });

            return client.Execute(request);
        }

        public IRestResponse DownloadFile(string fileId, SecureString token)
        {
            var client = new RestClient(BaseUrl);
            var request = new RestRequest("/spim-document/items/{itemID}/content", Method.GET);
            AddToken(request, token);
            request.AddUrlSegment("itemID", fileId);

            return client.Execute(request);
        }

        public IRestResponse Delete(string entityId, SecureString token)
        {
            var client = new RestClient(BaseUrl);
            var request = new RestRequest("/spim/items/{itemID}", Method.DELETE);
            AddToken(request, token);
            request.AddUrlSegment("itemID", entityId);

            return client.Execute(request);
        }

        /// <summary>
        /// In bearer mode the fixed bearer value goes in Authorization and the per-call token in
        /// Authentication; otherwise the per-call token alone goes in Authorization, with no prefix
        /// added.
        /// </summary>
        private void AddToken(IRestRequest request, SecureString token)
        {
            if (_useBearerToken)
            {
                request.AddHeader("Authorization", _bearerToken);
                request.AddHeader("Authentication", token.UnWrap());
            }
            else
            {
                request.AddHeader("Authorization", token.UnWrap());
            }
        }
    }
}
