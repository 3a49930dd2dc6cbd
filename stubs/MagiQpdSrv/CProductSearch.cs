// Stand-in for the MagiQpdSrv product-database library (not served): searches the products held in memory.
// The tree is the database, its families (of the searcher's part classes, passing its filters) and their sizes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace MagiQpdSrv
{
	public class CProductSearch : IDisposable
	{
		private readonly List<partClassId> pcs = new List<partClassId>();
		private readonly Dictionary<searchCriteriaId, string> filters = new Dictionary<searchCriteriaId, string>();
		private string marketArea;

		public string applicationSymbol { get; private set; }
		public dataSourceIds dataSource { get; private set; }
		public int descriptionLanguage { get; private set; }
		public int qmodelMaxVersionId { get; private set; }
		public string selectionBuffer { get; private set; }

		/// <summary>Pumps, valves and pipe parts belong to piping, fans and the other parts to ducts.</summary>
		public static disciplineId disciplineOfPartClass(partClassId pcId)
		{
			if (pcId == partClassId.PCID_UNKNOWN || pcId == partClassId.NUL_PC) return disciplineId.DID_UNKNOWN;
			if (pcId == partClassId.ANY) return disciplineId.ANY;
			return pcId == partClassId.FAN ? disciplineId.DTDUCT : disciplineId.DTPIPE;
		}

		/// <summary>Air criteria apply to duct parts, liquid criteria to pipe parts, the others to all.</summary>
		public static bool isFilterAvailableForClass(searchCriteriaId criteria, partClassId pcId)
		{
			var discipline = disciplineOfPartClass(pcId);
			switch (criteria)
			{
				case searchCriteriaId.QP_POWER_AIR:
				case searchCriteriaId.QP_MIN_DP_AIR:
				case searchCriteriaId.QP_MAX_NOISE_AIR:
					return discipline == disciplineId.DTDUCT || discipline == disciplineId.ANY;
				case searchCriteriaId.QP_POWER_LIQ:
				case searchCriteriaId.QP_MIN_DP_LIQ:
				case searchCriteriaId.QP_ADJUSTABLE_DP:
					return discipline == disciplineId.DTPIPE || discipline == disciplineId.ANY;
				default:
					return true;
			}
		}

		public void setApplicationSymbol(string symbol) { applicationSymbol = symbol; }
		public void setDataSource(dataSourceIds source) { dataSource = source; }
		public void setDescriptionLng(int languageId) { descriptionLanguage = languageId; }
		public void setQmodelMaxVersionId(int versionId) { qmodelMaxVersionId = versionId; }
		public void setMarketArea(string area) { marketArea = area; }
		public void setPc(partClassId pcId) { pcs.Clear(); pcs.Add(pcId); }
		public void setPcs(partClassId[] pcIds) { pcs.Clear(); pcs.AddRange(pcIds); }

		/// <summary>Adds the products of a user database file (in the data file's format).</summary>
		public bool setUserDb(string path) => File.Exists(path) && ProductStore.Load(path);

		public bool setUserDb(ref MemoryStream stream)
		{
			if (stream == null) return false;
			var path = Path.GetTempFileName();
			File.WriteAllBytes(path, stream.ToArray());
			return ProductStore.Load(path);
		}

		public void addFilter(searchCriteriaId criteria, string value) { filters[criteria] = value; }
		public void resetFilters() { filters.Clear(); }

		public void getFiltersAsText(ref string text) =>
			text = string.Join("\n", filters.Select(f => ((int)f.Key).ToString(CultureInfo.InvariantCulture) + "=" + f.Value));

		public bool setFiltersFromText(string text)
		{
			foreach (var line in (text ?? "").Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
			{
				int eq = line.IndexOf('=');
				if (eq < 0 || !int.TryParse(line.Substring(0, eq), out var criteria)) return false;
				filters[(searchCriteriaId)criteria] = line.Substring(eq + 1);
			}
			return true;
		}

		private static bool Contains(string text, string part) => text != null && text.IndexOf(part, StringComparison.OrdinalIgnoreCase) >= 0;

		/// <summary>Text criteria (quick text, code, description, manufacturer) and the market area; families pass when one of their sizes does.</summary>
		private bool Passes(ProductRecord p)
		{
			foreach (var f in filters)
			{
				if (string.IsNullOrEmpty(f.Value)) continue;
				switch (f.Key)
				{
					case searchCriteriaId.sci_quickTxt: if (!Contains(p.Code, f.Value) && !Contains(p.Description, f.Value)) return false; break;
					case searchCriteriaId.sci_code: if (!Contains(p.Code, f.Value)) return false; break;
					case searchCriteriaId.sci_description: if (!Contains(p.Description, f.Value)) return false; break;
					case searchCriteriaId.sci_manufacturer: if (!Contains(p.Manufacturer, f.Value)) return false; break;
				}
			}
			if (!string.IsNullOrEmpty(marketArea) && p.Properties.TryGetValue("markets", out var markets) && !Contains(markets, marketArea)) return false;
			return true;
		}

		private IEnumerable<ProductRecord> Families() =>
			ProductStore.Products.Where(p => p.IsFamily && (pcs.Count == 0 || pcs.Contains(p.PcId) || pcs.Contains(partClassId.ANY))
				&& (Passes(p) || ProductStore.SizesOf(p.Id).Any(Passes)));

		public bool getSubNodesOf(ref CProductSearchItem item, ref CProductSearchItem[] subNodes)
		{
			if (item.isDatabase()) subNodes = Families().Select(f => new CProductSearchItem(f)).ToArray();
			else if (item.isProductFamily()) return getSizeNodesOf(ref item, ref subNodes);
			else subNodes = new CProductSearchItem[0];
			return true;
		}

		/// <summary>One node per manufacturer of the families found (its name as id, code and description), in the order first met.</summary>
		public bool getManufacturerNodes(ref CProductSearchItem[] manufacturerNodes)
		{
			manufacturerNodes = Families().Select(f => f.Manufacturer).Where(m => !string.IsNullOrEmpty(m)).Distinct()
				.Select(m => new CProductSearchItem { id = m, code = m, desc = m }).ToArray();
			return true;
		}

		public bool getSizeNodesOf(ref CProductSearchItem item, ref CProductSearchItem[] sizeNodes)
		{
			if (!item.isProductFamily()) return Fail(item, "Not a product family.");
			var family = ProductStore.Find(item.id);
			var sizes = ProductStore.SizesOf(item.id).ToList();
			if (family == null || !Passes(family)) sizes = sizes.Where(Passes).ToList();
			sizeNodes = sizes.Select(s => new CProductSearchItem(s)).ToArray();
			return Succeed(item);
		}

		public bool getFamilyNodeOf(ref CProductSearchItem size, ref CProductSearchItem family)
		{
			var record = size.Record ?? ProductStore.Find(size.id);
			var familyRecord = record == null ? null : ProductStore.Find(record.FamilyId);
			if (familyRecord == null) return Fail(size, "The size has no family.");
			family = new CProductSearchItem(familyRecord);
			return Succeed(size);
		}

		/// <summary>The node above the item and that node's sub nodes; false at the database.</summary>
		public bool getOwnerAndSiblingNodesOf(ref CProductSearchItem item, ref CProductSearchItem owner, ref CProductSearchItem[] siblings)
		{
			if (item.isDatabase()) return false;
			if (item.isProductSize() && getFamilyNodeOf(ref item, ref owner)) { }
			else owner = new CProductSearchItem();
			getSubNodesOf(ref owner, ref siblings);
			item = owner;
			return true;
		}

		public bool checkFamilyNode(ref CProductSearchItem family) => Check(family, true);

		public bool checkSizeNode(ref CProductSearchItem size) => Check(size, false);

		/// <summary>Checks the size and gives its connection size.</summary>
		public bool checkSizeNode(ref CProductSearchItem size, ref CConnectionSize connectionSize) =>
			Check(size, false) && (getConnectionSizeOf(ref size, ref connectionSize) || true);

		private bool Check(CProductSearchItem item, bool familyExpected)
		{
			var record = ProductStore.Find(item.id);
			if (record == null || record.IsFamily != familyExpected) return Fail(item, $"Product '{item.id}' is not in the database.");
			item.Bind(record);
			return Succeed(item);
		}

		public bool getConnectionSizeOf(ref CProductSearchItem item, ref CConnectionSize size)
		{
			var record = item.Record ?? ProductStore.Find(item.id);
			if (record == null || (record.Width == 0 && record.Height == 0)) return Fail(item, "No connection size.");
			size = new CConnectionSize(record.Width, record.Height);
			return Succeed(item);
		}

		/// <summary>The item's properties: code, description, manufacturer, size and its own named values (its family's too for a size).</summary>
		public bool getProductPropertiesInfo(ref CProductSearchItem item, ref CPropertyItem[] properties)
		{
			var record = item.Record ?? ProductStore.Find(item.id);
			if (record == null) return Fail(item, $"Product '{item.id}' is not in the database.");
			var list = new List<CPropertyItem>
			{
				new CPropertyItem("Code", record.Code),
				new CPropertyItem("Description", record.Description),
				new CPropertyItem("Manufacturer", record.Manufacturer),
			};
			if (record.Width > 0) list.Add(new CPropertyItem("Connection size", record.Height > 0 ? $"{record.Width} x {record.Height} mm" : $"Ø {record.Width} mm"));
			var family = record.IsFamily ? null : ProductStore.Find(record.FamilyId);
			foreach (var p in (family?.Properties ?? new Dictionary<string, string>()).Concat(record.Properties).GroupBy(p => p.Key).Select(g => g.Last()))
				list.Add(new CPropertyItem(p.Key, p.Value));
			properties = list.ToArray();
			return Succeed(item);
		}

		public bool getProductGeometry(ref CProductSearchItem item, ref Qdraw.C3dGeometry geometry) =>
			Fail(item, "No 3D geometry in this database.");

		public bool getAsFlowProduct(ref CProductSearchItem item, ref CFlowProductCalculator calculator) =>
			(calculator = item.isFlowProductItem() ? new CFlowProductCalculator(RecordOf(item)) : null) != null;

		public bool getAsPumpProduct(ref CProductSearchItem item, ref CPumpCalculator calculator) =>
			(calculator = item.isPumpItem() ? new CPumpCalculator(RecordOf(item)) : null) != null;

		public bool getAsRadiatorProduct(ref CProductSearchItem item, ref CRadiatorCalculator calculator) =>
			(calculator = item.isRadiatorItem() ? new CRadiatorCalculator(RecordOf(item)) : null) != null;

		public bool getAsAHUProduct(ref CProductSearchItem item, ref CAHUCalculator calculator) =>
			(calculator = item.isAHUItem() ? new CAHUCalculator(RecordOf(item)) : null) != null;

		private static ProductRecord RecordOf(CProductSearchItem item) => item.Record ?? ProductStore.Find(item.id);

		public bool checkAdditionalToolAvailable(ref CProductSearchItem item, ref bool hasInternetLink, ref bool hasDesignTool)
		{
			var record = RecordOf(item);
			hasInternetLink = record != null && record.Properties.ContainsKey("weblink");
			hasDesignTool = record != null && record.Properties.ContainsKey("designtool");
			return record != null;
		}

		public bool startWebBrowser(ref CProductSearchItem item) => Start(item, "weblink");

		public bool startDesignSoftware(ref CProductSearchItem item) => Start(item, "designtool");

		private static bool Start(CProductSearchItem item, string property)
		{
			var record = RecordOf(item);
			if (record == null || !record.Properties.TryGetValue(property, out var target)) return Fail(item, "Not available.");
			try { System.Diagnostics.Process.Start(target); return Succeed(item); }
			catch (Exception ex) { return Fail(item, ex.Message); }
		}

		/// <summary>Keeps the id of the product chosen last; the stream is the product a cloud download gave.</summary>
		public bool saveFamilyToSelectionBuffer(MemoryStream stream, string familyId) { selectionBuffer = familyId; return true; }

		public bool saveSizeToSelectionBuffer(MemoryStream stream, string sizeId) { selectionBuffer = sizeId; return true; }

		private static bool Fail(CProductSearchItem item, string message) { item.LastResult = new CQpdResult(false, message); return false; }

		private static bool Succeed(CProductSearchItem item) { item.LastResult = new CQpdResult(true, null); return true; }

		public void Dispose() { filters.Clear(); }
	}
}
