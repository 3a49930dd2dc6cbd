/*
 * Declares the project operations a service offers: listing and creating projects, adding a file
 * and fetching one.
 */
using System.Collections.Generic;


namespace JaldeMex.EAP.EstorageConnector
{
    public interface IProjectService
    {

        List<Project> GetProjectsForUser();

        void AddFileToProject(SpimFile file, string projectId);

        RawSpimFile GetFileFromProject(string fileId);


        Project CreateProject(Project project);


    }
}
