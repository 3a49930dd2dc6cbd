// Stand-in for the MagiQpdSrv product-database library (not served): the server's settings and class-id mapping.
// A QPD class id is the part class number offset by QpdClassIdBase.
using System.Globalization;
using System.IO;

namespace MagiQpdSrv
{
	public static class QpdSrv
	{
		private const uint QpdClassIdBase = 1000;
		private static string contentFolder;
		private static string webAddress;

		public static bool isInitialized { get; private set; }

		public static string defaultUILanguage { get; set; } = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;

		public static partClassId qpdClassIdToPcId(uint qpdClassId) =>
			qpdClassId >= QpdClassIdBase ? (partClassId)(qpdClassId - QpdClassIdBase) : partClassId.PCID_UNKNOWN;

		public static uint pcIdToQpdClassId(partClassId pcId) => (uint)pcId + QpdClassIdBase;

		public static void setContentFolder(string folder) { contentFolder = folder; }

		public static string getContentFolder() => contentFolder;

		public static void setWebAddress(string address) { webAddress = address; }

		public static string getWebAddress() => webAddress;

		/// <summary>Loads the product data file (products.txt) of the content folder.</summary>
		public static bool init()
		{
			isInitialized = contentFolder != null && ProductStore.Load(Path.Combine(contentFolder, ProductStore.FileName));
			return isInitialized;
		}
	}
}
