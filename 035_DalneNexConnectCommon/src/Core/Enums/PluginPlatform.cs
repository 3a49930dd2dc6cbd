namespace DalneNex.Connect.Common.Enums
{
    /// <summary>
    /// The CAD program a Connect dialog runs in.
    /// </summary>
    public enum PluginPlatform
    {
        Revit,
        AutoCAD,
    }
}
