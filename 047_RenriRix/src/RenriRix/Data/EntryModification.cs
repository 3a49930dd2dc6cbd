using System.Collections.Generic;
using Newtonsoft.Json;

namespace RenriRix.Data
{
	/// <summary>
	/// Changes to one QPD entry: a new id and attributes to set or remove. Without a class id the
	/// change goes to every class that holds the entry.
	/// </summary>
	public class EntryModification
	{
		[JsonProperty("ClassId", NullValueHandling = NullValueHandling.Ignore)]
		public uint? ClassIDValue { get; set; }

		[JsonIgnore]
		public uint ClassID => ClassIDValue ?? 0;

		[JsonIgnore]
		public bool HasClassID => ClassIDValue.HasValue;

		[JsonProperty("OriginalId")]
		public string OriginalID { get; set; }

		[JsonProperty("NewId")]
		public string NewID { get; set; }

		[JsonProperty("Attributes")]
		public List<ModifiedQpdAttribute> ProductAttributes { get; set; } = new List<ModifiedQpdAttribute>();
	}
}
