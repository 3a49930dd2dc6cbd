/*
 * Wraps an ISPIMService so that every call passes through an ordered array of interceptors before
 * it reaches the real service. Each public method captures its arguments in a lambda that calls
 * the same method on the target, starts the chain at index zero and casts the boxed result back to
 * its declared return type. InvokeInterceptorAtIndex builds the chain recursively. An interceptor
 * that invokes its continuation more than once, as the retry interceptor does, therefore re-runs
 * everything after it, including the target call with the same arguments.
 */
using System;
using JaldeMex.SRP.Integration.SPIM.Contracts;
using JaldeMex.SRP.Integration.SPIM.Models;

namespace JaldeMex.SRP.Integration.SPIM.AOP
{
    class SPIMProxy : ISPIMService
    {
        private readonly ISPIMService _target;
        /// <summary>
        /// Order matters: index 0 runs outermost and sees the results and exceptions of every later
        /// interceptor and of the target.
        /// </summary>
        private readonly IMethodInterceptor[] interceptors;

        public SPIMProxy(ISPIMService target, IMethodInterceptor[] interceptor)
        {
            _target = target;
            interceptors = interceptor;
        }

        public string CreateProject(Project project)
        {
            // Exceptions from the target propagate unchanged out of this method unless an
            // interceptor handles them.
            return (string) InvokeInterceptorAtIndex(0, () => { return _target.CreateProject(project); });
        }

        public SPIMObjects GetUserProjects()
        {
            return (SPIMObjects)InvokeInterceptorAtIndex(0, () => { return _target.GetUserProjects(); });
        }

        public SPIMObjects GetUserProjects(string userId)
        {
            return (SPIMObjects)InvokeInterceptorAtIndex(0, () => { return _target.GetUserProjects(userId); });
        }

        public bool DeleteProject(string projectId)
        {
            // The boxed result is unboxed to bool. This succeeds only if the chain hands back the
            // target's bool, so an interceptor must pass the continuation's value through without
            // changing its type.
            return (bool) InvokeInterceptorAtIndex(0, () => { return _target.DeleteProject(projectId); });
        }

        public bool UploadFile(string spimFolderId, string filePath)
        {
            return (bool)InvokeInterceptorAtIndex(0, () => { return _target.UploadFile(spimFolderId, filePath); });
        }

        public bool UploadFile(string spimFolderId, string filePath, string saveAsFileName)
        {
            return (bool)InvokeInterceptorAtIndex(0, () => { return _target.UploadFile(spimFolderId, filePath, saveAsFileName); });
        }

        public bool UploadFiles(string spimFolderId, string[] filePath)
        {
            return (bool)InvokeInterceptorAtIndex(0, () => { return _target.UploadFiles(spimFolderId, filePath); });
        }

        public bool DownloadFolder(string folderId, string downloadToFolder, bool recursive)
        {
            return (bool)InvokeInterceptorAtIndex(0, () => { return _target.DownloadFolder(folderId, downloadToFolder, recursive); });
        }

        public bool DownloadFile(string fileId, string fileName, string downloadToFolder)
        {
            return (bool)InvokeInterceptorAtIndex(0, () => { return _target.DownloadFile(fileId, fileName, downloadToFolder); });
        }

        public bool DownloadFiles(string[] fileId, string downloadToFolder)
        {
            return (bool)InvokeInterceptorAtIndex(0, () => { return _target.DownloadFiles(fileId, downloadToFolder); });
        }

        public bool DeleteFolder(string folderId)
        {
            return (bool)InvokeInterceptorAtIndex(0, () => { return _target.DeleteFolder(folderId); });
        }

        public bool DeleteFile(string fileId)
        {
            return (bool)InvokeInterceptorAtIndex(0, () => { return _target.DeleteFile(fileId); });
        }

        public bool DeleteFiles(string[] fileId)
        {
            return (bool)InvokeInterceptorAtIndex(0, () => { return _target.DeleteFiles(fileId); });
        }

        public bool ShareFolder(string folderId, ShareObjectAcl accessContol)
        {
            return (bool)InvokeInterceptorAtIndex(0, () => { return _target.ShareFolder(folderId, accessContol); });
        }

        public bool ShareFile(string fileIdId, ShareObjectAcl accessContol)
        {
            return (bool)InvokeInterceptorAtIndex(0, () => { return _target.ShareFile(fileIdId, accessContol); });
        }

        public SPIMObjects GetFiles(string spimFolderId)
        {
            return (SPIMObjects)InvokeInterceptorAtIndex(0, () => { return _target.GetFiles(spimFolderId); });
        }

        /// <summary>
        /// Walks the interceptor array by recursion. With one interceptor, index 0 calls
        /// interceptors[0] with a continuation for index 1; index 1 equals Length, so that
        /// continuation calls the target directly.
        /// </summary>
        private object InvokeInterceptorAtIndex(int interceptorIndex, Func<object> targetMethod)
        {
            // An empty interceptor array reaches this branch at index 0, and the proxy then calls
            // the target with no interception.
            if (interceptorIndex >= interceptors.Length)
                return targetMethod();
            
            // The continuation is a fresh closure over the next index, so invoking it again
            // restarts from the next interceptor rather than resuming partway through.
            return interceptors[interceptorIndex]
                .InvokeMethod(() => InvokeInterceptorAtIndex(interceptorIndex + 1, targetMethod));
        }
    }
}
