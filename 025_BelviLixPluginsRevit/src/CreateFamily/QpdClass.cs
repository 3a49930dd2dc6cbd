namespace BelviLix.Plugins.Revit.CreateFamily
{
    /// <summary>The product class of the family to create.</summary>
    public class QpdClass
    {
        public string Name { get; set; }
    }
}
