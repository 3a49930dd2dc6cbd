/*
 * Contract for browsing remote storage: log in, list or create projects, list a project's files,
 * read one file's contents, and check whether a session exists.
 */
using JaldeMex.EAP.Adapter.Models;
using System.Collections.Generic;
using System.IO;

namespace JaldeMex.EAP.Adapter.StorageAdapter
{
    public interface IStorageProjectExplorer
    {
        bool ELMLogin(string username, string password, string baseUrl, string imsUrl);

        List<ELMProject> GetProjectList();

        ELMProject CreateProject(ELMProject project);

        List<ELMProjectFile> GetProjectFileList(string projectId);

        Stream GetProjectFileData(string fileId);

        bool GetConnection();
    }
}
