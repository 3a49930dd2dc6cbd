namespace BelviLix.Plugins.SH.UI
{
    /// <summary>What a tree node shows.</summary>
    public class NodeProperty
    {
        public string Name { get; set; }
    }
}
