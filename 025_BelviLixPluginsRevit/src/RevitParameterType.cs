namespace BelviLix.Plugins.Revit
{
    /// <summary>The kinds of value a plug-in family parameter holds.</summary>
    public enum RevitParameterType
    {
        Text,
        Integer,
        Number,
        Length,
        Area,
        Volume
    }
}
