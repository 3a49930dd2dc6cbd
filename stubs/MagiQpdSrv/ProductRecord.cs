// Stand-in for the MagiQpdSrv product-database library (not served): one product (family or size) of the data file.
using System.Collections.Generic;

namespace MagiQpdSrv
{
	internal class ProductRecord
	{
		public bool IsFamily;
		public partClassId PcId;
		public string Id;
		public string FamilyId;
		public string Code;
		public string Description;
		public string Manufacturer;
		public int Width;
		public int Height;
		public Dictionary<string, string> Properties = new Dictionary<string, string>();

		public float Number(string name, float defaultValue = 0) =>
			Properties.TryGetValue(name, out var text) && float.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var value) ? value : defaultValue;
	}
}
