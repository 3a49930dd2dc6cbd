namespace BelviLix.Plugins
{
    /// <summary>The role a selected project system plays for a product.</summary>
    public enum PluginSystemTypes
    {
        None,
        VentilationSupply,
        VentilationExtract,
        HeatingSupply,
        HeatingReturn,
        CoolingSupply,
        CoolingReturn
    }
}
