using System;

namespace Welvidor.BelviLix.Telemetry
{
    /// <summary>
    /// What project telemetry reports of a document: its session id, dataset size (MB), and
    /// whether it is work shared or kept in BIM 360.
    /// </summary>
    struct ProjectInfo
    {
        public ProjectInfo(Guid documentId, double datasetSize, bool isWorkShared, bool isBim360)
        {
            DocumentId = documentId;
            DatasetSize = datasetSize;
            IsWorkShared = isWorkShared;
            IsBim360 = isBim360;
        }

        public Guid DocumentId { get; }

        public double DatasetSize { get; }

        public bool IsWorkShared { get; }

        public bool IsBim360 { get; }
    }
}
