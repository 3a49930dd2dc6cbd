using DalneNex.Connect.App.Modules;

namespace DalneNex.Connect.Revit.Dalnebex
{
    /// <summary>The Dalnebex module (no features of its own).</summary>
    public class MCCApp : FeaturelessModule
    {
        public override string Key { get; protected set; } = "Dalnebex";
    }
}
