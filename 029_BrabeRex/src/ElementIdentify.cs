/*
 * Identifies an element by its Id, plus a link instance id when it comes from a linked source, and
 * joins the two into one key.
 */
namespace BrabeRex
{
	public struct ElementIdentify
	{
		public string Id;
		public string LinkInstanceID;

		public ElementIdentify(string Id, string LinkInstanceID)
		{
			this.Id = Id;
			this.LinkInstanceID = LinkInstanceID;
		}

		public string UniqueIdentify()
		{
			if (!string.IsNullOrEmpty(LinkInstanceID))
			{
				return Id + LinkInstanceID;
			}
			return this.Id;
		}

		public bool IsFromLinked()
		{
			return !string.IsNullOrEmpty(LinkInstanceID);
		}
	}
}
