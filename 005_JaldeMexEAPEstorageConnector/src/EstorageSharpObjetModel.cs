/*
 * Wraps a REST service reached through RestSharp. Authenticate posts credentials to the identity
 * URL and stores the returned access token in imsToken. Every later project and file call sends
 * that token unchanged as its Authorization header to the orchestrator base URL. Most calls go
 * through the shared generic Execute, which builds a fresh client per call and wraps transport
 * errors in an ApplicationException. Uploads carry file content as base64 inside SpimFile, while
 * GetFileDataFromProject returns raw bytes in a RawSpimFile stream.
 */
using RestSharp;
using System;
using System.IO;

namespace JaldeMex.EAP.EstorageConnector
{
    public class EstorageConnector
    {
        public string _plmOrchestratorURL { get; set; }
        public string _imsUrl { get; set; }

        /// <summary>
        /// Sends grant_type as a query string parameter and the username and password as POST
        /// parameters, then stores the response's access_token in imsToken and returns it.
        /// </summary>
        public string Authenticate(string login, string password)
        {
            RestRequest request = new RestRequest();
            request.RequestFormat = DataFormat.Json;
            request.Method = Method.POST;
            request.AddHeader("Content-Type", "application/x-www-form-urlencoded");
            request.AddQueryParameter("grant_type", "password");
            request.AddParameter("username", login);
            request.AddParameter("password", password);

            imsToken = this.Execute<IMSAuthentication>(request, _imsUrl).access_token;

            return imsToken;
        }

        /// <summary>
        /// Empty until Authenticate or the token constructor sets it, so requests made earlier
        /// carry an empty Authorization header.
        /// </summary>
        public string imsToken = "";

        public EstorageConnector(string plmOrchestratorURL, string imsUrl)
        {
            this._plmOrchestratorURL = plmOrchestratorURL;
            this._imsUrl = imsUrl;

        }

        /// <summary>
        /// Sets only the token and leaves both base URLs unset, so they must be assigned through
        /// the properties before any request builds a Uri from them.
        /// </summary>
        public EstorageConnector(string token)
        {
            this.imsToken = token;
        }

        public System.Collections.Generic.List<Project> GetProjectsForUser()
        {
            RestRequest request = new RestRequest();
            request.Resource = "projects";
            // RootElement tells RestSharp's deserializer which element of the response to read
            // into the list.
            request.RootElement = "Project";
            request.AddHeader("Authorization", imsToken);
            return this.Execute<System.Collections.Generic.List<Project>>(request, _plmOrchestratorURL);
        }

        public SpimFile AddFileToProject(SpimFile file, string projectId)
        {
            RestRequest request = new RestRequest(Method.POST);
            request.AddHeader("Authorization", imsToken);
            // {projectId} is filled from the UrlSegment parameter added below, so projectId "42"
            // gives projects/42/encodedfile.
            request.Resource = "projects/{projectId}/encodedfile";
            request.RootElement = "configurationFile";
            request.RequestFormat = DataFormat.Json;


            request.AddParameter("projectId", projectId, ParameterType.UrlSegment);

            // The SpimFile is serialized into the JSON body, so encodedData must already hold
            // base64 text, for example from ReadToBase64String.
            request.AddBody(file);


            return this.Execute<SpimFile>(request, _plmOrchestratorURL);


        }

        public void SaveFileToProject(SpimFile file, string fileId)
        {
            RestRequest request = new RestRequest(Method.PUT);
            request.AddHeader("Authorization", imsToken);
            request.Resource = "files/{fileId}/encodedfile";
            request.RootElement = "configurationFile";
            request.RequestFormat = DataFormat.Json;


            request.AddParameter("fileId", fileId, ParameterType.UrlSegment);

            request.AddBody(file);


            // The deserialized reply is discarded, so the caller only learns of a failure through
            // the exception Execute throws.
            this.Execute<SpimFile>(request, _plmOrchestratorURL);

           
        }

        public RawSpimFile GetFileDataFromProject(string fileId)
        {
            RestRequest request = new RestRequest(Method.GET);
            
            request.RequestFormat = DataFormat.Json;
            
            request.AddHeader("Authorization", imsToken);
            request.Resource = "files/{fileId}/content";
            request.AddParameter("fileId", fileId, ParameterType.UrlSegment);

            // Uses its own client instead of Execute so the response body is kept as raw bytes
            // rather than deserialized.
            var client = new RestClient();
            client.BaseUrl = new Uri(_plmOrchestratorURL);

            MemoryStream fileDataStream = new MemoryStream(client.Execute(request).RawBytes);
            // Rewinds the stream so callers read from the first byte.
            fileDataStream.Position = 0;
            return new RawSpimFile(){fileData = fileDataStream};
        }

        public System.Collections.Generic.List<SpimFile> GetFileListFromProject(string projectID)
        {
            RestRequest request = new RestRequest();
          
            request.AddHeader("Authorization", imsToken);
            request.Resource = "projects/{projectId}";
            // Reads the list from the response's files element rather than from its root.
            request.RootElement = "files";
            request.AddParameter("projectId", projectID, ParameterType.UrlSegment);

            return this.Execute<System.Collections.Generic.List<SpimFile>>(request, _plmOrchestratorURL);
        }

        public Project CreateProject(Project project) {
            RestRequest request = new RestRequest(Method.POST);
            request.Resource = "projects";
            request.RequestFormat = DataFormat.Json;
            request.AddHeader("Authorization", imsToken);
            request.AddBody(project);
            request.RootElement = "project";

            return this.Execute<Project>(request, _plmOrchestratorURL);
        }


        public void DeleteProject(string projectID) { 
            
            RestRequest request = new RestRequest(Method.DELETE);
          
            request.AddHeader("Authorization", imsToken);
            request.Resource = "projects/{projectId}";
            request.RootElement = "project";
            request.AddParameter("projectId", projectID , ParameterType.UrlSegment);

            this.Execute<Project>(request, _plmOrchestratorURL);

        }

        /// <summary>
        /// Builds a new client for each call with the given base URL. If the response carries an
        /// ErrorException, such as a transport or deserialization failure, it is rethrown wrapped
        /// in an ApplicationException; otherwise response.Data is returned as deserialized.
        /// </summary>
        public T Execute<T>(RestRequest request, string baseUrl) where T : new()
        {
            var client = new RestClient();
            client.BaseUrl = new Uri(baseUrl);
            var response = client.Execute<T>(request);

            if (response.ErrorException != null)
            {
                throw new ApplicationException("Error retrieving response.  Check inner details for more info.",
                    response.ErrorException);
            }
            return response.Data;
        }
    }

    public class IMSAuthentication
    {
        public string access_token { get; set; }

    }

    public class Project {
        public string id { get; set; }
        public string ownerId { get; set; }
        public string title { get; set; }
        public string description { get; set; }
    }

    public class SpimFile
    {
        public string fileName { get; set; }
        public string mimeType { get; set; }
        public string encodedData { get; set; }
        public string description { get; set; }
        public string id { get; set; }

        /// <summary>
        /// Copies the input in 16 KB chunks from its current position until Read returns 0, then
        /// encodes the collected bytes; the input is not disposed, and an empty stream gives an
        /// empty string.
        /// </summary>
        public static string ReadToBase64String(Stream input)
        {
            byte[] buffer = new byte[16 * 1024];
            using (MemoryStream stream = new MemoryStream())
            {
                int count;
                while ((count = input.Read(buffer, 0, buffer.Length)) > 0)
                {
                    stream.Write(buffer, 0, count);
                }

                return Convert.ToBase64String(stream.ToArray());
            }
        }

        /// <summary>
        /// Inverse of ReadToBase64String; Convert.FromBase64String throws FormatException on text
        /// that is not valid base64.
        /// </summary>
        public static Stream ConvertFromBase64String(string input)
        {
            return new MemoryStream(Convert.FromBase64String(input));
        }

    }

    /// <summary>
    /// Holds downloaded file content, which GetFileDataFromProject fills as a memory stream
    /// positioned at 0.
    /// </summary>
    public class RawSpimFile
    {
        public Stream fileData { get; set; }
        public string inputStream { get; set; }

        public static string ReadToBase64String(Stream input)
        {
            byte[] buffer = new byte[16 * 1024];
            using (MemoryStream stream = new MemoryStream())
            {
                int count;
                while ((count = input.Read(buffer, 0, buffer.Length)) > 0)
                {
                    stream.Write(buffer, 0, count);
                }

                return Convert.ToBase64String(stream.ToArray());
            }
        }

        public static Stream ConvertFromBase64String(string input)
        {
            return new MemoryStream(Convert.FromBase64String(input));
        }
    }
}
