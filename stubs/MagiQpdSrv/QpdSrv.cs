// Stand-in for the MagiQpdSrv product-database library (not served): the server's settings, start-up and
// class-id mapping. A QPD class id is the part class number offset by QpdClassIdBase. The products are read
// from products.txt of the content (local) folder.
using System;
using System.Globalization;
using System.IO;
using System.Net;

namespace MagiQpdSrv
{
	public static partial class QpdSrv
	{
		private const uint QpdClassIdBase = 1000;
		private static string contentFolder;
		private static string webAddress;
		private static bool initialized;

		public static partClassId qpdClassIdToPcId(uint qpdClassId) =>
			qpdClassId >= QpdClassIdBase ? (partClassId)(qpdClassId - QpdClassIdBase) : partClassId.PCID_UNKNOWN;

		public static uint pcIdToQpdClassId(partClassId pcId) => (uint)pcId + QpdClassIdBase;

		/// <summary>The language id of the user interface language (English 1512 when not listed).</summary>
		public static short defaultUILanguage()
		{
			switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
			{
				case "es": return 1516;
				case "it": return 1517;
				case "de": return 1513;
				case "fr": return 1515;
				case "ru": return 1528;
				case "zh": return 1539;
				default: return 1512;
			}
		}

		public static bool isInitialized() => initialized;

		public static void setContentFolder(string folder) { contentFolder = folder; }

		public static void getContentFolder(ref string folder) { folder = contentFolder; }

		public static void setWebAddress(string address) { webAddress = address; }

		public static void getWebAddress(ref string address) { address = webAddress; }

		/// <summary>Reads the products of the content folder; false when it holds no data file.</summary>
		public static bool init(string binFolder, string localFolder, string webFolder)
		{
			contentFolder = localFolder;
			webAddress = webFolder;
			initialized = localFolder != null && ProductStore.Load(Path.Combine(localFolder, ProductStore.FileName));
			return initialized;
		}

		/// <summary>The address of a named download area of the web folder.</summary>
		public static bool getDownloadAddress(string area, ref string address)
		{
			if (string.IsNullOrEmpty(webAddress)) return false;
			address = webAddress.TrimEnd('/') + "/" + area + "/";
			return true;
		}

		public static bool downloadFile(string url, ref MemoryStream data)
		{
			try
			{
				using (var client = new WebClient()) data = new MemoryStream(client.DownloadData(url));
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}
	}
}
