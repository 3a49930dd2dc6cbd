// Stand-in for the MagiQpdSrv product-database library (not served): a node of the product tree: the database,
// a product family or one of its sizes.
namespace MagiQpdSrv
{
	public class CProductSearchItem
	{
		private partClassId pc;

		public CProductSearchItem() { }

		internal CProductSearchItem(ProductRecord record) { Bind(record); }

		internal ProductRecord Record { get; private set; }
		internal bool IsFamilyNode { get; private set; }
		internal bool IsSizeNode { get; private set; }
		internal CQpdResult LastResult { get; set; } = new CQpdResult(true, null);

		public string id { get; set; } = string.Empty;
		public string code { get; set; }
		public string desc { get; set; }
		public string manufacturer => Record?.Manufacturer;

		internal void Bind(ProductRecord record)
		{
			Record = record;
			pc = record.PcId;
			id = record.Id;
			code = record.Code;
			desc = record.Description;
			IsFamilyNode = record.IsFamily;
			IsSizeNode = !record.IsFamily;
		}

		public partClassId pcId() => pc;

		public bool isDatabase() => !IsFamilyNode && !IsSizeNode;
		public bool isProductFamily() => IsFamilyNode;
		public bool isProductSubFamily() => false;
		public bool isProductSize() => IsSizeNode;
		public bool hasSubNodes() => isDatabase() || (IsFamilyNode && ProductStore.SizesOf(id).GetEnumerator().MoveNext());

		private string Model => (Record == null ? null : (Record.Properties.TryGetValue("model", out var m) ? m : null))
			?? (IsSizeNode ? ProductStore.Find(Record.FamilyId)?.Properties.TryGetValue("model", out var fm) == true ? fm : null : null);

		public bool isFlowProductItem() => Model == "flow";
		public bool isPumpItem() => Model == "pump";
		public bool isRadiatorItem() => Model == "radiator";
		public bool isAHUItem() => Model == "ahu";

		/// <summary>Families and sizes that have a calculation model have a diagram.</summary>
		public bool mayHasDiagram() => Model != null;

		public void initFamilyItem(partClassId pcId, string familyId)
		{
			pc = pcId; id = familyId; IsFamilyNode = true; IsSizeNode = false; Record = null;
		}

		public void initSizeItem(partClassId pcId, string familyId, string sizeId)
		{
			pc = pcId; id = sizeId; IsFamilyNode = false; IsSizeNode = true; Record = null;
		}

		public CQpdResult getResult() => LastResult;

		public override string ToString() => code ?? id;
	}
}
