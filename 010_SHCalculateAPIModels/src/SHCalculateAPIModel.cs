/*
 * Holds one calculation record, keyed by a Guid, that ties a user Guid and string identifiers to a
 * CloudData ShCloudModel result.
 */
using System;
using CloudData;

namespace SHCalculateAPIModels
{
    public class SHCalculateAPIModel
    {
        public Guid Id { get; set; }

        public Guid userId { get; set; }

        public string projectName { get; set; }

        public string modelId { get; set; }

        public ShCloudModel calculateResult { get; set; }
        public string machineId { get; set; }
    }
}
