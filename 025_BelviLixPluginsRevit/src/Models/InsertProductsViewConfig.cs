namespace BelviLix.Plugins.Models
{
    public class InsertProductsViewConfig
    {
    }
}
