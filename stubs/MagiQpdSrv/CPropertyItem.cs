// Stand-in for the MagiQpdSrv product-database library (not served): one named property value of a product.
namespace MagiQpdSrv
{
	public class CPropertyItem
	{
		public CPropertyItem() { }

		public CPropertyItem(string desc, string txtValue) { this.desc = desc; this.txtValue = txtValue; }

		public string desc { get; set; }
		public string txtValue { get; set; }
	}
}
