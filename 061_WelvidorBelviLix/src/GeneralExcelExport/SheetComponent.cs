/*
 * Carries one sheet's fill-in data: string-to-string and string-to-picture replacement maps, a
 * sheet name and nested child components. The constructor creates every collection empty, so
 * callers can add entries right away.
 */
using System.Collections.Generic;
using System.Drawing;



namespace Welvidor.BelviLix.GeneralExcelExport
{
	public class SheetComponent
	{
		public static string IntegratedSheetPrefix = "$Sheet:";
		public Dictionary<string, string> ReplaceStrList;
		public Dictionary<string, System.Drawing.Image> ReplacePicList;
		public string SheetName;
		public List<SheetComponent> SubSheetComponents;

		public SheetComponent()
		{
			ReplaceStrList = new Dictionary<string, string>();
			ReplacePicList = new Dictionary<string, System.Drawing.Image>();
			SubSheetComponents = new List<SheetComponent>();
		}
	}
}
