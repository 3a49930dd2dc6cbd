// Stand-in for the cloud-project and project-storage servers: one project or file they keep in memory.
using System;

namespace CloudServices
{
    /// <summary>
    /// A project (no parent) or a file (parent is its project).
    /// </summary>
    public class StoredItem
    {
        public string Id { get; set; }
        public string ParentId { get; set; }
        public string OwnerId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Client { get; set; }
        public string StartDate { get; set; }
        public string EndDate { get; set; }
        public string MimeType { get; set; }
        public byte[] Content { get; set; }
        public DateTime Created { get; set; }
        public DateTime Modified { get; set; }

        public bool IsProject
        {
            get { return ParentId == null; }
        }
    }
}
