// Stand-in for the MagiQpdSrv product-database library (not served): the products kept in memory, read from the
// data file products.txt of the content folder. One product a line, tab-separated:
// kind (F family, S size), part class, id, family id (sizes), code, description, manufacturer, width mm, height mm,
// properties ("name=value;name=value"; k = pressure-drop factor in Pa/(l/s)^2, model = flow|pump|radiator|ahu, ...).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace MagiQpdSrv
{
	internal static class ProductStore
	{
		internal const string FileName = "products.txt";

		internal static List<ProductRecord> Products { get; } = new List<ProductRecord>();

		internal static bool Load(string path)
		{
			if (!File.Exists(path)) return false;
			var products = new List<ProductRecord>();
			foreach (var line in File.ReadAllLines(path))
			{
				if (line.Trim().Length == 0 || line.StartsWith("#")) continue;
				var cells = line.Split('\t');
				var record = new ProductRecord
				{
					IsFamily = cells[0] == "F",
					PcId = (partClassId)Enum.Parse(typeof(partClassId), cells[1]),
					Id = cells[2],
					FamilyId = cells[3],
					Code = cells[4],
					Description = cells[5],
					Manufacturer = cells[6],
					Width = int.Parse(cells[7], CultureInfo.InvariantCulture),
					Height = int.Parse(cells[8], CultureInfo.InvariantCulture),
				};
				if (cells.Length > 9)
					foreach (var pair in cells[9].Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
					{
						int eq = pair.IndexOf('=');
						record.Properties[pair.Substring(0, eq)] = pair.Substring(eq + 1);
					}
				products.Add(record);
			}
			lock (Products)
			{
				Products.Clear();
				Products.AddRange(products);
			}
			return true;
		}

		internal static ProductRecord Find(string id) => Products.FirstOrDefault(p => p.Id == id);

		internal static IEnumerable<ProductRecord> SizesOf(string familyId) => Products.Where(p => !p.IsFamily && p.FamilyId == familyId);
	}
}
