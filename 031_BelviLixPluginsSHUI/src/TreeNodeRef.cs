namespace BelviLix.Plugins.SH.UI
{
    /// <summary>A tree node with its id and its parent's id (-1 at the top), from which TreeNode.Bind builds the tree.</summary>
    public class TreeNodeRef
    {
        public int ID { get; set; }

        public int ParentID { get; set; }

        public TreeNode TreeNode { get; set; }
    }
}
