using System;

namespace Welvidor.RevitAPI.Element
{
    /// <summary>
    /// An element across documents: the project id of its document and its unique id.
    /// </summary>
    public struct ObjectId : IEquatable<ObjectId>
    {
        public ObjectId(string projectId, string uniqueId)
        {
            ProjectId = projectId ?? string.Empty;
            UniqueId = uniqueId ?? string.Empty;
        }

        public string ProjectId { get; }

        public string UniqueId { get; }

        /// <summary>True when it names no element.</summary>
        public bool IsEmpty => string.IsNullOrEmpty(UniqueId);

        public bool Equals(ObjectId other)
        {
            return string.Equals(ProjectId ?? string.Empty, other.ProjectId ?? string.Empty, StringComparison.Ordinal)
                && string.Equals(UniqueId ?? string.Empty, other.UniqueId ?? string.Empty, StringComparison.Ordinal);
        }

        public override bool Equals(object obj)
        {
            return obj is ObjectId other && Equals(other);
        }

        public override int GetHashCode()
        {
            return ((ProjectId ?? string.Empty) + ";" + (UniqueId ?? string.Empty)).GetHashCode();
        }
    }
}
