using DalneNex.Connect.App.Modules;

namespace DalneNex.Connect.Revit.Caldalix
{
    /// <summary>The Caldalix module (no features of its own).</summary>
    public class MCCApp : FeaturelessModule
    {
        public override string Key { get; protected set; } = "Caldalix";
    }
}
