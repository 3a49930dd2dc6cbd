/*
 * Implements the SPIM operations on top of BLMSpimService, passing the access token fetched from
 * the token manager with each request. Every implemented request follows the same path: send the
 * request, turn 401 Unauthorized into InvalidTokenException, and turn any other non-200 status
 * into a SPIMException built by BuildException. Otherwise the method deserializes the body or
 * returns true. SPIMProxy's retry interceptor reacts to InvalidTokenException, and because
 * GetToken is called inside each method, a retried call reads the token again after the refresh.
 */
using System;
using System.IO;
using System.Net;
using RestSharp;
using Newtonsoft.Json;
using JaldeMex.SRP.Integration.REST;
using JaldeMex.SRP.Integration.SPIM.Contracts;
using JaldeMex.SRP.Integration.SPIM.Models;
using JaldeMex.SRP.Integration.Core.Contracts;
using JaldeMex.SRP.Integration.Core;

namespace JaldeMex.SRP.Integration.SPIM
{
    class SPIMService : ISPIMService
    {
        private readonly BLMSpimService _blmSpimService;
        private readonly ITokenManager _tokenManager;

        public SPIMService(string baseUrl, ITokenManager tokenManager)
        {
            if (baseUrl == null) throw new ArgumentNullException(nameof(baseUrl));
            if (tokenManager == null) throw new ArgumentNullException(nameof(tokenManager));

            _blmSpimService = new BLMSpimService(baseUrl);
            _tokenManager = tokenManager;
        }

        /// <summary>
        /// The bearer token is handed only to BLMSpimService; this class never reads it. Null and
        /// empty values are not checked here.
        /// </summary>
        public SPIMService(string baseUrl, ITokenManager tokenManager, string bearerTtoken)
        {
            if (baseUrl == null) throw new ArgumentNullException(nameof(baseUrl));
            if (tokenManager == null) throw new ArgumentNullException(nameof(tokenManager));

            _blmSpimService = new BLMSpimService(baseUrl, bearerTtoken);
            _tokenManager = tokenManager;
        }

        public string CreateProject(Project project)
        {
            var response = _blmSpimService.CreateProject(project.Name, project.Client, project.StartDate, project.EndDate
                , project.Description, _tokenManager.GetToken().AccessToken);

            // The 401 check must come before the generic non-OK check. Otherwise an expired token
            // would surface as a SPIMException and would never trigger the retry.
            if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                throw new Contracts.InvalidTokenException();
            }

            if (response.StatusCode != HttpStatusCode.OK)
            {
                throw BuildException(response);
            }

            var spimResponse = JsonConvert.DeserializeObject<Response>(response.Content);

            // An empty body deserializes to null, and in that case null is returned instead of an
            // object id.
            return spimResponse?.ObjectId;
        }

        public bool DeleteFile(string fileId)
        {
            return DeleteEntity(fileId);
        }

        public bool DeleteFiles(string[] fileId)
        {
            // The token is refreshed once up front, then the ids are deleted one by one. A failure
            // stops the loop, leaving earlier ids deleted and later ones untouched. An empty array
            // still triggers the refresh and returns true. If a 401 triggers a proxy retry, the
            // whole method runs again from the first id.
            _tokenManager.RefreshToken();
            for (var index = 0; index < fileId.Length; index++)
            {
                var entity = fileId[index];
                DeleteEntity(entity);
            }
            return true;
        }

        public bool DeleteFolder(string folderId)
        {
            return DeleteEntity(folderId);
        }

        public bool DeleteProject(string projectId)
        {
            return DeleteEntity(projectId);
        }

        public bool DownloadFile(string fileId, string fileName, string downloadToFolder)
        {
            var outputPath = Path.Combine(downloadToFolder, fileName);
            // The existence check runs before the request, so nothing is downloaded when a file of
            // that name is already in the target folder.
            if(File.Exists(outputPath))
                throw new InvalidOperationException("File already exists");
            var response = _blmSpimService.DownloadFile(fileId, _tokenManager.GetToken().AccessToken);

            if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                throw new Contracts.InvalidTokenException();
            }
            if (response.StatusCode != HttpStatusCode.OK)
            {
                throw BuildException(response);
            }

            // A 200 status with a ResponseStatus other than Completed returns false without
            // writing a file.
            if (response.ResponseStatus == ResponseStatus.Completed)
            {
                var outputStreamBytes = response.RawBytes;
                // The whole body is held in RawBytes and written to the new file in a single call.
                var fs = new FileStream(outputPath, FileMode.Create, FileAccess.Write);
                fs.Write(outputStreamBytes, 0, outputStreamBytes.Length);
                fs.Close();
                return true;
            }
            return false;

        }

        public bool DownloadFiles(string[] fileId, string downloadToFolder)
        {
            throw new NotImplementedException();
        }

        public bool DownloadFolder(string folderId, string downloadToFolder, bool recursive)
        {
            throw new NotImplementedException();
        }

        public SPIMObjects GetFiles(string spimFolderId)
        {
            var response = _blmSpimService.GetFiles(spimFolderId, _tokenManager.GetToken().AccessToken);
            if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                throw new Contracts.InvalidTokenException();
            }

            if (response.StatusCode != HttpStatusCode.OK)
            {
                throw BuildException(response);
            }

            var spimObjects = JsonConvert.DeserializeObject<SPIMObjects>(response.Content);

            return spimObjects;
        }

        public SPIMObjects GetUserProjects()
        {
            // Delegates to the overload, passing the plain text of the current access token as its
            // argument.
            return GetUserProjects(_tokenManager.GetToken().AccessToken.UnWrap());
        }

        public SPIMObjects GetUserProjects(string userId)
        {
            // This request takes only the userId, converted to a SecureString; no separate access
            // token from the token manager is passed.
            var response = _blmSpimService.GetProjects(userId.ToSecureString());

            if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                throw new Contracts.InvalidTokenException();
            }

            if (response.StatusCode != HttpStatusCode.OK)
            {
                throw BuildException(response);
            }

            var spimObjects = JsonConvert.DeserializeObject<SPIMObjects>(response.Content);

            return spimObjects;
        }

        public bool ShareFile(string fileIdId, ShareObjectAcl accessContol)
        {
            throw new NotImplementedException();
        }

        public bool ShareFolder(string folderId, ShareObjectAcl accessContol)
        {
            throw new NotImplementedException();
        }

        public bool UploadFile(string spimFolderId, string filePath)
        {
            // The saved name is the last path component; for example, C:\data\report.pdf is stored
            // as report.pdf.
            var fileName = Path.GetFileName(filePath);
            return UploadFile(spimFolderId, filePath, fileName);
        }

        public bool UploadFile(string spimFolderId, string filePath, string saveAsFileName)
        {
            // The local file is checked before any request, so a missing file throws
            // FileNotFoundException without touching the network or the token manager.
            if (!File.Exists(filePath))
            {
                throw new FileNotFoundException();
            }

            var response = _blmSpimService.UploadFile(spimFolderId, filePath, saveAsFileName, _tokenManager.GetToken().AccessToken);

            if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                throw new Contracts.InvalidTokenException();
            }

            if (response.StatusCode != HttpStatusCode.OK)
            {
                throw BuildException(response);
            }

            return true;
        }

        public bool UploadFiles(string spimFolderId, string[] filePath)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Shared by DeleteFile, DeleteFolder, DeleteProject and DeleteFiles. Any 200 response
        /// counts as success, and the body is not read.
        /// </summary>
        private bool DeleteEntity(string entityId)
        {
            var response = _blmSpimService.Delete(entityId, _tokenManager.GetToken().AccessToken);

            if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                throw new Contracts.InvalidTokenException();
            }

            if (response.StatusCode != HttpStatusCode.OK)
            {
                throw BuildException(response);
            }

            return true;
        }

        /// <summary>
        /// When RestSharp recorded an error exception for the request, its message and the
        /// exception become the SPIMException's message and inner exception; otherwise neither is
        /// set. The status code and description are copied in both branches.
        /// </summary>
        private Exception BuildException(IRestResponse restResponse)
        {
            return restResponse.ErrorException == null
                ? new SPIMException
                {
                    StatusCode = restResponse.StatusCode,
                    StatusDescription = restResponse.StatusDescription
                }
                : new SPIMException(restResponse.ErrorMessage, restResponse.ErrorException)
                {
                    StatusCode = restResponse.StatusCode,
                    StatusDescription = restResponse.StatusDescription
                };
        }
    }

}
