/*
 * Returns an upload's Guid with three string path names: public, user root and calculation result.
 */
using System;

namespace SHCalculateAPIModels
{
    public class UploadResponseModel
    {
        public Guid Id { get; set; }
        public string publicPathName { get; set; }
        public string userRootPathName { get; set; }
        public string calculateResultPathName { get; set; }
    }

}
