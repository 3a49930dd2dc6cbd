#region Using Directives

using JaldeMex.SRP.Integration.SPIM.Models;

#endregion Using Directives

namespace JaldeMex.SRP.Integration.SPIM.Contracts
{
    /// <summary>
    /// Operations against the online project store; most report success as a bool rather than
    /// throwing, so callers must check every result.
    /// </summary>
    public interface ISPIMService
    {
        /// <summary>
        /// Create a project
        /// </summary>
        /// <param name="project">An instance of the <see cref="Project"/> to create</param>
        /// <returns>Project id on successful operation</returns>
        string CreateProject(Project project);

        /// <summary>
        /// Retrieve all user projects from SPIM. Default value for PageSize and PageNumber is 10 and 1 respectively.
        /// </summary>
        /// <returns>User Projects (if available)</returns>
        SPIMObjects GetUserProjects();

        /// <summary>
        /// Retrieve all user projects from SPIM based on the token type and token valued passed.
        /// If token type is NONE, then all projects won't be retrieved based on any filter.
        /// </summary>
        /// <param name="tokenId">Token id</param>
        /// <returns>User Projects (if available)</returns>
        SPIMObjects GetUserProjects(string tokenId);

        /// <summary>
        /// Delete a SPIM Project by specifying its id
        /// </summary>
        /// <param name="projectId">Project id</param>
        /// <returns>True if delete operation is successful; otherwise False.</returns>
        bool DeleteProject(string projectId);

        /// <summary>
        /// Retrieve contents of a project folder (files and folders). Default value for PageSize and PageNumber is 10 and 1 respectively.
        /// </summary>
        /// <param name="spimFolderId">Project id</param>
        /// <returns>Project Contents (if available)</returns>
        SPIMObjects GetFiles(string spimFolderId);

        /// <summary>
        /// Upload multiple files to the specified folder
        /// </summary>
        /// <param name="spimFolderId">Project SPIM Folder Id</param>
        /// <param name="filePath">Contains path of each file to be uploaded</param>
        /// <returns>True if upload file operation is successful; otherwise False.</returns>
        bool UploadFiles(string spimFolderId, string[] filePath);

        /// <summary>
        /// Download multiple files at the specified folder
        /// </summary>
        /// <param name="fileId">Contains Id of each file to be downloaded</param>
        /// <param name="downloadToFolder">Directory path where file would download to</param>
        /// <returns>True if each file is downloaded successfully; otherwise False.</returns>
        bool DownloadFiles(string[] fileId, string downloadToFolder);

        /// <summary>
        /// Delete multiple files permanently
        /// </summary>
        /// <param name="fileId">Contains Id of each file to be deleted</param>
        /// <returns>True if each file is deleted successfully; otherwise False.</returns>
        bool DeleteFiles(string[] fileId);

        /// <summary>
        /// Upload File to the specified folder
        /// </summary>
        /// <param name="spimFolderId">Project SPIM Folder Id</param>
        /// <param name="filePath">Path of file to be uploaded, e.g. "C:\Test\test1.png"</param>
        /// <returns>True if upload file operation is successful; otherwise False.</returns>
        bool UploadFile(string spimFolderId, string filePath);

        /// <summary>
        /// Upload File to the specified folder with filename
        /// </summary>
        /// <param name="spimFolderId">Folder Id to which File is to be uploaded</param>
        /// <param name="filePath">Path of file to be uploaded, e.g. "C:\Test\test1.png"</param>
        /// <param name="saveAsFileName">Name (file name followed by extension) in which the file should be uploaded, e.g. "myname.png"</param>
        /// <returns>True if upload file operation is successful; otherwise False.</returns>
        bool UploadFile(string spimFolderId, string filePath, string saveAsFileName);

        /// <summary>
        /// Download folder to the specified directory
        /// </summary>
        /// <param name="folderId">Id of folder to be downloaded</param>
        /// <param name="downloadToFolder">Directory path where folder would download to</param>
        /// <param name="recursive">Whether to download the whole folder and sub-folder recursively</param>
        /// <returns>True if download from is successful; otherwise False.</returns>
        bool DownloadFolder(string folderId, string downloadToFolder, bool recursive);

        /// <summary>
        /// Download a file to local disk
        /// </summary>
        /// <param name="fileId">File Id</param>
        /// <param name="fileName">Name to which file should be saved</param>
        /// <param name="downloadToFolder">Directory to which file should be downloaded e.g. "C:\Test\Downloads"</param>
        /// <returns>True if download file operation is successful; otherwise False.</returns>
        bool DownloadFile(string fileId, string fileName, string downloadToFolder);

        /// <summary>
        /// Delete Folder
        /// </summary>
        /// <param name="folderId">Folder Id</param>
        /// <returns>True if folder deleted successfully; otherwise False</returns>
        bool DeleteFolder(string folderId);

        /// <summary>
        /// Delete File
        /// </summary>
        /// <param name="fileId">File Id</param>
        /// <returns>True if file is deleted successfully; otherwise False</returns>
        bool DeleteFile(string fileId);

        /// <summary>
        /// Share Folder
        /// </summary>
        /// <param name="folderId">Folder Id</param>
        /// <param name="accessContol">Access control object consisting of user details and role</param>
        /// <returns>True if folder is shared successfully; otherwise False</returns>
        bool ShareFolder(string folderId, ShareObjectAcl accessContol);

        /// <summary>
        /// Share File
        /// </summary>
        /// <param name="fileIdId">File Id</param>
        /// <param name="accessContol">Access control object consisting of user details and role</param>
        /// <returns>True if file is shared successfully; otherwise False</returns>
        bool ShareFile(string fileIdId, ShareObjectAcl accessContol);
    }
}
