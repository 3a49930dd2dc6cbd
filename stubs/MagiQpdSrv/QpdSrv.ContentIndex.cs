// Stand-in for the MagiQpdSrv product-catalogue server (not served): the content index, the record of which
// product files of the content folder have been taken in. A file is updated when it is newer than recorded, and
// deleted when it is recorded and gone; the record is the folder's "contentindex.txt" (file name, ticks per line).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace MagiQpdSrv
{
	public static partial class QpdSrv
	{
		private static bool contentIndexChecked;

		private static string ContentIndexFile => Path.Combine(contentFolder ?? "", "contentindex.txt");

		/// <summary>Whether the content index was checked since the server started.</summary>
		public static bool isContentIndexUpdateChecked() => contentIndexChecked;

		/// <summary>The product files updated and deleted since they were recorded; false when there is no content folder.</summary>
		public static bool checkContentIndexUpdate(ref string[] updated, ref string[] deleted)
		{
			contentIndexChecked = true;
			if (string.IsNullOrEmpty(contentFolder) || !Directory.Exists(contentFolder))
				return false;
			Dictionary<string, long> recorded = ReadContentIndex();
			var files = Directory.GetFiles(contentFolder).Where(f => Path.GetFileName(f) != "contentindex.txt")
				.ToDictionary(Path.GetFileName, f => File.GetLastWriteTimeUtc(f).Ticks);
			updated = files.Where(f => !recorded.TryGetValue(f.Key, out long t) || t < f.Value).Select(f => f.Key).ToArray();
			deleted = recorded.Keys.Where(k => !files.ContainsKey(k)).ToArray();
			return true;
		}

		/// <summary>Records a product file as taken in at its present time.</summary>
		public static void updateContentIndexOf(string file)
		{
			Dictionary<string, long> recorded = ReadContentIndex();
			string path = Path.Combine(contentFolder, file);
			recorded[file] = File.Exists(path) ? File.GetLastWriteTimeUtc(path).Ticks : DateTime.UtcNow.Ticks;
			WriteContentIndex(recorded);
		}

		/// <summary>Forgets a product file.</summary>
		public static void deleteContentIndexOf(string file)
		{
			Dictionary<string, long> recorded = ReadContentIndex();
			if (recorded.Remove(file))
				WriteContentIndex(recorded);
		}

		private static Dictionary<string, long> ReadContentIndex()
		{
			var recorded = new Dictionary<string, long>();
			if (!File.Exists(ContentIndexFile))
				return recorded;
			foreach (string line in File.ReadAllLines(ContentIndexFile))
			{
				int tab = line.LastIndexOf('\t');
				if (tab > 0 && long.TryParse(line.Substring(tab + 1), out long ticks))
					recorded[line.Substring(0, tab)] = ticks;
			}
			return recorded;
		}

		private static void WriteContentIndex(Dictionary<string, long> recorded) =>
			File.WriteAllLines(ContentIndexFile, recorded.Select(r => r.Key + "\t" + r.Value));
	}
}
