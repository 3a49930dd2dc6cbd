namespace BelviLix.Plugins.Revit.CreateFamily
{
    /// <summary>The product database dictionary the product data is read with.</summary>
    public class DdqFile
    {
        public string FileName { get; set; }
    }
}
