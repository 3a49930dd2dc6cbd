namespace BelviLix.Plugins.Revit.CreateFamily
{
    /// <summary>The product data file the family is made from.</summary>
    public class QpdFile
    {
        public string FileName { get; set; }
    }
}
