/*
 * Holds the three texts, tag and id read from a TreeItemVM at construction; later changes to that
 * tree item are not reflected here.
 */
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
	public class GenericSelectionFilterViewData
	{
		public string Text1 { get; set; }
		public string Text2 { get; set; }
		public string Text3 { get; set; }

		public object Tag { get; set; }
		public long Id { get; set; }

		public GenericSelectionFilterViewData(TreeItemVM treeItem)
		{
			Text1 = treeItem.Text1;
			Text2 = treeItem.Text2;
			Text3 = treeItem.Text3;

			Tag = treeItem.Tag;
			Id = treeItem.Id;
		}
	}
}
