// Stand-in for the MagiQpdSrv product-database library (not served): the outcome of the last operation on an item.
namespace MagiQpdSrv
{
	public class CQpdResult
	{
		internal CQpdResult(bool succeeded, string message) { Succeeded = succeeded; Message = message; }

		internal bool Succeeded { get; }
		internal string Message { get; }

		public bool isLastOperationSucceeded() => Succeeded;

		public void showError(object owner)
		{
			if (!Succeeded) System.Windows.Forms.MessageBox.Show(Message, "Product database");
		}
	}
}
