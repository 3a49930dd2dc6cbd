namespace BelviLix.Plugins.Revit
{
    /// <summary>A family parameter to add: its name, group (a BuiltInParameterGroup name), type (a RevitParameterType name) and whether it is per instance.</summary>
    public class RevitParameter
    {
        public string Name { get; set; }
    
        public string Group { get; set; }
    
        public string Type { get; set; }
    
        public bool IsInstance { get; set; } = true;
    }
}
