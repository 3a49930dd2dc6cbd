using Newtonsoft.Json;

namespace RenriRix.Data
{
	/// <summary>
	/// A QPD attribute to set on an entry, by name; an empty value removes the attribute.
	/// </summary>
	public class ModifiedQpdAttribute
	{
		[JsonProperty("Name")]
		public string Name { get; set; }

		[JsonProperty("Value")]
		public string Value { get; set; }
	}
}
