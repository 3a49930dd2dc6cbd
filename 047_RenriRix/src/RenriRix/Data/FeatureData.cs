using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RenriRix.Enums;

namespace RenriRix.Data
{
	/// <summary>
	/// One feature of the configuration: its keys, flags and how it is opened.
	/// </summary>
	public class FeatureData
	{
		public string Key { get; set; }

		public string HelpKey { get; set; }

		public string ModuleKey { get; set; }

		public string ManufacturerName { get; set; }

		public string Name { get; set; }

		public bool IsEnabled { get; set; }

		public bool IsVisible { get; set; }

		public bool IsEnabledByDefault { get; set; }

		public bool HasPlainEndpoint { get; set; }

		public bool UseToken { get; set; }

		public bool IsPureControllerOnly { get; set; }

		public FeatureMode Mode { get; set; }

		/// <summary>The configuration's fields that the modules' own feature types read (kept for GetFeatures&lt;T&gt;).</summary>
		[JsonExtensionData]
		private IDictionary<string, JToken> moduleData;
	}
}
