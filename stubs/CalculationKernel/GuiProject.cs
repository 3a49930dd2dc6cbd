// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.SRP.CompositeApplication.Infrastructure.Data
{
    /// <summary>The designer-side project the report may show; empty here.</summary>
    public class GuiProject { }
}
