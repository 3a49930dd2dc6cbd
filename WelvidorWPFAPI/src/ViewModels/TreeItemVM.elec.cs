namespace Welvidor.WPFAPI.ViewModels
{
    public partial class TreeItemVM
    {
        /// <summary>A node with a number id, kept as its Id and its tag.</summary>
        public TreeItemVM(TreeVM owner, TreeItemVM parent, string text, long id) : this(owner, parent, text, (object)id)
        {
            Id = id;
        }

        /// <summary>A node with a second text (a code), kept as its Text2 and its tag.</summary>
        public TreeItemVM(TreeVM owner, TreeItemVM parent, string text, string text2) : this(owner, parent, text, (object)text2)
        {
            Text2 = text2;
        }
    }
}
