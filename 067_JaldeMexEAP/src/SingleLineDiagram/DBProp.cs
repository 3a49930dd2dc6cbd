namespace JaldeMex.EAP.SingleLineDiagram
{
    /// <summary>
    /// Names of the attributes and dynamic properties of the components' blocks.
    /// </summary>
    internal static class DBProp
    {
        public const string Visibility1 = "Visibility1";
        public const string ComponentChoice = "ComponentChoice";
        public const string LiveConductorType = "LiveConductorType";
        public const string RatedCurrent = "RatedCurrent";
        public const string Sea = "Sea";
    }
}
