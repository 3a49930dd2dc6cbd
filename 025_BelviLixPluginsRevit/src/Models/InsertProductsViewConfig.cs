namespace BelviLix.Plugins.Models
{
    /// <summary>Options of the insert products view.</summary>
    public class InsertProductsViewConfig
    {
        public bool ShowProductsToDelete { get; set; } = true;
    }
}
