/*
 * Reports the outcome of inserting one product, as JSON. The ProductData constructor copies the
 * insert state, the dataset result, the chosen format and a dataset entry. Enum properties are
 * hidden from JSON and appear through string twins instead; these write the enum name and read
 * empty or unknown names back as the zero value. The message properties are computed on each read
 * from State and from whether DatasetResult counts as a cancel.
 */
using System;
using RenriRix.Enums;
using Newtonsoft.Json;
using RenriRix.Extensions;

namespace RenriRix.Data.Cloud
{
    public class InsertResult
    {
        public InsertResult()
        {

        }
        /// <summary>
        /// A null data argument leaves every property at its default, so Success is false.
        /// </summary>
        public InsertResult(ProductData data)
        {
            if (data != null)
            {
                Success = data.InsertState == InsertState.Inserted;
                State = data.InsertState;
                DatasetResult = data.InsertToDatasetResult;
                // RFA wins whenever UseRfa is true, then MRV if an MRV stream exists, otherwise
                // QPD. UseRfa is read through .Value, so it must hold a value here.
                UsedFormat = (ContentType)(data.UseRfa.Value ? ContentType.RFA :
                    data.HasMrvStream ? ContentType.MRV : ContentType.QPD);
                DatasetEntry = data.ToDatasetEntry();
            }

        }

        [JsonIgnore]
        public ContentType UsedFormat { get; set; }
        [JsonProperty("UsedFormat")]
        internal string UsedFormatStr { get => UsedFormat.ToString(); set => UsedFormat = (ContentType)(!string.IsNullOrEmpty(value) && Enum.TryParse(value, out ContentType newValue) ? newValue : 0); }
        
        [JsonProperty("Success")]
        public bool Success { get; set; }

        /// <summary>
        /// Computed, so it is written to JSON as Cancelled but cannot be set from JSON. It is true
        /// only for the Cancelled result.
        /// </summary>
        [JsonProperty("Cancelled")]
        public bool WasCancelledByUser => DatasetResult == BelviLixApiResultType.Cancelled;

        [JsonIgnore]
        public BelviLixApiResultType DatasetResult { get; set; }
        
        [JsonProperty("DatasetResult")]
        internal string DatasetResultStr { get => DatasetResult.ToString(); set => DatasetResult = (BelviLixApiResultType)(!string.IsNullOrEmpty(value) && Enum.TryParse(value, out BelviLixApiResultType newValue) ? newValue : 0); }
        
        [JsonIgnore]
        public InsertState State { get; set; }
        [JsonProperty("State")]
        internal string StateStr { get => State.ToString(); set => State = (InsertState)(!string.IsNullOrEmpty(value) && Enum.TryParse(value, out InsertState newValue) ? newValue : 0); }
        
        /// <summary>
        /// Read from the current UI culture at serialization time and not stored.
        /// </summary>
        [JsonProperty("Lang", NullValueHandling = NullValueHandling.Ignore)]
        internal string Language => System.Globalization.CultureInfo.CurrentUICulture.Name;

        [JsonProperty("FriendlyMsg")]
        internal string FriendlyMessage => State.GetDescription(DatasetResult.IsCancel());

        [JsonIgnore]
        internal string DeveloperMessageFixedPart => State.GetDescription(DatasetResult.IsCancel(), false);

        /// <summary>
        /// Appends DeveloperMessage after a space only when it is non-empty; otherwise only the
        /// fixed part is returned.
        /// </summary>
        [JsonProperty("DevMsg")]
        internal string WholeDeveloperMessage => DeveloperMessageFixedPart + (string.IsNullOrEmpty(DeveloperMessage) ? string.Empty : " " + DeveloperMessage);

        [JsonIgnore]
        public string DeveloperMessage { get; set; }
        
        [JsonProperty("DatasetEntry")]
        internal DatasetEntry DatasetEntry { get; set; }        
    }
}
