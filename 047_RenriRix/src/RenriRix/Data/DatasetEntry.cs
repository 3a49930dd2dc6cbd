/*
 * Describes one browse result item as JSON through Newtonsoft attributes, with ids, part and QPD
 * class, product codes, version and manufacturer data. Some properties are computed views over
 * stored ones: PartClass names PartClassId through the MagiQpdSrv.partClassId enum.
 * VersionFormated and VersionNumber both read and write the single stored VersionId string, so the
 * three always stay in step. ManufacturerRef and VersionNumber are left out of the JSON.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RenriRix.Data
{
    using System.Diagnostics;
    using System.Text.RegularExpressions;

    /// <summary>
    /// Meta data about a QPD browse result item
    /// </summary>
    [DebuggerDisplay("PartClassId={PartClassId} QpdClassId={ClassId} ProductId={ProductId}")]
    public class DatasetEntry
    {
        [JsonProperty("ProductQpdId")]
        public string ProductId { get; set; }
        [JsonProperty("VariantQpdId", NullValueHandling = NullValueHandling.Ignore)]
        public string VariantId { get; set; }
        [JsonProperty("VariantQpdIds", NullValueHandling = NullValueHandling.Ignore)]
        public List<string> VariantIds { get; set; }
        [JsonProperty("ProductRef", NullValueHandling = NullValueHandling.Ignore)]
        public string ProductReference { get; set; }

        [JsonProperty("PartClassId")]
        public uint PartClassId { get; set; }
        [JsonProperty("PartClass")]
        public string PartClass
        {
            get
            {
                // Enum.GetName returns null when PartClassId has no matching enum member, so this
                // can serialize as null.
                return Enum.GetName(typeof(MagiQpdSrv.partClassId), this.PartClassId);
            }
        }
        [JsonProperty("ProductCode", NullValueHandling = NullValueHandling.Ignore)]
        public string ProductCode { get; set; }
        [JsonProperty("ProductCodeALL", NullValueHandling = NullValueHandling.Ignore)]
        public string ProductCodeALL { get; set; }

        [JsonProperty("ClassId")]
        public uint ClassId { get; set; }
        [JsonProperty("DeviceType", NullValueHandling = NullValueHandling.Ignore)]
        public string DeviceType { get; set; }
        [JsonProperty("SizingMode", NullValueHandling = NullValueHandling.Ignore)]
        public short? SizingMode { get; set; }

        [JsonProperty("Version")]
        public string VersionId { get; set; }
        [JsonProperty("VersionFormated")]
        public string VersionFormated
        {
            get
            {
                // Reads through VersionNumber, so an unparsable VersionId yields null here even
                // when VersionId itself is not empty.
                return this.VersionNumber?.ToString();
            }
            set
            {
                // Routes through the VersionNumber setter, so setting "1.2.3" rewrites VersionId.
                // Null or unparsable text clears VersionId. When the JSON holds both "Version" and
                // "VersionFormated", whichever is set last decides VersionId.
                this.VersionNumber = (!string.IsNullOrEmpty(value)
                    && Version.TryParse(value, out Version version))
                    ? version
                    : null;
            }
        }
        [JsonIgnore]
        public Version VersionNumber
        {
            get
            {
                if (!string.IsNullOrEmpty(this.VersionId))
                {
                    // Dashes are accepted as separators, so "2-10-3" is checked as "2.10.3" and
                    // parses to version 2.10.3.
                    string vString = this.VersionId.Replace('-', '.');

                    // See if the string contains just numbers and dots.
                    // Beware, the '\d' regex escape sequence covers more than
                    // just numbers from Zero to nine. See also
                    // https://msdn.microsoft.com/en-us/library/20bw873z.aspx#grprules
                    if (Regex.IsMatch(vString, @"^(\d+\.){0,3}(\d+)$")
                        && Version.TryParse(vString, out Version version))
                    {
                        return version;
                    }
                }

                return null;
            }
            set
            {
                if (value == null)
                {
                    this.VersionId = null;
                    return;
                }

                string newId = value.ToString();

                // Keeps the existing separator style. If VersionId was "1-0" and Version 2.1 is
                // assigned, VersionId becomes "2-1"; otherwise it becomes "2.1".
                if (!string.IsNullOrEmpty(this.VersionId)
                    && this.VersionId.Contains('-'))
                {
                    newId = newId.Replace('.', '-');
                }

                this.VersionId = newId;
            }
        }

        [JsonProperty("ManufacturerName", NullValueHandling = NullValueHandling.Ignore)]
        public string ManufacturerName { get; set; }
        [JsonProperty("ManufacturerAbbr", NullValueHandling = NullValueHandling.Ignore)]
        public string ManufacturerAbbreviation { get; set; }
        [JsonProperty("MarketAreas", NullValueHandling = NullValueHandling.Ignore)]
        public string MarketAreas { get; set; }

        [JsonIgnore]
        public string ManufacturerRef { get; set; }
    }
}
