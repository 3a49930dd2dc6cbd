/*
 * Holds a raw dataset stream and the entry list parsed from it. Only the entries are written to
 * JSON. Callers set DatasetStream first and then call InitializeDatasetEntries, which passes the
 * stream to QpdUtils.GetDatasetEntryList.
 */
using System.Collections.Generic;
using RenriRix.Interfaces;
using Newtonsoft.Json;
using System.IO;
using RenriRix.Enums;

namespace RenriRix.Data.Cloud
{
    /// <summary>
    /// Dataset stream from BelviLix and the entries parsed out of it.
    /// </summary>
    public class BelviLixDatasetInfo : IDalneNexBelviLixDatasetInfo
    {
        /// <summary>
        /// False for a null stream or a zero-length one.
        /// </summary>
        [JsonIgnore]
        public bool HasDatasetInfoAvailable => DatasetStream != null && DatasetStream.Length > 0;


        [JsonIgnore]
        public MemoryStream DatasetStream { get; set; }

        [JsonProperty("DatasetEntries")]
        public List<DatasetEntry> DatasetEntries { get; set; }

        public void InitializeDatasetEntries()
        {
            // Replaces any entries set earlier with the result of parsing the current stream.
            DatasetEntries = QpdUtils.GetDatasetEntryList(DatasetStream);
        }
    }
}
