// Stand-in for the MagiQpdSrv product-database library (not served): the products kept in memory, read from a data file.
using System.Collections.Generic;
using System.IO;

namespace MagiQpdSrv
{
	internal static class ProductStore
	{
		internal const string FileName = "products.txt";

		internal static List<string[]> Rows { get; } = new List<string[]>();

		internal static bool Load(string path)
		{
			if (!File.Exists(path)) return false;
			Rows.Clear();
			foreach (var line in File.ReadAllLines(path))
				if (line.Trim().Length > 0 && !line.StartsWith("#")) Rows.Add(line.Split('\t'));
			return true;
		}
	}
}
