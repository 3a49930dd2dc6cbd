using DalneNex.Connect.App.Modules;

namespace DalneNex.Connect.Revit.Generic
{
    /// <summary>The Generic module (no features of its own).</summary>
    public class MCCApp : FeaturelessModule
    {
        public override string Key { get; protected set; } = "Generic";
    }
}
